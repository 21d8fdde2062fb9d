/*
 * Carries a DM item together with the NotEmptyAlready flag, exposed through a plain property.
 */
using Zaltarix.SAE_J1939.SAE_Items;
namespace Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic
{
    public class J1939_DM_Empty_EventArgs
    {
        public SAE_Item_DM_Base DM_Item;
        private bool notEmptyAlready;

        public bool NotEmptyAlready { get => notEmptyAlready; set => notEmptyAlready = value; }
    }
}
