/*
 * Keeps the list of series shown in one graph and saves or loads them as an XML file whose root
 * element name comes from StringTable.Get(6135). Save writes an empty root, reopens it, appends
 * one element per series through ChartSeries.ToXml and rewrites the file. Load parses the file and
 * hands the root to LoadFromXml, which rebuilds GraphSeries from the series elements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace App.Grid
{
    class GraphDocument
    {
        public const string GraphKey = "GRAPH";

        private List<ChartSeries> graphSeries = new List<ChartSeries>();

        public List<ChartSeries> GraphSeries
        {
            get
            {
                return graphSeries;
            }
            set
            {
                graphSeries = value;
            }
        }

        /// <summary>
        /// Appends the series elements in list order, so the saved file keeps the order of
        /// GraphSeries.
        /// </summary>
        private void AppendSeries(XmlNode root, XmlDocument document)
        {
            for (int i = 0; i < GraphSeries.Count; i++)
            {
                XmlNode seriesNode = GraphSeries[i].ToXml(document);
                root.AppendChild(seriesNode);
            }
        }


        /// <summary>
        /// Clears the list first, so each call replaces the old series rather than adding to them,
        /// and child elements with other names are skipped. After each series loads, its stored
        /// limits are copied onto its ValueAxis so the axis starts at the saved range. A missing
        /// limit leaves the axis as the ChartSeries constructor created it.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            GraphSeries.Clear();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == StringTable.Get(6020))
                {

                    ChartSeries series = new ChartSeries();
                    series.LoadFromXml(child);
                    GraphSeries.Add(series);
                    if (series.MinValue.HasValue)
                    {
                        series.ValueAxis.Min = series.MinValue.Value;
                    }
                    if (series.MaxValue.HasValue)
                    {
                        series.ValueAxis.Max = series.MaxValue.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites fileName. The first writer creates a file holding only an empty root, which
        /// is loaded back so the series can be added through XmlDocument. The second pass writes it
        /// indented with each attribute on its own line; both passes use UTF-16.
        /// </summary>
        public void Save(string fileName)
        {
            XmlDocument document = new XmlDocument();
            XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.Unicode);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement(StringTable.Get(6135));
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();

            document.Load(fileName);

            //Smazani jiz ulozene konfigurace
            XmlNode root = null;
            foreach (XmlNode child in document.ChildNodes)
            {
                if (child.LocalName == StringTable.Get(6135))
                {
                    root = child;
                    while (child.ChildNodes.Count > 0)
                    {
                        document.DocumentElement.RemoveChild(child.ChildNodes[0]);
                    }
                }
            }
            AppendSeries(root, document);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.Encoding = System.Text.Encoding.Unicode;

            XmlWriter xmlWriter = XmlWriter.Create(fileName, settings);
            document.WriteTo(xmlWriter);
            xmlWriter.Flush();
            xmlWriter.Close();
        }

        /// <summary>
        /// A missing file or any parse error leaves the document empty, so GraphSeries ends up
        /// cleared and no error reaches the caller.
        /// </summary>
        public void Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    document.Load(fileName);
                }
                catch (Exception)
                {
                }
            }


            GraphSeries.Clear();
            // An XML document has at most one root element, so LoadFromXml runs at most once here.
            foreach (XmlNode child in document.ChildNodes)
            {
                if (child.LocalName == StringTable.Get(6135))
                {
                    LoadFromXml(child);
                }
            }
        }
    }
}
