/*
 * Gauge condition on an SPN's numeric value: it holds when the attached SAE_Item_SPN_Full is
 * active and its value lies in the inclusive range from ConditionValueFrom to ConditionValueTo.
 * The SPN number, name and unit are persisted as attributes after those that ValueCondition
 * writes. SPN_Full is not persisted and stays null until a caller sets it, and while it is null
 * the condition stays unmet.
 */
using Zaltarix.SAE_J1939.SAE_Items;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace App.Grid
{
    class SpnCondition : ValueCondition
    {
        public const string SpnNumberAttributeName = "SPN_NUMBER";
        public const string SpnNameAttributeName = "SPN_NAME";
        public const string SpnUnitAttributeName = "SPN_UNIT";

        uint spnNumber;
        /// <summary>
        /// These defaults remain when a loaded element has no SPN_NAME or SPN_UNIT attribute.
        /// </summary>
        string spnName = "SPN NAME";
        string spnUnit = "";
        SAE_Item_SPN_Full spnFull;

        internal const string SpnTypeName = "GAUGES_CONDITION_SPN";

        public SpnCondition()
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

        public string SPN_Unit
        {
            get
            {
                return spnUnit;
            }
            set
            {
                spnUnit = value;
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
                return "GAUGES_CONDITIONS_SPN";
            }
        }

        public override bool IsConditionMet()
        {
            // Both bounds must be boxed doubles, which is what ParseConditionValue returns for
            // numeric text; these unboxing casts accept nothing else.
            double from = (double)ConditionValueFrom;
            double to = (double)ConditionValueTo;

            if (SPN_Full != null)
            {
                // A null Value counts as 0. For example, with a range of 10 to 20, a Value of 15
                // returns IsActive, while a Value of 25 returns false. A null Value passes only
                // when the range includes 0.
                if (SPN_Full.Value.GetValueOrDefault() >= from && SPN_Full.Value.GetValueOrDefault() <= to)
                {
                    return SPN_Full.IsActive;
                }
            }

            return false;
        }

        public override string DescribeCondition()
        {
            double from = 0;
            // Both bounds are re-parsed from their text so that the equality test works whatever
            // type they hold; text that does not parse counts as 0. For example, bounds of 10 and
            // 10 give "of value 10", and bounds of 10 and 20 give "between 10 and 20".
            double.TryParse(ConditionValueFrom.ToString(), out from);
            double to = 0;
            double.TryParse(ConditionValueTo.ToString(), out to);

            if (from == to)
            {
                return "of value " + from.ToString();
            }
            else
            {
                return "between " + ConditionValueFrom.ToString() + " and " + ConditionValueTo.ToString();
            }
        }

        public override XmlNode SaveToXml(XmlDocument document)
        {
            XmlNode node = base.SaveToXml(document);

            XmlAttribute attribute = document.CreateAttribute("SPN_NUMBER");
            attribute.Value = SPN_Number.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SPN_NAME");
            attribute.Value = SPN_Name;
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SPN_UNIT");
            attribute.Value = SPN_Unit;
            node.Attributes.Append(attribute);

            return node;
        }

        public override void LoadFromXml(XmlNode node)
        {
            uint number = 0;

            base.LoadFromXml(node);

            // Unlike the name and unit, the number is reset first, so a missing or non-numeric
            // SPN_NUMBER loads as 0.
            SPN_Number = 0;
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

            if (node.Attributes["SPN_UNIT"] != null)
            {
                SPN_Unit = node.Attributes["SPN_UNIT"].Value;
            }
        }
    }
}
