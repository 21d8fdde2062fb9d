/*
 * Void callback signatures for diagnostic-message events; each takes only its own event-args
 * object, with no sender.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic
{
    public delegate void J1939_DM_Empty_EventHandler(J1939_DM_Empty_EventArgs e);
    public delegate void J1939_AcknowledgeReceivedEventHandler(J1939_AcknowledgeReceivedEventArgs e);
    public delegate void J1939_DTC_ItemEventHandler(J1939_DTC_ItemEventArgs e);

}
