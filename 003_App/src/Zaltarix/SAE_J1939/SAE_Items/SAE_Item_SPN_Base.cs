/*
 * Identifies an SPN item by its number, its parent PGN's number and the base class's source and
 * destination addresses, and carries the SPN's value as a nullable number, as text and as raw XML
 * text. Only the SPN number is written to and read from XML here; the value fields and the parent
 * link are assigned by other code, with SAE_Item_SPN_Full filling Value_XML during its load.
 */
using System;
using System.Linq;
using Zaltarix.SAE_J1939.SAE_Declaration;
using System.Xml;


namespace Zaltarix.SAE_J1939.SAE_Items
{
    public class SAE_Item_SPN_Base : SAE_Item_Base
    {
        /// <summary>
        /// May be null; the comparison below then treats two items that both lack a parent as
        /// having the same PGN.
        /// </summary>
        private SAE_Item_PGN_Full m_PGN_Parent = null;
        private UInt32 m_SPN_Number = 0;
        private string m_Value_String = "";
        /// <summary>
        /// Receives the SPN_VALUE attribute text unconverted when SAE_Item_SPN_Full loads from XML.
        /// </summary>
        private string m_Value_XML = "";
        /// <summary>
        /// Null means no numeric value is held.
        /// </summary>
        private double? m_Value = null;

        internal UInt32 SPN_Number
        {
            get { return m_SPN_Number; }
            set { m_SPN_Number = value; }
        }

        internal Double? Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        internal string Value_String
        {
            get { return m_Value_String; }
            set { m_Value_String = value; }
        }

        internal string Value_XML
        {
            get { return m_Value_XML; }
            set { m_Value_XML = value; }
        }

        internal SAE_Item_PGN_Full ParentPGN
        {
            get { return m_PGN_Parent; }
            set { m_PGN_Parent = value; }
        }

        internal const string ItemTypeName = "SAE_ITEM_SPN_BASE";

        internal override string ItemName
        {
            get
            {
                return "SAE_ITEM_SPN_BASE";
            }
        }

        /// <summary>
        /// Matches only another SAE_Item_SPN_Base or subclass with equal SPN number, parent PGN
        /// number, source address and destination address; any other type returns false.
        /// </summary>
        internal override bool IsSamePgnAndAddress(SAE_Item_Base obj)
        {
            SAE_Item_SPN_Base spn = obj as SAE_Item_SPN_Base;
            if (spn != null)
            {
                if (spn.SPN_Number == this.SPN_Number)
                {
                    // The null-conditional reads compare as uint?, so two null parents are equal
                    // while one null and one set parent differ.
                    if (spn.ParentPGN?.PGN_Number == this.ParentPGN?.PGN_Number)
                    {
                        if (spn.SourceAddress == this.SourceAddress)
                        {
                            return spn.DestinationAddress == this.DestinationAddress;
                        }
                    }
                }
            }
            return false;
        }

        #region XML_Methods

        private const string NAME_SPN_NUMBER = "SPN_NUMBER";

        internal override XmlNode BuildXmlNode(XmlDocument sourceXML, bool addChild)
        {
            XmlNode newNode = base.BuildXmlNode(sourceXML, addChild);
            XmlAttribute attrib;
            //Adding SPN number
            attrib = sourceXML.CreateAttribute(NAME_SPN_NUMBER);
            attrib.Value = this.SPN_Number.ToString();
            newNode.Attributes.Append(attrib);


            return newNode;
        }



        //Read from XML
        internal override void LoadFromXml(XmlNode node, bool addChild)
        {
            base.LoadFromXml(node, addChild);

            if (node.Attributes[NAME_SPN_NUMBER] != null)
            {
                UInt32 spnNumber;
                // A value that does not parse as UInt32 leaves the current SPN number unchanged.
                if (UInt32.TryParse(node.Attributes[NAME_SPN_NUMBER].Value, out spnNumber))
                {
                    this.SPN_Number = spnNumber;
                }
            }
        }
        #endregion
    }
}
