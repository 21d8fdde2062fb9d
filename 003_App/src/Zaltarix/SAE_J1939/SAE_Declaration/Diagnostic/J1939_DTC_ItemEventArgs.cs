/*
 * Carries one DTC item in a field visible only within its assembly.
 */
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic
{
    public class J1939_DTC_ItemEventArgs
    {
        internal SAE_Item_DTC dtcItem;
    }
}
