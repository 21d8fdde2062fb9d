namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol
{
    /// <summary>
    /// Raised for each data packet a transport session sends or receives.
    /// </summary>
    public class J1939_TP_DataTransferEventArgs : Zaltarix_EventArgs
    {
        public override Zaltarix_EventArgs GetInstance()
        {
            return new J1939_TP_DataTransferEventArgs();
        }
    }
}
