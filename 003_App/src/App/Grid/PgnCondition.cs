/*
 * Gauge condition on whether a PGN is active: it compares the activity reported by the attached
 * SAE_Item_PGN_Full with the boolean held in ConditionValueFrom. Saving and loading add the PGN
 * number and label to the attributes that ValueCondition writes. The PGN_Full object itself is not
 * persisted; it holds whatever a caller assigns and is null by default.
 */
using Zaltarix.SAE_J1939.SAE_Items;
using System;
using System.Linq;
using System.Xml;

namespace App.Grid
{
    class PgnCondition : ValueCondition
    {
        public const string PgnNumberAttributeName = "PGN_NUMBER";
        public const string PgnLabelAttributeName = "PGN_LABEL";

        uint pgnNumber;
        string pgnLabel;
        SAE_Item_PGN_Full pgnFull;

        internal const string PgnTypeName = "GAUGES_CONDITION_PGN";

        public PgnCondition()
        {
        }

        public uint PGN_Number
        {
            get
            {
                return pgnNumber;
            }
            set
            {
                pgnNumber = value;
            }
        }

        public string PGN_Label
        {
            get
            {
                return pgnLabel;
            }
            set
            {
                pgnLabel = value;
            }
        }

        public SAE_Item_PGN_Full PGN_Full
        {
            get
            {
                return pgnFull;
            }
            set
            {
                pgnFull = value;
            }
        }

        internal override string ElementName
        {
            get
            {
                return "GAUGES_CONDITIONS_PGN";
            }
        }

        public override bool IsConditionMet()
        {
            // With no PGN_Full attached, the PGN counts as inactive, so a condition expecting "not
            // active" is met. ConditionValueFrom must hold a boxed bool, as ParseConditionValue
            // gives for PGN_Is_Available; true means the condition is met while the PGN is active.
            bool active = PGN_Full != null && PGN_Full.CheckActivity();

            return (Boolean)ConditionValueFrom == active;
        }

        public override string DescribeCondition()
        {
            if (!((Boolean)ConditionValueFrom))
            {
                return "not active";
            }
            else
            {
                return "active";
            }
        }

        public override XmlNode SaveToXml(XmlDocument document)
        {
            // The base call creates the element named by this class's ElementName and writes the
            // ENABLE and condition attributes before the PGN ones.
            XmlNode node = base.SaveToXml(document);

            XmlAttribute attribute = document.CreateAttribute("PGN_NUMBER");
            attribute.Value = PGN_Number.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("PGN_LABEL");
            attribute.Value = PGN_Label;
            node.Attributes.Append(attribute);

            return node;
        }

        public override void LoadFromXml(XmlNode node)
        {
            uint number = 0;

            base.LoadFromXml(node);

            // A missing or non-numeric PGN_NUMBER leaves the previous number in place, and a
            // missing PGN_LABEL keeps the previous label.
            if (node.Attributes["PGN_NUMBER"] != null)
            {
                if (uint.TryParse(node.Attributes["PGN_NUMBER"].Value, out number))
                {
                    PGN_Number = number;
                }
            }

            if (node.Attributes["PGN_LABEL"] != null)
            {
                PGN_Label = node.Attributes["PGN_LABEL"].Value;
            }
        }
    }
}
