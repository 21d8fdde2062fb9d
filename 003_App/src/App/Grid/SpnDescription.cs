using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace App.Grid
{
    /// <summary>
    /// SPN Listenelement
    /// </summary>
    class SpnDescription
    {
        /// <summary>
        /// Data holder for one SPN list entry. Nothing is validated; strings stay null and the
        /// number stays 0 until set.
        /// </summary>
        int _spn_Number;
        string _spn_Name;
        string _spn_Desc;
        string _spn_unit;

        public int SPN_Number
        {
            get
            {
                return _spn_Number;
            }
            set
            {
                _spn_Number = value;
            }
        }

        public string SPN_Name
        {
            get
            {
                return _spn_Name;
            }
            set
            {
                _spn_Name = value;
            }
        }

        public string SPN_Desc
        {
            get
            {
                return _spn_Desc;
            }
            set
            {
                _spn_Desc = value;
            }
        }

        public string SPN_Unit
        {
            get
            {
                return _spn_unit;
            }
            set
            {
                _spn_unit = value;
            }
        }

        /// <summary>
        /// Name of the element that holds a description in item XML.
        /// </summary>
        public const string TAG_NAME = "SPN_DESCRIPTION";

        private const string XML_SPN_NUMBER = "SPN_NUMBER";
        private const string XML_SPN_NAME = "SPN_NAME";
        private const string XML_SPN_DESC = "SPN_DESC";
        private const string XML_SPN_UNIT = "SPN_UNIT";

        /// <summary>
        /// Builds a TAG_NAME element holding the description as attributes. A null description
        /// gives an empty element, so callers can append the result unchecked. Null texts are
        /// left out.
        /// </summary>
        public static XmlNode TagXML_Create(XmlDocument doc, SpnDescription description)
        {
            XmlElement node = doc.CreateElement(TAG_NAME);
            if (description == null)
            {
                return node;
            }
            node.SetAttribute(XML_SPN_NUMBER, description.SPN_Number.ToString(CultureInfo.InvariantCulture));
            if (description.SPN_Name != null)
            {
                node.SetAttribute(XML_SPN_NAME, description.SPN_Name);
            }
            if (description.SPN_Desc != null)
            {
                node.SetAttribute(XML_SPN_DESC, description.SPN_Desc);
            }
            if (description.SPN_Unit != null)
            {
                node.SetAttribute(XML_SPN_UNIT, description.SPN_Unit);
            }
            return node;
        }

        /// <summary>
        /// Reads a description written by TagXML_Create. An element without attributes, as written
        /// for a null description, and a null node give null. Otherwise a missing text stays null
        /// and a missing or unparsable number stays 0.
        /// </summary>
        public static SpnDescription TagXML_Read(XmlNode node)
        {
            XmlAttributeCollection attributes = node?.Attributes;
            if (attributes == null || attributes.Count == 0)
            {
                return null;
            }
            SpnDescription description = new SpnDescription();
            int number;
            if (attributes[XML_SPN_NUMBER] != null && int.TryParse(attributes[XML_SPN_NUMBER].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                description.SPN_Number = number;
            }
            description.SPN_Name = attributes[XML_SPN_NAME]?.Value;
            description.SPN_Desc = attributes[XML_SPN_DESC]?.Value;
            description.SPN_Unit = attributes[XML_SPN_UNIT]?.Value;
            return description;
        }


    }
}
