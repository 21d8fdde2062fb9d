/*
 * Extends an SPN item with description, slot, properties, a timestamp, a custom repetition rate
 * and a custom priority, and saves them to XML along with the SPN's current value. When saving, a
 * text slot writes Value_String, any other slot writes Value, and with no slot the parent PGN's
 * whole payload is written as semicolon-joined bytes. Loading does not restore the parent link or
 * the typed value: it keeps the PGN number in PGN_Number_From_XML and the raw value text in
 * Value_XML for other code to resolve. With addChild, slot, description and properties are also
 * written as child nodes and read back from matching children.
 */
using System;
using System.Linq;
using Zaltarix.SAE_J1939.SAE_Declaration;
using System.Xml;
using App.Grid;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    public class SAE_Item_SPN_Full : SAE_Item_SPN_Base
    {

        SpnDescription m_SPNDesc;
        internal string SpnName
        {
            get
            {
                // Empty string rather than null when no description is set; SpnUnit behaves the
                // same way.
                return Description?.SPN_Name ?? "";
            }
        }
        internal string SpnUnit
        {
            get
            {
                return Description?.SPN_Unit ?? "";
            }
        }

        internal SpnDescription Description
        {
            get { return m_SPNDesc; }
            set { m_SPNDesc = value; }
        }

        /// <summary>
        /// Starts at 0; nothing in this class assigns it.
        /// </summary>
        public long TimeStamp { get; set; } = 0;

        private SlotInfo m_SlotSPN;
        internal SlotInfo Slot
        {
            get { return m_SlotSPN; }
            set { m_SlotSPN = value; }
        }

        private SpnProperties m_PropertiesSPN;
        internal SpnProperties PropertiesSPN
        {
            get { return m_PropertiesSPN; }
            set { m_PropertiesSPN = value; }
        }

        /// <summary>
        /// Stays -1 until a PGN_NUMBER attribute parses as an int.
        /// </summary>
        private int m_PGN_Number_From_XML = -1;
        internal int PGN_Number_From_XML
        {
            get { return m_PGN_Number_From_XML; }
            set { m_PGN_Number_From_XML = value; }
        }

        /// <summary>
        /// The new keyword hides the ItemTypeName inherited from SAE_Item_SPN_Base.
        /// </summary>
        internal new const string ItemTypeName = "SAE_ITEM_SPN_FULL";

        internal override string ItemName
        {
            get
            {
                return "SAE_ITEM_SPN_FULL";
            }
        }

        /// <summary>
        /// Starts at -1 and is written unchanged as REP_TIME.
        /// </summary>
        private int m_CustomRepRate = -1;
        public int CustomRepRate
        {
            get { return m_CustomRepRate; }
            set { m_CustomRepRate = value; }
        }

        private byte m_CustomPriority = 0;
        public byte CustomPriority
        {
            get { return m_CustomPriority; }
            set { m_CustomPriority = value; }
        }

        /// <summary>
        /// Joins bytes as decimal text separated by ';', e.g. {10, 20} gives "10;20" and an empty
        /// array gives ""; a null array throws NullReferenceException.
        /// </summary>
        static internal string JoinDataBytes(byte[] data)
        {
            string text = "";
            for (int i = 0; i < data.Length; i++)
            {
                text += data[i].ToString();
                if (i < data.Length - 1)
                {
                    text += ";";
                }
            }
            return text;
        }
        #region XML_Methods

        private const string NAME_SPN_NAME = "SPN_NAME";
        private const string NAME_PGN_NUMBER = "PGN_NUMBER";
        private const string NAME_REP_TIME = "REP_TIME";
        private const string NAME_PRIORITY = "PRIORITY";
        private const string NAME_SPN_VALUE = "SPN_VALUE";

        internal override XmlNode BuildXmlNode(XmlDocument sourceXML, bool addChild)
        {
            XmlNode newNode = base.BuildXmlNode(sourceXML, addChild);
            XmlAttribute attrib;
            //Adding SPN Name
            attrib = sourceXML.CreateAttribute(NAME_SPN_NAME);
            attrib.Value = SpnName;
            newNode.Attributes.Append(attrib);
            //Adding PGN Number
            attrib = sourceXML.CreateAttribute(NAME_PGN_NUMBER);
            // Written as an empty string when there is no parent; on load that value fails
            // int.TryParse and PGN_Number_From_XML stays -1.
            attrib.Value = ParentPGN?.PGN_Number.ToString() ?? "";
            newNode.Attributes.Append(attrib);
            attrib = sourceXML.CreateAttribute(NAME_REP_TIME);
            attrib.Value = CustomRepRate.ToString();
            newNode.Attributes.Append(attrib);
            attrib = sourceXML.CreateAttribute(NAME_PRIORITY);
            attrib.Value = CustomPriority.ToString();
            newNode.Attributes.Append(attrib);

            attrib = sourceXML.CreateAttribute(NAME_SPN_VALUE);
            // Remains empty when there is neither a slot nor a parent PGN.
            attrib.Value = "";
            if (Slot != null)
            {
                if (SlotChecker.IsTextSlot(Slot))
                {
                    attrib.Value = Value_String;
                }
                else
                {
                    // A null Value writes "", since Nullable.ToString returns an empty string; a
                    // number is formatted with the current culture.
                    attrib.Value = Value.ToString();
                }
            }
            else if (ParentPGN != null)
            {
                // With no slot, the value written is the parent's entire payload rather than a
                // single SPN value.
                attrib.Value = JoinDataBytes(ParentPGN.Data);
            }
            newNode.Attributes.Append(attrib);

            if (addChild)
            {
                // The slot is written through the node itself, while the description node is built
                // here and appended.
                SlotInfo.TagXML_Create(newNode, Slot);

                XmlNode descriptionNode;
                XmlNode propertiesNode;

                descriptionNode = SpnDescription.TagXML_Create(sourceXML, Description);
                newNode.AppendChild(descriptionNode);

                // The properties element is created and appended first, then
                // SpnProperties.TagXML_Create fills it in place.
                propertiesNode = sourceXML.CreateNode(XmlNodeType.Element, SpnProperties.TAG_NAME, null);
                newNode.AppendChild(propertiesNode);
                SpnProperties.TagXML_Create(propertiesNode, PropertiesSPN);

            }
            return newNode;
        }


        //Read from XML
        internal override void LoadFromXml(XmlNode node, bool addChild)
        {
            base.LoadFromXml(node, addChild);

            if (node.Attributes[NAME_PGN_NUMBER] != null)
            {
                int pgnNumber;
                if (int.TryParse(node.Attributes[NAME_PGN_NUMBER].Value, out pgnNumber))
                {
                    PGN_Number_From_XML = pgnNumber;
                }
            }



            if (node.Attributes[NAME_REP_TIME] != null)
            {
                int repRate;
                // A value that does not parse as an int leaves the current rate unchanged.
                if (int.TryParse(node.Attributes[NAME_REP_TIME].Value, out repRate))
                {
                    CustomRepRate = repRate;
                }
            }
            {
                byte priority;
                if (node.Attributes[NAME_PRIORITY] != null)
                {
                    // Text outside 0..255 fails byte.TryParse, e.g. "300", and the current
                    // priority is kept.
                    if (byte.TryParse(node.Attributes[NAME_PRIORITY].Value, out priority))
                    {
                        CustomPriority = priority;
                    }
                }
            }

            if (node.Attributes[NAME_SPN_VALUE] != null)
            {
                // Stored as raw text; turning it into Value or Value_String is left to other code.
                Value_XML = node.Attributes[NAME_SPN_VALUE].Value;
            }

            if (addChild)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    // The slot child is matched when its name contains SlotInfo.TAG_NAME, whereas
                    // description and properties need an exact name; a later matching child
                    // overwrites an earlier one.
                    if (child.LocalName.IndexOf(SlotInfo.TAG_NAME) > -1)
                    {
                        Slot = SlotInfo.FromXML(child);
                    }
                    if (child.LocalName == SpnDescription.TAG_NAME)
                    {
                        Description = SpnDescription.TagXML_Read(child);
                    }
                    if (child.LocalName == SpnProperties.TAG_NAME)
                    {
                        PropertiesSPN = SpnProperties.FromXML(child);
                    }
                }

            }
        }



        #endregion

    }
}
