using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace App.Grid
{
    /// <summary>
    /// PGN Listenelement
    /// </summary>
    class PgnDescription
    {
        /// <summary>
        /// Data holder for one PGN list entry. Nothing is validated; strings stay null and the
        /// number stays 0 until set.
        /// </summary>
        int _pgn_Number;
        string _PGN_Label;
        string _PGN_Abreviation;
        string _PGN_Comment;

        public int PGN_Number
        {
            get
            {
                return _pgn_Number;
            }
            set
            {
                _pgn_Number = value;
            }
        }

        public string PGN_Label
        {
            get
            {
                return _PGN_Label;
            }
            set
            {
                _PGN_Label = value;
            }
        }

        public string PGN_Acronym
        {
            get
            {
                return _PGN_Abreviation;
            }
            set
            {
                _PGN_Abreviation = value;
            }
        }

        public string PGN_Comment
        {
            get
            {
                return _PGN_Comment;
            }
            set
            {
                _PGN_Comment = value;
            }
        }

        /// <summary>
        /// Name of the element that holds a description in item XML.
        /// </summary>
        public const string c_SAE_PGN_NAMES = "SAE_PGN_NAMES";

        private const string XML_PGN_NUMBER = "PGN_NUMBER";
        private const string XML_PGN_LABEL = "PGN_LABEL";
        private const string XML_PGN_ACRONYM = "PGN_ACRONYM";
        private const string XML_PGN_COMMENT = "PGN_COMMENT";
        private const string XML_TRANSMISSION_RATE = "TRANSMISSION_RATE";
        private const string XML_NOT_DESTINATION_SPECIFIC = "NOT_DESTINATION_SPECIFIC";

        int _transmissionRate;
        bool _isNotDestinationSpecific;

        /// <summary>
        /// Default repetition rate in ms. 0 or less means the PGN is not sent periodically.
        /// </summary>
        public int TransmissionRate
        {
            get
            {
                return _transmissionRate;
            }
            set
            {
                _transmissionRate = value;
            }
        }

        /// <summary>
        /// True for PGNs that carry no destination address; a destination given for them is
        /// dropped when an item is created.
        /// </summary>
        public bool IsNotDestinationSpecific
        {
            get
            {
                return _isNotDestinationSpecific;
            }
            set
            {
                _isNotDestinationSpecific = value;
            }
        }

        /// <summary>
        /// Builds a c_SAE_PGN_NAMES element holding the description as attributes. A null
        /// description gives an empty element, so callers can append the result unchecked.
        /// Numbers are written in the invariant culture.
        /// </summary>
        public static XmlNode ToXmlNode(XmlDocument doc, PgnDescription d)
        {
            XmlElement node = doc.CreateElement(c_SAE_PGN_NAMES);
            if (d == null)
            {
                return node;
            }
            node.SetAttribute(XML_PGN_NUMBER, d.PGN_Number.ToString(CultureInfo.InvariantCulture));
            // Null texts are left out, so they read back as null.
            if (d.PGN_Label != null)
            {
                node.SetAttribute(XML_PGN_LABEL, d.PGN_Label);
            }
            if (d.PGN_Acronym != null)
            {
                node.SetAttribute(XML_PGN_ACRONYM, d.PGN_Acronym);
            }
            if (d.PGN_Comment != null)
            {
                node.SetAttribute(XML_PGN_COMMENT, d.PGN_Comment);
            }
            node.SetAttribute(XML_TRANSMISSION_RATE, d.TransmissionRate.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_NOT_DESTINATION_SPECIFIC, XmlConvert.ToString(d.IsNotDestinationSpecific));
            return node;
        }

        /// <summary>
        /// Reads a description written by ToXmlNode. A missing or unparsable attribute leaves
        /// that member at its default (null text, 0, false); a null node gives null.
        /// </summary>
        public static PgnDescription ParseNode(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            PgnDescription d = new PgnDescription();
            XmlAttributeCollection attributes = node.Attributes;
            if (attributes == null)
            {
                return d;
            }
            int number;
            if (attributes[XML_PGN_NUMBER] != null && int.TryParse(attributes[XML_PGN_NUMBER].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                d.PGN_Number = number;
            }
            d.PGN_Label = attributes[XML_PGN_LABEL]?.Value;
            d.PGN_Acronym = attributes[XML_PGN_ACRONYM]?.Value;
            d.PGN_Comment = attributes[XML_PGN_COMMENT]?.Value;
            int rate;
            if (attributes[XML_TRANSMISSION_RATE] != null && int.TryParse(attributes[XML_TRANSMISSION_RATE].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out rate))
            {
                d.TransmissionRate = rate;
            }
            bool notDestinationSpecific;
            if (attributes[XML_NOT_DESTINATION_SPECIFIC] != null && bool.TryParse(attributes[XML_NOT_DESTINATION_SPECIFIC].Value, out notDestinationSpecific))
            {
                d.IsNotDestinationSpecific = notDestinationSpecific;
            }
            return d;
        }



    }
}
