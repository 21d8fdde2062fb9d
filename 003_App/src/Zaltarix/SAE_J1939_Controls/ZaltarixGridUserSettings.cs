/*
 * Holds the colours and fonts a grid uses for active and not active items, and shows them in a
 * property grid as an expandable object with categories. SaveToXML writes them as attributes of
 * one XML node, with colours as signed ARGB integers and fonts in the CommonItems string format.
 * LoadFromXML overwrites only values whose attributes are present and parse, so anything else
 * keeps its current value. Clone builds an independent copy with its own Font objects, so
 * disposing one copy's fonts leaves the other usable.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Xml.Serialization;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ZaltarixGridUserSettings
    {
        /// <summary>
        /// These are attribute names in saved XML, and renaming one makes previously saved values
        /// be ignored on load.
        /// </summary>
        protected const String XML_NAME = "NAME";

        protected const String XML_FORE_COLOR_ACTIVE = "FORE_COLOR_ACTIVE";
        protected const String XML_BACK_COLOR_ACTIVE = "BACK_COLOR_ACTIVE";
        protected const String XML_FONT_ACTIVE = "FONT_ACTIVE";

        protected const String XML_FORE_COLOR_NOT_ACTIVE = "FORE_COLOR_NOT_ACTIVE";
        protected const String XML_BACK_COLOR_NOT_ACTIVE = "BACK_COLOR_NOT_ACTIVE";
        protected const String XML_FONT_NOT_ACTIVE = "FONT_NOT_ACTIVE";

        /// <summary>
        /// id of the settings for selection combobox in property grid
        /// </summary>
        [Category("Description")]
        public string Name { get; set; } = "";

        /// <summary>
        /// item is found in specified period of time
        /// </summary>
        [Category("Active items")]
        public System.Drawing.Color ForeColorActive { get; set; } = System.Drawing.Color.Black;

        [Category("Active items")]
        public System.Drawing.Color BackColorActive { get; set; } = System.Drawing.Color.White;

        [Category("Not active items")]
        public System.Drawing.Color ForeColorNotActive { get; set; } = System.Drawing.Color.Black;

        [Category("Not active items")]
        public System.Drawing.Color BackColorNotActive { get; set; } = System.Drawing.Color.White;

        public ZaltarixGridUserSettings()
        {
            // By default both fonts are Times New Roman 8.25 pt, regular for active items and
            // italic for not active items, paired with the black-on-white colour defaults.
            GridFontActive = CommonItems.DefaultFont();
            System.Drawing.FontFamily ff = new System.Drawing.FontFamily("Times New Roman");
            GridFontNotActive = new System.Drawing.Font(ff, 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
        }

        /// <summary>
        /// item is found in specified period of time
        /// </summary>
        [Category("Active items")]
        public System.Drawing.Font GridFontActive { get; set; }

        [Category("Not active items")]
        public System.Drawing.Font GridFontNotActive { get; set; }

        public ZaltarixGridUserSettings Clone()
        {
            // Colours are value types and copy directly. Fonts are rebuilt with new Font(font,
            // style), so each settings object owns its own Font.
            return new ZaltarixGridUserSettings()
            {
                BackColorActive = BackColorActive,
                BackColorNotActive = BackColorNotActive,
                ForeColorActive = ForeColorActive,
                ForeColorNotActive = ForeColorNotActive,
                GridFontActive = new System.Drawing.Font(GridFontActive,GridFontActive.Style),
                GridFontNotActive = new System.Drawing.Font(GridFontNotActive, GridFontNotActive.Style),
                Name = Name
            };
        }
        public void SaveToXML(XmlNode node)
        {
            // Attributes are created through OwnerDocument, so node must belong to a document,
            // such as an element rather than the document itself.
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute xA;

            xA = doc.CreateAttribute(XML_NAME); xA.Value = Name;
            // Append replaces an existing attribute of the same name, so saving again into the
            // same node overwrites the old values rather than duplicating them.
            node.Attributes.Append(xA);

            // ToArgb packs alpha, red, green and blue into one signed int, so opaque black is
            // written as -16777216 and opaque white as -1.
            xA = doc.CreateAttribute(XML_FORE_COLOR_ACTIVE); xA.Value= ForeColorActive.ToArgb().ToString();
            node.Attributes.Append(xA);

            xA = doc.CreateAttribute(XML_FORE_COLOR_NOT_ACTIVE); xA.Value = ForeColorNotActive.ToArgb().ToString();
            node.Attributes.Append(xA);

            xA = doc.CreateAttribute(XML_BACK_COLOR_ACTIVE); xA.Value = BackColorActive.ToArgb().ToString();
            node.Attributes.Append(xA);

            xA = doc.CreateAttribute(XML_BACK_COLOR_NOT_ACTIVE); xA.Value = BackColorNotActive.ToArgb().ToString();
            node.Attributes.Append(xA);

            xA = doc.CreateAttribute(XML_FONT_ACTIVE);
            // For example, the active font is written as "8.25|Regular|Point|Times New Roman".
            xA.Value = CommonItems.FontToString(GridFontActive);
            node.Attributes.Append(xA);            

            xA = doc.CreateAttribute(XML_FONT_NOT_ACTIVE);
            xA.Value = CommonItems.FontToString(GridFontNotActive);
            node.Attributes.Append(xA);
        }


        public void LoadFromXML(XmlNode node)
        {
            // A missing attribute leaves its property unchanged, so a partial node keeps the
            // existing values for everything else.
            if (node.Attributes[XML_NAME] != null)
            {
                Name = node.Attributes[XML_NAME].Value;
            };

            // color is reused as the TryParse output for every colour attribute, and each colour
            // is applied only when its own parse succeeds.
            int color = 0;
            if (node.Attributes[XML_FORE_COLOR_ACTIVE] != null)
            {
                if (Int32.TryParse(node.Attributes[XML_FORE_COLOR_ACTIVE].Value, out color))
                {
                    // FromArgb reads the alpha channel back as well, so -1 restores opaque white.
                    ForeColorActive = System.Drawing.Color.FromArgb(color);
                };
            };

            if (node.Attributes[XML_BACK_COLOR_ACTIVE] != null)
            {
                if (Int32.TryParse(node.Attributes[XML_BACK_COLOR_ACTIVE].Value, out color))
                {
                    BackColorActive = System.Drawing.Color.FromArgb(color);
                };
            };
            if (node.Attributes[XML_FORE_COLOR_NOT_ACTIVE] != null)
            {
                if (Int32.TryParse(node.Attributes[XML_FORE_COLOR_NOT_ACTIVE].Value, out color))
                {                    
                    ForeColorNotActive= System.Drawing.Color.FromArgb(color);
                };
            };

            if (node.Attributes[XML_BACK_COLOR_NOT_ACTIVE] != null)
            {
                if (Int32.TryParse(node.Attributes[XML_BACK_COLOR_NOT_ACTIVE].Value, out color))
                {                    
                    BackColorNotActive = System.Drawing.Color.FromArgb(color);
                };
            };

            if (node.Attributes[XML_FONT_ACTIVE] != null)
            {
                // The font string must hold all four pipe-separated fields that
                // CommonItems.FontFromString reads.
                GridFontActive = CommonItems.FontFromString(node.Attributes[XML_FONT_ACTIVE].Value);
            };

            if (node.Attributes[XML_FONT_NOT_ACTIVE] != null)
            {
                GridFontNotActive = CommonItems.FontFromString(node.Attributes[XML_FONT_NOT_ACTIVE].Value);
            };
        }
    }
}
