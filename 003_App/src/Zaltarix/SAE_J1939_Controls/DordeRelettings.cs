/*
 * Holds a control's display settings and keeps the owning control in step with them. The settings
 * cover the top menu colour, the mouse-over colour, panel and status bar visibility, hex display,
 * grid settings and group rules. Each designer setter stores its value and calls updateParent,
 * which (unless Init is set) hands the whole object to the parent's AssignUserSettings, repaints
 * it if it is a UserControl and sets Modified. SaveToXML writes the settings as attributes plus a
 * GRID_SETTINGS child element. LoadFromXML reads them back straight into the fields, so loading
 * never notifies the parent. ToXML_string and FromXML_string wrap that pair around a
 * SETTINGS_BASED root so the settings can travel as one string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;

namespace Zaltarix.SAE_J1939_Controls {
    /// <summary>
    /// Serializable marks the type for runtime serialization, and ExpandableObjectConverter lets a
    /// property grid show it as an expandable node.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DordeRelettings : I_DordeRelettings {
        /// <summary>
        /// Attribute and element names shared by SaveToXML and LoadFromXML; renaming one means
        /// values saved under the old name are no longer read back and keep their current value.
        /// </summary>
        protected const String XML_SETTINGS = "SETTINGS";
        protected const String XML_NAME = "NAME";
        protected const String XML_TOP_COLOR = "TOP_COLOR";
        protected const String XML_MOUSE_OVER_COLOR = "MOUSE_OVER_COLOR";
        protected const String XML_GRID_SETTINGS = "GRID_SETTINGS";
        protected const String XML_TOPMENU_PANEL_VISIBLE = "TOPMENU_PANEL_VISIBLE";
        protected const String XML_GROUPS_PANEL_VISIBLE = "GROUPS_PANEL_VISIBLE";
        protected const String XML_ACTIONS_MENU_AVAILABLE = "ACTIONS_MENU_AVAILABLE";
        protected const String XML_STATUS_BAR_VISIBLE = "STATUS_BAR_VISIBLE";
        protected const String XML_SELECTED_GROUP_LEVELS = "SELECTED_GROUP_LEVELS";
        protected const String XML_GROUP_LEVELS = "GROUP_LEVELS";
        protected const String XML_HEXA = "DISPLAY_HEXA";

        #region MESSAGES
        internal const String ControllerNotConnectedMessage = "CONTROLLER WAS NOT CONNECTED YET";
        internal const String TransmitterErrorMessage = "ERROR WHEN CREATING ZALTARIX TRANSMITTER";
        internal const String DeleteSelectedItemsPrompt = "DO YOU WANT TO DELETE SELECTED ITEM(S)?";
        internal const String ClearGridItemsPrompt = "DO YOU WANT TO CLEAR ALL GRID ITEMS?";
        internal const String WrongControlDataMessage = "THIS DATA FILE DOES NOT CONTAIN DATA FOR THIS CONTROL.";
        internal const String InvalidNewDtcMessage = "PLEASE SET VALID VALUES FOR NEW DTC.";
        internal const String DtcAlreadyExistsMessage = "THIS DTC ALREADY EXISTS.";
        internal const String SpnNotFoundMessage = "THIS SPN DOES NOT EXIST.";
        internal const String FileSavedMessage = "FILE WAS SAVED.";
        #endregion

        #region PROPERTIES FOR DESIGNER
        /// <summary>
        /// May be null: ToString and updateParent check for that, but SaveToXML reads the group
        /// rules from it and needs it set. Clone passes the same parent to the new instance.
        /// </summary>
        protected I_CommonZaltarixControl _parentControl = null;
        [Category("Description")]
        public String Name { get; set; } = "ZaltarixControl";

        /// <summary>
        /// Starting values, kept until a setter or LoadFromXML replaces them.
        /// </summary>
        private Color _topMenuPanelBackColor = Color.PaleTurquoise;
        private Color _mouseOverColor = Color.Yellow;
        /// <summary>
        /// Each instance owns a separate grid settings object; Clone copies its four colours into
        /// the clone's own object rather than sharing this one.
        /// </summary>
        private ZaltarixGridUserSettings _gridSettings = new ZaltarixGridUserSettings();
        private bool _topMenuPanelVisible = true;
        private bool _groupsPanelVisible = true;
        private bool _actionsMenuAvailable = true;
        private bool _statusBarVisible = true;

        public DordeRelettings(I_CommonZaltarixControl parentControl) {
            _parentControl = parentControl;
        }

        /// <summary>
        /// Every designer setter follows the same pattern: store the field, then updateParent, so
        /// one change in the designer pushes the whole settings object to the parent.
        /// </summary>
        [Category("Color")]
        public Color TopMenuBackColor {
            get => _topMenuPanelBackColor;
            set {
                _topMenuPanelBackColor = value;
                updateParent();
            }
        }

        [Category("Color")]
        public Color MouseOverColor {
            get => _mouseOverColor;
            set {
                _mouseOverColor = value;
                updateParent();
            }
        }

        /// <summary>
        /// Content visibility makes the designer serialize the properties of the grid settings
        /// object rather than the property as a single value.
        /// </summary>
        [Category("Grid")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ZaltarixGridUserSettings GridSettings {
            get => _gridSettings;
            set {
                _gridSettings = value;
                updateParent();
            }
        }

        [Category("Elements visibility")]
        public bool TopMenuPanelVisible {
            get => _topMenuPanelVisible;
            set {
                _topMenuPanelVisible = value;
                updateParent();
            }
        }
        [Category("Elements visibility")]
        public bool GroupsPanelVisible {
            get => _groupsPanelVisible;
            set {
                _groupsPanelVisible = value;
                updateParent();
            }
        }
        [Category("Elements visibility")]
        public bool ActionsMenuAvailable {
            get => _actionsMenuAvailable;
            set {
                _actionsMenuAvailable = value;
                updateParent();
            }
        }
        [Category("Elements visibility")]
        public bool StatusBarVisible {
            get => _statusBarVisible;
            set {
                _statusBarVisible = value;
                updateParent();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Plain auto-properties: setting them does not call updateParent. LoadFromXML fills the
        /// two rule strings from the file, whereas SaveToXML writes the parent's live rules, not
        /// these values.
        /// </summary>
        public String SelectedGroupRules { get; set; }
        public String GroupRules { get; set; }
        public bool DisplayHexa { get; set; }
        /// <summary>
        /// While true, updateParent returns at once, so setters only store values and the parent is
        /// neither updated, repainted nor marked Modified.
        /// </summary>
        internal bool Init { get; set; } = false;

        #endregion

        /// <summary>
        /// For example, with the default name and no parent this gives "ZaltarixControl (-)".
        /// </summary>
        public override string ToString() {
            return Name + " (" + (_parentControl != null ? _parentControl.Name : "-") + ")";
        }

        public void BeginInit() {
        }

        public void EndInit() {
        }

        /// <summary>
        /// Appends attributes to the given element, so node must belong to a document
        /// (OwnerDocument non-null) and _parentControl must be set. Colours are written as signed
        /// ARGB integers; for example Color.Yellow is FF FF FF 00, which is written as -256. The
        /// grid settings go into a new GRID_SETTINGS child element filled by
        /// ZaltarixGridUserSettings.SaveToXML.
        /// </summary>
        public virtual void SaveToXML(XmlNode node) {
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attr;

            attr = doc.CreateAttribute(XML_NAME);
            attr.Value = this.Name;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_TOP_COLOR);
            attr.Value = this._topMenuPanelBackColor.ToArgb().ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_MOUSE_OVER_COLOR);
            attr.Value = this._mouseOverColor.ToArgb().ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_TOP_COLOR);
            attr.Value = this._topMenuPanelBackColor.ToArgb().ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_TOPMENU_PANEL_VISIBLE);
            attr.Value = _topMenuPanelVisible ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_GROUPS_PANEL_VISIBLE);
            attr.Value = (_groupsPanelVisible) ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_ACTIONS_MENU_AVAILABLE);
            attr.Value = (_actionsMenuAvailable) ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_STATUS_BAR_VISIBLE);
            attr.Value = (_statusBarVisible) ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_HEXA);
            attr.Value = (DisplayHexa) ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            // These two attributes come from the parent control's current state, not from
            // SelectedGroupRules and GroupRules.
            attr = doc.CreateAttribute(XML_SELECTED_GROUP_LEVELS);
            attr.Value = _parentControl.GroupRules.CurrentItem;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_GROUP_LEVELS);
            attr.Value = _parentControl.GroupRulesString;
            node.Attributes.Append(attr);

            XmlNode subNode = doc.CreateNode(XmlNodeType.Element, XML_GRID_SETTINGS, null);
            _gridSettings.SaveToXML(subNode);
            node.AppendChild(subNode);
        }

        /// <summary>
        /// A null node is ignored and each missing attribute leaves its value unchanged, so a
        /// partial file only overwrites what it contains. Fields are assigned directly, not through
        /// the setters, so loading does not call updateParent.
        /// </summary>
        public virtual void LoadFromXML(XmlNode node) {
            if (node == null) return;
            if (node.Attributes[XML_NAME] != null) {
                Name = node.Attributes[XML_NAME].Value;
            }

            // When a colour fails to parse, TryParse returns false and the colour stays as it was;
            // the 0 left in colorInt is never applied.
            int colorInt = 0;
            if (node.Attributes[XML_TOP_COLOR] != null) {
                if (int.TryParse(node.Attributes[XML_TOP_COLOR].Value, out colorInt)) {
                    _topMenuPanelBackColor = Color.FromArgb(colorInt);
                }
            }
            if (node.Attributes[XML_MOUSE_OVER_COLOR] != null) {
                if (int.TryParse(node.Attributes[XML_MOUSE_OVER_COLOR].Value, out colorInt)) {
                    _mouseOverColor = Color.FromArgb(colorInt);
                }
            }

            // Booleans use an exact, case-sensitive comparison with Tools.TRUE_STRING, so any
            // other text reads as false.
            if (node.Attributes[XML_TOPMENU_PANEL_VISIBLE] != null) {
                _topMenuPanelVisible = node.Attributes[XML_TOPMENU_PANEL_VISIBLE].Value == Tools.TRUE_STRING;
            }

            if (node.Attributes[XML_GROUPS_PANEL_VISIBLE] != null) {
                _groupsPanelVisible = node.Attributes[XML_GROUPS_PANEL_VISIBLE].Value == Tools.TRUE_STRING;
            }

            if (node.Attributes[XML_ACTIONS_MENU_AVAILABLE] != null) {
                _actionsMenuAvailable = node.Attributes[XML_ACTIONS_MENU_AVAILABLE].Value == Tools.TRUE_STRING;
            }

            if (node.Attributes[XML_STATUS_BAR_VISIBLE] != null) {
                _statusBarVisible = node.Attributes[XML_STATUS_BAR_VISIBLE].Value == Tools.TRUE_STRING;
            }

            if (node.Attributes[XML_HEXA] != null) {
                DisplayHexa = node.Attributes[XML_HEXA].Value == Tools.TRUE_STRING;
            }

            if (node.Attributes[XML_SELECTED_GROUP_LEVELS] != null) {
                this.SelectedGroupRules = node.Attributes[XML_SELECTED_GROUP_LEVELS].Value;
            }
            if (node.Attributes[XML_GROUP_LEVELS] != null) {
                this.GroupRules = node.Attributes[XML_GROUP_LEVELS].Value;
            }

            // Only direct children named GRID_SETTINGS are used; if there are several, each is
            // loaded in turn into the same grid settings object.
            foreach (XmlNode subNode in node.ChildNodes) {
                switch (subNode.LocalName) {
                    case XML_GRID_SETTINGS: {
                            _gridSettings.LoadFromXML(subNode);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Order matters: AssignUserSettings gives the parent the new values before Invalidate
        /// schedules a repaint, and then Modified is set. Each step is skipped when _parentControl
        /// is null.
        /// </summary>
        protected void updateParent() {
            if (Init) {
                return;
            }
            _parentControl?.AssignUserSettings(this);
            // The as-cast switch calls Invalidate only when the parent is a WinForms UserControl;
            // other parent types still receive the settings and the Modified flag.
            switch (this._parentControl as System.Windows.Forms.UserControl) {
                case null:
                    break;
                default:
                    ((System.Windows.Forms.UserControl)_parentControl).Invalidate();
                    break;
            }
            if (_parentControl != null) _parentControl.Modified = true;
        }

        /// <summary>
        /// Each initializer assignment goes through a setter, so with a parent set and Init false,
        /// the parent receives the partly built clone six times and is marked Modified.
        /// </summary>
        public I_DordeRelettings Clone() {
            DordeRelettings res = new DordeRelettings(_parentControl) {
                TopMenuPanelVisible = TopMenuPanelVisible,
                GroupsPanelVisible = GroupsPanelVisible,
                ActionsMenuAvailable = ActionsMenuAvailable,
                StatusBarVisible = StatusBarVisible,
                TopMenuBackColor = TopMenuBackColor,
                MouseOverColor = MouseOverColor
            };

            // These assignments set the clone's own grid settings object directly and bypass this
            // class's GridSettings setter, so they trigger no updateParent from here.
            res.GridSettings.BackColorActive = this.GridSettings.BackColorActive;
            res.GridSettings.BackColorNotActive = this.GridSettings.BackColorNotActive;
            res.GridSettings.ForeColorActive = this.GridSettings.ForeColorActive;
            res.GridSettings.ForeColorNotActive = this.GridSettings.ForeColorNotActive;

            return res;
        }

        /// <summary>
        /// Cached document reused by ToXML_string, created on the first call.
        /// </summary>
        protected XmlDocument _innerDoc = null;

        public string ToXML_string() {
            if (_innerDoc == null) {
                _innerDoc = new XmlDocument();
            }
            // RemoveAll drops the root left by the previous call; without it, AppendChild would
            // throw on the second call because a document can have only one root element. Because
            // SaveToXML is virtual, a subclass also writes its extra attributes here.
            _innerDoc.RemoveAll();
            XmlNode settingsNode = _innerDoc.CreateNode(XmlNodeType.Element, "SETTINGS_BASED", null);
            _innerDoc.AppendChild(settingsNode);
            SaveToXML(settingsNode);
            return _innerDoc.OuterXml;
        }
        /// <summary>
        /// Counterpart to ToXML_string. Null or empty input changes nothing, and malformed XML
        /// makes LoadXml throw. Only top-level nodes are checked: the first SETTINGS_BASED element
        /// goes to the virtual LoadFromXML, and if there is none the settings stay as they were.
        /// </summary>
        public void FromXML_string(String xml_string) {
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(xml_string)) {
                doc.LoadXml(xml_string);
                foreach (XmlNode czk in doc.ChildNodes) {
                    if (czk.LocalName == "SETTINGS_BASED") {
                        LoadFromXML(czk);
                        return;
                    }
                }
            }
        }
    }
}
