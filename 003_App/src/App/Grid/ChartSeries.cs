/*
 * Holds one chart line's identifiers (SPN, PGN, source and optional destination address), its
 * optional Y limits, its style and its points, and saves or restores those settings as an XML
 * element. AddPoint appends to SerieData and widens ValueAxis so each new Y fits. ApplyWindow
 * copies an X-range slice of SerieData into SerieDataSubset, so it must run again after points are
 * added or the window moves. ToXml and LoadFromXml use the same attribute names, taken from
 * StringTable. Neither the points nor the window settings are written.
 */
using System;
using System.Linq;
using System.Xml;
using C1.Win.Chart;


namespace App.Grid
{
    class ChartSeries
    {
        public const string SerieKey = "SERIE";

        public const string SpnNumberKey = "SPN_NUMBER";

        public const string PgnNumberKey = "PGN_NUMBER";

        public const string SaKey = "SA";

        public const string DaKey = "DA";

        public const string MinYKey = "MIN_Y";

        public const string MaxYKey = "MAX_Y";

        /// <summary>
        /// Created by the constructor. AddPoint only stretches the axis when it is non-null, and
        /// GraphDocument.LoadFromXml presets its Min and Max from the stored limits.
        /// </summary>
        public Axis ValueAxis;

        private C1.Win.Chart.Series hodnotyGrafu;

        public C1.Win.Chart.Series HodnotyGrafu
        {
            get
            {
                return hodnotyGrafu;
            }
            set
            {
                hodnotyGrafu = value;
            }
        }

        private uint spnNumber;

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

        private uint pgnNumber;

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

        private byte sourceAddress;

        public byte SourceAddress
        {
            get
            {
                return sourceAddress;
            }
            set
            {
                sourceAddress = value;
            }
        }

        /// <summary>
        /// Null when the series has no destination address; ToXml then writes the
        /// StringTable.Get(6083) text in place of a number.
        /// </summary>
        private byte? destinationAddress;

        public byte? DestinationAddress
        {
            get
            {
                return destinationAddress;
            }
            set
            {
                destinationAddress = value;
            }
        }

        /// <summary>
        /// Optional fixed lower limit for the Y axis. Null means no stored limit and is written out
        /// the same way as a missing destination address.
        /// </summary>
        private double? minValue;

        public double? MinValue
        {
            get
            {
                return minValue;
            }
            set
            {
                minValue = value;
            }
        }

        private double? maxValue;

        public double? MaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                maxValue = value;
            }
        }

        private bool aktivni;

        public bool Aktivni
        {
            get
            {
                return aktivni;
            }
            set
            {
                aktivni = value;
            }
        }

        /// <summary>
        /// Width of the window in X units, not in points: ApplyWindow keeps points whose X is below
        /// the start point's truncated X plus this value.
        /// </summary>
        private int windowSize = 10;

        public int WindowSize
        {
            get
            {
                return windowSize;
            }
            set
            {
                windowSize = value;
            }
        }

        /// <summary>
        /// Index into SerieData of the first point that ApplyWindow copies.
        /// </summary>
        private int windowStartIdx;

        public int WindowStartIdx
        {
            get
            {
                return windowStartIdx;
            }
            set
            {
                windowStartIdx = value;
            }
        }

        private SeriesStyle properties = new SeriesStyle();

        public SeriesStyle Properties
        {
            get
            {
                return properties;
            }
            set
            {
                properties = value;
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<DataPoint> serieData = new System.Collections.ObjectModel.ObservableCollection<DataPoint>();

        public System.Collections.ObjectModel.ObservableCollection<DataPoint> SerieData
        {
            get
            {
                return serieData;
            }
            set
            {
                serieData = value;
            }
        }

        /// <summary>
        /// ApplyWindow replaces this collection rather than updating it in place whenever it finds
        /// a valid start, so code holding the old collection will not see the new window.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<DataPoint> serieDataSubset = new System.Collections.ObjectModel.ObservableCollection<DataPoint>();

        public System.Collections.ObjectModel.ObservableCollection<DataPoint> SerieDataSubset
        {
            get
            {
                return serieDataSubset;
            }
            set
            {
                serieDataSubset = value;
            }
        }

        public ChartSeries()
        {
            ValueAxis = new Axis();
        }

        /// <summary>
        /// Appends the point and grows ValueAxis so Y fits, then sets MajorUnit to one fifth of the
        /// axis range, truncated to a whole number. For example, Min 0 and Max 47 give 47 / 5 =
        /// 9.4, which is stored as 9. The axis only widens here, so removing points from SerieData
        /// leaves the old range in place.
        /// </summary>
        public void AddPoint(double x, double y)
        {
            DataPoint point = new DataPoint(x, y);
            SerieData.Add(point);
            if (ValueAxis != null)
            {
                if (ValueAxis.Max < y)
                {
                    ValueAxis.Max = y;
                }
                if (ValueAxis.Min > y)
                {
                    ValueAxis.Min = y;
                }
                ValueAxis.MajorUnit = (int)((ValueAxis.Max - ValueAxis.Min) / 5);
            }
        }

        /// <summary>
        /// When WindowStartIdx is at or past the end of SerieData, the subset is left as it was.
        /// Otherwise, with a start point at X 13.7 and WindowSize 10, windowStart is 13 and points
        /// are copied from that index while X stays below 23.
        /// </summary>
        public void ApplyWindow()
        {
            int startIdx = WindowStartIdx;
            if (startIdx < SerieData.Count)
            {
                int windowStart = (int)SerieData[startIdx].DataX;
                // TakeWhile stops at the first point at or past the window end, so this relies on
                // X values rising along SerieData; later points that fall back inside the range
                // are not included.
                SerieDataSubset = new System.Collections.ObjectModel.ObservableCollection<DataPoint>(SerieData.Skip(startIdx).TakeWhile((point) => point.DataX < windowStart + WindowSize));
            }
        }

        /// <summary>
        /// Builds one element with the series identifiers and limits as attributes and the style as
        /// a child node; its name is the one GraphDocument.LoadFromXml looks for. Numbers are
        /// formatted with the current culture, and LoadFromXml also parses with the current
        /// culture, so a file reads back as written when both run under the same culture.
        /// </summary>
        public XmlNode ToXml(XmlDocument document)
        {
            XmlNode node = document.CreateNode(XmlNodeType.Element, StringTable.Get(6020), null);
            XmlAttribute attribute = document.CreateAttribute(StringTable.Get(6031));
            attribute.Value = SPN_Number.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute(StringTable.Get(6052));
            attribute.Value = PGN_Number.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute(StringTable.Get(6073));
            attribute.Value = SourceAddress.ToString();
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute(StringTable.Get(6078));
            attribute.Value = (DestinationAddress?.ToString() ?? StringTable.Get(6083));
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute(StringTable.Get(6092));
            attribute.Value = (MinValue?.ToString() ?? StringTable.Get(6083));
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute(StringTable.Get(6103));
            attribute.Value = (MaxValue?.ToString() ?? StringTable.Get(6083));
            node.Attributes.Append(attribute);

            XmlNode styleNode = Properties.ToXmlNode(document);
            node.AppendChild(styleNode);

            return node;
        }

        /// <summary>
        /// Reads back what ToXml writes. Each attribute that is missing or fails to parse leaves
        /// its property at the current value; the destination address is handled differently, as
        /// noted below.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            XmlAttribute spnAttribute = node.Attributes[StringTable.Get(6031)];
            if (spnAttribute != null)
            {
                uint spn = 0;
                if (uint.TryParse(node.Attributes[StringTable.Get(6031)].Value, out spn))
                {
                    SPN_Number = spn;
                }
            }
            XmlAttribute pgnAttribute = node.Attributes[StringTable.Get(6052)];
            if (pgnAttribute != null)
            {
                uint pgn = 0;
                if (uint.TryParse(node.Attributes[StringTable.Get(6052)].Value, out pgn))
                {
                    PGN_Number = pgn;
                }
            }
            XmlAttribute sourceAttribute = node.Attributes[StringTable.Get(6073)];
            if (sourceAttribute != null)
            {
                byte source = 0;
                if (byte.TryParse(node.Attributes[StringTable.Get(6073)].Value, out source))
                {
                    SourceAddress = source;
                }
            }
            XmlAttribute destinationAttribute = node.Attributes[StringTable.Get(6078)];
            if (destinationAttribute != null)
            {
                // When the destination attribute is present, the address is cleared first, so text
                // that does not parse as a byte yields null rather than the previous address.
                DestinationAddress = null;
                byte destination = 0;
                if (byte.TryParse(node.Attributes[StringTable.Get(6078)].Value, out destination))
                {
                    DestinationAddress = destination;
                }
            }
            XmlAttribute minAttribute = node.Attributes[StringTable.Get(6092)];
            if (minAttribute != null)
            {
                double min = 0;
                if (double.TryParse(node.Attributes[StringTable.Get(6092)].Value, out min))
                {
                    MinValue = min;
                }
            }
            XmlAttribute maxAttribute = node.Attributes[StringTable.Get(6103)];
            if (maxAttribute != null)
            {
                double max = 0;
                if (double.TryParse(node.Attributes[StringTable.Get(6103)].Value, out max))
                {
                    MaxValue = max;
                }
            }
            // Each child named SeriesStyle.LinePropsKey replaces Properties with a new style, so
            // if several are present the last one wins. With none, the existing style stays.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == SeriesStyle.LinePropsKey)
                {
                    Properties = new SeriesStyle();
                    Properties.LoadFromXml(child);
                }
            }
        }
    }
}
