using System;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// One J1939-21 multi-packet transfer: sending TP_Source.Data by BAM or RTS/CTS, or receiving
    /// into it. Setting CurrentTime is the tick that paces BAM packets and runs the timeouts. All
    /// events are raised synchronously, on the thread that calls in. Times are in milliseconds.
    /// </summary>
    internal class TransportSession
    {
        /// <summary>
        /// TP.CM, connection management (PGN 60416).
        /// </summary>
        private const byte PF_ConnectionManagement = 0xEC;

        /// <summary>
        /// TP.DT, data transfer (PGN 60160).
        /// </summary>
        private const byte PF_DataTransfer = 0xEB;

        private const byte TP_Priority = 7;
        private const byte ControlByte_RTS = 0x10;
        private const byte ControlByte_CTS = 0x11;
        private const byte ControlByte_Ack = 0x13;
        private const byte ControlByte_BAM = 0x20;
        private const byte ControlByte_Abort = 0xFF;
        private const byte GlobalAddress = 255;
        private const int BytesPerPacket = 7;

        private readonly J1939_TP_StandardTimeoutsClass timeouts = new J1939_TP_StandardTimeoutsClass();
        private J1939_TP_TypeOfTransportEnum typeOfTransport = J1939_TP_TypeOfTransportEnum.NOT_SET;
        private J1939_TP_MultipacketStateEnum state = J1939_TP_MultipacketStateEnum.mpt_idle;
        private ulong currentTime;
        private int sendOffset;
        private int totalPackets;
        /// <summary>
        /// Sequence number of the next packet to send or to accept, 1-based.
        /// </summary>
        private int nextPacket;
        /// <summary>
        /// Receiving by RTS: the most packets one CTS allows, and the last packet of the current
        /// window.
        /// </summary>
        private int windowSize;
        private int windowEnd;

        /// <summary>
        /// Sizes of the transfer in progress.
        /// </summary>
        internal class SessionProperties
        {
            /// <summary>
            /// Bytes in the message: the length to send, or the size the sender announced.
            /// </summary>
            internal int TotalLength { get; set; }
        }

        internal TransportSession()
        {
            TP_Properties = new SessionProperties();
        }

        internal event J1939_TP_StatusExEventHandler StatusChanged;

        /// <summary>
        /// Raised for each data packet sent or accepted.
        /// </summary>
        internal event J1939_TP_DataTransferEventHandler DataTransfer;

        /// <summary>
        /// Raised for each frame the session puts on the bus.
        /// </summary>
        internal event CAN_MessageEventHandler CanMessage;

        /// <summary>
        /// The item sent from, or received into. When receiving it is built from the incoming
        /// frame, so its SourceAddress is the peer.
        /// </summary>
        internal SAE_Item_Data_Base TP_Source { get; set; }

        internal SessionProperties TP_Properties { get; }

        /// <summary>
        /// Setting the time is the tick: every assignment sends a due BAM packet or checks the
        /// timeout of the transfer in progress.
        /// </summary>
        internal ulong CurrentTime
        {
            get { return currentTime; }
            set
            {
                currentTime = value;
                ProcessTick();
            }
        }

        internal ulong LastTxTime { get; set; }

        internal ulong LastRxTime { get; set; }

        /// <summary>
        /// True from the start of a transfer until it ends or aborts.
        /// </summary>
        internal bool TP_IsActive
        {
            get
            {
                return state != J1939_TP_MultipacketStateEnum.mpt_idle
                    && state != J1939_TP_MultipacketStateEnum.mpt_endOfMessage
                    && state != J1939_TP_MultipacketStateEnum.mpt_connectionAbort;
            }
        }

        internal bool IsBusy
        {
            get { return TP_IsActive; }
        }

        /// <summary>
        /// True while a BAM or RTS receive has started and not yet ended.
        /// </summary>
        internal bool IsReceiving()
        {
            return TP_IsActive
                && (typeOfTransport == J1939_TP_TypeOfTransportEnum.RTS_RECEIVE
                    || typeOfTransport == J1939_TP_TypeOfTransportEnum.BAM_RECEIVE);
        }

        /// <summary>
        /// Returns to idle without an event. TP_Source and the times are kept.
        /// </summary>
        internal void Reset()
        {
            typeOfTransport = J1939_TP_TypeOfTransportEnum.NOT_SET;
            state = J1939_TP_MultipacketStateEnum.mpt_idle;
            sendOffset = 0;
            totalPackets = 0;
            nextPacket = 0;
            windowSize = 0;
            windowEnd = 0;
            TP_Properties.TotalLength = 0;
        }

        #region Sending

        /// <summary>
        /// Starts an RTS/CTS send of <paramref name="length"/> bytes of TP_Source.Data, read from
        /// <paramref name="offset"/>, and sends the RTS.
        /// </summary>
        internal void StartSendRts(int offset, int length)
        {
            StartSend(J1939_TP_TypeOfTransportEnum.RTS_SEND, offset, length);
            SendFrame(PF_ConnectionManagement, BuildControlFrame(ControlByte_RTS, (byte)length, (byte)(length >> 8), (byte)totalPackets, 0xFF));
            ChangeState(J1939_TP_MultipacketStateEnum.mpt_sentRTS, true);
        }

        /// <summary>
        /// Starts a broadcast send and sends the BAM. The data packets follow on later ticks, at
        /// least MPT_Tr_poslat apart.
        /// </summary>
        internal void StartSendBam(int offset, int length)
        {
            StartSend(J1939_TP_TypeOfTransportEnum.BAM_SEND, offset, length);
            SendFrame(PF_ConnectionManagement, BuildControlFrame(ControlByte_BAM, (byte)length, (byte)(length >> 8), (byte)totalPackets, 0xFF));
            ChangeState(J1939_TP_MultipacketStateEnum.mpt_sentRequestToBAM, true);
        }

        /// <summary>
        /// Handles a CTS from the receiver: n = 0 holds the connection, otherwise packets next to
        /// next + n - 1 are sent at once.
        /// </summary>
        internal void ProcessClearToSend(byte[] cts)
        {
            if (typeOfTransport != J1939_TP_TypeOfTransportEnum.RTS_SEND || !TP_IsActive)
                return;
            int count = cts[1];
            int next = cts[2];
            LastRxTime = currentTime;
            if (count == 0)
            {
                ChangeState(J1939_TP_MultipacketStateEnum.mpt_holdConnection, true);
                return;
            }
            if (next < 1 || next > totalPackets)
                return;
            int last = Math.Min(next + count - 1, totalPackets);
            for (int sequence = next; sequence <= last; sequence++)
                SendDataPacket(sequence);
            nextPacket = last + 1;
            ChangeState(J1939_TP_MultipacketStateEnum.mpt_sentPaket, false);
        }

        /// <summary>
        /// The receiver acknowledged the whole message: the RTS/CTS send ends.
        /// </summary>
        internal void EndOfMessageAcknowledged()
        {
            if (typeOfTransport != J1939_TP_TypeOfTransportEnum.RTS_SEND || !TP_IsActive)
                return;
            LastRxTime = currentTime;
            ChangeState(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, true);
        }

        private void StartSend(J1939_TP_TypeOfTransportEnum type, int offset, int length)
        {
            Reset();
            typeOfTransport = type;
            sendOffset = offset;
            TP_Properties.TotalLength = length;
            totalPackets = (length + BytesPerPacket - 1) / BytesPerPacket;
            nextPacket = 1;
        }

        /// <summary>
        /// Sends one TP.DT frame. Bytes past the message, or past the data, are 0xFF.
        /// </summary>
        private void SendDataPacket(int sequence)
        {
            byte[] frame = new byte[8];
            frame[0] = (byte)sequence;
            byte[] data = TP_Source.Data;
            for (int i = 0; i < BytesPerPacket; i++)
            {
                int position = (sequence - 1) * BytesPerPacket + i;
                int index = sendOffset + position;
                bool inMessage = position < TP_Properties.TotalLength && data != null && index < data.Length;
                frame[i + 1] = inMessage ? data[index] : (byte)0xFF;
            }
            SendFrame(PF_DataTransfer, frame);
            RaiseDataTransfer();
        }

        #endregion

        #region Receiving

        /// <summary>
        /// Opens an RTS/CTS receive: sizes TP_Source.Data for the announced message and answers
        /// with the first CTS.
        /// </summary>
        internal void ProcessRequestToSend(byte[] rts)
        {
            StartReceive(J1939_TP_TypeOfTransportEnum.RTS_RECEIVE, rts);
            windowSize = Math.Max(1, Math.Min((int)rts[4], totalPackets));
            windowEnd = windowSize;
            SendFrame(PF_ConnectionManagement, BuildControlFrame(ControlByte_CTS, (byte)windowSize, 1, 0xFF, 0xFF));
            ChangeState(J1939_TP_MultipacketStateEnum.mpt_sentCTS_1, true);
        }

        /// <summary>
        /// Opens a broadcast receive. The data is resized only when it is shorter than announced.
        /// </summary>
        internal void ProcessBroadcastAnnounce(byte[] bam)
        {
            StartReceive(J1939_TP_TypeOfTransportEnum.BAM_RECEIVE, bam);
            ChangeState(J1939_TP_MultipacketStateEnum.mpt_receivedRequestToBAM, true);
        }

        /// <summary>
        /// Takes one TP.DT frame. Only the expected sequence number is accepted; its 7 bytes are
        /// written to Data, clipped at TotalLength. A receive by RTS answers a full window with the
        /// next CTS and the last packet with the Ack.
        /// </summary>
        internal void ProcessDataPacket(byte[] dt)
        {
            if (!IsReceiving() || dt[0] != nextPacket)
                return;
            LastRxTime = currentTime;
            int start = (nextPacket - 1) * BytesPerPacket;
            int count = Math.Min(Math.Min(BytesPerPacket, dt.Length - 1), TP_Properties.TotalLength - start);
            if (count > 0)
                Array.Copy(dt, 1, TP_Source.Data, start, count);
            RaiseDataTransfer();
            int received = nextPacket;
            nextPacket++;

            if (typeOfTransport == J1939_TP_TypeOfTransportEnum.BAM_RECEIVE)
            {
                if (received >= totalPackets)
                    ChangeState(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, true);
                else
                    ChangeState(J1939_TP_MultipacketStateEnum.mpt_receivedPacketBAM, false);
                return;
            }

            int length = TP_Properties.TotalLength;
            if (received >= totalPackets)
            {
                SendFrame(PF_ConnectionManagement, BuildControlFrame(ControlByte_Ack, (byte)length, (byte)(length >> 8), (byte)totalPackets, 0xFF));
                ChangeState(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, true);
            }
            else if (received == windowEnd)
            {
                int window = Math.Min(windowSize, totalPackets - received);
                windowEnd = received + window;
                SendFrame(PF_ConnectionManagement, BuildControlFrame(ControlByte_CTS, (byte)window, (byte)nextPacket, 0xFF, 0xFF));
                ChangeState(J1939_TP_MultipacketStateEnum.mpt_sentCTS_2, false);
            }
            else
            {
                ChangeState(J1939_TP_MultipacketStateEnum.mpt_receivedPacket, false);
            }
        }

        /// <summary>
        /// Reads the announced size from bytes 1-2 of an RTS or BAM and makes room for it.
        /// </summary>
        private void StartReceive(J1939_TP_TypeOfTransportEnum type, byte[] announce)
        {
            Reset();
            typeOfTransport = type;
            int length = announce[1] | (announce[2] << 8);
            TP_Properties.TotalLength = length;
            totalPackets = (length + BytesPerPacket - 1) / BytesPerPacket;
            nextPacket = 1;
            if (TP_Source.Data == null || TP_Source.Data.Length < length)
                TP_Source.Data = new byte[length];
            LastRxTime = currentTime;
        }

        #endregion

        #region Tick and timeouts

        private void ProcessTick()
        {
            if (!TP_IsActive)
                return;
            switch (typeOfTransport)
            {
                case J1939_TP_TypeOfTransportEnum.BAM_SEND:
                    if (Elapsed(LastTxTime) >= timeouts.MPT_Tr_poslat)
                        SendNextBamPacket();
                    break;
                case J1939_TP_TypeOfTransportEnum.RTS_SEND:
                    if (state == J1939_TP_MultipacketStateEnum.mpt_holdConnection)
                        CheckTimeout(LastRxTime, timeouts.MPT_T4);
                    else if (state == J1939_TP_MultipacketStateEnum.mpt_sentPaket && nextPacket > totalPackets)
                        CheckTimeout(LastTxTime, timeouts.MPT_T3);
                    else
                        CheckTimeout(LastTxTime, timeouts.MPT_T2);
                    break;
                case J1939_TP_TypeOfTransportEnum.RTS_RECEIVE:
                    CheckTimeout(LastRxTime, timeouts.MPT_T1);
                    break;
                case J1939_TP_TypeOfTransportEnum.BAM_RECEIVE:
                    CheckTimeout(LastRxTime, timeouts.MPT_T_BAM_prijem);
                    break;
            }
        }

        private void SendNextBamPacket()
        {
            SendDataPacket(nextPacket);
            nextPacket++;
            if (nextPacket > totalPackets)
                ChangeState(J1939_TP_MultipacketStateEnum.mpt_endOfMessage, true);
            else
                ChangeState(J1939_TP_MultipacketStateEnum.mpt_sentPacketBAM, false);
        }

        /// <summary>
        /// Aborts when more than <paramref name="limit"/> ms have passed since
        /// <paramref name="since"/>. An RTS/CTS session tells its peer with Abort reason 3
        /// (timeout); a BAM session sends nothing.
        /// </summary>
        private void CheckTimeout(ulong since, ushort limit)
        {
            if (Elapsed(since) <= limit)
                return;
            bool isBam = typeOfTransport == J1939_TP_TypeOfTransportEnum.BAM_SEND
                || typeOfTransport == J1939_TP_TypeOfTransportEnum.BAM_RECEIVE;
            if (!isBam)
                SendFrame(PF_ConnectionManagement, BuildControlFrame(ControlByte_Abort, (byte)J1939_TP_ConnectionAbortReasonEnum.connAbort_Timeout, 0xFF, 0xFF, 0xFF));
            ChangeState(J1939_TP_MultipacketStateEnum.mpt_connectionAbort, true);
        }

        /// <summary>
        /// Time since <paramref name="since"/>; 0 if the clock is behind it.
        /// </summary>
        private ulong Elapsed(ulong since)
        {
            return currentTime > since ? currentTime - since : 0;
        }

        #endregion

        #region Frames and events

        /// <summary>
        /// A TP.CM frame: five control bytes, then the PGN little-endian in bytes 5-7.
        /// </summary>
        private byte[] BuildControlFrame(byte b0, byte b1, byte b2, byte b3, byte b4)
        {
            uint pgn = TP_Source.PGN_Number;
            return new byte[] { b0, b1, b2, b3, b4, (byte)pgn, (byte)(pgn >> 8), (byte)(pgn >> 16) };
        }

        /// <summary>
        /// Sends a frame at priority 7. A sender goes from TP_Source's SA to its DA (255 for BAM or
        /// no DA); a receiver answers from TP_Source's DA back to its SA.
        /// </summary>
        private void SendFrame(byte pf, byte[] data)
        {
            byte source = TP_Source.SourceAddress;
            byte destination = TP_Source.DestinationAddress ?? GlobalAddress;
            byte sa, ps;
            switch (typeOfTransport)
            {
                case J1939_TP_TypeOfTransportEnum.BAM_SEND:
                    sa = source;
                    ps = GlobalAddress;
                    break;
                case J1939_TP_TypeOfTransportEnum.RTS_RECEIVE:
                case J1939_TP_TypeOfTransportEnum.BAM_RECEIVE:
                    sa = destination;
                    ps = source;
                    break;
                default:
                    sa = source;
                    ps = destination;
                    break;
            }
            LastTxTime = currentTime;
            CAN_MessageEventHandler handler = CanMessage;
            if (handler == null)
                return;
            handler(new CAN_MessageEventArgs()
            {
                ID = PgnDefinition.BuildCanId(TP_Priority, 0, 0, pf, ps, sa),
                Data = data,
                DataLength = data.Length
            });
        }

        /// <summary>
        /// Sets the state; StatusChanged is raised only when <paramref name="notify"/> is set (on
        /// start, hold, end and abort).
        /// </summary>
        private void ChangeState(J1939_TP_MultipacketStateEnum newState, bool notify)
        {
            state = newState;
            if (!notify)
                return;
            J1939_TP_StatusExEventHandler handler = StatusChanged;
            if (handler == null)
                return;
            handler(new J1939_TP_StatusExEventArgs()
            {
                Status = newState,
                TypeOfTransport = typeOfTransport,
                PGN_Number = TP_Source.PGN_Number,
                SourceAddress = TP_Source.SourceAddress,
                DestinationAddress = TP_Source.DestinationAddress ?? GlobalAddress
            });
        }

        private void RaiseDataTransfer()
        {
            DataTransfer?.Invoke(new J1939_TP_DataTransferEventArgs());
        }

        #endregion
    }
}
