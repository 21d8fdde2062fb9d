using System.Globalization;
using System.Xml;

namespace App.Grid
{
    /// <summary name="SlotInfo">
    /// Describes how a raw SPN value is turned into a physical one: value = raw * Scaling +
    /// Offset, valid from RangeFrom to RangeTo. A slot marked ProprietaryIsASCII carries text.
    /// </summary>
    internal class SlotInfo
    {
        /// <summary>
        /// Name of the slot element in item XML. Item loaders match it as a part of the element
        /// name, so it is no part of the other child names (SPN_DESCRIPTION, SpnProperties).
        /// </summary>
        public const string TAG_NAME = "SLOT";

        private const string XML_ID = "ID";
        private const string XML_ID_STR = "ID_STR";
        private const string XML_NAME = "NAME";
        private const string XML_SCALING = "SCALING";
        private const string XML_OFFSET = "OFFSET";
        private const string XML_RANGE_FROM = "RANGE_FROM";
        private const string XML_RANGE_TO = "RANGE_TO";
        private const string XML_BIT_LENGTH = "BIT_LENGTH";
        private const string XML_ASCII = "ASCII";

        public int ID { get; set; }

        /// <summary>
        /// Get / set the textual slot identifier; SPN XML links a slot by this text.
        /// </summary>
        public string ID_str { get; set; }

        public string Name { get; set; }

        public double Scaling { get; set; }

        public double Offset { get; set; }

        public double RangeFrom { get; set; }

        public double RangeTo { get; set; }

        /// <summary>
        /// Get / set the width of the raw value in bits.
        /// </summary>
        public int Bit_Length { get; set; }

        /// <summary>
        /// True when the value is text rather than a number.
        /// </summary>
        public bool ProprietaryIsASCII { get; set; }

        /// <summary>
        /// Appends a TAG_NAME child holding the slot as attributes to parent. Numbers are written in
        /// the invariant culture. A null slot adds nothing.
        /// </summary>
        public static void TagXML_Create(XmlNode parent, SlotInfo slot)
        {
            if (parent == null || slot == null)
            {
                return;
            }
            XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement node = doc.CreateElement(TAG_NAME);
            node.SetAttribute(XML_ID, slot.ID.ToString(CultureInfo.InvariantCulture));
            // Null texts are left out, so they read back as null.
            if (slot.ID_str != null)
            {
                node.SetAttribute(XML_ID_STR, slot.ID_str);
            }
            if (slot.Name != null)
            {
                node.SetAttribute(XML_NAME, slot.Name);
            }
            node.SetAttribute(XML_SCALING, slot.Scaling.ToString("R", CultureInfo.InvariantCulture));
            node.SetAttribute(XML_OFFSET, slot.Offset.ToString("R", CultureInfo.InvariantCulture));
            node.SetAttribute(XML_RANGE_FROM, slot.RangeFrom.ToString("R", CultureInfo.InvariantCulture));
            node.SetAttribute(XML_RANGE_TO, slot.RangeTo.ToString("R", CultureInfo.InvariantCulture));
            node.SetAttribute(XML_BIT_LENGTH, slot.Bit_Length.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute(XML_ASCII, XmlConvert.ToString(slot.ProprietaryIsASCII));
            parent.AppendChild(node);
        }

        /// <summary>
        /// Reads a slot written by TagXML_Create. A missing or unparsable attribute leaves that
        /// member at its default (null text, 0, false); a null node gives null.
        /// </summary>
        public static SlotInfo FromXML(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            SlotInfo slot = new SlotInfo();
            XmlAttributeCollection attributes = node.Attributes;
            if (attributes == null)
            {
                return slot;
            }
            int intValue;
            double doubleValue;
            bool boolValue;
            if (TryReadInt(attributes[XML_ID], out intValue))
            {
                slot.ID = intValue;
            }
            slot.ID_str = attributes[XML_ID_STR]?.Value;
            slot.Name = attributes[XML_NAME]?.Value;
            if (TryReadDouble(attributes[XML_SCALING], out doubleValue))
            {
                slot.Scaling = doubleValue;
            }
            if (TryReadDouble(attributes[XML_OFFSET], out doubleValue))
            {
                slot.Offset = doubleValue;
            }
            if (TryReadDouble(attributes[XML_RANGE_FROM], out doubleValue))
            {
                slot.RangeFrom = doubleValue;
            }
            if (TryReadDouble(attributes[XML_RANGE_TO], out doubleValue))
            {
                slot.RangeTo = doubleValue;
            }
            if (TryReadInt(attributes[XML_BIT_LENGTH], out intValue))
            {
                slot.Bit_Length = intValue;
            }
            if (attributes[XML_ASCII] != null && bool.TryParse(attributes[XML_ASCII].Value, out boolValue))
            {
                slot.ProprietaryIsASCII = boolValue;
            }
            return slot;
        }

        private static bool TryReadInt(XmlAttribute attribute, out int value)
        {
            value = 0;
            return attribute != null && int.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        private static bool TryReadDouble(XmlAttribute attribute, out double value)
        {
            value = 0;
            return attribute != null && double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
