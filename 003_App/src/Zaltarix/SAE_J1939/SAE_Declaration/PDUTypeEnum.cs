/*
 * Two PDU formats, with PDU_1 as 0 and PDU_2 as 1.
 */
namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    public enum PDUTypeEnum { PDU_1, PDU_2 }
}
