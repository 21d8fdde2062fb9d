/*
 * Holds the settings for one transmitting ECU: its name, source address, three visibility flags, a
 * splitter distance, the tab pages that show it, a J1939 network member, and XML nodes carrying
 * SPN and DM transmit data and user settings. SaveToXml writes the name, address and flags as
 * attributes on a caller-supplied element and appends a NETWORK_MEMBER child that the network
 * member fills in. LoadFromXml reads the same attributes back and sorts the child elements by
 * local name, passing NETWORK_MEMBER to the network member and keeping the others by reference in
 * the XML node properties. The splitter distance, tab pages and stored XML nodes are not written
 * by SaveToXml.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using Zaltarix;
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;

using RenteRa;

namespace AssemblyLoading
{
    internal class TransmitterSettings
    {
        #region Attributes

        /// <summary>
        /// These defaults stay in place after loading whenever the matching attribute is absent,
        /// because LoadFromXml only assigns a property when it finds its attribute.
        /// </summary>
        private byte _SourceAddress = 0;
        private string _ECUName = null;
        private bool _Visible = true;
        private bool _SPN_Visible = true;
        private bool _DM_Visible = true;

        private int _SplitterDist;

        private TabPage _TabPage;
        private TabControl _SPN_DM_Control;
        private TabPage _SPN_TabPage;
        private TabPage _DM_TabPage;

        /// <summary>
        /// Created up front, so Description, SaveToXml and LoadFromXml can use it straight away.
        /// </summary>
        private J1939_NetworkMember _NetworkMember = new J1939_NetworkMember();

        private XmlNode _SPN_Tx_Data;
        private XmlNode _DM_Tx_Data;

        /// <summary>
        /// LoadFromXml assigns these the child elements of the loaded node itself, so they remain
        /// part of the document they were read from.
        /// </summary>
        private XmlNode _SPN_UserSettingsForMultiTransmitter;
        private XmlNode _DM_UserSettingsForMultiTransmitter;
        private XmlNode _SPN_UserSettings_string;
        private XmlNode _DM_UserSettings_string;

        private const string _NAME = "NAME";
        private const string _SA = "SA";
        private const string _ECU_VISIBLE = "VISIBLE";
        private const string _SPN_TX_VISIBLE = "SPN_TX_VISIBLE";
        /// <summary>
        /// The attribute name stored in files is "SPN_DM_VISIBLE"; both save and load go through
        /// this constant, so changing it changes what existing files are matched against.
        /// </summary>
        private const string _DM_TX_VISIBLE = "SPN_DM_VISIBLE";
        private const string _ECU = "NETWORK_MEMBER";
        private const string _SPN_TX_SETTINGS = "SPN_TX_SETTINGS";
        private const string _DM_TX_SETTINGS = "DM_TX_SETTINGS";
        private const string _SPN_TX_DATA = "SPN_TX_DATA";
        private const string _DM_TX_DATA = "DM_TX_DATA";


        #endregion

        #region Properties

        public byte SourceAddress
        {
            get
            {
                return _SourceAddress;
            }
            set
            {
                _SourceAddress = value;
            }
        }

        public string NetworkName
        {
            get
            {
                return _ECUName;
            }
            set
            {
                _ECUName = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;
            }
        }

        public bool SPN_Tx_Visible
        {
            get
            {
                return _SPN_Visible;
            }
            set
            {
                _SPN_Visible = value;
            }
        }

        public bool DM_Tx_Visible
        {
            get
            {
                return _DM_Visible;
            }
            set
            {
                _DM_Visible = value;
            }
        }

        public int SplitterDist
        {
            get
            {
                return _SplitterDist;
            }
            set
            {
                _SplitterDist = value;
            }
        }

        public TabPage ECU_TabPage
        {
            get
            {
                return _TabPage;
            }
            set
            {
                _TabPage = value;
            }
        }

        public TabControl SPN_DM_Control
        {
            get
            {
                return _SPN_DM_Control;
            }
            set
            {
                _SPN_DM_Control = value;
            }
        }

        public TabPage SPN_TabPage
        {
            get
            {
                return _SPN_TabPage;
            }
            set
            {
                _SPN_TabPage = value;
            }
        }

        public TabPage DM_TabPage
        {
            get
            {
                return _DM_TabPage;
            }
            set
            {
                _DM_TabPage = value;
            }
        }

        public J1939_NetworkMember NetworkMember
        {
            get
            {
                return _NetworkMember;
            }
            set
            {
                _NetworkMember = value;
            }
        }
        public XmlNode SPN_Tx_Data
        {
            get
            {
                return _SPN_Tx_Data;
            }
            set
            {
                _SPN_Tx_Data = value;
            }
        }
        public XmlNode DM_Tx_Data
        {
            get
            {
                return _DM_Tx_Data;
            }
            set
            {
                _DM_Tx_Data = value;
            }
        }
        public XmlNode SPN_UserSettingsForMultiTransmitter
        {
            get
            {
                return _SPN_UserSettingsForMultiTransmitter;
            }
            set
            {
                _SPN_UserSettingsForMultiTransmitter = value;
            }
        }

        public XmlNode DM_UserSettingsForMultiTransmitter
        {
            get
            {
                return _DM_UserSettingsForMultiTransmitter;
            }
            set
            {
                _DM_UserSettingsForMultiTransmitter = value;
            }
        }

        public XmlNode SPN_UserSettings_string
        {
            get
            {
                return _SPN_UserSettings_string;
            }
            set
            {
                _SPN_UserSettings_string = value;
            }
        }

        public XmlNode DM_UserSettings_string
        {
            get
            {
                return _DM_UserSettings_string;
            }
            set
            {
                _DM_UserSettings_string = value;
            }
        }

        public string Description
        {
            get
            {
                // If NetworkName is "Engine" and SourceAddress is 61, this gives "SA:Engine 0x3D "
                // followed by the manufacturer name, or nothing after the space when
                // MemberManufacturer is null. A null NetworkName adds nothing between "SA:" and "
                // 0x".
                return "SA:" + NetworkName + " 0x" + SourceAddress.ToString("X2") + " " + NetworkMember.MemberManufacturer?.Name;
            }
        }


        #endregion

        #region Functions

        /// <summary>
        /// Needs a node that has an OwnerDocument and an Attributes collection, such as an element,
        /// since every new attribute and child is created through that document.
        /// </summary>
        public void SaveToXml(XmlNode ECUNode)
        {
            XmlDocument xdoc = ECUNode.OwnerDocument;

            XmlAttribute xAttr = xdoc.CreateAttribute(_NAME);
            xAttr.Value = NetworkName;
            // XmlAttributeCollection.Append replaces an existing attribute with the same name, so
            // saving again into the same element overwrites these values rather than adding
            // copies.
            ECUNode.Attributes.Append(xAttr);

            xAttr = xdoc.CreateAttribute(_SA);
            // Written in decimal, for example 61 and not "3D", because LoadFromXml parses it with
            // Byte.TryParse, which expects decimal. Hex appears only in Description.
            xAttr.Value = SourceAddress.ToString();

            ECUNode.Attributes.Append(xAttr);

            xAttr = xdoc.CreateAttribute(_ECU_VISIBLE);

            // Flags are stored as "1" or "0". LoadFromXml treats only "1" as true.
            xAttr.Value = Visible == true ? "1" : "0";
            ECUNode.Attributes.Append( xAttr );

            xAttr = xdoc.CreateAttribute(_SPN_TX_VISIBLE);
            xAttr.Value = SPN_Tx_Visible == true ? "1" : "0";
            ECUNode.Attributes.Append(xAttr);


            xAttr = xdoc.CreateAttribute(_DM_TX_VISIBLE);
            xAttr.Value = DM_Tx_Visible == true ? "1" : "0";
            ECUNode.Attributes.Append(xAttr);
            
            // The child is created with no namespace and is filled by the network member before it
            // is attached to ECUNode.
            XmlNode xNode = xdoc.CreateNode(XmlNodeType.Element, _ECU, null);
            NetworkMember.SaveToXML(xNode);
            
            ECUNode.AppendChild(xNode);
        }

        public void LoadFromXml(XmlNode ECUNode)
        {
            byte code = 0;

            if (ECUNode.Attributes[_NAME] != null)
            {
                NetworkName = ECUNode.Attributes[_NAME].Value;
            }

            if (ECUNode.Attributes[_SA] != null)
            {
                // A non-numeric value, or one outside 0 to 255 such as "300", fails to parse, and
                // the current SourceAddress is kept.
                if (Byte.TryParse(ECUNode.Attributes[_SA].Value, out code))
                {
                    SourceAddress = code;
                }
            }

            if (ECUNode.Attributes[_ECU_VISIBLE] != null)
            {
                // Any value other than exactly "1", including "true", sets the flag to false.
                Visible = ECUNode.Attributes[_ECU_VISIBLE].Value == "1" ? true : false;
            }

            if (ECUNode.Attributes[_SPN_TX_VISIBLE] != null)
            {
                SPN_Tx_Visible = ECUNode.Attributes[_SPN_TX_VISIBLE].Value == "1" ? true : false;
            }

            if (ECUNode.Attributes[_DM_TX_VISIBLE] != null)
            {
                DM_Tx_Visible = ECUNode.Attributes[_DM_TX_VISIBLE].Value == "1" ? true : false;
            }

            // Matching uses LocalName, so a namespace prefix does not affect which branch runs.
            // Children with other names are skipped. If a name appears more than once, each
            // NETWORK_MEMBER child is passed to the network member in turn, and for the node
            // properties the last matching child wins.
            foreach (XmlNode xNode in ECUNode.ChildNodes)
            {
                if (xNode.LocalName == _ECU)
                {
                    NetworkMember.LoadFromXML(xNode);
                }
                else if (xNode.LocalName == _SPN_TX_SETTINGS)
                {
                    // The element is stored as is; its contents are not read here.
                    SPN_UserSettingsForMultiTransmitter = xNode;
                }
                else if (xNode.LocalName == _DM_TX_SETTINGS)
                {
                    DM_UserSettingsForMultiTransmitter = xNode;
                }
                else if (xNode.LocalName == _SPN_TX_DATA)
                {
                    SPN_Tx_Data = xNode;
                }
                else if (xNode.LocalName == _DM_TX_DATA)
                {
                    DM_Tx_Data = xNode;
                }
            }
        }
        #endregion
    }
}
