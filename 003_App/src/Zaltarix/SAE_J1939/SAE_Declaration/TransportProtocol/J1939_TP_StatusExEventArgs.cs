namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol
{
    /// <summary>
    /// The state of a transport session, raised on start, hold, end and abort.
    /// </summary>
    public class J1939_TP_StatusExEventArgs : Zaltarix_EventArgs
    {
        public J1939_TP_MultipacketStateEnum Status { get; set; }
        public J1939_TP_TypeOfTransportEnum TypeOfTransport { get; set; }
        public uint PGN_Number { get; set; }
        public byte SourceAddress { get; set; }
        public byte DestinationAddress { get; set; }

        /// <summary>
        /// Copies every field, so a queued copy keeps the state of the moment it was raised.
        /// </summary>
        internal override void CopyTo(object o)
        {
            J1939_TP_StatusExEventArgs e = o as J1939_TP_StatusExEventArgs;
            if (e != null)
            {
                e.Status = Status;
                e.TypeOfTransport = TypeOfTransport;
                e.PGN_Number = PGN_Number;
                e.SourceAddress = SourceAddress;
                e.DestinationAddress = DestinationAddress;
            }
        }

        public override Zaltarix_EventArgs GetInstance()
        {
            return new J1939_TP_StatusExEventArgs();
        }
    }
}
