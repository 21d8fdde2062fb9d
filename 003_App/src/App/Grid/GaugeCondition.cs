/*
 * Base for gauge conditions; it stores only an enable flag, written to and read from an XML
 * element. The element's name comes from the virtual ElementName, so a subclass that overrides it
 * gets its own element name from this same SaveToXml. Subclasses override IsConditionMet and
 * DescribeCondition, and they extend saving and loading by calling these base methods first.
 */
using Zaltarix.SAE_J1939.SAE_Items;
using System.Linq;
using System.Xml;

namespace App.Grid
{
    class GaugeCondition
    {
        public const string EnableAttributeName = "ENABLE";
        internal const string ConditionTypeName = "CONDITION";

        bool enable;

        public GaugeCondition()
        {
        }

        internal virtual string ElementName
        {
            get
            {
                return "CONDITION_BASE";
            }
        }

        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
            }
        }

        public virtual bool IsConditionMet()
        {
            return false;
        }

        public virtual string DescribeCondition()
        {
            return "";
        }

        public virtual XmlNode SaveToXml(XmlDocument document)
        {
            XmlNode node = document.CreateNode(XmlNodeType.Element, ElementName, null);
            XmlAttribute attribute = document.CreateAttribute("ENABLE");

            attribute.Value = Enable.ToString();
            node.Attributes.Append(attribute);

            return node;
        }

        public virtual void LoadFromXml(XmlNode node)
        {
            bool value = true;

            // A missing ENABLE attribute, or one that bool.TryParse rejects, leaves the condition
            // enabled. The "True" and "False" text written by SaveToXml parses back without regard
            // to case.
            Enable = true;

            if (node.Attributes["ENABLE"] != null)
            {
                if (bool.TryParse(node.Attributes["ENABLE"].Value, out value))
                {
                    Enable = value;
                }
            }
        }
    }
}
