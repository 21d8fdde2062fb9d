/*
 * Callback signatures that report memory-access items and ask the host for transport data, keys,
 * key validation, error indicators and security level. Since each returns void, any value a
 * handler supplies must travel back through the args object it receives.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration.MemoryAccess
{
    public delegate void J1939_MA_RQ_R_ItemEventHandler(J1939_MA_RQ_R_ItemEventArgs e);
    public delegate void J1939_MA_GetTransportDataEventHandler(J1939_MA_GetTransportDataEventArgs e);
    public delegate void J1939_MA_GetKeyEventHandler(J1939_MA_GetKeyEventArgs e);
    public delegate void J1939_MA_KeyIsValidEventHandler(J1939_MA_KeyIsValidEventArgs e);
    public delegate void J1939_MA_GetErrorIndicatorEventHandler(J1939_MA_Get_EDC_EDCP_EventArgs e);
    public delegate void J1939_MA_GetSecurityLevelEventHandler(J1939_MA_GetSecurityLevelEventArgs e);

}
