using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls
{
    public interface I_CommonZaltarixControl
    {

        Zaltarix_J1939_Controller J1939_Controller { get; set; }
        GroupRulesCollections GroupRules { get; set; }
        string GroupRulesString { get; set; }
        string SelectedGroupRule { get; set; }
        I_DordeRelettings GetUserSettings();
        /// <summary>
        /// Settings leave through GetUserSettings and come back through AssignUserSettings as a
        /// single I_DordeRelettings object.
        /// </summary>
        void AssignUserSettings(I_DordeRelettings userSettings);
        void ExpandAll();
        void CollapseAll();
        bool Modified { get; set; }
        string GetControlType();
        string GetDataType();
        string Name { get; set; }
    }
}
