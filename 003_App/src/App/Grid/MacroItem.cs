/*
 * Describes one macro step: whether it is enabled, which ECU it targets by source address, name
 * and object reference, the event kind and the value that goes with it. The step round-trips
 * through an XML element whose name comes from XmlElementName and whose attributes have
 * string-table names, so subclasses change the element name and add attributes. ReadXml stores the
 * event value as raw text; ConvertEventValue turns text into a typed value, and Clone uses it so
 * that a copy gets a freshly converted value. ApplyEvent acts on the ECU for the ECU-level event
 * kinds, and subclasses override it for their own kinds.
 */
using System;
using System.Linq;
using System.Text;
using App.Grid;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    class MacroItem
    {
        internal const string MacroItemBaseName = "MACRO_ITEM_BASE";
        public const string MacroItemElementName = "MACRO_ITEM";
        public const string EnableAttributeName = "ENABLE";
        public const string EcuSaAttributeName = "ECU_SA";
        public const string EcuNameAttributeName = "ECU_NAME";
        public const string EventAttributeName = "EVENT";
        public const string EventValueAttributeName = "EVENT_VALUE";

        bool enable; // enabled
        byte ecuSa; //ECU_SA;
        string ecuName; //ECU_Name
        /// <summary>
        /// Holds raw text after ReadXml, a typed value after Clone, and null when no value is set.
        /// </summary>
        object macroEventValue;
        /// <summary>
        /// Copied by Clone but neither written nor read by the XML methods.
        /// </summary>
        UInt32 timerClock;
        /// <summary>
        /// Shared by reference between an item and its clones; ApplyEvent needs it set for the ECU
        /// event kinds.
        /// </summary>
        Ecu ecu;

        MacroEventKind macroEvent = MacroEventKind.NotSet;

        /// <summary>
        /// Virtual so that the base ToXmlNode builds an element named for the actual subclass.
        /// </summary>
        internal virtual string XmlElementName
        {
            get { return StringTable.GetString(15476); }
        }

        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        public byte ECU_SA
        {
            get { return ecuSa; }
            set { ecuSa = value; }
        }

        public string ECU_Name
        {
            get { return ecuName; }
            set { ecuName = value; }
        }

        public MacroEventKind MacroEvent
        {
            get { return macroEvent; }
            set { macroEvent = value; }
        }

        public object MacroEventValue
        {
            get { return macroEventValue; }
            set { macroEventValue = value; }
        }

        /// <summary>
        /// The event value as text. A byte array, which ConvertEventValue gives for SetPGNBytes,
        /// reads as its bytes joined by ';', the text ConvertEventValue takes back.
        /// </summary>
        internal string EventValueText
        {
            get { return MacroEventValue is byte[] bytes ? string.Join(";", bytes) : MacroEventValue.ToString(); }
        }

        public UInt32 TimerClock
        {
            get { return timerClock; }
            set { timerClock = value; }
        }

        public Ecu ECU
        {
            get { return ecu; }
            set { ecu = value; }
        }


        /// <summary>
        /// ECU is shared, but the event value is rebuilt from its text, so a byte array is not
        /// shared and a string read from XML becomes typed; for example, TimeInterval "250" becomes
        /// the UInt32 250.
        /// </summary>
        public virtual MacroItem Clone()
        {
            MacroItem copy = new MacroItem()
            {
                Enable = this.Enable,
                ECU_SA = this.ECU_SA,
                ECU_Name = this.ECU_Name,
                MacroEvent = this.MacroEvent,
                MacroEventValue = this.MacroEventValue == null ? null : ConvertEventValue(this.MacroEvent, this.EventValueText),
                TimerClock = this.TimerClock,
                ECU = this.ECU
            };
            return copy;
        }

        /// <summary>
        /// Turns event text into the type that the event kind uses; the first two kinds give a
        /// default rather than an exception when parsing fails.
        /// </summary>
        static internal object ConvertEventValue(MacroEventKind eventKind, string value)
        {
            switch (eventKind)
            {
                case MacroEventKind.TimeInterval:
                    UInt32 interval = 0;
                    // TryParse leaves 0 on failure, so "abc" or a negative number gives an
                    // interval of 0.
                    UInt32.TryParse(value, out interval);
                    return interval;

                case MacroEventKind.Transmit_SPN:
                    bool transmit = false;
                    // A failed parse gives false; bool.TryParse accepts "True" or "false" in any
                    // letter case.
                    bool.TryParse(value, out transmit);
                    return transmit;
                                
                case MacroEventKind.SetPGNBytes:
                    try
                    {
                        // There is one byte per ';'-separated part; a part that does not parse as
                        // 0–255 stays 0, so "1;300;x" gives {1, 0, 0}.
                        string[] parts = value.Split(';');
                        Byte b = 0;
                        Byte[] bytes = new Byte[parts.Length];
                        for (int i = 0; i < bytes.Length; ++i)
                            if (Byte.TryParse(parts[i], out b))
                                bytes[i] = b;
                        return bytes;
                    }
                    catch
                    {
                    }
                    // Reached only when the split or the loop throws, for example when value is
                    // null.
                    return null;
                default:
                    double number = 0;
                    // Any other kind is tried as a number; if that fails, the original text is
                    // returned unchanged.
                    if (SAE_Item_Base.ParseDouble(value, out number))
                        return number;
                    break;
            }
            return value;
        }
        /// <summary>
        /// Only the two ECU event kinds act here, and every other kind does nothing. The value is
        /// read through ToString, so a bool or its text both work, and the value must be non-null
        /// for these kinds.
        /// </summary>
        public virtual void ApplyEvent()
        {
            switch (MacroEvent)
            {
                case MacroEventKind.SelectItems_ECU:
                    bool selected;
                    // Text that is not a boolean skips the call and leaves the ECU unchanged.
                    if (bool.TryParse(MacroEventValue.ToString(), out selected))
                        ECU.SelectItems(selected);                    
                    break;
                case MacroEventKind.Transmit_ECU:
                    bool transmit;
                    if (bool.TryParse(MacroEventValue.ToString(), out transmit))
                    {
                        ECU.SetTransmitMode(transmit);
                    }
                    break;
            }        
        }

        /// <summary>
        /// Writes five attributes in a fixed order; TimerClock and ECU are not saved.
        /// </summary>
        public virtual System.Xml.XmlNode ToXmlNode(XmlDocument xmlDocument)
        {
            XmlNode node = xmlDocument.CreateNode(XmlNodeType.Element, XmlElementName, null);

            XmlAttribute att = xmlDocument.CreateAttribute(StringTable.GetString(14447));
            att.Value = this.Enable.ToString();
            node.Attributes.Append(att);

            att = xmlDocument.CreateAttribute(StringTable.GetString(15507));
            att.Value = this.ECU_SA.ToString();
            node.Attributes.Append(att);

            att = xmlDocument.CreateAttribute(StringTable.GetString(15520));
            att.Value = ECU_Name;
            node.Attributes.Append(att);

            att = xmlDocument.CreateAttribute(StringTable.GetString(15537));
            att.Value = MacroEvent.ToString();
            node.Attributes.Append(att);

            // A null value is written as string-table entry 6083, which ReadXml maps back to null.
            att = xmlDocument.CreateAttribute(StringTable.GetString(15548));            
            if (MacroEventValue != null)
                att.Value = EventValueText;
            else
                att.Value = StringTable.GetString(6083);
            node.Attributes.Append(att);

            return node;
        }

        /// <summary>
        /// A missing attribute leaves the current property value, except for Enable, which is reset
        /// to true first.
        /// </summary>
        public virtual void ReadXml(System.Xml.XmlNode node)
        {
            byte sourceAddress = Byte.MaxValue;             
            bool enabled = true;
            this.Enable = true;

            if (node.Attributes[StringTable.GetString(14447)] != null)
            {

                // An unparsable value also leaves Enable true.
                if (bool.TryParse(node.Attributes[StringTable.GetString(14447)].Value, out enabled))
                    this.Enable = enabled;
            }

            // Values outside 0–255, such as "256", fail TryParse and leave ECU_SA unchanged.
            if (node.Attributes[StringTable.GetString(15507)] != null)
                if (Byte.TryParse(node.Attributes[StringTable.GetString(15507)].Value, out sourceAddress))
                    this.ECU_SA = sourceAddress;

            if (node.Attributes[StringTable.GetString(15520)] != null)
                this.ECU_Name = node.Attributes[StringTable.GetString(15520)].Value;

            if (node.Attributes[StringTable.GetString(15537)] != null)
            {                
                MacroEventKind kind = MacroEventKind.NotSet;
                // An unknown name leaves kind at the enum's zero value, which is then stored.
                Enum.TryParse(node.Attributes[StringTable.GetString(15537)].Value, out kind);
                this.MacroEvent = kind;
            }

            if (node.Attributes[StringTable.GetString(15548)] != null)
            {
                // Any other text is stored as a plain string; it is not converted to the kind's
                // type here.
                if (node.Attributes[StringTable.GetString(15548)].Value == StringTable.GetString(6083))
                    this.MacroEventValue = null;
                else
                    this.MacroEventValue = node.Attributes[StringTable.GetString(15548)].Value;
            }

        }

    }
}
