/*
 * Void callback signatures for transport-protocol status, data transfer, new incoming transfers,
 * incoming request-to-send and send requests.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration.TransportProtocol
{
    public delegate void J1939_TP_StatusExEventHandler(J1939_TP_StatusExEventArgs e);
    public delegate void J1939_TP_DataTransferEventHandler(J1939_TP_DataTransferEventArgs e);
    public delegate void J1939_TP_New_TP_In_EventHandler(J1939_TP_New_TP_InEventArgs e);
    public delegate void J1939_TP_Process_RTS_EventHandler(J1939_TP_Process_RTS_EventArgs e);
    public delegate void J1939_TP_RequestForTPSendEventHandler(J1939_TP_RequestForTPSendEventArgs e);
}
