/*
 * Settings type with no fields or XML of its own: it inherits saving, loading and parent
 * notification from DordeRelettings and only adds a Clone that returns its own type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Zaltarix.SAE_J1939_Controls {
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DordeRelettings_PGN : DordeRelettings {

        public DordeRelettings_PGN(I_CommonZaltarixControl parentControl) : base(parentControl) {
        }

        /// <summary>
        /// Hides rather than overrides the base Clone, so it runs only through a
        /// DordeRelettings_PGN reference. It also copies DisplayHexa, and each initializer
        /// assignment calls updateParent.
        /// </summary>
        public new DordeRelettings_PGN Clone() {
            DordeRelettings_PGN res = new DordeRelettings_PGN(_parentControl) {
                TopMenuPanelVisible = this.TopMenuPanelVisible,
                GroupsPanelVisible = this.GroupsPanelVisible,
                ActionsMenuAvailable = this.ActionsMenuAvailable,
                StatusBarVisible = this.StatusBarVisible,
                DisplayHexa = this.DisplayHexa,
                TopMenuBackColor = this.TopMenuBackColor,
                MouseOverColor = this.MouseOverColor
            };

            res.GridSettings.BackColorActive = this.GridSettings.BackColorActive;
            res.GridSettings.BackColorNotActive = this.GridSettings.BackColorNotActive;
            res.GridSettings.ForeColorActive = this.GridSettings.ForeColorActive;
            res.GridSettings.ForeColorNotActive = this.GridSettings.ForeColorNotActive;

            return res;
        }

    }
}
