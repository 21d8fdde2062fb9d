/*
 * Stores one grid macro button's state and maps it to and from a single XML element. That state is
 * its text, grid row and column, macro name, colors, and the visibility, size and position of its
 * form. ToXmlNode writes each value as a string attribute, and LoadAttributes reads the same
 * attribute names back into the properties. The two methods must keep the same name for each
 * value, or a saved value will not load. The Macro object itself is never written or read here.
 */
using System.Text;
using System.Xml;

namespace App.Grid
{
    internal class MacroButton
    {
        public const string TextKey = "TEXT";
        public const string MacroButtonKey = "MACRO_BUTTON";
        public const string ForeColorKey = "FORE_COLOR";
        public const string BackColorKey = "BACK_COLOR";
        public const string RowKey = "ROW";
        public const string ColKey = "COL";
        public const string FormVisibleKey = "FORM_VISIBLE";
        public const string FormWKey = "FORM_W";
        public const string FormHKey = "FORM_H";
        public const string FormLKey = "FORM_L";
        public const string FormTKey = "FORM_T";

        internal const string MacroButtonBaseKey = "MACRO_BUTTON_BASE";

        /// <summary>
        /// Row and Col are plain integers with no range check; they start at 0 and are changed only
        /// by setters or LoadAttributes.
        /// </summary>
        private int _row;
        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        private int _col;
        public int Col
        {
            get { return _col; }
            set { _col = value; }
        }

        private bool _formVisible = false;
        public bool FormVisible
        {
            get { return _formVisible; }
            set { _formVisible = value; }
        }

        /// <summary>
        /// The four form values start at -1 and keep that value through a save and load unless they
        /// are set.
        /// </summary>
        private int _form_w = -1;
        public int Form_W
        {
            get { return _form_w; }
            set { _form_w = value; }
        }
        private int _form_h = -1;
        public int Form_H
        {
            get { return _form_h; }
            set { _form_h = value; }
        }

        private int _form_l = -1;
        public int Form_L
        {
            get { return _form_l; }
            set { _form_l = value; }
        }

        private int _form_t = -1;
        public int Form_T
        {
            get { return _form_t; }
            set { _form_t = value; }
        }


        /// <summary>
        /// The colors start as Black and White, so an element without color attributes loads with
        /// these defaults.
        /// </summary>
        private System.Drawing.Color _foreColor = System.Drawing.Color.Black;
        public System.Drawing.Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        private System.Drawing.Color _backColor = System.Drawing.Color.White;
        public System.Drawing.Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// The default caption comes from the string table when the object is built, so a missing
        /// text attribute keeps that caption.
        /// </summary>
        private string _text = StringTable.GetString(940);
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _macroName;
        public string MacroName
        {
            get { return _macroName; }
            set { _macroName = value; }
        }
        

        /// <summary>
        /// Held only in memory; neither ToXmlNode nor LoadAttributes reads or writes it, so it must
        /// be set again after loading.
        /// </summary>
        private Macro _macro;
        public Macro Macro
        {
            get { return _macro; }
            set { _macro = value; }
        }
        

        /// <summary>
        /// The element name comes from the string table. MacroButtonCollection.LoadButtons compares
        /// child names with the same entry, so these two must stay in step.
        /// </summary>
        virtual internal string ElementName { get {
            return StringTable.GetString(15719);
            } }

        /// <summary>
        /// Builds a detached element with eleven attributes; the caller must append it. The
        /// attribute names here must match those read in LoadAttributes.
        /// </summary>
        public virtual XmlNode ToXmlNode(XmlDocument doc)
        {
            XmlNode node = doc.CreateNode(XmlNodeType.Element, ElementName, null);

            XmlAttribute attribute = doc.CreateAttribute(StringTable.GetString(5470));
            attribute.Value = Text;
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(15754));
            attribute.Value = Row.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(15761));
            attribute.Value = Col.ToString();
            node.Attributes.Append(attribute);
            
            attribute = doc.CreateAttribute(StringTable.GetString(15768));
            attribute.Value = MacroName;
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(14907));
            // Colors are stored as signed ARGB integers, so Black becomes "-16777216" and White
            // becomes "-1".
            attribute.Value = ForeColor.ToArgb().ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(14928));
            attribute.Value = BackColor.ToArgb().ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(15288));
            // The flag is written as one of two string-table values; LoadAttributes treats only
            // the first as true.
            attribute.Value = FormVisible ? StringTable.GetString(7156) : StringTable.GetString(5595);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(15313));
            attribute.Value = Form_W.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(15326));
            attribute.Value = Form_H.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(15352));
            attribute.Value = Form_L.ToString();
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(StringTable.GetString(15339));
            attribute.Value = Form_T.ToString();
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Each attribute is optional and read on its own, so their order in the element does not
        /// matter. A missing attribute, or a number that does not parse, leaves the current
        /// property value as it is.
        /// </summary>
        public virtual void LoadAttributes(XmlNode node)
        {
            // A null node leaves every property at its current value.
            if (node == null) return;

            {
                if (node.Attributes[StringTable.GetString(5470)] != null)
                {
                    Text = node.Attributes[StringTable.GetString(5470)].Value;
                }


                if (node.Attributes[StringTable.GetString(15768)] != null)
                {
                    MacroName = node.Attributes[StringTable.GetString(15768)].Value;
                }

                if (node.Attributes[StringTable.GetString(15754)] != null)
                {
                    int value = 0;
                    // TryParse rejects text such as "abc" or a value beyond the int range, and Row
                    // then keeps its old value.
                    if (int.TryParse(node.Attributes[StringTable.GetString(15754)].Value, out value))
                    {
                        Row = value;
                    }
                }

                if (node.Attributes[StringTable.GetString(15761)] != null)
                {
                    int value = 0;
                    if (int.TryParse(node.Attributes[StringTable.GetString(15761)].Value, out value))
                    {
                        Col = value;
                    }
                }

                if (node.Attributes[StringTable.GetString(14928)] != null)
                {
                    int value = 0;
                    if (int.TryParse(node.Attributes[StringTable.GetString(14928)].Value, out value))
                    {
                        // FromArgb rebuilds the color from the stored integer, so "-1" gives
                        // opaque white. The result is an unnamed color, even when it was saved
                        // from a named one.
                        BackColor = System.Drawing.Color.FromArgb(value);
                    }
                }

                if (node.Attributes[StringTable.GetString(14907)] != null)
                {
                    int value = 0;
                    if (int.TryParse(node.Attributes[StringTable.GetString(14907)].Value, out value))
                    {
                        ForeColor = System.Drawing.Color.FromArgb(value);
                    }
                }

                if (node.Attributes[StringTable.GetString(15288)] != null)
                {
                    // Any value other than the "true" string-table entry, including an empty one,
                    // sets FormVisible to false.
                    FormVisible = (node.Attributes[StringTable.GetString(15288)].Value == StringTable.GetString(7156));
                }

                if (node.Attributes[StringTable.GetString(15313)] != null)
                {
                    int value = 0;
                    if (int.TryParse(node.Attributes[StringTable.GetString(15313)].Value, out value))
                    {
                        Form_W = value;
                    }
                }
                if (node.Attributes[StringTable.GetString(15326)] != null)
                {
                    int value = 0;
                    if (int.TryParse(node.Attributes[StringTable.GetString(15326)].Value, out value))
                    {
                        Form_H = value;
                    }
                }

                // Form_T and Form_L use the same attribute names that ToXmlNode gives them, even
                // though they are read in a different order.
                if (node.Attributes[StringTable.GetString(15339)] != null)
                {
                    int value = 0;
                    if (int.TryParse(node.Attributes[StringTable.GetString(15339)].Value, out value))
                    {
                        Form_T = value;
                    }
                }

                if (node.Attributes[StringTable.GetString(15352)] != null)
                {
                    int value = 0;
                    if (int.TryParse(node.Attributes[StringTable.GetString(15352)].Value, out value))
                    {
                        Form_L = value;
                    }
                }
            }
        }
    }
}
