using System;
using System.ComponentModel;
using System.Xml;

namespace Zaltarix.SAE_J1939_Controls {
    /// <summary>
    /// Settings of the PGN tracer and player: the panel with the decoded SPNs of the selected
    /// record, saved as one extra attribute on the base settings node.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DordeRelettings_Trace : DordeRelettings {
        protected const String XML_SPN_DATA_PANEL_VISIBLE = "SPN_DATA_PANEL_VISIBLE";

        private bool _spn_DataPanelVisible = true;

        public DordeRelettings_Trace(I_CommonZaltarixControl parentControl) : base(parentControl) {
        }

        [Category("Elements visibility")]
        public bool SPN_DataPanelVisible {
            get => _spn_DataPanelVisible;
            set {
                _spn_DataPanelVisible = value;
                updateParent();
            }
        }

        public override void SaveToXML(XmlNode node) {
            base.SaveToXML(node);
            XmlAttribute attr = node.OwnerDocument.CreateAttribute(XML_SPN_DATA_PANEL_VISIBLE);
            attr.Value = _spn_DataPanelVisible ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);
        }

        /// <summary>
        /// An absent attribute keeps the current value; a null node changes nothing.
        /// </summary>
        public override void LoadFromXML(XmlNode node) {
            if (node == null) return;
            base.LoadFromXML(node);
            if (node.Attributes[XML_SPN_DATA_PANEL_VISIBLE] != null) {
                _spn_DataPanelVisible = node.Attributes[XML_SPN_DATA_PANEL_VISIBLE].Value == Tools.TRUE_STRING;
            }
        }
    }
}
