using System.Globalization;
using System.Xml;

namespace App.Grid
{
    /// <summary name="ProprietaryDataEntry">
    /// Proprietary PGN and SPN definitions of one source address, or of every sender when
    /// SourceAddress is null.
    /// </summary>
    internal class ProprietaryDataEntry
    {
        private const string XML_ENTRY = nameof(ProprietaryDataEntry);
        private const string XML_SOURCE_ADDRESS = nameof(SourceAddress);

        /// <summary>
        /// The sender these definitions belong to; null marks the entry shared by all senders.
        /// </summary>
        public byte? SourceAddress { get; set; }

        /// <summary>
        /// The entry's own definitions, with their own slots. Never null after construction.
        /// </summary>
        public PgnFilter InternalData { get; set; } = new PgnFilter();

        public PgnDefinition FindPgn(uint pgnNumber)
        {
            return InternalData.GetPgn(pgnNumber);
        }

        public Spn FindSpn(uint spnNumber)
        {
            return InternalData.FindSpn(spnNumber);
        }

        /// <summary>
        /// A ProprietaryDataEntry element: a decimal SourceAddress attribute only when one is set,
        /// and the definitions as children.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument doc)
        {
            XmlElement elem = doc.CreateElement(XML_ENTRY);
            if (SourceAddress.HasValue)
            {
                elem.SetAttribute(XML_SOURCE_ADDRESS, SourceAddress.Value.ToString(CultureInfo.InvariantCulture));
            }
            InternalData.AppendChildrenXml(elem, doc);
            return elem;
        }

        /// <summary>
        /// Reads an element written by ToXmlNode. Any other node (null, whitespace, another
        /// name) gives null. A missing or unparsable address gives a null SourceAddress.
        /// </summary>
        public static ProprietaryDataEntry FromXmlNode(XmlNode node)
        {
            if (node == null || node.NodeType != XmlNodeType.Element || node.LocalName != XML_ENTRY)
            {
                return null;
            }
            ProprietaryDataEntry entry = new ProprietaryDataEntry();
            byte sa;
            if (byte.TryParse(node.Attributes[XML_SOURCE_ADDRESS]?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out sa))
            {
                entry.SourceAddress = sa;
            }
            entry.InternalData = PgnFilter.FromXmlNode(node);
            return entry;
        }

        /// <summary>
        /// A deep copy, made through the XML pair, so the copy shares no definition with entry.
        /// </summary>
        public static ProprietaryDataEntry Copy(ProprietaryDataEntry entry)
        {
            return FromXmlNode(entry.ToXmlNode(new XmlDocument()));
        }
    }
}
