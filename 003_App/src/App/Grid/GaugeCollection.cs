/*
 * Keeps a list of DisplayItem gauges and moves it to and from XML, whether that XML is a string, a
 * file on disk or a node of a larger document. Loading finds the top-level element named by
 * string-table entry 15463, and ReadGauges clears the list and rebuilds it from each child that
 * DisplayItem recognizes as a gauge. Saving goes the other way through each gauge's ToXmlNode,
 * either into a detached element or into a UTF-16 file. ExecuteAll asks each gauge in the list to
 * bind its listener items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Grid;
using System.Xml;
using System.IO;
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939_Controls;

namespace App.Grid
{
    class GaugeCollection
    {
        public const string GaugesElementName = "GAUGES";

        /// <summary>
        /// Public and mutable, so callers may add or remove gauges directly; the XML writers keep
        /// list order.
        /// </summary>
        public List<DisplayItem> Gauges = new List<DisplayItem>();

        /// <summary>
        /// Calls BindListenerItems on each gauge in list order; an empty list does nothing.
        /// </summary>
        public void ExecuteAll()
        {
            int i = 0;
            while (i < Gauges.Count)
            {
                Gauges[i].BindListenerItems();
                ++i;
            }
        }

        public void ReadGauges(XmlNode node, SetOfMacros macros)
        {
            // A null node returns before Clear, so the current gauges stay as they were.
            if (node == null)
                return;
            Gauges.Clear();

            foreach (XmlNode item in node.ChildNodes)
            {
                // Children with any other local name, including comments and text nodes, are
                // skipped without error.
                if (item.LocalName == DisplayItem.OneGaugeKey)
                {
                    DisplayItem ibutton = DisplayItem.FromXmlNode(item, macros);
                    Gauges.Add(ibutton);
                }
            }
        }

        public void ParseGaugesXml(string xml, SetOfMacros macros)
        {
            XmlDocument doc = new XmlDocument();

            // A null or empty string leaves the list untouched; malformed XML makes LoadXml throw
            // out of this method.
            if (!string.IsNullOrEmpty(xml))
            {

                doc.LoadXml(xml);
                

                // Only top-level nodes are checked, so the gauges element must be the document's
                // root to be found.
                foreach (XmlNode child in doc.ChildNodes)
                {
                    if (child.LocalName == StringTable.GetString(15463))
                        ReadGauges(child, macros);
                }
            }
        }

        public void LoadGaugesFile(string path, SetOfMacros macros)
        {


            XmlDocument doc = new XmlDocument();

            // A missing file leaves doc empty, so nothing matches below and Gauges keeps its
            // previous contents; exceptions from Load are caught and not reported.
            if (File.Exists(path))
            {
                try
                {
                    doc.Load(path);
                }
                catch (Exception)
                {                    
                }
            }

            foreach (XmlNode child in doc.ChildNodes)
            {
                if (child.LocalName == StringTable.GetString(15463))
                    ReadGauges(child, macros);
            }
        }

        /// <summary>
        /// Passes root straight to ReadGauges, so root must itself be the gauges element, not a
        /// node that contains it.
        /// </summary>
        public void ReadGaugesFromRoot(XmlNode root, SetOfMacros macros)
        {
            ReadGauges(root, macros);
        }

        void AppendGauges(XmlNode root, XmlDocument xmlDocument)
        {
            for (int i = 0; i < Gauges.Count; ++i)
            {
                XmlNode gauge = Gauges[i].ToXmlNode(xmlDocument);
                root.AppendChild(gauge);
            }
        }

        public XmlNode CreateGaugesNode(XmlDocument xmlDocument)
        {
            // The element is created but not inserted; the caller must append the returned node
            // where it belongs.
            XmlNode node = xmlDocument.CreateNode(XmlNodeType.Element, StringTable.GetString(15463), null);

            for (int i = 0; i < Gauges.Count; ++i)
            {
                XmlNode gaugeNode = Gauges[i].ToXmlNode(xmlDocument);
                node.AppendChild(gaugeNode);
            }
            return node;
        }

        public void SaveGaugesFile(string path)
        {
            XmlDocument doc = new XmlDocument();

            // First pass writes a bare UTF-16 document holding only an empty root element,
            // overwriting any file at path.
            XmlTextWriter xmlsw = new XmlTextWriter(path, Encoding.Unicode);
            xmlsw.Formatting = Formatting.Indented;
            xmlsw.WriteStartDocument();

            xmlsw.WriteStartElement(StringTable.GetString(15463));
            xmlsw.WriteEndElement();
            // <end of GAUGES tag>

            xmlsw.WriteEndDocument();
            xmlsw.Flush();
            xmlsw.Close();

            doc.Load(path);

            XmlNode GAUGES = null;
            foreach (XmlNode child in doc.ChildNodes)
            {
                if (child.LocalName == StringTable.GetString(15463))
                {
                    GAUGES = child;
                    // Clears any children the root already has before the gauges are appended.
                    while (child.ChildNodes.Count > 0)
                    {
                        XmlNode removed = doc.DocumentElement.RemoveChild(child.ChildNodes[0]);
                    }
                }
            }
            // Second pass rewrites the same path with indentation and each attribute on its own
            // line, still in UTF-16.
            AppendGauges(GAUGES, doc);
            var xmlsettings = new System.Xml.XmlWriterSettings();
            xmlsettings.Indent = true;
            xmlsettings.NewLineOnAttributes = true;
            xmlsettings.Encoding = Encoding.Unicode;
            var writer = System.Xml.XmlWriter.Create(path, xmlsettings);
            doc.WriteTo(writer);
            writer.Flush();
            writer.Close();
        }
    }
}
