/*
 * Holds the nine fields of a J1939 network member's NAME, packs them into a 64-bit value and
 * unpacks them again, and saves and loads them as XML. NAME is computed from the fields on every
 * read, and a write splits the value back into the fields, so the fields are the only stored
 * state. The XML form puts each field in a decimal attribute of a NETWORK_MEMBER element. Loading
 * keeps any field whose attribute is missing or cannot be parsed, so a partial element merges with
 * what is already there.
 */
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Declaration;

namespace Zaltarix.SAE_J1939.SAE_Interface
{
    /// <summary>
    /// The J1939 NAME of a network member (J1939-81): its nine fields, the 64-bit NAME they pack
    /// into, and their XML form.
    /// </summary>
    public class J1939_NetworkMember
    {
        public const string XML_NETWORK_MEMBER = "NETWORK_MEMBER";

        private const string XML_IDENTITY_NUMBER = "IDENTITY_NUMBER";
        private const string XML_MANUFACTURER_CODE = "MANUFACTURER_CODE";
        private const string XML_ECU_INSTANCE = "ECU_INSTANCE";
        private const string XML_FUNCTION_INSTANCE = "FUNCTION_INSTANCE";
        private const string XML_FUNCTION = "FUNCTION";
        private const string XML_VEHICLE_SYSTEM = "VEHICLE_SYSTEM";
        private const string XML_VEHICLE_SYSTEM_INSTANCE = "VEHICLE_SYSTEM_INSTANCE";
        private const string XML_INDUSTRY_GROUP = "INDUSTRY_GROUP";
        private const string XML_ARBITRARY_ADDRESS_CAPABLE = "ARBITRARY_ADDRESS_CAPABLE";

        public uint IdentityNumber { get; set; }
        public uint ManufacturerCode { get; set; }
        public uint ECU_Instance { get; set; }
        public uint FunctionInstance { get; set; }
        public uint Function { get; set; }
        public uint VehicleSystem { get; set; }
        public uint VehicleSystemInstance { get; set; }
        public uint IndustryGroup { get; set; }
        public bool ArbitraryAddressCapable { get; set; }

        /// <summary>
        /// Not saved: callers look it up again from ManufacturerCode.
        /// </summary>
        public Manufacturer MemberManufacturer { get; set; }

        /// <summary>
        /// The 64-bit NAME: identity bits 0-20, manufacturer 21-31, ECU instance 32-34, function
        /// instance 35-39, function 40-47, bit 48 reserved (0), vehicle system 49-55, vehicle
        /// system instance 56-59, industry group 60-62, arbitrary address capable 63. Each field is
        /// masked to its width.
        /// </summary>
        public ulong NAME
        {
            // For example, IdentityNumber 5 and ManufacturerCode 3 with every other field 0 give 5
            // or 3 shifted left by 21, which is 6291461. An IdentityNumber of 0x200000 is masked
            // to 0 and does not spill into the manufacturer bits.
            get
            {
                return (ulong)(IdentityNumber & 0x1FFFFF)
                    | (ulong)(ManufacturerCode & 0x7FF) << 21
                    | (ulong)(ECU_Instance & 0x7) << 32
                    | (ulong)(FunctionInstance & 0x1F) << 35
                    | (ulong)(Function & 0xFF) << 40
                    | (ulong)(VehicleSystem & 0x7F) << 49
                    | (ulong)(VehicleSystemInstance & 0xF) << 56
                    | (ulong)(IndustryGroup & 0x7) << 60
                    | (ArbitraryAddressCapable ? 1UL << 63 : 0UL);
            }
            // Bit 48 is ignored, so writing a NAME with that bit set and reading it back returns
            // the value with bit 48 cleared.
            set
            {
                IdentityNumber = (uint)(value & 0x1FFFFF);
                ManufacturerCode = (uint)(value >> 21 & 0x7FF);
                ECU_Instance = (uint)(value >> 32 & 0x7);
                FunctionInstance = (uint)(value >> 35 & 0x1F);
                Function = (uint)(value >> 40 & 0xFF);
                VehicleSystem = (uint)(value >> 49 & 0x7F);
                VehicleSystemInstance = (uint)(value >> 56 & 0xF);
                IndustryGroup = (uint)(value >> 60 & 0x7);
                // After the shift only bit 63 is left, so the comparison is true exactly when that
                // bit is set.
                ArbitraryAddressCapable = (value >> 63) == 1;
            }
        }

        #region XML
        /// <summary>
        /// Writes the nine fields as decimal attributes of node.
        /// </summary>
        public void SaveToXML(XmlNode node)
        {
            // Attributes.Append replaces an attribute of the same name, so saving twice to one
            // node does not duplicate attributes.
            SetAttribute(node, XML_IDENTITY_NUMBER, IdentityNumber);
            SetAttribute(node, XML_MANUFACTURER_CODE, ManufacturerCode);
            SetAttribute(node, XML_ECU_INSTANCE, ECU_Instance);
            SetAttribute(node, XML_FUNCTION_INSTANCE, FunctionInstance);
            SetAttribute(node, XML_FUNCTION, Function);
            SetAttribute(node, XML_VEHICLE_SYSTEM, VehicleSystem);
            SetAttribute(node, XML_VEHICLE_SYSTEM_INSTANCE, VehicleSystemInstance);
            SetAttribute(node, XML_INDUSTRY_GROUP, IndustryGroup);
            // The flag is written as 1 or 0 and read back by comparing with 1.
            SetAttribute(node, XML_ARBITRARY_ADDRESS_CAPABLE, ArbitraryAddressCapable ? 1U : 0U);
        }

        /// <summary>
        /// A missing or unparsable attribute keeps the current value.
        /// </summary>
        public void LoadFromXML(XmlNode node)
        {
            IdentityNumber = ReadAttribute(node, XML_IDENTITY_NUMBER, IdentityNumber);
            ManufacturerCode = ReadAttribute(node, XML_MANUFACTURER_CODE, ManufacturerCode);
            ECU_Instance = ReadAttribute(node, XML_ECU_INSTANCE, ECU_Instance);
            FunctionInstance = ReadAttribute(node, XML_FUNCTION_INSTANCE, FunctionInstance);
            Function = ReadAttribute(node, XML_FUNCTION, Function);
            VehicleSystem = ReadAttribute(node, XML_VEHICLE_SYSTEM, VehicleSystem);
            VehicleSystemInstance = ReadAttribute(node, XML_VEHICLE_SYSTEM_INSTANCE, VehicleSystemInstance);
            IndustryGroup = ReadAttribute(node, XML_INDUSTRY_GROUP, IndustryGroup);
            // Only an attribute value of 1 gives true. Any other number, such as 2, gives false.
            ArbitraryAddressCapable = ReadAttribute(node, XML_ARBITRARY_ADDRESS_CAPABLE, ArbitraryAddressCapable ? 1U : 0U) == 1;
        }

        /// <summary>
        /// A document holding one NETWORK_MEMBER element.
        /// </summary>
        public string ToXML_string()
        {
            // A fresh document is used, so the text holds only this one element and no
            // declaration.
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateNode(XmlNodeType.Element, XML_NETWORK_MEMBER, null));
            SaveToXML(node);
            return doc.OuterXml;
        }

        /// <summary>
        /// Null or empty text (no NAME) zeroes every field; otherwise the top NETWORK_MEMBER element
        /// is read.
        /// </summary>
        public void FromXML_string(string xml_string)
        {
            if (string.IsNullOrEmpty(xml_string))
            {
                // Setting NAME to 0 clears every field in one step through the setter.
                NAME = 0;
                return;
            }
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on text that is not well-formed XML.
            doc.LoadXml(xml_string);
            // A root with any other name leaves every field unchanged.
            if (doc.DocumentElement != null && doc.DocumentElement.LocalName == XML_NETWORK_MEMBER)
            {
                LoadFromXML(doc.DocumentElement);
            }
        }

        private static void SetAttribute(XmlNode node, string name, uint value)
        {
            // The node must belong to a document, because the attribute is created through
            // OwnerDocument.
            XmlAttribute attrib = node.OwnerDocument.CreateAttribute(name);
            attrib.Value = value.ToString();
            node.Attributes.Append(attrib);
        }

        private static uint ReadAttribute(XmlNode node, string name, uint current)
        {
            uint value;
            // Attributes is null for nodes that are not elements, and the ?. makes that case fall
            // back to the current value. TryParse turns down negative numbers, hex and values
            // above 4294967295, which also keeps the current value.
            if (node.Attributes?[name] != null && uint.TryParse(node.Attributes[name].Value, out value))
            {
                return value;
            }
            return current;
        }
        #endregion
    }
}
