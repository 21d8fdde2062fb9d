/*
 * Diagnostic message kinds and lamp states; both lamp enums skip 2, so casting 2 gives an unnamed
 * value.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic
{
    public enum J1939_DM_MessageTypeEnum { DM1, DM2, DM3, NOT_SET };
    
    public enum J1939_DM_LampStatusEnum { OFF = 0x00, ON = 0x01, NA = 0x03 };
    public enum J1939_DM_LampFlashStatusEnum { SLOW = 0x00, FAST = 0x01, NOT = 0x03 };
}
