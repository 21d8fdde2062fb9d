/*
 * Extends MacroItem with an SPN number stored in XML and an SPN item whose value and active flag
 * its events change. ReadXml and ToXmlNode call the base and add one attribute, while ApplyEvent
 * handles only the three SPN kinds and replaces the base handling.
 */
using System;
using System.Linq;
using System.Text;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939;
using System.Xml;

namespace App.Grid
{
    class SpnMacroItem : MacroItem
    {
        internal const string SpnMacroItemName = "MACRO_ITEM_SPN";
        public const string SpnNumberAttributeName = "SPN_NUMBER";

        UInt32 spnNumber; //SPN_Number;
        /// <summary>
        /// ReadXml does not set this, and clones share it; ApplyEvent needs it assigned.
        /// </summary>
        SAE_Item_SPN_Full spnFull;

        internal override string XmlElementName
        {
            get { return StringTable.GetString(15571); }
        }

        public UInt32 SPN_Number
        {
            get { return spnNumber; }
            set { spnNumber = value; }
        }

        public SAE_Item_SPN_Full SPN_Full
        {
            get { return spnFull; }
            set { spnFull = value; }
        }

        /// <summary>
        /// The event value is reconverted from its ToString text, so a string read from XML becomes
        /// typed; SPN_Full and ECU are shared references.
        /// </summary>
        public override MacroItem Clone()
        {
            SpnMacroItem copy = new SpnMacroItem()
            {
                Enable = this.Enable,
                ECU_SA = this.ECU_SA,
                ECU_Name = this.ECU_Name,
                MacroEvent = this.MacroEvent,
                MacroEventValue = this.MacroEventValue == null ? null : ConvertEventValue(this.MacroEvent, this.MacroEventValue.ToString()),
                TimerClock = this.TimerClock,
                SPN_Number = this.SPN_Number,
                SPN_Full = this.SPN_Full,
                ECU = this.ECU
            };
            return copy;
        }

        public override void ApplyEvent()
        {
            switch (MacroEvent)
            {
                case MacroEventKind.SetValue_SPN:
                    double value = 0;
                    // Parsing uses the current culture; on failure the SPN value stays as it was.
                    if (double.TryParse(MacroEventValue.ToString(), out value))
                        this.SPN_Full.Value = value;

                    // Last_RX is zeroed in all three cases, even when the parse above failed.
                    this.SPN_Full.Last_RX = 0;
                    break;

                case MacroEventKind.Transmit_SPN:
                    bool active = false;
                    if (bool.TryParse(MacroEventValue.ToString(), out active))
                        this.SPN_Full.IsActive = active;

                    this.SPN_Full.Last_RX = 0;
                    break;

                case MacroEventKind.SetValueAndTransmit_SPN:
                    this.SPN_Full.Value = Convert.ToDouble(this.MacroEventValue);
                    this.SPN_Full.IsActive = true;
                    this.SPN_Full.Last_RX = 0;
                    break;
            }
        }

        public override XmlNode ToXmlNode(XmlDocument xmlDocument)
        {
            // Base attributes come first, then the SPN number in decimal.
            XmlNode node = base.ToXmlNode(xmlDocument);

            XmlAttribute att = xmlDocument.CreateAttribute(StringTable.GetString(6031));
            att.Value = this.SPN_Number.ToString();
            node.Attributes.Append(att);

            return node;
        }


        public override void ReadXml(XmlNode node)
        {
            UInt32 number = 0;
            // Base fields are read first; a missing or non-numeric SPN attribute keeps the
            // previous SPN_Number.
            base.ReadXml(node);

            if (node.Attributes[StringTable.GetString(6031)] != null)
                if (UInt32.TryParse(node.Attributes[StringTable.GetString(6031)].Value, out number))
                    this.SPN_Number = number;
        }

    }
}
