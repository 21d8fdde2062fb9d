/*
 * Checks whether a macro's name exactly equals the macro name in the editor's current state.
 */
using System.Windows.Forms;

namespace App.Grid
{
    internal partial class MacroEditorForm: Form
    {
        private bool MatchesMacroName(Macro macro)
        {
            return macro.Name == currentState.MacroName;
        }
    }
}
