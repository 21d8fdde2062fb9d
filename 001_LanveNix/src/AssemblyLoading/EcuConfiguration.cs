/*
 * Holds the settings of one network node, keyed by a one-byte source address, and moves them to
 * and from an XML element. Scalar settings (name, address, flags, colour, expanded-node lists)
 * become attributes of that element. Five blocks of settings are kept as raw XML text, and each
 * becomes a child element that wraps the parsed text. SaveToXml writes into an element the caller
 * supplies, and LoadFromXml reads back the same attribute and element names, since both look up
 * every name by the same StringTable ids. ParseXmlNode and NodeToXmlString convert between the
 * stored strings and XmlNode objects, and CompareTo lets collections sort instances by address.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;


using System.Security;



using System.Text;
using System.Xml.XPath;


namespace AssemblyLoading
{
    /// <summary>
    /// Instances order by SourceAddress through IComparable, so a sorted list of configurations
    /// runs from the lowest address to the highest.
    /// </summary>
    class EcuConfiguration : IComparable
    {
        private const string NameAttribute = "NAME";

        private const string SourceAddressAttribute = "SA";

        private const string SpnTxVisibleAttribute = "SPN_TX_VISIBLE";

        private const string DmTxVisibleAttribute = "SPN_DM_VISIBLE";

        private const string NetworkMemberNode = "NETWORK_MEMBER";

        private const string SpnTxSettingsNode = "SPN_TX_SETTINGS";

        private const string DmTxSettingsNode = "DM_TX_SETTINGS";

        private const string SpnTxDataNode = "SPN_TX_DATA";

        private const string DmTxDataNode = "DM_TX_DATA";

        private const string SpnTxHexaAttribute = "SPN_TX_HEXA";

        private const string DmTxHexaAttribute = "DM_TX_HEXA";

        private const string SpnTxExpandedAttribute = "SPN_TX_EXPANDED";

        private const string DmTxExpandedAttribute = "DM_TX_EXPANDED";

        private const string Dm2Attribute = "DM_2";

        private const string Dm3Attribute = "DM_3";

        private const string ColorAttribute = "COLOR";

        private const string SpnTxEnableAttribute = "SPN_TX_ENABLE";

        private const string DmTxEnableAttribute = "SPN_DM_ENABLE";

        /// <summary>
        /// Raw XML text of the SPN settings block; SaveToXml parses it into its own child element,
        /// and LoadFromXml refills it with the OuterXml of that element's first child.
        /// </summary>
        private string settingsSpn;

        private string settingsDm;

        private bool spnTxEnable;

        private bool dmTxEnable;

        /// <summary>
        /// Like the other XML-text fields, an empty or null value makes SaveToXml write only the
        /// empty wrapper element, which loads back as an empty string.
        /// </summary>
        private string networkMemberString;

        private string spnCollectionOutString;

        private string dtcCollectionOutString;

        private bool hexaModeSpn;

        private bool hexaModeDm;

        /// <summary>
        /// The two modified flags are neither written by SaveToXml nor read by LoadFromXml, so they
        /// last only as long as the instance.
        /// </summary>
        private bool modifiedSpn;

        private bool modifiedDm;

        private bool dm3Support;

        private bool dm2Support;

        /// <summary>
        /// Name and display name start from the same StringTable entry, but only Name is persisted,
        /// so a freshly loaded instance keeps this default display name.
        /// </summary>
        private string name = StringTable.GetString(4628);

        private string displayName = StringTable.GetString(4628);

        /// <summary>
        /// The colour stays MistyRose until LoadFromXml finds a colour attribute that parses as an
        /// int.
        /// </summary>
        private Color topColor = Color.MistyRose;

        /// <summary>
        /// This default holds until the setter or LoadFromXml replaces it; a saved address that
        /// fails byte parsing leaves the current value unchanged.
        /// </summary>
        private byte sourceAddress = 254;

        /// <summary>
        /// Visibility flags default to true, while the enable, hexa and DM support flags default to
        /// false; LoadFromXml keeps whatever value is current for any attribute the element lacks.
        /// </summary>
        private bool spnTxVisible = true;

        private bool dmTxVisible = true;

        /// <summary>
        /// Expanded-node lists start as empty strings, and they are written and read back as
        /// attribute text without any conversion.
        /// </summary>
        private string expandedNodesSpn = string.Empty;

        private string expandedNodesDm = string.Empty;

        public byte SourceAddress
        {
            get
            {
                return sourceAddress;
            }
            set
            {
                sourceAddress = value;
            }
        }

        /// <summary>
        /// Sorts ascending by address: an instance at 0x10 returns a negative value against one at
        /// 0x20. A null argument or one of another type makes the as-cast yield null, and reading
        /// SourceAddress on it throws NullReferenceException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            return SourceAddress.CompareTo((obj as EcuConfiguration).SourceAddress);
        }

        /// <summary>
        /// Builds a label from two StringTable fragments around the address and the name. With
        /// hexadecimal false, the byte is concatenated in decimal, so address 31 appears as "31";
        /// otherwise FormatHexaByte supplies the text.
        /// </summary>
        public string Describe(bool hexadecimal)
        {
            if (hexadecimal)
            {
                return StringTable.GetString(4433) + Zaltarix.SAE_J1939_Controls.CommonItems.FormatHexaByte(SourceAddress) + StringTable.GetString(4436) + Name;
            }
            return StringTable.GetString(4433) + SourceAddress + StringTable.GetString(4436) + Name;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
            }
        }

        public Color TopColor
        {
            get
            {
                return topColor;
            }
            set
            {
                topColor = value;
            }
        }

        public string Settings_SPN
        {
            get
            {
                return settingsSpn;
            }
            set
            {
                settingsSpn = value;
            }
        }

        public string Settings_DM
        {
            get
            {
                return settingsDm;
            }
            set
            {
                settingsDm = value;
            }
        }

        public bool SPN_Tx_Visible
        {
            get
            {
                return spnTxVisible;
            }
            set
            {
                spnTxVisible = value;
            }
        }

        public bool DM_Tx_Visible
        {
            get
            {
                return dmTxVisible;
            }
            set
            {
                dmTxVisible = value;
            }
        }

        public bool SPN_Tx_Enable
        {
            get
            {
                return spnTxEnable;
            }
            set
            {
                spnTxEnable = value;
            }
        }

        public bool DM_Tx_Enable
        {
            get
            {
                return dmTxEnable;
            }
            set
            {
                dmTxEnable = value;
            }
        }

        public string NetworMemberString
        {
            get
            {
                return networkMemberString;
            }
            set
            {
                networkMemberString = value;
            }
        }

        public string SPN_Collection_Out_string
        {
            get
            {
                return spnCollectionOutString;
            }
            set
            {
                spnCollectionOutString = value;
            }
        }

        public string DTC_Collection_Out_string
        {
            get
            {
                return dtcCollectionOutString;
            }
            set
            {
                dtcCollectionOutString = value;
            }
        }

        public string ExpandedNodes_SPN
        {
            get
            {
                return expandedNodesSpn;
            }
            set
            {
                expandedNodesSpn = value;
            }
        }

        public string ExpandedNodes_DM
        {
            get
            {
                return expandedNodesDm;
            }
            set
            {
                expandedNodesDm = value;
            }
        }

        public bool HexaMode_SPN
        {
            get
            {
                return hexaModeSpn;
            }
            set
            {
                hexaModeSpn = value;
            }
        }

        public bool HexaMode_DM
        {
            get
            {
                return hexaModeDm;
            }
            set
            {
                hexaModeDm = value;
            }
        }

        public bool Modified_SPN
        {
            get
            {
                return modifiedSpn;
            }
            set
            {
                modifiedSpn = value;
            }
        }

        public bool Modified_DM
        {
            get
            {
                return modifiedDm;
            }
            set
            {
                modifiedDm = value;
            }
        }

        public bool DM3_Support
        {
            get
            {
                return dm3Support;
            }
            set
            {
                dm3Support = value;
            }
        }

        public bool DM2_Support
        {
            get
            {
                return dm2Support;
            }
            set
            {
                dm2Support = value;
            }
        }

        /// <summary>
        /// Appends twelve attributes to node and then five child elements, in a fixed order, using
        /// the same StringTable ids that LoadFromXml looks up.
        /// </summary>
        public void SaveToXml(XmlNode node)
        {
            XmlAttribute attribute;
            // Every attribute and element must be created by the document that owns node, because
            // appending a node from another document throws.
            XmlDocument document = node.OwnerDocument;
            attribute = document.CreateAttribute(StringTable.GetString(4198));
            attribute.Value = Name;
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4207));
            // The address is stored in decimal, for example 0x1F as "31", which byte.TryParse in
            // LoadFromXml reads back.
            attribute.Value = SourceAddress.ToString();
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4227));
            // This is the same attribute object under a second name, so setting
            // visibleAttribute.Value fills in the attribute appended just below.
            System.Xml.XmlAttribute visibleAttribute = attribute;
            string visibleValue;
            if (!SPN_Tx_Visible)
            {
                visibleValue = StringTable.GetString(647);
            }
            else
            {
                visibleValue = StringTable.GetString(4);
            }
            visibleAttribute.Value = visibleValue;
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4256));
            // Booleans are written as StringTable entry 4 when true and entry 647 when false; on
            // load, only an exact match with entry 4 counts as true.
            attribute.Value = DM_Tx_Visible ? StringTable.GetString(4) : StringTable.GetString(647);
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4441));
            // The colour is stored as its signed ARGB integer: opaque blue, with bytes FF 00 00
            // FF, becomes 0xFF0000FF, which is -16776961, and Color.FromArgb(int) in LoadFromXml
            // restores alpha and all three channels.
            attribute.Value = TopColor.ToArgb().ToString();
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4452));
            attribute.Value = SPN_Tx_Enable ? StringTable.GetString(4) : StringTable.GetString(647);
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4479));
            attribute.Value = DM_Tx_Enable ? StringTable.GetString(4) : StringTable.GetString(647);
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4506));
            attribute.Value = HexaMode_SPN ? StringTable.GetString(4) : StringTable.GetString(647);
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4529));
            attribute.Value = HexaMode_DM ? StringTable.GetString(4) : StringTable.GetString(647);
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4550));
            attribute.Value = DM2_Support ? StringTable.GetString(4) : StringTable.GetString(647);
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4559));
            attribute.Value = DM3_Support ? StringTable.GetString(4) : StringTable.GetString(647);
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4568));
            attribute.Value = ExpandedNodes_SPN;
            node.Attributes.Append(attribute);
            attribute = document.CreateAttribute(StringTable.GetString(4599));
            attribute.Value = ExpandedNodes_DM;
            node.Attributes.Append(attribute);

            // Each of the five wrapper elements is appended even when its string is empty, so a
            // saved node always has the same child layout.
            XmlNode element = document.CreateNode(XmlNodeType.Element, StringTable.GetString(4285), null);
            node.AppendChild(element);
            if (!string.IsNullOrEmpty(NetworMemberString))
            {
                XmlNode networkMemberNode = ParseXmlNode(NetworMemberString);
                // The parsed node belongs to the separate XmlDocument made by ParseXmlNode, so it
                // is deep-copied with ImportNode before appending; appending it directly would
                // throw because it comes from another document.
                element.AppendChild(document.ImportNode(networkMemberNode, true));
            }
            element = document.CreateNode(XmlNodeType.Element, StringTable.GetString(4374), null);
            node.AppendChild(element);
            if (!string.IsNullOrEmpty(SPN_Collection_Out_string))
            {
                System.Xml.XmlNode spnCollectionNode = ParseXmlNode(SPN_Collection_Out_string);
                element.AppendChild(document.ImportNode(spnCollectionNode, true));
            }
            element = document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(4397), null);
            node.AppendChild(element);
            if (!string.IsNullOrEmpty(DTC_Collection_Out_string))
            {
                System.Xml.XmlNode dtcCollectionNode = ParseXmlNode(DTC_Collection_Out_string);
                element.AppendChild(document.ImportNode(dtcCollectionNode, true));
            }
            element = document.CreateNode(XmlNodeType.Element, StringTable.GetString(4314), null);
            node.AppendChild(element);
            if (!string.IsNullOrEmpty(Settings_SPN))
            {
                XmlNode spnSettingsNode = ParseXmlNode(Settings_SPN);
                element.AppendChild(document.ImportNode(spnSettingsNode, true));
            }
            element = document.CreateNode(XmlNodeType.Element, StringTable.GetString(4345), null);
            node.AppendChild(element);
            if (!string.IsNullOrEmpty(Settings_DM))
            {
                XmlNode dmSettingsNode = ParseXmlNode(Settings_DM);
                element.AppendChild(document.ImportNode(dmSettingsNode, true));
            }
        }

        /// <summary>
        /// Reads attributes and child elements that SaveToXml wrote, treating each one as optional,
        /// so a missing attribute leaves the matching property at its current or default value.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            byte address = 0;
            if (node.Attributes[StringTable.GetString(4198)] != null)
            {
                Name = node.Attributes[StringTable.GetString(4198)].Value;
            }
            if (node.Attributes[StringTable.GetString(4207)] != null)
            {
                // A value out of byte range such as "300", or a hex form such as "0x1F", fails
                // TryParse, and the previous address is kept.
                if (byte.TryParse(node.Attributes[StringTable.GetString(4207)].Value, out address))
                {
                    SourceAddress = address;
                }
            }
            if (node.Attributes[StringTable.GetString(4227)] != null)
            {
                // Any value other than StringTable entry 4, including entry 647 or an unexpected
                // string, sets the flag to false.
                SPN_Tx_Visible = node.Attributes[StringTable.GetString(4227)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4256)] != null)
            {
                DM_Tx_Visible = node.Attributes[StringTable.GetString(4256)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4452)] != null)
            {
                SPN_Tx_Enable = node.Attributes[StringTable.GetString(4452)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4479)] != null)
            {
                DM_Tx_Enable = node.Attributes[StringTable.GetString(4479)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4506)] != null)
            {
                HexaMode_SPN = node.Attributes[StringTable.GetString(4506)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4529)] != null)
            {
                HexaMode_DM = node.Attributes[StringTable.GetString(4529)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4550)] != null)
            {
                DM2_Support = node.Attributes[StringTable.GetString(4550)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4559)] != null)
            {
                DM3_Support = node.Attributes[StringTable.GetString(4559)].Value == StringTable.GetString(4);
            }
            if (node.Attributes[StringTable.GetString(4568)] != null)
            {
                ExpandedNodes_SPN = node.Attributes[StringTable.GetString(4568)].Value;
            }
            if (node.Attributes[StringTable.GetString(4599)] != null)
            {
                ExpandedNodes_DM = node.Attributes[StringTable.GetString(4599)].Value;
            }
            int argb;
            if (node.Attributes[StringTable.GetString(4441)] != null)
            {
                // The colour is replaced only when the text parses as a 32-bit integer; negative
                // numbers are expected here, since opaque colours have their top bit set.
                if (int.TryParse(node.Attributes[StringTable.GetString(4441)].Value, out argb))
                {
                    TopColor = Color.FromArgb(argb);
                }
            }
            // Child elements are matched by local name, and unrecognised children are skipped; if
            // a name appears twice, the later element's content wins.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == StringTable.GetString(4285))
                {
                    // Only the first child of each wrapper is kept. An empty wrapper has no first
                    // child, so the string becomes "", and SaveToXml later writes an empty wrapper
                    // again.
                    NetworMemberString = NodeToXmlString(child.FirstChild);
                }
                else if (child.LocalName == StringTable.GetString(4314))
                {
                    Settings_SPN = NodeToXmlString(child.FirstChild);
                }
                else if (child.LocalName == StringTable.GetString(4345))
                {
                    Settings_DM = NodeToXmlString(child.FirstChild);
                }
                else if (child.LocalName == StringTable.GetString(4374))
                {
                    SPN_Collection_Out_string = NodeToXmlString(child.FirstChild);
                }
                else if (child.LocalName == StringTable.GetString(4397))
                {
                    DTC_Collection_Out_string = NodeToXmlString(child.FirstChild);
                }
            }
        }

        /// <summary>
        /// Turns stored XML text into a node by loading it into a fresh XmlDocument; null or empty
        /// text returns null without loading, and malformed text makes LoadXml throw XmlException.
        /// </summary>
        public static XmlNode ParseXmlNode(string xml)
        {
            XmlDocument document = new System.Xml.XmlDocument();
            // With no resolver, external DTDs or entities that the text refers to are not fetched
            // while loading.
            document.XmlResolver = null;
            if (!string.IsNullOrEmpty(xml))
            {
                document.LoadXml(xml);
                // The first top-level node is returned; strings produced by NodeToXmlString are an
                // element's OuterXml, so this is that element.
                return document.ChildNodes[0];
            }
            return null;
        }

        /// <summary>
        /// Returns "" for null rather than null, so an empty wrapper element on load yields an
        /// empty string, which SaveToXml skips through its IsNullOrEmpty checks.
        /// </summary>
        public static string NodeToXmlString(XmlNode node)
        {
            if (node == null)
            {
                return "";
            }
            return node.OuterXml;
        }

    }
}
