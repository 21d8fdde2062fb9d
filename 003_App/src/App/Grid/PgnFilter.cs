using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace App.Grid
{
    /// <summary name="PgnFilter">
    /// The PGN/SPN definition database: the shipped definitions, the undocumented ones joined by
    /// SetUndocumented, and the proprietary list consulted per source address. The same class
    /// holds the definitions of one proprietary entry (ProprietaryDataEntry.InternalData).
    /// </summary>
    internal class PgnFilter
    {
        /// <summary>
        /// Logical name of the embedded definitions file read by LoadDefinitions.
        /// </summary>
        public const string RESOURCE_NAME = "App.Grid.J1939Definitions.xml";

        private static readonly string XML_PGN = nameof(PgnDefinition);
        private static readonly string XML_PGN_NUMBER = nameof(PgnDefinition.PGN_Number);
        private static readonly string XML_DATA_LENGTH = nameof(PgnDefinition.DataLength);
        /// <summary>
        /// Spn.WriteToXml names each SPN element Description_N.
        /// </summary>
        private static readonly string XML_SPN = nameof(Spn.Description);

        private readonly List<PgnDefinition> undocumentedPgns = new List<PgnDefinition>();
        private readonly List<Spn> undocumentedSpns = new List<Spn>();

        /// <summary>
        /// The PGNs of this database, in file order. Undocumented PGNs are kept apart.
        /// </summary>
        public List<PgnDefinition> ListOf_Standard_PGN { get; } = new List<PgnDefinition>();

        /// <summary>
        /// The SPNs of this database, each linked both ways with its parent PGNs.
        /// </summary>
        public List<Spn> ListOf_Standard_SPN { get; } = new List<Spn>();

        /// <summary>
        /// The slots the SPNs refer to, each with a unique ID_str.
        /// </summary>
        public List<SlotInfo> Slots { get; } = new List<SlotInfo>();

        /// <summary>
        /// Proprietary definitions per source address; null when the project has none.
        /// </summary>
        public ProprietaryDataList Proprietary { get; set; }

        /// <summary>
        /// The definition of pgn: the shipped one first, else the undocumented one; null if neither
        /// has it.
        /// </summary>
        public PgnDefinition GetPgn(uint pgn)
        {
            return ListOf_Standard_PGN.Find(p => p.PGN_Number == pgn) ?? undocumentedPgns.Find(p => p.PGN_Number == pgn);
        }

        public bool Contains_PGN(uint pgn)
        {
            return GetPgn(pgn) != null;
        }

        /// <summary>
        /// The definition of spn: the shipped one first, else the undocumented one; null if neither
        /// has it.
        /// </summary>
        public Spn FindSpn(uint spn)
        {
            return ListOf_Standard_SPN.Find(s => s.SPN_Number == spn) ?? undocumentedSpns.Find(s => s.SPN_Number == spn);
        }

        /// <summary>
        /// The definition of pgn as sent by sa: this database first, then the proprietary entry
        /// for sa (or the shared one). Null if neither has it.
        /// </summary>
        public PgnDefinition GetPGN_DescriptionItem_Instance(uint pgn, byte sa)
        {
            return GetPgn(pgn) ?? Proprietary?.FindPgn(pgn, sa);
        }

        /// <summary>
        /// Replaces the undocumented definitions with those of extra; null only drops them. A
        /// number this database already defines keeps its own definition. Each SPN taken over is
        /// linked both ways to its parents, looked up by number here first, then in extra.
        /// </summary>
        public void SetUndocumented(PgnFilter extra)
        {
            foreach (PgnDefinition pgn in ListOf_Standard_PGN)
            {
                pgn.SPNs.RemoveAll(s => undocumentedSpns.Contains(s));
            }
            undocumentedPgns.Clear();
            undocumentedSpns.Clear();
            if (extra == null)
            {
                return;
            }
            foreach (PgnDefinition pgn in extra.ListOf_Standard_PGN)
            {
                if (GetPgn(pgn.PGN_Number) == null)
                {
                    pgn.SPNs.Clear();
                    undocumentedPgns.Add(pgn);
                }
            }
            foreach (Spn spn in extra.ListOf_Standard_SPN)
            {
                if (FindSpn(spn.SPN_Number) != null)
                {
                    continue;
                }
                List<PgnDefinition> parents = new List<PgnDefinition>();
                foreach (PgnDefinition parent in spn.ParentPGNs)
                {
                    PgnDefinition own = GetPgn(parent.PGN_Number);
                    if (own != null && !parents.Contains(own))
                    {
                        parents.Add(own);
                        own.SPNs.Add(spn);
                    }
                }
                spn.ParentPGNs = parents;
                undocumentedSpns.Add(spn);
            }
        }

        #region XML

        /// <summary>
        /// Reads the definitions held by the children of parent: PgnDefinition and slot elements
        /// first, then the SPN elements of Spn.WriteToXml, which are linked to their parents and
        /// slots. Other children are skipped. A null node gives null.
        /// </summary>
        public static PgnFilter FromXmlNode(XmlNode parent)
        {
            if (parent == null)
            {
                return null;
            }
            PgnFilter filter = new PgnFilter();
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (node.LocalName == XML_PGN)
                {
                    filter.ListOf_Standard_PGN.Add(ReadPgn(node));
                }
                else if (node.LocalName.Contains(SlotInfo.TAG_NAME))
                {
                    filter.Slots.Add(SlotInfo.FromXML(node));
                }
            }
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.LocalName.StartsWith(XML_SPN))
                {
                    filter.ListOf_Standard_SPN.Add(Spn.ReadFromXml(node, filter.ListOf_Standard_PGN, filter.Slots));
                }
            }
            return filter;
        }

        /// <summary>
        /// Appends this database's own PGNs, slots and SPNs under parent, in the layout
        /// FromXmlNode reads. Undocumented definitions are not written. doc must own parent.
        /// </summary>
        public void AppendChildrenXml(XmlNode parent, XmlDocument doc)
        {
            foreach (PgnDefinition pgn in ListOf_Standard_PGN)
            {
                XmlElement node = doc.CreateElement(XML_PGN);
                node.SetAttribute(XML_PGN_NUMBER, pgn.PGN_Number.ToString(CultureInfo.InvariantCulture));
                node.SetAttribute(XML_DATA_LENGTH, pgn.DataLength.ToString(CultureInfo.InvariantCulture));
                node.AppendChild(PgnDescription.ToXmlNode(doc, pgn.Description));
                node.AppendChild(ItemProperties.ToXmlNode(doc, new ItemProperties()
                {
                    DataPage = pgn.DataPage,
                    ExtendedDataPage = pgn.ExtendedDataPage,
                    GroupExtension = pgn.GroupExtension,
                    PDUType = pgn.PDUType,
                    PDU_Format = pgn.PDU_Format,
                    PDU_Specific = pgn.PDU_Specific,
                    Priority = pgn.Priority
                }));
                parent.AppendChild(node);
            }
            foreach (SlotInfo slot in Slots)
            {
                SlotInfo.TagXML_Create(parent, slot);
            }
            foreach (Spn spn in ListOf_Standard_SPN)
            {
                Spn.WriteToXml(parent, spn);
            }
        }

        /// <summary>
        /// The definitions shipped in the library's embedded file.
        /// </summary>
        public static PgnFilter LoadDefinitions()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (Stream stream = typeof(PgnFilter).Assembly.GetManifestResourceStream(RESOURCE_NAME))
            {
                doc.Load(stream);
            }
            return FromXmlNode(doc.DocumentElement);
        }

        /// <summary>
        /// A PgnDefinition element: number and length as attributes, description and bus layout
        /// as children. A missing child leaves an empty description or zero fields.
        /// </summary>
        private static PgnDefinition ReadPgn(XmlNode node)
        {
            uint number;
            int length;
            uint.TryParse(node.Attributes[XML_PGN_NUMBER]?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            int.TryParse(node.Attributes[XML_DATA_LENGTH]?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out length);
            PgnDefinition pgn = new PgnDefinition() { PGN_Number = number, DataLength = length };
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == PgnDescription.c_SAE_PGN_NAMES)
                {
                    pgn.Description = PgnDescription.ParseNode(child);
                }
                else if (child.LocalName == ItemProperties.c_SAE_PGN_PROPS)
                {
                    ItemProperties properties = ItemProperties.ParseNode(child);
                    pgn.DataPage = properties.DataPage;
                    pgn.ExtendedDataPage = properties.ExtendedDataPage;
                    pgn.GroupExtension = properties.GroupExtension;
                    pgn.PDU_Format = properties.PDU_Format;
                    pgn.PDU_Specific = properties.PDU_Specific;
                    pgn.Priority = properties.Priority;
                }
            }
            if (pgn.Description == null)
            {
                pgn.Description = new PgnDescription() { PGN_Number = (int)number };
            }
            return pgn;
        }

        #endregion
    }
}
