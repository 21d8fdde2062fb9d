using System.Globalization;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Declaration;

namespace App.Grid
{
    /// <summary name="ItemProperties">
    /// Layout of one PGN item on the bus, copied from its PgnDefinition when the item is created.
    /// </summary>
    internal class ItemProperties
    {
        /// <summary>
        /// Name of the element that holds the properties in item XML.
        /// </summary>
        public const string c_SAE_PGN_PROPS = "SAE_PGN_PROPS";

        private const string XML_DATA_PAGE = "DP";
        private const string XML_EXTENDED_DATA_PAGE = "EDP";
        private const string XML_GROUP_EXTENSION = "GE";
        private const string XML_PDU_FORMAT = "PF";
        private const string XML_PDU_SPECIFIC = "PS";
        private const string XML_PRIORITY = "PRIORITY";
        private const string XML_PDU_TYPE = "PDU_TYPE";

        public byte DataPage { get; set; }

        public byte ExtendedDataPage { get; set; }

        public byte GroupExtension { get; set; }

        public byte PDU_Format { get; set; }

        /// <summary>
        /// Get / set the PDU specific byte. For PDU_1 formats it is overwritten with the
        /// destination address before sending.
        /// </summary>
        public byte PDU_Specific { get; set; }

        public byte Priority { get; set; }

        public PDUTypeEnum PDUType { get; set; }

        /// <summary>
        /// Builds a c_SAE_PGN_PROPS element holding the properties as decimal attributes. Null
        /// properties give an empty element, so callers can append the result unchecked.
        /// </summary>
        public static XmlNode ToXmlNode(XmlDocument doc, ItemProperties properties)
        {
            XmlElement node = doc.CreateElement(c_SAE_PGN_PROPS);
            if (properties == null)
            {
                return node;
            }
            node.SetAttribute(XML_DATA_PAGE, properties.DataPage.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_EXTENDED_DATA_PAGE, properties.ExtendedDataPage.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_GROUP_EXTENSION, properties.GroupExtension.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_PDU_FORMAT, properties.PDU_Format.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_PDU_SPECIFIC, properties.PDU_Specific.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_PRIORITY, properties.Priority.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_PDU_TYPE, properties.PDUType.ToString());
            return node;
        }

        /// <summary>
        /// Reads properties written by ToXmlNode. A missing or unparsable attribute leaves that
        /// member at its default (0, PDU_1); a null node gives null.
        /// </summary>
        public static ItemProperties ParseNode(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            ItemProperties properties = new ItemProperties();
            properties.DataPage = ReadByte(node, XML_DATA_PAGE);
            properties.ExtendedDataPage = ReadByte(node, XML_EXTENDED_DATA_PAGE);
            properties.GroupExtension = ReadByte(node, XML_GROUP_EXTENSION);
            properties.PDU_Format = ReadByte(node, XML_PDU_FORMAT);
            properties.PDU_Specific = ReadByte(node, XML_PDU_SPECIFIC);
            properties.Priority = ReadByte(node, XML_PRIORITY);
            PDUTypeEnum pduType;
            string text = node.Attributes?[XML_PDU_TYPE]?.Value;
            if (text != null && System.Enum.TryParse(text, out pduType))
            {
                properties.PDUType = pduType;
            }
            return properties;
        }

        private static byte ReadByte(XmlNode node, string name)
        {
            byte value;
            string text = node.Attributes?[name]?.Value;
            if (text != null && byte.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }
    }
}
