/*
 * Holds the display settings of one chart series (line and marker widths, line, marker and axis
 * colours, an axis caption and a marker shape) and moves them to and from XML. ToXmlNode writes
 * every setting as an attribute of one LINE_PROPS element, and LoadFromXml reads that element
 * back. LoadFromXml changes only the settings whose attribute is present and parses. Colours
 * travel as signed ARGB integers in text, and the marker shape is reduced to two words, so only
 * Box and Dot survive a round trip.
 */
using C1.Chart;
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;

namespace App.Grid
{
    internal class SeriesStyle
    {
        /// <summary>
        /// These strings are the element and attribute names in saved XML; renaming one makes
        /// LoadFromXml skip that value in files written earlier.
        /// </summary>
        public const string LinePropsKey = "LINE_PROPS";
        public const string LineWidthKey = "LINE_WIDTH";
        public const string MarkerWidthKey = "MARKER_WIDTH";
        public const string LineColorKey = "LINE_COLOR";
        public const string MarkerColorKey = "MARKER_COLOR";
        public const string AxisDescKey = "AXIS_DESC";
        public const string AxisColorKey = "AXIS_COLOR";
        public const string MarkerShapeKey = "MARKER_SHAPE";

        /// <summary>
        /// Has no initializer, so it holds the enum's zero value until MarkerShape or LoadFromXml
        /// assigns it.
        /// </summary>
        private SymbolMarker _symbolMarker;

        private int _lineWidth = 1;

        private int _markerWidth = 2;

        private Color _lineColor = Color.LightBlue;

        private Color _markerColor = Color.LightBlue;

        private string _axisDesc = "";

        private Color _axisColor = Color.Black;

        public SeriesStyle()
        {
        }

        public int LineWidth { get => _lineWidth; set => _lineWidth = value; }

        public int MarkerWidth { get => _markerWidth; set => _markerWidth = value; }

        public Color LineColor { get => _lineColor; set => _lineColor = value; }

        public Color MarkerColor { get => _markerColor; set => _markerColor = value; }

        public string AxisDesc { get => _axisDesc; set => _axisDesc = value; }

        public Color AxisColor { get => _axisColor; set => _axisColor = value; }

        public SymbolMarker MarkerShape { 
            get => _symbolMarker;
            set => _symbolMarker = value; 
        }

        public XmlNode ToXmlNode (XmlDocument xdoc)
        {
            // CreateNode only builds the element and does not insert it into xdoc, so the caller
            // must append the returned node where it belongs.
            XmlNode node = xdoc.CreateNode(XmlNodeType.Element, SeriesStyle.LinePropsKey, null);
            XmlAttribute xlinewidth = xdoc.CreateAttribute(SeriesStyle.LineWidthKey);
            xlinewidth.Value = LineWidth.ToString();
            node.Attributes.Append(xlinewidth);

            XmlAttribute xmarkerwidth = xdoc.CreateAttribute(SeriesStyle.MarkerWidthKey);
            xmarkerwidth.Value = MarkerWidth.ToString();
            node.Attributes.Append(xmarkerwidth);


            XmlAttribute xlinecolor = xdoc.CreateAttribute(SeriesStyle.LineColorKey);
            // ToArgb packs alpha, red, green and blue into one int, so opaque colours come out
            // negative; Color.Black, for example, is written as "-16777216".
            xlinecolor.Value = LineColor.ToArgb().ToString();
            node.Attributes.Append(xlinecolor);

            XmlAttribute xmarkercolor = xdoc.CreateAttribute(SeriesStyle.MarkerColorKey);
            xmarkercolor.Value = MarkerColor.ToArgb().ToString();
            node.Attributes.Append(xmarkercolor);

            XmlAttribute xaxisdesc = xdoc.CreateAttribute(SeriesStyle.AxisDescKey);
            xaxisdesc.Value = AxisDesc;
            node.Attributes.Append(xaxisdesc);

            XmlAttribute xaxiscolor = xdoc.CreateAttribute(SeriesStyle.AxisColorKey);
            xaxiscolor.Value = AxisColor.ToArgb().ToString();
            node.Attributes.Append(xaxiscolor);


            XmlAttribute xmarkershape = xdoc.CreateAttribute(SeriesStyle.MarkerShapeKey);
            // Box is written as "Rectangle" and every other shape as "None".
            xmarkershape.Value = MarkerShape != SymbolMarker.Box ? "None" : "Rectangle"; 
            node.Attributes.Append(xmarkershape);
            return node;
        }

        public void LoadFromXml(XmlNode node)
        {
            // A null node leaves every setting at its current value.
            if (node == null)
                return;

            if (node.Attributes[SeriesStyle.LineWidthKey] != null)
            {
                int i = 0;
                // If the text does not parse as an int, LineWidth keeps its current value, and the
                // same holds for every numeric and colour attribute below. There is no range
                // check, so zero or negative widths are accepted.
                if (Int32.TryParse(node.Attributes[SeriesStyle.LineWidthKey].Value, out i))
                {
                    this.LineWidth = i;
                }
            }

            if (node.Attributes[SeriesStyle.MarkerWidthKey] != null)
            {
                int i = 0;
                if (Int32.TryParse(node.Attributes[SeriesStyle.MarkerWidthKey].Value, out i))
                {
                    this.MarkerWidth = i;
                }
            }

            if (node.Attributes[SeriesStyle.MarkerColorKey] != null)
            {
                int i = 0;
                if (Int32.TryParse(node.Attributes[SeriesStyle.MarkerColorKey].Value, out i))
                {
                    // FromArgb rebuilds the colour from the integer, so -16777216 gives opaque
                    // black again, though no longer as a named colour.
                    this.MarkerColor = Color.FromArgb(i);
                }
            }

            if (node.Attributes[SeriesStyle.LineColorKey] != null)
            {
                int i = 0;
                if (Int32.TryParse(node.Attributes[SeriesStyle.LineColorKey].Value, out i))
                {
                    this.LineColor = Color.FromArgb(i);
                }
            }

            if (node.Attributes[SeriesStyle.AxisDescKey] != null)
            {
                // The text is taken verbatim, so an empty attribute clears the caption.
                this.AxisDesc = node.Attributes[SeriesStyle.AxisDescKey].Value;

            }

            if (node.Attributes[SeriesStyle.AxisColorKey] != null)
            {
                int i = 0;
                if (Int32.TryParse(node.Attributes[SeriesStyle.AxisColorKey].Value, out i))
                {
                    this.AxisColor = Color.FromArgb(i);
                }
            }

            if (node.Attributes[SeriesStyle.MarkerShapeKey] != null)
            {
                // Only the exact text "Rectangle" maps to Box; "None", any other text or a
                // different letter case gives Dot.
                this.MarkerShape = (node.Attributes[SeriesStyle.MarkerShapeKey].Value) == "Rectangle" ? SymbolMarker.Box : SymbolMarker.Dot;

            }


        }


    }
}
