using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol
{
    /// <summary>
    /// A request to send an item over the transport protocol, by BAM or RTS/CTS.
    /// </summary>
    public class J1939_TP_RequestForTPSendEventArgs : Zaltarix_EventArgs
    {
        public SAE_Item_Data_Base TransportDataItem { get; set; }
        public J1939_TP_TypeOfTransportEnum TypeTP { get; set; }
    }
}
