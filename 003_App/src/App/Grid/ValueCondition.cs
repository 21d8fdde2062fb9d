/*
 * Intermediate gauge condition holding a condition type, a from/to value pair stored as object,
 * and a source address. It reads and writes these as XML attributes after the ENABLE flag from
 * GaugeCondition. The runtime type of the values depends on Condition: ParseConditionValue turns
 * text into a bool for availability checks and otherwise into a double or the raw string, and the
 * subclasses cast to match. On its own it never reports a condition as met.
 */
using Zaltarix.SAE_J1939.SAE_Items;
using System;
using System.Linq;
using System.Xml;

namespace App.Grid
{
    class ValueCondition : GaugeCondition
    {
        public const string ConditionAttributeName = "CONDITION";
        public const string ConditionValueFromAttributeName = "CONDITION_VALUE_FROM";
        public const string ConditionValueToAttributeName = "CONDITION_VALUE_TO";
        public const string SaAttributeName = "SA";
        public const string ShowValueAttributeName = "SHOW_VALUE";

        internal const string BaseTypeName = "GAUGES_CONDITION_BASE";

        ConditionType condition;
        object conditionValueFrom;
        object conditionValueTo;
        byte conditionSa;

        public ValueCondition()
        {
        }

        internal override string ElementName
        {
            get
            {
                return "GAUGES_CONDITIONS_BASE";
            }
        }

        public ConditionType Condition
        {
            get
            {
                return condition;
            }
            set
            {
                condition = value;
            }
        }

        public object ConditionValueFrom
        {
            get
            {
                return conditionValueFrom;
            }
            set
            {
                conditionValueFrom = value;
            }
        }

        public object ConditionValueTo
        {
            get
            {
                return conditionValueTo;
            }
            set
            {
                conditionValueTo = value;
            }
        }

        public byte Condition_SA
        {
            get
            {
                return conditionSa;
            }
            set
            {
                conditionSa = value;
            }
        }

        /// <summary>
        /// For example, PGN_Is_Available with "true" gives true, and with "yes" gives false because
        /// TryParse fails. Any other type with "12.5" gives 12.5 when SAE_Item_Base.ParseDouble
        /// accepts it, while "abc" stays the string "abc".
        /// </summary>
        internal static object ParseConditionValue(ConditionType conditionType, string text)
        {
            bool flag;
            
            switch(conditionType)
            {
                case ConditionType.PGN_Is_Available:
                case ConditionType.SPN_Is_Available:
                    flag = false;
                    bool.TryParse(text, out flag);

                    return flag;
                default:
                    double number = 0;
                    if (SAE_Item_Base.ParseDouble(text, out number))
                    {
                        return number;
                    }
                    return text;
            }
        }

        public override bool IsConditionMet()
        {
            return false;
        }

        public override XmlNode SaveToXml(XmlDocument document)
        {
            // Values are written with ToString, so boolean values save as "True" or "False", which
            // bool.TryParse accepts again on load.
            XmlNode node = base.SaveToXml(document);

            XmlAttribute attribute = document.CreateAttribute("CONDITION");

            attribute.Value = Condition.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("CONDITION_VALUE_FROM");
            attribute.Value = ConditionValueFrom.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("CONDITION_VALUE_TO");
            attribute.Value = ConditionValueTo.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SA");
            attribute.Value = Condition_SA.ToString();
            node.Attributes.Append(attribute);

            return node;
        }

        public override void LoadFromXml(XmlNode node)
        {
            byte sa = 0;
           
            base.LoadFromXml(node);

            // CONDITION is read first because ParseConditionValue needs it to choose the value
            // type. If the attribute is absent, Condition keeps its previous value and that value
            // steers the parse. An unrecognised name leaves the enum's zero value from
            // Enum.TryParse.
            if (node.Attributes["CONDITION"] != null)
            {
                ConditionType type = ConditionType.NOT_SET;
                Enum.TryParse<ConditionType>(node.Attributes["CONDITION"].Value, out type);
                Condition = type;
            }
            // A missing value attribute leaves the earlier value in place rather than clearing it.
            if (node.Attributes["CONDITION_VALUE_FROM"] != null)
            {
                ConditionValueFrom = ParseConditionValue(Condition, node.Attributes["CONDITION_VALUE_FROM"].Value);
            }
            if (node.Attributes["CONDITION_VALUE_TO"] != null)
            {
                ConditionValueTo = ParseConditionValue(Condition, node.Attributes["CONDITION_VALUE_TO"].Value);
            }

            // SA is reset to 0, so a missing attribute, or one outside 0 to 255 such as "300",
            // loads as 0.
            Condition_SA = 0;
            if (node.Attributes["SA"] != null)
            {
                if (byte.TryParse(node.Attributes["SA"].Value, out sa))
                {
                    Condition_SA = sa;
                }
            }
        }
    }
}
