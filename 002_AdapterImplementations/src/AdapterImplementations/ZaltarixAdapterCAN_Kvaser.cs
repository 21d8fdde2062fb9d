/*
 * Drives a CAN channel through the Kvaser CANlib library for the shared adapter base class.
 * DiscoverAdapters initializes the library and records one specification per channel, keeping the
 * channel index as IntSpec. OpenAdapter later opens that index, applies the mapped bit rate and
 * the specification's timing values, goes bus-on and starts ReceiveLoop on its own task.
 * ReceiveLoop keeps calling ReadMessage, which waits up to 100 ms per frame, and passes valid
 * frames to OnReceivedMessage. It stops when CloseAdapter cancels the token and closes the channel
 * handle. A specification subclass with a 250 kb/s default configuration is also defined here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenteRa;
using Kvaser.CanLib;

namespace AdapterImplementations
{
    /// <summary>
    /// Specification subclass that adds one setting, SilentMode, and a default configuration; its
    /// constructor passes every argument to the base unchanged.
    /// </summary>
    class DefaultAdapterSpecification : ZaltarixAdapterSpecification
    {
        private bool _silentMode;

        public DefaultAdapterSpecification(Enum_TypeOfAdapterCAN adapterType, int intSpec, long adapterSN, string adapterName) : base(adapterType, intSpec, adapterSN, adapterName)
        {
        }

        public bool SilentMode
        {
            get
            {
                return _silentMode;
            }
            set
            {
                _silentMode = value;
            }
        }

        /// <summary>
        /// Default timing: one sync quantum plus TimeSegment1 = 5 and TimeSegment2 = 2 gives 8 time
        /// quanta per bit, so each bit is sampled after 6 of them, at 75 percent.
        /// </summary>
        public override void SetDefaultConfiguration()
        {
            BaudRate = ZaltarixBaudRateEnum.BAUD_250K;
            TimeSegment1 = 5;
            TimeSegment2 = 2;
            SJW = 2;
            SilentMode = false;
        }
    }

    class KvaserCanAdapter : ZaltarixAdapterCAN_Base
    {
        /// <summary>
        /// Negative CANlib bit-rate codes, passed to canSetBusParams in place of a frequency;
        /// MapBitRate is the only member that picks one.
        /// </summary>
        private const int canBITRATE_1M = -1;
        private const int canBITRATE_500K = -2;
        private const int canBITRATE_250K = -3;
        private const int canBITRATE_100K = -5;
        private const int canBITRATE_50K = -7;
        private const int canBITRATE_83K = -8;
        private const int canBITRATE_62K = -6;
        private const int canBITRATE_125K = -4;
        private const int canBITRATE_10K = -9;

        /// <summary>
        /// Recreated on each successful open; CloseAdapter cancels the current source, which ends
        /// the ReceiveLoop that open started.
        /// </summary>
        System.Threading.CancellationTokenSource cancelTokenSource;
        System.Threading.CancellationToken cancelToken;

        public KvaserCanAdapter(ZaltarixAdapterSpecification adapterSpec) : base(adapterSpec)
        {
            cancelTokenSource = new System.Threading.CancellationTokenSource();
            cancelToken = cancelTokenSource.Token;
        }

        /// <summary>
        /// Shared by all instances and refilled by each DiscoverAdapters call, which returns this
        /// same list, so a list a caller kept from an earlier call changes too.
        /// </summary>
        public static List<ZaltarixAdapterSpecification> DiscoveredAdapters = new List<ZaltarixAdapterSpecification>();
        /// <summary>
        /// Stays -1 until OpenAdapter gets a handle; canOpenChannel gives a negative value on
        /// failure, which OpenAdapter checks.
        /// </summary>
        private int _channelHandle = -1;

        /// <summary>
        /// Input is in kb/s. Any rate not listed falls back to 250 kb/s; for example, MapBitRate(82)
        /// returns -3.
        /// </summary>
        public static int MapBitRate(int bauds)
        {
            switch (bauds)
            {
                case 1000: return canBITRATE_1M;
                case 500: return canBITRATE_500K;
                case 250: return canBITRATE_250K;
                case 125: return canBITRATE_125K;
                case 100: return canBITRATE_100K;
                case 83: return canBITRATE_83K;
                case 62: return canBITRATE_62K;
                case 50: return canBITRATE_50K;
                case 10: return canBITRATE_10K;
            }

            return canBITRATE_250K;
        }

        /// <summary>
        /// An error reading any channel's name or serial ends discovery with null rather than a
        /// partial list. Each entry keeps the channel index i as IntSpec, the number OpenAdapter
        /// later passes to canOpenChannel.
        /// </summary>
        public static List<ZaltarixAdapterSpecification> DiscoverAdapters()
        {
            // CANlib must be initialized before channels can be counted or opened.
            Canlib.canInitializeLibrary();
            DiscoveredAdapters.Clear();

            Canlib.canGetNumberOfChannels(out int channelCount);
            for (int i = 0; i < channelCount; i++)
            {
                if (Canlib.canGetChannelData(i, Canlib.canCHANNELDATA_CHANNEL_NAME, out var name) < 0)
                {
                    return null;
                }
                if (Canlib.canGetChannelData(i, Canlib.canCHANNELDATA_CARD_SERIAL_NO, out var serial) < 0)
                {
                    return null;
                }

                if (name != null)
                {
                    DiscoveredAdapters.Add(new ZaltarixAdapterSpecification(Enum_TypeOfAdapterCAN.AdapterCAN_Kvaser, i, (long)serial, (string)name));
                }
            }

            return DiscoveredAdapters;
        }

        public override bool OpenAdapter(int bauds)
        {
            int kvaser_bauds = MapBitRate(bauds);
            // canOPEN_ACCEPT_VIRTUAL lets the index refer to a virtual channel as well as a
            // physical one.
            _channelHandle = Canlib.canOpenChannel(AdapterSpec.IntSpec, Canlib.canOPEN_ACCEPT_VIRTUAL);
            if (_channelHandle >= 0)
            {
                // The final 1 asks for one sampling point per bit; the segments and SJW come from
                // the adapter's specification.
                if (Canlib.canSetBusParams(_channelHandle, kvaser_bauds, AdapterSpec.TimeSegment1, AdapterSpec.TimeSegment2, AdapterSpec.SJW, 1) != Canlib.canStatus.canOK)
                {
                    return false;
                }

                if (Canlib.canBusOn(_channelHandle) != Canlib.canStatus.canOK)
                {
                    return false;
                }

                // Staring reading process
                // A fresh token per open: the one cancelled by CloseAdapter would stop the new loop.
                cancelTokenSource = new System.Threading.CancellationTokenSource();
                cancelToken = cancelTokenSource.Token;
                // The token goes in twice: as the state argument that ReceiveLoop casts and polls,
                // and as the task's cancellation token, so a close before the task starts keeps it
                // from running.
                System.Threading.Tasks.Task.Factory.StartNew(ReceiveLoop, cancelToken, cancelToken, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Current);

                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool CloseAdapter()
        {
            // Cancelling first lets ReceiveLoop leave at its next check, after at most one 100 ms
            // read wait; before any open the handle is still -1.
            cancelTokenSource.Cancel();
            return Canlib.canClose(_channelHandle) == Canlib.canStatus.canOK;
        }

        public void ReceiveLoop(object state)
        {
            // Cancellation is checked once per read, so a stop takes effect within about one
            // canReadWait timeout.
            while (!((System.Threading.CancellationToken)state).IsCancellationRequested)
            {
                var msg = ReadMessage();
                if (!msg.Invalid)
                    OnReceivedMessage(msg);
            }

        }

        public override ZaltarixMessageCAN_Base ReadMessage()
        {
            byte[] msg; // Message
            int id;     // Identifier
            int dlc;    // Data Length Code (nr of bytes)
            int flags;  // Arbitration Flags
            long time;  // Time Stamp
            msg = new byte[8];

            // Waits up to 100 ms; a timeout or any status other than canOK yields an Invalid
            // message, which ReceiveLoop drops.
            var stat = Canlib.canReadWait(_channelHandle, out id, msg, out dlc, out flags, out time, 100);

            var message = new ZaltarixMessageCAN_Base();
            if (stat == Canlib.canStatus.canOK)
            {
                // Only frames carrying the EXT flag come back valid; a standard-ID frame is marked
                // Invalid, so only 29-bit traffic reaches OnReceivedMessage.
                if (((Flags)flags).HasFlag(Flags.EXT))
                {
                    message.ID = (uint)id;
                    // The 64-bit timestamp is cut to its low 32 bits.
                    message.TimeStamp = (uint)time;
                    message.DataCAN = msg;
                    message.Length = dlc;

                }
                else
                {
                    message.Invalid = true;
                }
            }
            else
            {
                message.Invalid = true;
            }

            return message;
        }

        public override bool SendMessage(uint id, bool extended, byte[] data, int length)
        {
            // canMSG_EXT treats id as a 29-bit identifier, canMSG_STD as an 11-bit one.
            return Canlib.canWrite(_channelHandle, (int)id, data, length, extended ? Canlib.canMSG_EXT : Canlib.canMSG_STD) == Canlib.canStatus.canOK;
        }
    }
}
