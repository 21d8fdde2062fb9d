using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol
{
    /// <summary>
    /// Carries the item of a new incoming transport session.
    /// </summary>
    public class J1939_TP_New_TP_InEventArgs : Zaltarix_EventArgs
    {
        public SAE_Item_TP NewItem { get; set; }
    }
}
