using System;
using System.ComponentModel;
using System.Xml;

namespace Zaltarix.SAE_J1939_Controls {
    /// <summary>
    /// Settings of the DM listener and DM transmitter: the additional (DTC entry / request) panel
    /// and the DM2/DM3 support flags. They are saved as extra attributes on the same node as the
    /// base settings.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DordeRelettings_DM : DordeRelettings {
        protected const String XML_ADDITIONAL_PANEL_VISIBLE = "ADDITIONAL_PANEL_VISIBLE";
        protected const String XML_DM2_MPT_CM = "DM2_MPT_CM";
        protected const String XML_DM2_SUPPORT = "DM2_SUPPORT";
        protected const String XML_DM3_SUPPORT = "DM3_SUPPORT";

        #region PROPERTIES FOR DESIGNER
        /// <summary>
        /// The panel defaults to shown and the three flags to off, so XML without the attributes
        /// keeps those values.
        /// </summary>
        private bool _additionalPanelVisible = true;
        private bool _dm2_MPT_CM = false;
        private bool _dm2_Support = false;
        private bool _dm3_Support = false;

        public DordeRelettings_DM(I_CommonZaltarixControl parentControl) : base(parentControl) {
        }

        [Category("Elements visibility")]
        public bool AdditionalPanelVisible {
            get => _additionalPanelVisible;
            set {
                _additionalPanelVisible = value;
                updateParent();
            }
        }
        [Category("DM")]
        public bool DM2_MPT_CM {
            get => _dm2_MPT_CM;
            set {
                _dm2_MPT_CM = value;
                updateParent();
            }
        }
        [Category("DM")]
        public bool DM2_Support {
            get => _dm2_Support;
            set {
                _dm2_Support = value;
                updateParent();
            }
        }
        [Category("DM")]
        public bool DM3_Support {
            get => _dm3_Support;
            set {
                _dm3_Support = value;
                updateParent();
            }
        }
        #endregion

        /// <summary>
        /// The base writes its attributes and grid child first; these four are added to the same
        /// node.
        /// </summary>
        public override void SaveToXML(XmlNode node) {
            base.SaveToXML(node);
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attr;
            attr = doc.CreateAttribute(XML_ADDITIONAL_PANEL_VISIBLE);
            attr.Value = _additionalPanelVisible ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_DM2_MPT_CM);
            attr.Value = _dm2_MPT_CM ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_DM2_SUPPORT);
            attr.Value = _dm2_Support ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute(XML_DM3_SUPPORT);
            attr.Value = _dm3_Support ? Tools.TRUE_STRING : Tools.FALSE_STRING;
            node.Attributes.Append(attr);
        }

        /// <summary>
        /// Each flag keeps its current value when its attribute is absent; a null node changes
        /// nothing.
        /// </summary>
        public override void LoadFromXML(XmlNode node) {
            if (node == null) return;
            base.LoadFromXML(node);
            if (node.Attributes[XML_ADDITIONAL_PANEL_VISIBLE] != null) {
                _additionalPanelVisible = node.Attributes[XML_ADDITIONAL_PANEL_VISIBLE].Value == Tools.TRUE_STRING;
            }
            if (node.Attributes[XML_DM2_MPT_CM] != null) {
                _dm2_MPT_CM = node.Attributes[XML_DM2_MPT_CM].Value == Tools.TRUE_STRING;
            }
            if (node.Attributes[XML_DM2_SUPPORT] != null) {
                _dm2_Support = node.Attributes[XML_DM2_SUPPORT].Value == Tools.TRUE_STRING;
            }
            if (node.Attributes[XML_DM3_SUPPORT] != null) {
                _dm3_Support = node.Attributes[XML_DM3_SUPPORT].Value == Tools.TRUE_STRING;
            }
        }
    }
}
