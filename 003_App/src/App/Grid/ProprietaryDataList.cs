/*
 * Holds proprietary data entries and answers PGN and SPN lookups by source address, converting the
 * whole set to and from XML. Lookups go through FindBySourceAddress, which prefers an exact
 * address match and falls back to an entry with no address. Reading starts at FromXmlString or
 * LoadFromFile, which find the root element and hand it to FromXmlNode, which parses each child
 * through ProprietaryDataEntry. Writing funnels through AppendChildrenXml, which every save and
 * export method uses to add one node per entry, in list order.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Grid
{
    /// <summary>
    /// Collection of proprietary data entries, looked up by source address.
    /// </summary>
    /// <remarks></remarks>
    internal class ProprietaryDataList
    {
        #region Constants

        private const string ProprietaryDataElementName = "PROPRIETARY_DATA";

        private System.Collections.Generic.List<ProprietaryDataEntry> proprietaryDataCollection = new System.Collections.Generic.List<ProprietaryDataEntry>();
        #endregion

        #region Public Properties

        /// <summary>
        /// The setter replaces the whole list, so callers holding the old list no longer see
        /// changes made through this object.
        /// </summary>
        public System.Collections.Generic.List<ProprietaryDataEntry> ProprietaryDataCollection
        {
            get { return this.proprietaryDataCollection; }
            set { proprietaryDataCollection = value; }
        }

        #endregion

        #region Public Indexers

        /// <summary>
        /// Read-only; gives the same entry, including the fallback entry, that the PGN and SPN
        /// lookups use when searchAll is false.
        /// </summary>
        public ProprietaryDataEntry this[System.Nullable<byte> sourceAddress]
        {
            get
            {
                return this.FindBySourceAddress(sourceAddress);
            }
        }

        #endregion Public Indexers
        #region Public Functions

        /// <summary>
        /// With searchAll false, only the entry picked by FindBySourceAddress is searched, so a PGN
        /// held by another address's entry is not found. With searchAll true, sourceAddress is
        /// ignored and the first entry in list order that knows the PGN wins; an empty list or no
        /// match returns null.
        /// </summary>
        public PgnDefinition FindPgn(
            uint pgnNumber,
            System.Nullable<byte> sourceAddress,
            bool searchAll = false)
        {
            if (! searchAll)
            {
                ProprietaryDataEntry entry;
                entry = this.FindBySourceAddress(sourceAddress);
                if ((entry != null))
                {
                    return entry.FindPgn(pgnNumber);
                }
                return null;
            }
            PgnDefinition pgn = null;
            int index = 0;
            while (index < ProprietaryDataCollection.Count)
            {
                pgn = ProprietaryDataCollection[index]
                    .FindPgn(pgnNumber);
                if ((pgn != null))
                {
                    return pgn;
                }
                index += 1;
            }
            return pgn;
        }

        /// <summary>
        /// Same lookup rules as FindPgn, applied to SPN numbers: address-picked entry only, or the
        /// first match in list order when searchAll is true.
        /// </summary>
        public Spn FindSpn(
                uint spnNumber,
                System.Nullable<byte> sourceAddress,
                bool searchAll = false)
        {
            if (! searchAll)
            {
                ProprietaryDataEntry entry;
                entry = this.FindBySourceAddress(sourceAddress);
                if ((entry != null))
                {
                    return entry.FindSpn(spnNumber);
                }
                return null;
            }
            Spn spn = null;
            int index = 0;
            while (index < this.ProprietaryDataCollection.Count)
            {
                spn = ProprietaryDataCollection[index]
                    .FindSpn(spnNumber);
                if ((spn != null))
                {
                    return spn;
                }
                index += 1;
            }
            return spn;
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Two passes: the first returns the first entry whose address equals sourceAddress, and
        /// only when none does, the second returns the first entry with no address. For example,
        /// asking for address 5 with entries for 3 and none gives the entry with no address.
        /// Returns null when neither pass finds anything.
        /// </summary>
        private ProprietaryDataEntry FindBySourceAddress(
                System.Nullable<byte> sourceAddress)
        {
            int i = 0;
            while (i < this.ProprietaryDataCollection.Count)
            {
                if ((ProprietaryDataCollection[i].SourceAddress == sourceAddress))
                {
                    return ProprietaryDataCollection[i];
                }
                i = i + 1;
            }
            // Fall back to an entry without a source address.
            i = 0;
            while (i < this.ProprietaryDataCollection.Count)
            {
                if ((ProprietaryDataCollection[i].SourceAddress == null))
                {
                    return ProprietaryDataCollection[i];
                }
                i = i + 1;
            }
            return null;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// A null node gives null, but a node whose name does not match the expected root gives an
        /// empty list rather than null. Children that ProprietaryDataEntry cannot parse are
        /// skipped.
        /// </summary>
        public static ProprietaryDataList FromXmlNode(
                System.Xml.XmlNode node)
        {
            if ((node == null))
            {
                return null;
            }
            ProprietaryDataList linkSettings = new ProprietaryDataList();
            if ((node.LocalName == StringTable.GetString(7458)))
            {
                foreach (System.Xml.XmlNode elem in node.ChildNodes)
                {
                    ProprietaryDataEntry portSettings = ProprietaryDataEntry.FromXmlNode(elem);
                    if ((portSettings != null))
                    {
                        linkSettings.ProprietaryDataCollection.Add(portSettings);
                    }
                }
            }
            return linkSettings;
        }

        /// <summary>
        /// Adds the root as a top-level node of doc; an XmlDocument allows only one document
        /// element, so doc must not already have one.
        /// </summary>
        public void WriteXml(
                System.Xml.XmlDocument doc)
        {
            XmlNode elem = doc.CreateNode(XmlNodeType.Element, StringTable.GetString(7458), null);
            for (int i = 0; i < this.ProprietaryDataCollection.Count; i++)
            {
                XmlNode n = this.ProprietaryDataCollection[i].ToXmlNode(doc);
                elem.AppendChild(n);
            }
            doc.AppendChild(elem);
        }

        public void AppendChildrenXml(
                XmlNode parent,
                System.Xml.XmlDocument doc)
        {
            for (int i = 0; i < this.ProprietaryDataCollection.Count; i++)
            {
                XmlNode elem = this.ProprietaryDataCollection[i].ToXmlNode(doc);
                XmlNode n = parent.AppendChild(elem);
            }
        }

        /// <summary>
        /// Builds a fresh document holding only the root element and its entry children.
        /// </summary>
        public System.Xml.XmlDocument ToXmlDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode elem = doc.CreateNode(XmlNodeType.Element, StringTable.GetString(7458), null);
            this.AppendChildrenXml(elem, doc);
            XmlNode node = doc.AppendChild(elem);
            return doc;
        }

        /// <summary>
        /// The returned node belongs to a throwaway document and is not attached to it; inserting
        /// it into another document needs ImportNode there.
        /// </summary>
        public System.Xml.XmlNode ToXmlNode()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode elem = doc.CreateNode(XmlNodeType.Element, StringTable.GetString(7458), null);
            this.AppendChildrenXml(elem, doc);
            return elem;
        }

        public string ToXmlString()
        {
            return this.ToXmlDocument().OuterXml;
        }
        #endregion

        /// <summary>
        /// First writes an empty root element with a declaration to the file, reloads it, then
        /// appends the entries and writes the file a second time with indented output, each
        /// attribute on its own line, and Unicode encoding. Any earlier contents of the file are
        /// overwritten.
        /// </summary>
        public void SaveToFile(string fileName)
        {

            XmlDocument xmlTemplate = new XmlDocument();
            XmlTextWriter textWriter = new XmlTextWriter(fileName, System.Text.Encoding.Unicode);
            textWriter.Formatting = System.Xml.Formatting.Indented;

            textWriter.WriteStartDocument();
            textWriter.WriteStartElement(StringTable.GetString(7458));
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();

            textWriter.Flush();
            textWriter.Close();

            xmlTemplate.Load(fileName);
            // Delete any child nodes.
            XmlNode elem = null;
            // Finds the root among the reloaded document's top-level nodes and clears any children
            // before the entries are added.
            foreach (XmlNode xmlSubNode in xmlTemplate.ChildNodes)
            {
                if ((xmlSubNode.LocalName == StringTable.GetString(7458)))
                {
                    elem = xmlSubNode;
                    //removes child in the template.
                    while (xmlSubNode.ChildNodes.Count > 0)
                    {
                        XmlNode node = xmlTemplate.DocumentElement.RemoveChild(xmlSubNode.ChildNodes[0]);
                    }
                }
            }

            //add child in the template.
            this.AppendChildrenXml(elem, xmlTemplate);

            XmlWriterSettings settings;
            settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.Encoding = System.Text.Encoding.Unicode;

            XmlWriter writer;
            writer = XmlWriter.Create(fileName, settings);
            xmlTemplate.WriteTo(writer);
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Null or empty input returns null; malformed XML is not caught, so LoadXml throws to the
        /// caller.
        /// </summary>
        public static ProprietaryDataList FromXmlString(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // Clearing the resolver stops the document from fetching external resources while
            // loading.
            doc.XmlResolver = null;
            ProprietaryDataList linkSettings = null;
            if (!string.IsNullOrEmpty(xml))
            {
                doc.LoadXml(xml);
                foreach (System.Xml.XmlNode n in doc.ChildNodes)
                {
                    if ((n.LocalName == StringTable.GetString(7458)))
                    {
                        linkSettings = FromXmlNode(n);
                    }
                }
            }
            return linkSettings;
        }

        /// <summary>
        /// A missing file or any load error leaves the document empty, so the loop finds no root
        /// and the method returns null instead of throwing.
        /// </summary>
        public static ProprietaryDataList LoadFromFile(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            ProprietaryDataList linkSettings = null;
            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    doc.Load(fileName);
                }
                catch (System.Exception)
                {
                }
            }
            foreach (System.Xml.XmlNode n in doc.ChildNodes)
            {
                if ((n.LocalName == StringTable.GetString(7458)))
                {
                    linkSettings = FromXmlNode(n);
                }
            }
            return linkSettings;
        }
    }

}
