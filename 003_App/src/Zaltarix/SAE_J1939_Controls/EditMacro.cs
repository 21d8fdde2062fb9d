/*
 * Macro-edit event callback and grouping choices; GroupEnum_PGN, lacking an access modifier, is
 * internal.
 */
using System.Windows.Forms;


namespace Zaltarix.SAE_J1939_Controls
{
    public delegate void EditMacroEventHandler(EditMacro_EventArgs e);

    enum GroupEnum_PGN { SA, DA, NONE }
    public enum GroupEnum_DM { DM_TYPE, SA, NONE }
    public enum GroupEnum_SPN { PGN, SA, DA, NONE }
}
