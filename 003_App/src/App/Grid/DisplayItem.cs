using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Windows.Forms;

namespace App.Grid
{
    /// <summary>
    /// Settings for one display item, with two modes. In value mode (ShowValueOnly) it shows a
    /// single SPN value with its unit. In states mode it shows the first StateCondition whose
    /// conditions are met, or the default state if none is met.
    /// </summary>
    internal class DisplayItem
    {
        // string constants for reading/writing config files
        public const string NameKey = "NAME";
        public const string DefaultColorKey = "DEFAULT_COLOR";
        public const string ShowValueOnlyKey = "SHOW_VALUE_ONLY";
        public const string SpnNumberKey = "SPN_NUMBER";
        public const string SpnSaKey = "SPN_SA";
        public const string HideKey = "HIDE";
        public const string DefaultStateTextKey = "DEFAULT_STATE_TEXT";
        public const string DefaultForeColorKey = "DEFAULT_FORE_COLOR";
        public const string DefaultBackColorKey = "DEFAULT_BACK_COLOR";
        public const string DefaultFontSizeKey = "DEFAULT_FONT_SIZE";
        public const string HeaderForeColorKey = "HEADER_FORE_COLOR";
        public const string HeaderBackColorKey = "HEADER_BACK_COLOR";
        public const string HeaderFontSizeKey = "HEADER_FONT_SIZE";
        public const string FormVisibleKey = "FORM_VISIBLE";
        public const string FormWKey = "FORM_W";
        public const string FormHKey = "FORM_H";
        public const string FormLKey = "FORM_L";
        public const string FormTKey = "FORM_T";
        /// <summary>
        /// ONE_GAUGE is also the element name that FromXmlString looks for among the top-level
        /// nodes.
        /// </summary>
        public const string OneGaugeKey = "ONE_GAUGE";

        // default constructor
        public DisplayItem()
        {
        }

        // returns true if the window is open, returns false if it is closed
		public bool FormVisible
        {
            get { return formVisible; }
            set { formVisible = value; }
        }

        // returns window width
		public int Form_W
        {
            get { return formW; }
            set { formW = value; }
        }

        // returns window height
		public int Form_H
        {
            get { return formH; }
            set { formH = value; }
        }

        // returns window left edge
		public int Form_L
        {
            get { return formL; }
            set { formL = value; }
        }

        // returns window top edge
		public int Form_T
        {
            get { return formT; }
            set { formT = value; }
        }

        // returns the name of the display item
		public string Name
        {
            get { return name; }
            set { name = value; }
        }

        // returns true if hide is set to true (if set, the infobox will not appear, only in focus mode)
        public bool Hide
        {
            get { return hide; }
            set { hide = value; }
        }

        // returns true if show value only is set true (defines which mode is used)
        public bool ShowValueOnly
        {
            get { return showValueOnly; }
            set { showValueOnly = value; }
        }

        // returns the SPN Number (needs to be set to detect a connection to an ECU)
        public uint SPN_Number
        {
            get { return spnNumber; }
            set { spnNumber = value; }
        }
        
        // returns the SPN Sender Address (to be detected)
        public byte SPN_SA
        {
            get { return spnSa; }
            set { spnSa = value; }
        }
        
        // returns the default text (display within the infobox if no conditions are met)
        public string DefaultText
        {
            get { return defaultText; }
            set { defaultText = value; }
        }

        
        // returns the defined text color (if no conditions are met)
        public System.Drawing.Color DefaultForeColor
        {
            get { return defaultForeColor; }
            set { defaultForeColor = value; }
        }

        // returns the defined backround color (if no conditions are met)
        public System.Drawing.Color DefaultBackColor
        {
            get { return defaultBackColor; }
            set { defaultBackColor = value; }
        }
        
        // returns the defined font size (if no conditions are met)
        public float DefaultFontSize
        {
            get { return defaultFontSize; }
            set { defaultFontSize = value; }
        }
        
        // returns header foreground color
        public System.Drawing.Color HeaderForeColor
        {
            get { return headerForeColor; }
            set { headerForeColor = value; }
        }
        
        // returns header background color
        public System.Drawing.Color HeaderBackColor
        {
            get { return headerBackColor; }
            set { headerBackColor = value; }
        }

        // defines the current SPN used for the value display
        public Zaltarix.SAE_J1939.SAE_Items.SAE_Item_SPN_Full SPN_Full_ForValue
        {
            get { return spnFullForValue; }
            set { spnFullForValue = value; }
        }
        
        // a collection of states representing one gauge -> used in states mode
        public List<StateCondition> States
        {
            get { return states; }
            set { states = value; }
        }

        // the ECUs to Listen
        public Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_SPN_Listener ECU_Listener
        {
            get { return ecuListener; }
            set { ecuListener = value; }
        }
        
        // creates and returns the a default state containing the defined colors and the defined text
        public StateCondition DefaultState
        {
            // Returns the same shared object on every call, refilled from the Default* properties.
            // A reference kept by a caller changes whenever the defaults or the value-mode text
            // are written again.
            get { return CreateDefaultState(); }
        }

        // creates and returns the a default state containing the defined colors and the defined text
        private StateCondition CreateDefaultState()
        {

            // All four fields are overwritten on each call, so changes to the Default* properties
            // appear on the next call even though the object is reused.
            this.defaultStateInstance.BackColor = this.DefaultBackColor;
            this.defaultStateInstance.FontSize = this.DefaultFontSize;
            this.defaultStateInstance.ForeColor = this.DefaultForeColor;
            this.defaultStateInstance.StateText = this.DefaultText;
            return this.defaultStateInstance;
        }

        // imports an xml node to create an instance of the display item
        internal static DisplayItem FromXmlNode(XmlNode node, Zaltarix.SAE_J1939_Controls.SetOfMacros macros)
        {
            bool parsedShowValueOnly;
            System.Xml.XmlNodeList children;
            bool parsedHide;
            uint parsedSpnNumber = 0;
            byte parsedSpnSa = 0;
            int parsedBound;
            int parsedArgb;
            
            DisplayItem gauge = new DisplayItem();
            
            if (node.Attributes["NAME"] != null)
            {
                gauge.Name = node.Attributes["NAME"].Value;
            }

            // The default is set before parsing, so a missing or unparsable HIDE leaves false.
            // bool.TryParse accepts any casing, so the "True"/"False" produced by bool.ToString on
            // write reads back correctly.
            gauge.Hide = false;
            if (node.Attributes["HIDE"] != null)
            {
                if (bool.TryParse(node.Attributes["HIDE"].Value, out parsedHide) == true)
                {
                    gauge.Hide = parsedHide;
                }
            }

            // Value mode is the default when SHOW_VALUE_ONLY is absent or unparsable.
            gauge.ShowValueOnly = true;
            if (node.Attributes["SHOW_VALUE_ONLY"] != null)
            {
                if (bool.TryParse(node.Attributes["SHOW_VALUE_ONLY"].Value, out parsedShowValueOnly) == true)
                {
                    gauge.ShowValueOnly = parsedShowValueOnly;
                }
            }

            // A negative value, or one outside the uint range, fails to parse and leaves 0.
            gauge.SPN_Number = 0;
            if (node.Attributes["SPN_NUMBER"] != null)
            {
                if (uint.TryParse(node.Attributes["SPN_NUMBER"].Value, out parsedSpnNumber) == true)
                {
                    gauge.SPN_Number = parsedSpnNumber;
                }
            }

            // Only 0 to 255 parse; a value such as 256 leaves the address at 0.
            gauge.SPN_SA = 0;
            if (node.Attributes["SPN_SA"] != null)
            {
                if (byte.TryParse(node.Attributes["SPN_SA"].Value, out parsedSpnSa) == true)
                {
                    gauge.SPN_SA = parsedSpnSa;
                }
            }


            if (node.Attributes["DEFAULT_STATE_TEXT"] != null)
            {
                gauge.DefaultText = node.Attributes["DEFAULT_STATE_TEXT"].Value;
            }

            if (node.Attributes["HEADER_FORE_COLOR"] != null)
            {
                // Colors are stored as signed ARGB integers as produced by ToArgb. Color.White is
                // "-1" and Color.Black is "-16777216", so negative values are normal. FromArgb
                // returns an unnamed color, which compares unequal to the named Color.White even
                // though the ARGB value matches.
                parsedArgb = 0;
                if (int.TryParse(node.Attributes["HEADER_FORE_COLOR"].Value, out parsedArgb))
                {
                    gauge.HeaderForeColor = Color.FromArgb(parsedArgb);
                }
            }
            
            if (node.Attributes["HEADER_BACK_COLOR"] != null)
            {
                parsedArgb = 0;
                if (int.TryParse(node.Attributes["HEADER_BACK_COLOR"].Value, out parsedArgb))
                {
                    gauge.HeaderBackColor = Color.FromArgb(parsedArgb);
                }
            }
            
            if (node.Attributes["DEFAULT_FORE_COLOR"] != null)
            {
                parsedArgb = 0;
                if (int.TryParse(node.Attributes["DEFAULT_FORE_COLOR"].Value, out parsedArgb))
                {
                    gauge.DefaultForeColor = Color.FromArgb(parsedArgb);
                }
            }
            
            if (node.Attributes["DEFAULT_BACK_COLOR"] != null)
            {
                parsedArgb = 0;
                if (int.TryParse(node.Attributes["DEFAULT_BACK_COLOR"].Value, out parsedArgb))
                {
                    gauge.DefaultBackColor = Color.FromArgb(parsedArgb);
                }
            }

            if (node.Attributes["DEFAULT_FONT_SIZE"] != null)
            {
                // Read as a float, as ToXmlNode writes it, so a size such as "11.5" is kept. A
                // value that does not parse leaves the current size (11 by default).
                parsedBound = 0;
                if (float.TryParse(node.Attributes["DEFAULT_FONT_SIZE"].Value, out float fontSize))
                {
                    gauge.DefaultFontSize = fontSize;
                }
            }

            if (node.Attributes["FORM_VISIBLE"] != null)
            {
                // This is an exact, case-sensitive match: "True" or "true" reads as false. It
                // pairs with the uppercase value written in ToXmlNode.
                gauge.FormVisible = node.Attributes["FORM_VISIBLE"].Value == "TRUE";
            }


            // When a bound is absent or unparsable, the field keeps its initial value of -1.
            if (node.Attributes["FORM_W"] != null)
            {
                parsedBound = 0;
                if (int.TryParse(node.Attributes["FORM_W"].Value, out parsedBound))
                {
                    gauge.Form_W = parsedBound;
                }
            }

            if (node.Attributes["FORM_H"] != null)
            {
                parsedBound = 0;
                if (int.TryParse(node.Attributes["FORM_H"].Value, out parsedBound))
                {
                    gauge.Form_H = parsedBound;
                }
            }

            if (node.Attributes["FORM_T"] != null)
            {
                parsedBound = 0;
                if (int.TryParse(node.Attributes["FORM_T"].Value, out parsedBound))
                {
                    gauge.Form_T = parsedBound;
                }
            }

            if (node.Attributes["FORM_L"] != null)
            {
                parsedBound = 0;
                if (int.TryParse(node.Attributes["FORM_L"].Value, out parsedBound))
                {
                    gauge.Form_L = parsedBound;
                }
            }


            // Only ONE_GAUGE_STATE elements are read, in document order; text, comments and other
            // elements are ignored. The order matters because GetCurrentState returns the first
            // state that is met.
            children = node.ChildNodes;
            foreach (XmlNode child in children)
            {
                if (child.LocalName == "ONE_GAUGE_STATE")
                {
                    StateCondition state = StateCondition.FromXml(child, macros);
                    gauge.States.Add(state);
                }
            }
            return gauge;
        }

        // returns a display item instance imported from the given xml-string
        public static DisplayItem FromXmlString(string xml, Zaltarix.SAE_J1939_Controls.SetOfMacros macros)
        {
            System.Xml.XmlNodeList topNodes;
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();

            // A null or empty string returns null without parsing. Malformed XML makes LoadXml
            // throw an XmlException.
            if (string.IsNullOrEmpty(xml) == false)
            {
                document.LoadXml(xml);
                topNodes = document.ChildNodes;
                // Only top-level nodes are checked, so the XML declaration and comments are
                // skipped. A ONE_GAUGE element nested under some other root is not found, and the
                // result is null.
                foreach (XmlNode topNode in topNodes)
                {
                    if (topNode.LocalName == "ONE_GAUGE")
                    {
                        return FromXmlNode(topNode, macros);
                    }
                }
            }
            return null;
        }

        // creates one display item node conatining its current state
        internal XmlNode ToXmlNode(XmlDocument document)
        {
            XmlNode gaugeNode;
            XmlAttribute attribute;
            

            // The element is created with no namespace, which matches the LocalName checks used
            // when reading.
            gaugeNode = document.CreateNode(XmlNodeType.Element, "ONE_GAUGE", null);

            attribute = document.CreateAttribute("NAME");
            attribute.Value = this.Name;
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("HIDE");
            attribute.Value = this.Hide.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SHOW_VALUE_ONLY");
            attribute.Value = this.ShowValueOnly.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SPN_NUMBER");
            attribute.Value = this.SPN_Number.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SPN_SA");
            attribute.Value = this.SPN_SA.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("HEADER_FORE_COLOR");
            attribute.Value = this.HeaderForeColor.ToArgb().ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("HEADER_BACK_COLOR");
            attribute.Value = this.HeaderBackColor.ToArgb().ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("DEFAULT_FORE_COLOR");
            attribute.Value = this.DefaultForeColor.ToArgb().ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("DEFAULT_BACK_COLOR");
            attribute.Value = this.DefaultBackColor.ToArgb().ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("DEFAULT_FONT_SIZE");
            attribute.Value = this.DefaultFontSize.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("DEFAULT_STATE_TEXT");
            attribute.Value = this.DefaultText;
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("FORM_VISIBLE");
            // Written as uppercase TRUE/FALSE instead of bool.ToString, because FromXmlNode
            // compares against "TRUE" exactly.
            attribute.Value = this.FormVisible == true ? "TRUE" : "FALSE";
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("FORM_W");
            attribute.Value = this.Form_W.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("FORM_H");
            attribute.Value = this.Form_H.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("FORM_L");
            attribute.Value = this.Form_L.ToString();
            gaugeNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("FORM_T");
            attribute.Value = this.Form_T.ToString();
            gaugeNode.Attributes.Append(attribute);
            

            // States are written in list order, and FromXmlNode keeps that order, so state
            // priority survives a save and load.
            for (int x = 0; x < this.States.Count; x++)
            {
                XmlNode node = this.States[x].ToXml(document);
                gaugeNode.AppendChild(node);
            }

            return gaugeNode;
        }

        // creates one display item node conatining its current state used for later export
        public System.Xml.XmlDocument ToXmlDocument()
        {
            XmlNode gaugeNode;
            XmlDocument document;

            document = new XmlDocument();
            // The node is created by document itself. XmlDocument throws if asked to append a
            // node that belongs to a different document.
            gaugeNode = this.ToXmlNode(document);
            document.AppendChild(gaugeNode);

            return document;
        }

        // returns the exported xml string
        public string ToXmlString()
        {
            XmlDocument document;
            document = this.ToXmlDocument();
            // No XML declaration is added, so the string begins with the ONE_GAUGE element.
            return document.OuterXml;
        }

        // "initializes" the ECU SPNs for value display mode
        public void BindListenerItems()
        {
            // Links are looked up only while they are still null, and a bound link is never
            // refreshed. A change to SPN_Number or SPN_SA takes effect only after
            // SPN_Full_ForValue is set back to null. If a lookup yields null, the next call tries
            // again.
            if (this.ShowValueOnly)
            {
                if (SPN_Full_ForValue == null)
                {
                    // ECU_Listener must be set before calling in value mode; this branch
                    // dereferences it without the null check used in the states branch.
                    SPN_Full_ForValue = this.ECU_Listener.SPN_Collection_In.Find_SPN_Full(SPN_Number, SPN_SA);
                    return;
                }
            }
            else
            {
                for (int nr_states = 0; nr_states < States.Count; nr_states++)
                {
                    // Without a listener, every condition stays unbound and the states branch does
                    // nothing.
                    if (ECU_Listener != null)
                    {
                        for (int nr_conds = 0; nr_conds < States[nr_states].Conditions.Count; nr_conds++)
                        {

                            PgnCondition pgnCondition = States[nr_states].Conditions[nr_conds] as PgnCondition;
                            if (pgnCondition != null)
                            {
                                if (pgnCondition.PGN_Full == null)
                                {
                                    pgnCondition.PGN_Full = this.ECU_Listener.PGN_Collection_In.Find_PGN_Full(pgnCondition.PGN_Number, pgnCondition.Condition_SA);
                                    // Skips the remaining type checks once this condition is
                                    // bound. Conditions of any other type are left untouched.
                                    continue;
                                }
                            }

                            SpnCondition spnCondition = States[nr_states].Conditions[nr_conds] as SpnCondition;
                            if (spnCondition != null)
                            {
                                if (spnCondition.SPN_Full == null)
                                {
                                    spnCondition.SPN_Full = this.ECU_Listener.SPN_Collection_In.Find_SPN_Full(spnCondition.SPN_Number, spnCondition.Condition_SA);
                                    continue;
                                }
                            }

                            SpnAvailableCondition spnAvailableCondition = States[nr_states].Conditions[nr_conds] as SpnAvailableCondition;
                            if (spnAvailableCondition != null)
                            {
                                if (spnAvailableCondition.SPN_Full == null)
                                {
                                    spnAvailableCondition.SPN_Full = this.ECU_Listener.SPN_Collection_In.Find_SPN_Full(spnAvailableCondition.SPN_Number, spnAvailableCondition.Condition_SA);
                                    continue;
                                }

                            }
                        }
                    }
                }
            }

        }

        // checks conditions and returns the conditionset of the state met (if several, first condition-set will be returned)
        public StateCondition GetCurrentState()
        {
			int i;
			int j;
			
			string valueText;
            
            if (this.ShowValueOnly)
            {

				// Value mode ignores States entirely and never runs a state macro.
				StateCondition state;
                state = this.CreateDefaultState();
                // Example: a value of 1250 with unit "rpm" gives "1250 rpm". With no value the
                // text is "-" followed by a space and the unit. With nothing bound it is "- " with
                // a trailing space.
                valueText = SPN_Full_ForValue?.Value?.ToString() ?? "-";
                valueText = valueText + " " + SPN_Full_ForValue?.Description?.SPN_Unit;
                // This writes into the shared default instance, so DefaultState also shows the
                // value text until it is refilled.
                state.StateText = valueText;
                return state;
            }

            // First pass: every state that is not met has its macro re-armed. Evaluate therefore
            // runs up to twice per state on each call.
            for (i = 0; i < States.Count; i++)
            {
                if (States[i].Evaluate() == false)
                {
                    if (States[i].StateMacro != null)
                    {
                        States[i].MacroExecuted = false;
                    }
                }
            }

            // Second pass: the macro of the first met state runs once when that state changes from
            // not met to met.
            for (j = 0; j < States.Count; j++)
            {
                if (States[j].Evaluate() == true)
                {
                    if (States[j].StateMacro != null)
                    {
                        if (States[j].MacroExecuted != true)
                        {
                            States[j].StateMacro.Start();
                        }
                        // The flag stays true for as long as the state remains met, so repeated
                        // calls do not run the macro again.
                        States[j].MacroExecuted = true;
                    }

                    // The first met state wins. Later met states are not visited, so their macros
                    // do not run and their flags stay unchanged until they become the first met
                    // state.
                    return States[j];
                }
            }
            // Reached when States is empty or no state is met.
            return this.DefaultState;
        }

        // a bool indicating whether the form is visible or not (gets stored on disk)
        private bool formVisible;
        
        // a bool indicating whether the infobox is hidden by default (only in focus mode)
        private bool hide;
        
        // the spn number to read
		private uint spnNumber;
		
		// the ECU source address used belonging to that SPN
        private byte spnSa;
        
        // the SPN read from the ECU, this is looked up in the value display mode from the SPN number and the ECU source adresss
        private Zaltarix.SAE_J1939.SAE_Items.SAE_Item_SPN_Full spnFullForValue;
        
        // the ECU listener used to look up the SPNs and PGNs
		private Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_SPN_Listener ecuListener;
		
		// the controls position on the screen (width, height, left edge, top edge), stored on disk
		private int formW = -1;
		private int formH = -1;
		private int formL = -1;
        private int formT = -1;
        
        // the name of the display item
		private string name = "";
        
        // the SHOW_VALUE_ONLY or static value mode indicator
        private bool showValueOnly = true;
        
        // the default text displayed
		private string defaultText = "NO DATA";
		
		// and the default colors
		private System.Drawing.Color defaultForeColor = System.Drawing.Color.Black;
        private System.Drawing.Color defaultBackColor = System.Drawing.Color.LightGray;
        private float defaultFontSize = 11;
        
        // the infobox header colors
        private System.Drawing.Color headerForeColor = System.Drawing.Color.Black;
        private System.Drawing.Color headerBackColor = System.Drawing.Color.White;

        // a collection of states representing one gauge -> used in states mode
		private List<StateCondition> states = new List<StateCondition>();

        // one instance of a state (re used and re-initialized every time)
        private StateCondition defaultStateInstance = new StateCondition();


    }
}
