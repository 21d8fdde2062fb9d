namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol
{
    /// <summary>
    /// Asks whether an announced transfer (RTS or BAM) may proceed; a handler vetoes it by
    /// setting Proceed to false.
    /// </summary>
    public class J1939_TP_Process_RTS_EventArgs : Zaltarix_EventArgs
    {
        public byte SourceAddress { get; set; }
        public byte? DestinationAddress { get; set; }
        public uint PGN_Number { get; set; }
        public J1939_TP_TypeOfTransportEnum TypeTP { get; set; }
        public bool Proceed { get; set; }
    }
}
