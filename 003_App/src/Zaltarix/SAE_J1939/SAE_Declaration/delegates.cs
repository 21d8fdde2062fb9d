/*
 * Void callback signatures for SPN and PGN description lookups, CAN messages and generic item
 * events.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    public delegate void SPN_DescriptionEventHandler(SPN_DescriptionEventArgs e);
    public delegate void CAN_MessageEventHandler(CAN_MessageEventArgs e);
    public delegate void PGN_DescriptionEventHandler(PGN_DescriptionEventArgs e);
    public delegate void SAE_Item_EventHandler(SAE_Item_EventArgs e);

}
