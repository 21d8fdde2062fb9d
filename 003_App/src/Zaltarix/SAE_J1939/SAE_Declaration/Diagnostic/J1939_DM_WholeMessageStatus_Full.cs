using System.Xml;

namespace Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic
{
    /// <summary>
    /// The four lamps of a DM1 message (J1939-73): byte 1 holds the lamp states and byte 2 their
    /// flashing, two bits each, MIL in bits 8-7, RSL in 6-5, AWL in 4-3 and PL in 2-1.
    /// </summary>
    public class J1939_DM_WholeMessageStatus_Full
    {
        public const string XML_STATUS = "DM_STATUS";
        private const string XML_B0 = "B0";
        private const string XML_B1 = "B1";

        private const int SHIFT_MIL = 6;
        private const int SHIFT_RSL = 4;
        private const int SHIFT_AWL = 2;
        private const int SHIFT_PL = 0;

        private readonly J1939_DM_OneLampAndFlashStatus statusMIL = new J1939_DM_OneLampAndFlashStatus();
        private readonly J1939_DM_OneLampAndFlashStatus statusRSL = new J1939_DM_OneLampAndFlashStatus();
        private readonly J1939_DM_OneLampAndFlashStatus statusAWL = new J1939_DM_OneLampAndFlashStatus();
        private readonly J1939_DM_OneLampAndFlashStatus statusPL = new J1939_DM_OneLampAndFlashStatus();

        /// <summary>
        /// Decodes the lamp byte b0 and the flash byte b1; 0xFF, 0xFF is every lamp NA/NOT.
        /// </summary>
        public J1939_DM_WholeMessageStatus_Full(byte b0, byte b1)
        {
            B0 = b0;
            B1 = b1;
            Decode(statusMIL, b0, b1, SHIFT_MIL);
            Decode(statusRSL, b0, b1, SHIFT_RSL);
            Decode(statusAWL, b0, b1, SHIFT_AWL);
            Decode(statusPL, b0, b1, SHIFT_PL);
        }

        public J1939_DM_OneLampAndFlashStatus StatusMIL { get { return statusMIL; } }
        public J1939_DM_OneLampAndFlashStatus StatusAWL { get { return statusAWL; } }
        public J1939_DM_OneLampAndFlashStatus StatusRSL { get { return statusRSL; } }
        public J1939_DM_OneLampAndFlashStatus StatusPL { get { return statusPL; } }

        /// <summary>
        /// The raw bytes as given or as last stored.
        /// </summary>
        public byte B0 { get; set; }
        public byte B1 { get; set; }

        /// <summary>
        /// The lamp byte encoded from the current lamp states.
        /// </summary>
        public byte Byte_0
        {
            get
            {
                return (byte)(((int)statusMIL.LampStatus & 3) << SHIFT_MIL | ((int)statusRSL.LampStatus & 3) << SHIFT_RSL
                    | ((int)statusAWL.LampStatus & 3) << SHIFT_AWL | ((int)statusPL.LampStatus & 3) << SHIFT_PL);
            }
        }

        /// <summary>
        /// The flash byte encoded from the current flash states.
        /// </summary>
        public byte Byte_1
        {
            get
            {
                return (byte)(((int)statusMIL.LampFlashStatus & 3) << SHIFT_MIL | ((int)statusRSL.LampFlashStatus & 3) << SHIFT_RSL
                    | ((int)statusAWL.LampFlashStatus & 3) << SHIFT_AWL | ((int)statusPL.LampFlashStatus & 3) << SHIFT_PL);
            }
        }

        private static void Decode(J1939_DM_OneLampAndFlashStatus lamp, byte b0, byte b1, int shift)
        {
            lamp.LampStatus = (J1939_DM_LampStatusEnum)((b0 >> shift) & 3);
            lamp.LampFlashStatus = (J1939_DM_LampFlashStatusEnum)((b1 >> shift) & 3);
        }

        /// <summary>
        /// An element holding the bytes encoded from the lamps, so edits of the lamps are kept.
        /// </summary>
        public static XmlNode ToXML(XmlDocument doc, J1939_DM_WholeMessageStatus_Full status)
        {
            XmlNode node = doc.CreateNode(XmlNodeType.Element, XML_STATUS, null);
            XmlAttribute attrib = doc.CreateAttribute(XML_B0);
            attrib.Value = status.Byte_0.ToString();
            node.Attributes.Append(attrib);
            attrib = doc.CreateAttribute(XML_B1);
            attrib.Value = status.Byte_1.ToString();
            node.Attributes.Append(attrib);
            return node;
        }

        /// <summary>
        /// A missing or unparsable byte reads as 0xFF.
        /// </summary>
        public static J1939_DM_WholeMessageStatus_Full FromXML(XmlNode node)
        {
            return new J1939_DM_WholeMessageStatus_Full(ReadByte(node, XML_B0), ReadByte(node, XML_B1));
        }

        private static byte ReadByte(XmlNode node, string name)
        {
            byte value;
            if (node.Attributes?[name] != null && byte.TryParse(node.Attributes[name].Value, out value))
            {
                return value;
            }
            return 0xFF;
        }
    }
}
