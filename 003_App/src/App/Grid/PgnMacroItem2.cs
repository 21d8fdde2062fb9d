/*
 * Extends MacroItem with a PGN number that goes to and from XML and a PGN item that its events act
 * on. Serialization calls the base first and adds one attribute, and ApplyEvent handles only the
 * PGN kinds, replacing rather than extending the base handling.
 */
using System;
using System.Linq;
using System.Text;
using Zaltarix.SAE_J1939.SAE_Items;
using System.Xml;

namespace App.Grid
{
    class PgnMacroItem2 : MacroItem
    {
        internal const string PgnMacroItemName = "MACRO_ITEM_PGN";
        public const string PgnNumberAttributeName = "PGN_NUMBER";

        UInt32 pgnNumber; //PGN_Number;
        /// <summary>
        /// ReadXml does not set this; it must be assigned before ApplyEvent runs, and clones share
        /// the same object.
        /// </summary>
        SAE_Item_PGN_Full pgnFull;

        internal override string XmlElementName
        {
            get { return StringTable.GetString(15600); }
        }

        public UInt32 PGN_Number
        {
            get { return pgnNumber; }
            set { pgnNumber = value; }
        }

        public SAE_Item_PGN_Full PGN_Full
        {
            get { return pgnFull; }
            set { pgnFull = value; }
        }
        /// <summary>
        /// Copies the same way as the base Clone, plus the PGN fields; PGN_Full and ECU are copied
        /// by reference.
        /// </summary>
        public override MacroItem Clone()
        {
            PgnMacroItem2 copy = new PgnMacroItem2(){
                Enable = this.Enable,
                ECU_SA = this.ECU_SA,
                ECU_Name = this.ECU_Name,
                MacroEvent = this.MacroEvent,
                MacroEventValue = this.MacroEventValue == null ? null : ConvertEventValue(this.MacroEvent, this.EventValueText),
                TimerClock = this.TimerClock,
                PGN_Number = this.PGN_Number,
                PGN_Full = this.PGN_Full,
                ECU = this.ECU
            };
            return copy;

        }
        public override void ApplyEvent()
        {
            // The base ApplyEvent is not called, so the ECU event kinds have no effect on a PGN
            // item.
            switch (MacroEvent)
            {
                case MacroEventKind.Transmit_PGN:
                    bool active = false;
                    // MacroEventValue must be non-null here; text that is not a boolean leaves
                    // IsActive unchanged.
                    if (bool.TryParse(MacroEventValue.ToString(), out active))
                        this.PGN_Full.IsActive = active;
                    break;
                case MacroEventKind.SendPGN:
                    // Ignores MacroEventValue and needs both ECU and PGN_Full to be set.
                    ECU.SendPgn(this.PGN_Full, true, true);
                    break;
            }
        }


        public override XmlNode ToXmlNode(XmlDocument xmlDocument)
        {
            // Base attributes come first, and the element name already comes from the overridden
            // XmlElementName.
            XmlNode node = base.ToXmlNode(xmlDocument);

            XmlAttribute att = xmlDocument.CreateAttribute(StringTable.GetString(6052));
            att.Value = this.PGN_Number.ToString();
            node.Attributes.Append(att);

            return node;
        }

        
        public override void ReadXml(XmlNode node)
        {
            UInt32 number = 0;
            // Base fields are read first; a missing or non-numeric PGN attribute keeps the
            // previous PGN_Number.
            base.ReadXml(node);

            if (node.Attributes[StringTable.GetString(6052)] != null)
                if (UInt32.TryParse(node.Attributes[StringTable.GetString(6052)].Value, out number))
                    this.PGN_Number = number;
        }
    }
}
