/*
 * Extends the base settings with three more panel visibility flags, handled the same way as the
 * base flags. Their setters store the value and call updateParent. SaveToXML adds them as
 * attributes on the same element after the base attributes, and LoadFromXML reads them after the
 * base has loaded, again without notifying the parent. The class's own Clone copies them along
 * with the base visibility flags, the colours and the grid colours.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

namespace Zaltarix.SAE_J1939_Controls {
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DordeRelettings_SPN : DordeRelettings {
        /// <summary>
        /// Extra attribute names written onto the same element as the base attributes, so they must
        /// not clash with the base names.
        /// </summary>
        protected const String XML_PGN_DATA_PANEL_VISIBLE = "PGN_DATA_PANEL_VISIBLE";
        protected const String XML_PGN_DESC_PANEL_VISIBLE = "PGN_DESC_PANEL_VISIBLE";
        protected const String XML_ADD_SPN_PANEL_VISIBLE = "ADD_SPN_PANEL_VISIBLE";

        #region PROPERTIES FOR DESIGNER
        /// <summary>
        /// All three default to true, and LoadFromXML keeps the current value when an attribute is
        /// absent.
        /// </summary>
        private bool _pgn_DataPanelVisible = true;
        private bool _pgn_DescriptionPanelVisible = true;
        private bool _add_spn_PanelVisible = true;

        public DordeRelettings_SPN(I_CommonZaltarixControl parentControl) : base(parentControl) {
        }

        /// <summary>
        /// Same store-then-updateParent pattern as the base setters.
        /// </summary>
        [Category("Elements visibility")]
        public bool PGN_DataPanelVisible {
            get => _pgn_DataPanelVisible;
            set {
                _pgn_DataPanelVisible = value;
                updateParent();
            }
        }
        [Category("Elements visibility")]
        public bool PGN_DescriptionPanelVisible {
            get => _pgn_DescriptionPanelVisible;
            set {
                _pgn_DescriptionPanelVisible = value;
                updateParent();
            }
        }
        [Category("Elements visibility")]
        public bool AddSPN_PanelVisible {
            get => _add_spn_PanelVisible;
            set {
                _add_spn_PanelVisible = value;
                updateParent();
            }
        }
        #endregion

        /// <summary>
        /// This hides the base Clone rather than overriding it. A call through a DordeRelettings or
        /// I_DordeRelettings reference therefore returns a plain DordeRelettings without the three
        /// panel flags. As in the base, each initializer assignment calls updateParent.
        /// </summary>
        public new DordeRelettings_SPN Clone() {
            DordeRelettings_SPN res = new DordeRelettings_SPN(_parentControl) {
                TopMenuPanelVisible = this.TopMenuPanelVisible,
                GroupsPanelVisible = this.GroupsPanelVisible,
                AddSPN_PanelVisible = this.AddSPN_PanelVisible,
                PGN_DataPanelVisible = this.PGN_DataPanelVisible,
                ActionsMenuAvailable = this.ActionsMenuAvailable,
                PGN_DescriptionPanelVisible = this.PGN_DescriptionPanelVisible,
                StatusBarVisible = this.StatusBarVisible,
                TopMenuBackColor = this.TopMenuBackColor,
                MouseOverColor = this.MouseOverColor
            };

            // Grid colours go straight onto the clone's own grid settings object, as in the base
            // Clone.
            res.GridSettings.BackColorActive = this.GridSettings.BackColorActive;
            res.GridSettings.BackColorNotActive = this.GridSettings.BackColorNotActive;
            res.GridSettings.ForeColorActive = this.GridSettings.ForeColorActive;
            res.GridSettings.ForeColorNotActive = this.GridSettings.ForeColorNotActive;

            return res;
        }

        /// <summary>
        /// Calling base first writes the base attributes and the GRID_SETTINGS child; these three
        /// attributes then join the same element. ToXML_string picks them up through the virtual
        /// call.
        /// </summary>
        public override void SaveToXML(XmlNode node) {
            base.SaveToXML(node);
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attr;
            attr = doc.CreateAttribute(XML_PGN_DATA_PANEL_VISIBLE);
            attr.Value = _pgn_DataPanelVisible ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_PGN_DESC_PANEL_VISIBLE);
            attr.Value = (_pgn_DescriptionPanelVisible) ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_ADD_SPN_PANEL_VISIBLE);
            attr.Value = (_add_spn_PanelVisible) ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

        }

        public override void LoadFromXML(XmlNode node) {
            // This guard is needed even though the base checks for null: the base's return only
            // leaves the base method, and node.Attributes below would then throw.
            if (node == null) return;
            base.LoadFromXML(node);
            // Same rule as the base: any value other than Tools.TRUE_STRING reads as false, and a
            // missing attribute keeps the current value.
            if (node.Attributes[XML_PGN_DATA_PANEL_VISIBLE] != null) {
                _pgn_DataPanelVisible = node.Attributes[XML_PGN_DATA_PANEL_VISIBLE].Value == Tools.TRUE_STRING;
            }

            if (node.Attributes[XML_PGN_DESC_PANEL_VISIBLE] != null) {
                _pgn_DescriptionPanelVisible = node.Attributes[XML_PGN_DESC_PANEL_VISIBLE].Value == Tools.TRUE_STRING;
            }

            if (node.Attributes[XML_ADD_SPN_PANEL_VISIBLE] != null) {
                _add_spn_PanelVisible = node.Attributes[XML_ADD_SPN_PANEL_VISIBLE].Value == Tools.TRUE_STRING;
            }
        }
    }
}
