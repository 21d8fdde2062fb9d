using System.Globalization;
using System.Xml;

namespace App.Grid
{
    /// <summary name="SpnProperties">
    /// Position of an SPN inside its PGN payload. Positions are 0-based: StartPosByte is the byte
    /// index, StartPosBit the bit inside that byte, Length the width in bits.
    /// </summary>
    internal class SpnProperties
    {
        /// <summary>
        /// Name of the element that holds the properties in item and SPN XML.
        /// </summary>
        public const string TAG_NAME = "SpnProperties";

        private const string XML_START_POS_BYTE = "StartPosByte";
        private const string XML_START_POS_BIT = "StartPosBit";
        private const string XML_LENGTH = "Length";

        public int StartPosByte { get; set; }

        public int StartPosBit { get; set; }

        /// <summary>
        /// Get / set the width in bits.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Writes the three values as decimal attributes onto the caller's element, which the
        /// caller has already named and placed. Null properties write nothing.
        /// </summary>
        public static void TagXML_Create(XmlNode element, SpnProperties properties)
        {
            if (element == null || properties == null)
            {
                return;
            }
            XmlDocument doc = element.OwnerDocument;
            WriteAttribute(doc, element, XML_START_POS_BYTE, properties.StartPosByte);
            WriteAttribute(doc, element, XML_START_POS_BIT, properties.StartPosBit);
            WriteAttribute(doc, element, XML_LENGTH, properties.Length);
        }

        /// <summary>
        /// Reads properties written by TagXML_Create. A missing or unparsable attribute gives 0;
        /// a null node gives null.
        /// </summary>
        public static SpnProperties FromXML(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            return new SpnProperties()
            {
                StartPosByte = ReadInt(node, XML_START_POS_BYTE),
                StartPosBit = ReadInt(node, XML_START_POS_BIT),
                Length = ReadInt(node, XML_LENGTH)
            };
        }

        private static void WriteAttribute(XmlDocument doc, XmlNode element, string name, int value)
        {
            XmlAttribute attribute = doc.CreateAttribute(name);
            attribute.Value = value.ToString(CultureInfo.InvariantCulture);
            element.Attributes.Append(attribute);
        }

        private static int ReadInt(XmlNode node, string name)
        {
            int value;
            string text = node.Attributes?[name]?.Value;
            if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }
    }
}
