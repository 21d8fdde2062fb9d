/*
 * Gauge condition on whether an SPN is available: it compares the IsActive flag of the attached
 * SAE_Item_SPN_Full with the boolean held in ConditionValueFrom. The SPN number and name are
 * written to and read from XML on top of the ValueCondition attributes. SPN_Full is not persisted,
 * and a caller must assign it before IsConditionMet can see a live state.
 */
using Zaltarix.SAE_J1939.SAE_Items;
using System;
using System.Linq;
using System.Xml;

namespace App.Grid
{
    class SpnAvailableCondition : ValueCondition
    {
        public const string SpnNumberAttributeName = "SPN_NUMBER";
        public const string SpnNameAttributeName = "SPN_NAME";

        uint spnNumber;
        string spnName;
        SAE_Item_SPN_Full spnFull;

        internal const string SpnAvailableTypeName = "GAUGES_CONDITION_SPN_AVAILABLE";

        public SpnAvailableCondition()
        {
        }

        public uint SPN_Number
        {
            get
            {
                return spnNumber;
            }
            set
            {
                spnNumber = value;
            }
        }

        public string SPN_Name
        {
            get
            {
                return spnName;
            }
            set
            {
                spnName = value;
            }
        }

        public SAE_Item_SPN_Full SPN_Full
        {
            get
            {
                return spnFull;
            }
            set
            {
                spnFull = value;
            }
        }

        internal override string ElementName
        {
            get
            {
                return "GAUGES_CONDITIONS_SPN_AVAIL";
            }
        }

        public override bool IsConditionMet()
        {
            // A missing SPN_Full counts as unavailable. With ConditionValueFrom true, the
            // condition holds only while IsActive is true; with false, it holds while IsActive is
            // false or SPN_Full is null. ConditionValueFrom must be a boxed bool for the cast to
            // succeed.
            bool active = SPN_Full != null && SPN_Full.IsActive;

            return (Boolean)ConditionValueFrom == active;
        }

        public override string DescribeCondition()
        {
            if (!((Boolean)ConditionValueFrom))
            {
                return "not available";
            }
            else
            {
                return "available";
            }
        }

        public override XmlNode SaveToXml(XmlDocument document)
        {
            // The base call names the element through the overridden ElementName and writes
            // ENABLE, CONDITION, the two values and SA ahead of the SPN attributes.
            XmlNode node = base.SaveToXml(document);

            XmlAttribute attribute = document.CreateAttribute("SPN_NUMBER");
            attribute.Value = SPN_Number.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SPN_NAME");
            attribute.Value = SPN_Name;
            node.Attributes.Append(attribute);

            return node;
        }

        public override void LoadFromXml(XmlNode node)
        {
            uint number = 0;

            base.LoadFromXml(node);

            // A missing or non-numeric SPN_NUMBER keeps the previous number, and a missing
            // SPN_NAME keeps the previous name.
            if (node.Attributes["SPN_NUMBER"] != null)
            {
                if (uint.TryParse(node.Attributes["SPN_NUMBER"].Value, out number))
                {
                    SPN_Number = number;
                }
            }

            if (node.Attributes["SPN_NAME"] != null)
            {
                SPN_Name = node.Attributes["SPN_NAME"].Value;
            }
        }
    }
}
