/*
 * Contract for a control's user settings: colours, panel visibility flags, grid settings and the
 * selected group rules. Clone returns another I_DordeRelettings, and SaveToXML and LoadFromXML
 * write to and read from an XmlNode the caller supplies.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Zaltarix.SAE_J1939_Controls
{
    public interface I_DordeRelettings
    {
        Color TopMenuBackColor { get; set; }
        Color MouseOverColor { get; set; }
        ZaltarixGridUserSettings GridSettings { get; set; }
        Boolean TopMenuPanelVisible { get; set; }
        Boolean GroupsPanelVisible { get; set; }
        Boolean ActionsMenuAvailable { get; set; }
        Boolean StatusBarVisible { get; set; }
        string SelectedGroupRules { get; set; }

        I_DordeRelettings Clone();
        void SaveToXML(XmlNode node);
        void LoadFromXML(XmlNode node);
    }

}
