/*
 * Holds one display state of a grid gauge: a list of GaugeCondition objects, combined by AND or by
 * OR, decides whether the state applies, and the state carries the text, colors, font size and
 * optional macro to show with it. FromXml builds an instance from an XML element, looks the macro
 * up by name in a supplied SetOfMacros, and creates one condition per recognized child element.
 * ToXml writes the same attributes and conditions back in a form FromXml reads. Evaluate asks
 * every condition in list order and folds the answers into one result.
 */
using System.Collections.Generic;
using System.Linq;
using Zaltarix.SAE_J1939_Controls;

namespace App.Grid
{
#region Macro

internal class StateCondition
    {

        #region Constant values for cdo state

        public const string OneStateTag = "ONE_STATE";
        public const string StateTextTag = "STATE_TEXT";
        public const string ForeColorTag = "FORE_COLOR";
        public const string BackColorTag = "BACK_COLOR";
        public const string FontSizeTag = "FONT_SIZE";
        public const string MacroTag = "MACRO";
        public const string ChainedByAndTag = "CHAINED_BY_AND";

        #endregion

        private string macroName;
        private Macro stateMacro;
        private bool macroExecuted = false;
        /// <summary>
        /// A new state combines its conditions by AND until XML or a caller sets otherwise.
        /// </summary>
        private bool chainedByAnd = true;
        private string stateText = "Not attached";
        private System.Drawing.Color foreColor = System.Drawing.Color.Black;
        private System.Drawing.Color backColor = System.Drawing.Color.LightGreen;
        private float fontSize = 11;
        /// <summary>
        /// Starts empty, so Evaluate on a fresh instance returns true under AND and false under OR.
        /// </summary>
        private List<GaugeCondition> conditions = new List<GaugeCondition>();

        #region Parameterless constructor

        public StateCondition() { }

        #endregion

        #region Properties

        public bool ChainedByAnd
        {
            get { return this.chainedByAnd; }
            set { this.chainedByAnd = value; }
        }
        public string StateText
        {
            get { return this.stateText; }
            set { this.stateText = value; }
        }
        public System.Drawing.Color ForeColor
        {
            get { return this.foreColor; }
            set { this.foreColor = value; }
        }
        public System.Drawing.Color BackColor
        {
            get { return this.backColor; }
            set { this.backColor = value; }
        }
        public float FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }
        public string MacroName
        {
            get { return this.macroName; }
            set { this.macroName = value; }
        }
        public Macro StateMacro
        {
            get { return this.stateMacro; }
            set { this.stateMacro = value; }
        }
        public bool MacroExecuted
        {
            get { return this.macroExecuted; }
            set { this.macroExecuted = value; }
        }
        public List<GaugeCondition> Conditions
        {
            get { return this.conditions; }
            set { this.conditions = value; }
        }

        #endregion

        #region Method

        /// <summary>
        /// The seed is the identity of the chosen operator (true for AND, false for OR), so an
        /// empty list returns the seed. With results [true, false], AND gives false and OR gives
        /// true.
        /// </summary>
        public bool Evaluate()
        {
            // The initial state according User decision
            bool res = false;

            if (this.ChainedByAnd)
            {
                res = true;
            }
            // Look for the signals values
            for (int i = 0; i < this.Conditions.Count; i++)
            {
                // The result is folded with &= and |= rather than short-circuit operators, so
                // IsConditionMet runs on every condition even after the outcome is fixed.
                bool conditionResult = this.Conditions[i].IsConditionMet();
                if (this.ChainedByAnd)
                {
                    res &= conditionResult;
                }
                else
                {
                    res |= conditionResult;
                }
            }
            return res;
        }

        #endregion

        #region Static members

        /// <summary>
        /// Each missing attribute leaves the constructor default in place, and a color or font size
        /// that fails to parse is ignored in the same way.
        /// </summary>
        internal static StateCondition FromXml(System.Xml.XmlNode node, SetOfMacros macros)
        {
            StateCondition state = new StateCondition();

            if (node.Attributes["StateText"] != null)
                state.StateText = node.Attributes["StateText"].Value;
            // Only the exact value "1" selects AND. Any other value, such as "0" or "true",
            // selects OR.
            if (node.Attributes[Statics.CHAINED_BY_AND] != null)
                state.ChainedByAnd = node.Attributes[Statics.CHAINED_BY_AND].Value == "1";
            if (node.Attributes[Statics.FORE_COLOR] != null)
            {
                int foreColorArgb = 0;
                // Colors are stored as the signed ARGB integer that ToXml writes. For example,
                // opaque black is -16777216.
                if (int.TryParse(node.Attributes[Statics.FORE_COLOR].Value, out foreColorArgb))
                {
                    state.ForeColor = System.Drawing.Color.FromArgb(foreColorArgb);
                }
            }
            if (node.Attributes[Statics.BACK_COLOR] != null)
            {
                int backColorArgb = 0;
                if (int.TryParse(node.Attributes[Statics.BACK_COLOR].Value, out backColorArgb))
                {
                    state.BackColor = System.Drawing.Color.FromArgb(backColorArgb);
                }
            }
            if (node.Attributes[Statics.FONT_SIZE] != null)
            {
                float fontSize = 0;
                // float.TryParse and FontSize.ToString in ToXml both use the current culture, so a
                // value round-trips when it is read under the same culture it was written in.
                if (float.TryParse(node.Attributes[Statics.FONT_SIZE].Value, out fontSize))
                {
                    state.FontSize = fontSize;
                }
            }
            if (node.Attributes[Statics.MACRO] != null)
            {
                state.MacroName = node.Attributes[Statics.MACRO].Value;
                // The first macro whose Name matches exactly is used. When macros is null or no
                // name matches, StateMacro stays null but MacroName is kept, so ToXml still writes
                // the name.
                state.StateMacro = macros == null ? null : macros.MacroList.FirstOrDefault(id => id.Name == state.MacroName);
            }

            // Create the conditions
            foreach (System.Xml.XmlNode n in node.ChildNodes)
            {
                GaugeCondition condition = null;

                // The child element's local name picks the condition type. Children with any other
                // name create no condition and are skipped.
                switch (n.LocalName)
                {
                    case Statics.ARRAY_TABLE:
                        {
                            condition = new ValueCondition();
                            break;
                        }
                    case Statics.CHUNK_OF_BITS:
                        {
                            condition = new SpnCondition();
                            break;
                        }
                    case Statics.SIGNAL_VALUE:
                        {
                            condition = new SpnAvailableCondition();
                            break;
                        }
                    case Statics.GROUP_OF_COND:
                        {
                            condition = new PgnCondition();
                            break;
                        }
                }

                if (condition!=null)
                {
                    // The new condition reads its own settings from its child element before it
                    // joins the list.
                    condition.LoadFromXml(n);
                    state.Conditions.Add(condition);
                }
            }

            return state;
        }

        /// <summary>
        /// Every attribute is written, defaults included. FromXml does not check the element name
        /// it is given.
        /// </summary>
        internal System.Xml.XmlNode ToXml(System.Xml.XmlDocument doc)
        {
            System.Xml.XmlNode node = doc.CreateNode(System.Xml.XmlNodeType.Element, "ONE_GAUGE_STATE", null);

            // Atributes
            {
                System.Xml.XmlAttribute attr = null;

                attr = doc.CreateAttribute("StateText");
                attr.Value = this.StateText;
                node.Attributes.Append(attr);

                attr = doc.CreateAttribute(Statics.CHAINED_BY_AND);
                attr.Value = this.ChainedByAnd ? "1" : "0";
                node.Attributes.Append(attr);

                attr = doc.CreateAttribute(Statics.FORE_COLOR);
                attr.Value = this.ForeColor.ToArgb().ToString();
                node.Attributes.Append(attr);

                attr = doc.CreateAttribute(Statics.BACK_COLOR);
                attr.Value = this.BackColor.ToArgb().ToString();
                node.Attributes.Append(attr);

                attr = doc.CreateAttribute(Statics.FONT_SIZE);
                attr.Value = this.FontSize.ToString();
                node.Attributes.Append(attr);

                // Only the macro's name is saved. FromXml resolves it again against the macros
                // supplied at load time.
                attr = doc.CreateAttribute(Statics.MACRO);
                attr.Value = this.MacroName;
                node.Attributes.Append(attr);
            }

            // Conditions are appended in list order, and FromXml reads children in document order,
            // so the order Evaluate sees is preserved.
            for (int i = 0; i < this.Conditions.Count; i++)
            {
                System.Xml.XmlNode conditionNode = this.Conditions[i].SaveToXml(doc);
                node.AppendChild(conditionNode);
            }
            return node;
        }
        #endregion
    }
#endregion
}
