using System.Linq;

namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol 
{
    /// <summary>
    /// Timeout defined in SAE J1939-21
    /// </summary>
    public class J1939_TP_StandardTimeoutsClass
    {
        /// <summary>
        /// All values are in milliseconds, matching the figures in the comments (500 ms, 1.5 s as
        /// 1500). These are defaults and every one can be set per instance. ushort limits each
        /// value to 65535 ms.
        /// </summary>
        private ushort ConnectionTo_Tr = 200;
        /// <summary>
        /// <ReceiverResponse>
        /// The receiver maintains an internal connection timer with a time-out length of Tr from the time it is ready
        /// to issue a response to a request or from the time of the last packet received.If the timer expires, the receiver
        /// will abort the connection[5.12.2.3]
        /// </ReceiverResponse>
        /// </summary>
        public ushort MPT_Tr
        {
            get { return ConnectionTo_Tr; }
            set { ConnectionTo_Tr = value; }
        }

        private ushort ConnManag_Tr_poslat = 50;
        public ushort MPT_Tr_poslat
        {
            get { return ConnManag_Tr_poslat; }
            set { ConnManag_Tr_poslat = value; }
        }

        private ushort ConnectionTo_Th = 500;
        /// <summary>
        /// <SenderHold>
        /// The sender maintains an internal connection timer of length Th.If the sender does not send
        /// the transfer data packets within the time Th limit, the sender shall automatically abort the connection(see 5.12.2.7).
        /// Th shall be set to 500 ms
        /// </summary>
        public ushort MPT_Th
        {
            get { return ConnectionTo_Th; }
            set { ConnectionTo_Th = value; }
        }

        /// <summary>
        /// T1, T2 and T3 share 1250 ms but use separate fields, so each can be tuned on its own.
        /// </summary>
        private ushort RTSCTS_T1 = 1250;
        /// <summary>
        /// T1 is defined in 5.10.2.2 b)   - Timeout - Awaiting New Data
        /// Time from last Command message to next Data packet is 1250 msec
        /// </summary>
        public ushort MPT_T1
        {
            get { return RTSCTS_T1; }
            set { RTSCTS_T1 = value; }
        }

        private ushort RTSCTS_T2 = 1250;
        /// <summary>
        /// T2 is defined in 5.10.3.2 b) - Timeout - Clear To Send Response
        /// Receiver allows the Sender to just to send the CTS message, in time less than the time T2. (CTS and RTS maybe equal as well)
        /// </summary>
        public ushort MPT_T2
        {
            get { return RTSCTS_T2; }
            set { RTSCTS_T2 = value; }
        }

        private ushort RTSCTS_T3 = 1250;
        /// <summary>
        /// T3 is defined in 5.10.3.2 c) - Timeout - Awaiting New Data
        /// </summary>
        public ushort MPT_T3
        {
            get { return RTSCTS_T3; }
            set { RTSCTS_T3 = value; }
        }

        /// <summary>
        /// T4 defaults to 1050 ms, shorter than the 1250 ms of T1 to T3.
        /// </summary>
        private ushort RTSCTS_T4 = 1050;
        /// <summary>
        /// T4 is defined in 5.10.4 a) - Timeout - Hold Time
        /// </summary>
        public ushort MPT_T4
        {
            get { return RTSCTS_T4; }
            set { RTSCTS_T4 = value; }
        }

        /// <summary>
        /// 1500 here is the 1.5 s reject limit described below.
        /// </summary>
        private ushort RTSCTS_ConnAbort_Rx = 1500;
        /// < summary>
        /// For sessions with the same Parameter group number, same source address and same destination address
        /// as the existing active session, the data transfer packets and the abort packets shall be rejected
        /// when the receiving node does not receive a data transfer packet for this session for a time longer
        /// than 1.5 s
        /// </ summary >
        public ushort MPT_ConnAbort
        {
            get { return RTSCTS_ConnAbort_Rx; }
            set { RTSCTS_ConnAbort_Rx = value; }
        }

        /// <summary>
        /// 750 is the largest allowed gap between successive broadcast data packets.
        /// </summary>
        private ushort BAM_TimeOut_TxRx = 750;
        /// <summary>
        /// For broadcast sessions, the data transfer packets shall be rejected by the receiving node if the
        /// gap between any successive data transfer packets is longer than 750 ms. A session is considered
        /// as broadcast session if same parameter group number, source address and destination address
        /// is used for at least two data transfer sessions in a row.
        /// </summary>
        public ushort MPT_T_BAM_prijem
        {
            get { return BAM_TimeOut_TxRx; }
            set { BAM_TimeOut_TxRx = value; }
        }
    }
}
