using System;
using System.Globalization;
using System.Xml;

namespace Zaltarix.SAE_J1939.SAE_Items
{
    /// <summary>
    /// Base of every SAE item: addresses, activity, time of the last reception and transmission,
    /// and the XML attributes all items share.
    /// </summary>
    public class SAE_Item_Base
    {
        private const string NAME_SA = "SA";
        private const string NAME_DA = "DA";
        private const string NAME_ACTIVE = "ACTIVE";

        /// <summary>
        /// Characters accepted as the decimal point by ParseDouble, besides '.' and ','.
        /// </summary>
        public static char[] DecimalSeparators = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();

        #region Properties
        internal byte SourceAddress { get; set; }

        /// <summary>
        /// Null when the item has no destination.
        /// </summary>
        internal byte? DestinationAddress { get; set; }

        internal virtual bool IsActive { get; set; }

        internal bool MatchFilter { get; set; }

        internal ulong Last_RX { get; set; }

        internal ulong Last_TX { get; set; }

        /// <summary>
        /// Element name of the item in XML; the derived items give their own kind names.
        /// </summary>
        internal virtual string ItemName
        {
            get { return GetType().Name.ToUpperInvariant(); }
        }

        internal virtual string Description
        {
            get { return ""; }
        }
        #endregion

        #region Comparison
        internal virtual bool IsDuplicateOf(SAE_Item_Base newValue)
        {
            return false;
        }

        internal virtual bool MatchesItem(SAE_Item_Base other)
        {
            return false;
        }

        internal virtual bool IsSamePgnAndAddress(SAE_Item_Base obj)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Parses a number whatever decimal point it was written with: '.', ',' or one of
        /// DecimalSeparators. Blank or unparsable text gives false and 0.
        /// </summary>
        public static bool ParseDouble(string text, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            string normalised = text.Trim().Replace(',', '.');
            if (DecimalSeparators != null)
            {
                foreach (char separator in DecimalSeparators)
                {
                    normalised = normalised.Replace(separator, '.');
                }
            }
            return double.TryParse(normalised, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        #region XML
        internal virtual XmlNode BuildXmlNode(XmlDocument sourceXML, bool addChild)
        {
            XmlNode newNode = sourceXML.CreateNode(XmlNodeType.Element, ItemName, null);
            XmlAttribute attrib = sourceXML.CreateAttribute(NAME_SA);
            attrib.Value = SourceAddress.ToString();
            newNode.Attributes.Append(attrib);
            // A null destination is left out, so it is read back as null.
            if (DestinationAddress.HasValue)
            {
                attrib = sourceXML.CreateAttribute(NAME_DA);
                attrib.Value = DestinationAddress.Value.ToString();
                newNode.Attributes.Append(attrib);
            }
            attrib = sourceXML.CreateAttribute(NAME_ACTIVE);
            attrib.Value = IsActive ? "1" : "0";
            newNode.Attributes.Append(attrib);
            return newNode;
        }

        /// <summary>
        /// A missing or unparsable attribute keeps the current value.
        /// </summary>
        internal virtual void LoadFromXml(XmlNode node, bool addChild)
        {
            byte address;
            if (node.Attributes[NAME_SA] != null && byte.TryParse(node.Attributes[NAME_SA].Value, out address))
            {
                SourceAddress = address;
            }
            if (node.Attributes[NAME_DA] != null && byte.TryParse(node.Attributes[NAME_DA].Value, out address))
            {
                DestinationAddress = address;
            }
            if (node.Attributes[NAME_ACTIVE] != null)
            {
                string active = node.Attributes[NAME_ACTIVE].Value;
                if (active == "1" || active == "0")
                {
                    IsActive = active == "1";
                }
            }
        }

        internal virtual XmlNode ToXmlNode(XmlDocument doc, bool isFullXml)
        {
            return BuildXmlNode(doc, isFullXml);
        }

        internal virtual void LoadFromXmlNode(XmlNode node, bool isFullXml)
        {
            LoadFromXml(node, isFullXml);
        }
        #endregion
    }
}
