namespace AssemblyLoading
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;

    using Zaltarix.SAE_J1939.SAE_Items;
    using Zaltarix.SAE_J1939_Controls;
    using Zaltarix.SAE_J1939_Controls.DordeRel;

    internal class WorkspaceConfig
    {
        private const string ConfigRootKey = "ZALTARIX_CONFIG";
        /// <summary>
        /// SaveFormLayout, LoadDefaultConfiguration, LoadFromFile and Clear replace this with a new
        /// XmlDocument, so a reference taken earlier keeps pointing at the old one; nodes passed to
        /// NewProject must come from the current instance.
        /// </summary>
        public XmlDocument document = new XmlDocument();
        /// <summary>
        /// SaveToXmlNode writes the entries in list order. A load that finds the simulations
        /// section clears and refills the list, while a load without that section leaves it as it
        /// was.
        /// </summary>
        public List<TransmitterSettings> Simulations = new List<TransmitterSettings>();
        private const string HeightKey = "HEIGHT";
        private const string WidthKey = "WIDTH";
        private const string XPosKey = "X_POS";
        private const string YPosKey = "Y_POS";
        private const string MaximizedKey = "MAXIMIZED";
        private const string NameKey = "NAME";
        private const string SourceAddressKey = "SA";
        private const string NetworkVisibleKey = "NETWORK_VISIBLE";
        private const string SimulationVisibleKey = "SIMULATION_VISIBLE";
        private const string SimulationsKey = "SIMULATIONS";
        private const string MultiSimulationsKey = "MULTI_SIMULATIONS";
        private const string NetworkKey = "NETWORK";
        private const string OneSimulationKey = "ONE_SIMULATION";
        private const string OneConfigKey = "ONE_CFG";
        private const string ProprietaryDataKey = "PROPRIETARY_DATA";
        private const string UndocumentedDataKey = "UNDOCUMENTED_DATA";
        private const string SpnRxSettingsKey = "SPN_RX_SETTINGS";
        private const string DmRxSettingsKey = "DM_RX_SETTINGS";
        private const string PlayerKey = "PLAYER";
        private const string TracerKey = "TRACER";
        private const string Can1Key = "CAN_1";
        private const string Can2Key = "CAN_2";
        private const string Baud1Key = "BAUD_1";
        private const string Baud2Key = "BAUD_2";
        private const string StartGaugesKey = "START_GAUGES";
        private const string SplitterDistKey = "SPLITTER_DIST";
        private const string RawDataKey = "RAW_DATA";
        private const string MacrosKey = "MACROS";
        private const string MacroButtonsKey = "MACRO_BUTTONS";
        private const string GaugesKey = "GAUGES";
        private const string TraceKey = "TRACE";

        private int width;
        private int height;
        private int xPos;
        private int yPos;
        private int splitterDist;
        /// <summary>
        /// Both visibility flags and startGauges start true and Clear sets them back to true, so a
        /// root that lacks these attributes leaves them true.
        /// </summary>
        private bool networkVisible = true;
        private bool simulationVisible = true;
        private bool maximized;
        /// <summary>
        /// Because this is a byte, its saved decimal text is 0 to 255. On load, a value such as
        /// "300" fails byte.TryParse and the previous address stays.
        /// </summary>
        private byte sourceAddress;
        private string name;
        /// <summary>
        /// This starts as the same string-table entry that Clear restores; LoadFromFile replaces it
        /// with the path only when a root was found.
        /// </summary>
        private string fileName = StringTable.GetString(5435);

        /// <summary>
        /// These are empty until set or loaded. They are saved as attribute text and read back as
        /// text, and the baud strings are never parsed here.
        /// </summary>
        private string adapter1 = "";
        private string adapter2 = "";
        private string baud1 = "";
        private string baud2 = "";
        private bool startGauges = true;
        private Zaltarix_SPN_Listener spnRx;
        private Zaltarix_DM_Listener dmRx;
        private Zaltarix_PGN_Player_Virtual pgnPlayer;
        private Zaltarix_PGN_Tracer_Virtual pgnTracer;
        /// <summary>
        /// This is null until a load finds the matching child. While it is null, SaveToXmlNode
        /// writes an empty element of that name in its place.
        /// </summary>
        private XmlNode proprietary = null;
        private XmlNode undocumented = null;
        private XmlNode gauges = null;
        /// <summary>
        /// Saved and loaded like Simulations, one child element per entry, and cleared on load only
        /// when its section is present.
        /// </summary>
        private List<EcuConfiguration> multiEcuConfigurations = new List<EcuConfiguration>();
        /// <summary>
        /// The constructor does not set this; SetRawDataTransmitter creates it, and SaveToXmlNode,
        /// Clear, AddMandatoryPGNs and the raw section of LoadFromXmlNode dereference it.
        /// </summary>
        private RawTxXmlStore rawDataTransmitterConfiguration;
        /// <summary>
        /// Like gauges and trace, these hold the first child of their wrapper element, set by
        /// LoadFromXmlNode or NewProject; SaveToXmlNode does not write them, WriteSectionNodes
        /// does.
        /// </summary>
        private XmlNode macros = null;
        private XmlNode macroButtons = null;
        private XmlNode trace = null;

        /// <summary>
        /// The four controls are kept for their UserSettings. The casts in SaveToXmlNode and
        /// LoadFromXmlNode need each control to be non-null and each UserSettings to be a
        /// DordeRelettings.
        /// </summary>
        public WorkspaceConfig(Zaltarix_SPN_Listener spnListener, Zaltarix_DM_Listener dmListener, Zaltarix_PGN_Tracer_Virtual tracer, Zaltarix_PGN_Player_Virtual player)
        {
            this.SpnRx = spnListener;
            this.DmRx = dmListener;
            this.PGN_Player = player;
            this.PGN_Tracer = tracer;
        }

        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public int X_Pos
        {
            get
            {
                return this.xPos;
            }
            set
            {
                this.xPos = value;
            }
        }

        public int Y_Pos
        {
            get
            {
                return this.yPos;
            }
            set
            {
                this.yPos = value;
            }
        }

        public int SplitterDist
        {
            get
            {
                return this.splitterDist;
            }
            set
            {
                this.splitterDist = value;
            }
        }

        public bool Maximized
        {
            get
            {
                return this.maximized;
            }
            set
            {
                this.maximized = value;
            }
        }

        public byte SourceAddress
        {
            get
            {
                return this.sourceAddress;
            }
            set
            {
                this.sourceAddress = value;
            }
        }


        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        public bool NetworkVisible
        {
            get
            {
                return this.networkVisible;
            }
            set
            {
                this.networkVisible = value;
            }
        }


        public bool SimulationVisible
        {
            get
            {
                return this.simulationVisible;
            }
            set
            {
                this.simulationVisible = value;
            }
        }

        public string Adapter1
        {
            get
            {
                return this.adapter1;
            }
            set
            {
                this.adapter1 = value;
            }
        }

        public string Adapter2
        {
            get
            {
                return this.adapter2;
            }
            set
            {
                this.adapter2 = value;
            }
        }

        public string Baud1
        {
            get
            {
                return this.baud1;
            }
            set
            {
                this.baud1 = value;
            }
        }

        public string Baud2
        {
            get
            {
                return this.baud2;
            }
            set
            {
                this.baud2 = value;
            }
        }

        public bool StartGauges
        {
            get
            {
                return this.startGauges;
            }
            set
            {
                this.startGauges = value;
            }
        }

        public Zaltarix_SPN_Listener SpnRx
        {
            get
            {
                return this.spnRx;
            }
            set
            {
                this.spnRx = value;
            }
        }

        public Zaltarix_DM_Listener DmRx
        {
            get
            {
                return this.dmRx;
            }
            set
            {
                this.dmRx = value;
            }
        }
        public Zaltarix_PGN_Player_Virtual PGN_Player
        {
            get
            {
                return this.pgnPlayer;
            }
            set
            {
                this.pgnPlayer = value;
            }
        }

        public Zaltarix_PGN_Tracer_Virtual PGN_Tracer
        {
            get
            {
                return this.pgnTracer;
            }
            set
            {
                this.pgnTracer = value;
            }
        }


        public XmlNode Proprietary
        {
            get
            {
                return this.proprietary;
            }
            set
            {
                this.proprietary = value;
            }
        }

        public XmlNode Undocumented
        {
            get
            {
                return this.undocumented;
            }
            set
            {
                this.undocumented = value;
            }
        }

        public XmlNode XmlNode_Macros
        {
            get
            {
                return this.macros;
            }
            set
            {
                this.macros = value;
            }
        }

        public XmlNode XmlNode_MacroButtons
        {
            get
            {
                return this.macroButtons;
            }
            set
            {
                this.macroButtons = value;
            }
        }
        public XmlNode XmlNode_Gauges
        {
            get
            {
                return this.gauges;
            }
            set
            {
                this.gauges = value;
            }
        }

        public XmlNode XmlNode_Trace
        {
            get
            {
                return this.trace;
            }
            set
            {
                this.trace = value;
            }
        }


        public List<EcuConfiguration> Multi_ECU_configurations
        {
            get
            {
                return this.multiEcuConfigurations;
            }
            set
            {
                this.multiEcuConfigurations = value;
            }
        }

        public RawTxXmlStore RawDataTransmitterConfiguration
        {
            get
            {
                return this.rawDataTransmitterConfiguration;
            }
            set
            {
                this.rawDataTransmitterConfiguration = value;
            }
        }

        /// <summary>
        /// Replaces the raw store with a new one wrapping the given transmitter, so the previous
        /// store and whatever data node it held are dropped.
        /// </summary>
        public void SetRawDataTransmitter(string key, Zaltarix_RawData_Transmitter transmitter)
        {
            RawTxXmlStore store = new RawTxXmlStore() { PGN_Raw_Tx = transmitter };
            this.RawDataTransmitterConfiguration = store;
        }

        /// <summary>
        /// Writes every scalar setting as an attribute of root, then appends the proprietary and
        /// undocumented elements, then one settings element holding a child per control, then the
        /// simulation and multi-ECU elements with a child per entry, and finally the raw data
        /// element. Attributes.Append replaces an attribute of the same name, but child elements
        /// are always appended, so a second call on the same root repeats the children;
        /// SaveFormLayout empties the root before calling this.
        /// </summary>
        public void SaveToXmlNode(XmlNode root)
        {
            XmlAttribute attribute;
            XmlNode element;
            // root must already belong to a document, because every new attribute and element is
            // created by its OwnerDocument.
            XmlDocument doc = root.OwnerDocument;

            // append the Name attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4198));
            attribute.Value = this.Name;
            root.Attributes.Append(attribute);

            // append the X attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4689));
            attribute.Value = this.X_Pos.ToString();
            root.Attributes.Append(attribute);

            // append the Y attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4700));
            attribute.Value = this.Y_Pos.ToString();
            root.Attributes.Append(attribute);

            // append the width attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4711));
            attribute.Value = this.Width.ToString();
            root.Attributes.Append(attribute);

            // append the height attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4722));
            attribute.Value = this.Height.ToString();
            root.Attributes.Append(attribute);

            // append the SplitterDist attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4735));
            attribute.Value = this.SplitterDist.ToString();
            root.Attributes.Append(attribute);

            // append the SA attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4207));
            attribute.Value = this.SourceAddress.ToString();
            root.Attributes.Append(attribute);

            // append the Network attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4762));
            // True writes string-table entry 4 and false writes entry 647. LoadFromXmlNode counts
            // only an exact match with entry 4 as true, so any other text, entry 647 included,
            // loads as false. The same scheme is used for Maximized, SimulationVisible and
            // StartGauges.
            attribute.Value = this.NetworkVisible ? StringTable.GetString(4) : StringTable.GetString(647);
            root.Attributes.Append(attribute);

            // append the maximized attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4793));
            attribute.Value = this.Maximized ? StringTable.GetString(4) : StringTable.GetString(647);
            root.Attributes.Append(attribute);

            // append the SimulationVisible attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4812));
            attribute.Value = this.SimulationVisible ? StringTable.GetString(4) : StringTable.GetString(647);
            root.Attributes.Append(attribute);

            // append the CAN_1 attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4849));
            attribute.Value = this.Adapter1;
            root.Attributes.Append(attribute);

            // append the CAN_2 attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4860));
            attribute.Value = this.Adapter2;
            root.Attributes.Append(attribute);

            // append the BAUD_1 attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4871));
            attribute.Value = this.Baud1;
            root.Attributes.Append(attribute);

            // append the BAUD_2 attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4884));
            attribute.Value = this.Baud2;
            root.Attributes.Append(attribute);

            // The element is always written, either empty or as a copy of the loaded node, so the
            // output keeps the section even when nothing was loaded.
            if (this.Proprietary == null)
            {
                element = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(4897), null);
            }
            else
            {
                // ImportNode with deep set to true copies the stored node and its subtree into
                // this document, leaving the original where it is. This is needed because the
                // stored node can belong to the document it was loaded from.
                element = doc.ImportNode(this.Proprietary, true);
            }
            root.AppendChild(element);
            if (this.Undocumented == null)
            {
                element = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(4930), null);
            }
            else
            {
                element = doc.ImportNode(this.Undocumented, true);
            }
            root.AppendChild(element);

            // append the START_GAUGES attribute
            attribute = doc.CreateAttribute(StringTable.GetString(4965));
            attribute.Value = this.StartGauges ? StringTable.GetString(4) : StringTable.GetString(647);
            root.Attributes.Append(attribute);

            // A single parent holds the four control settings. LoadFromXmlNode matches its
            // children by name, so their order here does not matter on load.
            element = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(4990), null);
            root.AppendChild(element);
            // add an element for the SPN Rx settings
            XmlNode settingsNode = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5005), null);
            ((DordeRelettings)this.SpnRx.UserSettings).SaveToXML(settingsNode);
            element.AppendChild(settingsNode);

            // add an element for the DM Rx settings
            settingsNode = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5036), null);
            ((DordeRelettings)this.DmRx.UserSettings).SaveToXML(settingsNode);
            element.AppendChild(settingsNode);
            // add an element for the player settings
            settingsNode = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5065), null);
            ((DordeRelettings)this.PGN_Player.UserSettings).SaveToXML(settingsNode);
            element.AppendChild(settingsNode);
            // add an element for the tracer settings
            settingsNode = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5078), null);
            ((DordeRelettings)this.PGN_Tracer.UserSettings).SaveToXML(settingsNode);
            element.AppendChild(settingsNode);

            element = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5091), null);
            root.AppendChild(element);
            // Each simulation element is appended before its SaveToXml fills it. An empty list
            // still writes the empty parent element, and on load that clears the list.
            int simulationIndex = 0;
            while (simulationIndex < this.Simulations.Count)
            {
                XmlNode simulationNode = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5114), null);
                element.AppendChild(simulationNode);
                this.Simulations[simulationIndex].SaveToXml(simulationNode);
                simulationIndex++;
            }

            // The multi-ECU section follows the same pattern as the simulations: one parent, then
            // one child per configuration in list order.
            element = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5143), null);
            root.AppendChild(element);
            int ecuIndex = 0;
            while (ecuIndex < this.Multi_ECU_configurations.Count)
            {
                XmlNode ecuNode = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5178), null);
                element.AppendChild(ecuNode);
                this.Multi_ECU_configurations[ecuIndex].SaveToXml(ecuNode);
                ecuIndex++;
            }

            element = doc.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5193), null);
            root.AppendChild(element);
            // This throws NullReferenceException if SetRawDataTransmitter has not created the
            // store. By then, every attribute and element above is already on root.
            this.RawDataTransmitterConfiguration.SaveToXml(element);
        }

        /// <summary>
        /// Appends four wrapper elements, in the order macros, buttons, gauges, trace, to the root
        /// element of this.document, each holding the given node. XmlNode.AppendChild throws for a
        /// node created by another document, so the nodes must come from this.document.
        /// </summary>
        public void WriteSectionNodes(XmlNode macrosNode, XmlNode macroButtonsNode, XmlNode gaugesNode, XmlNode traceNode)
        {
            XmlNode root = null;
            XmlNode section;
            // If several children carry the root name, the last one wins. If none does, root stays
            // null and the first AppendChild below throws.
            foreach (XmlNode child in this.document.ChildNodes)
            {
                if (child.LocalName == StringTable.GetString(5210))
                {
                    root = child;
                }
            }

            section = this.document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5235), null);
            root.AppendChild(section);
            section.AppendChild(macrosNode);

            section = this.document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5248), null);
            root.AppendChild(section);
            section.AppendChild(macroButtonsNode);

            section = this.document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5275), null);
            root.AppendChild(section);
            section.AppendChild(gaugesNode);

            section = this.document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5288), null);
            root.AppendChild(section);
            section.AppendChild(traceNode);
        }

        /// <summary>
        /// Copies the form's position and size into the properties, writes a UTF-16 file at path
        /// holding only an empty root element, loads that file back as the new document, and fills
        /// its root through SaveToXmlNode. The filled root exists only in memory; the file keeps
        /// just the empty root until SaveDocument writes the document. Maximized and SplitterDist
        /// are not read from the form and keep whatever the caller set.
        /// </summary>
        public void SaveFormLayout(string path, Form form)
        {
            // These are the form's current Left, Top, Width and Height, taken whatever its window
            // state.
            this.X_Pos = form.Left;
            this.Y_Pos = form.Top;
            this.Width = form.Width;
            this.Height = form.Height;

            // force an initial default file
            this.document = new XmlDocument();
            // The XmlTextWriter creates or overwrites the file, so any earlier content at path is
            // lost before the load below.
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(path, System.Text.Encoding.Unicode);
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement(StringTable.GetString(5210));
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
            // Loading from disk gives a document whose element is the root just written, preceded
            // by the XML declaration.
            this.document.Load(path);
            XmlNode root = null;
            foreach (XmlNode node in this.document.ChildNodes)
            {
                if (node.LocalName == StringTable.GetString(5210))
                {
                    root = node;
                    // This loop empties the root so SaveToXmlNode does not add to old children.
                    // node is the document element here, so removing through DocumentElement
                    // removes from node. For the file just written, the loop runs zero times.
                    while (node.ChildNodes.Count > 0)
                    {
                        this.document.DocumentElement.RemoveChild(node.ChildNodes[0]);
                    }
                }
            }
            this.SaveToXmlNode(root);
        }

        /// <summary>
        /// Parses the default XML from the string table into a fresh document and writes the
        /// current settings onto its root. Children already in the default XML stay, and
        /// SaveToXmlNode appends its own after them.
        /// </summary>
        public void LoadDefaultConfiguration()
        {
            string defaultXml = StringTable.GetString(5299);
            this.document = new XmlDocument();
            this.document.LoadXml(defaultXml);
            XmlNode root = null;
            // If the default XML has no element with the root name, root stays null and
            // SaveToXmlNode throws when it reads the OwnerDocument.
            foreach (XmlNode node in this.document.ChildNodes)
            {
                if (node.LocalName == StringTable.GetString(5210))
                {
                    root = node;
                }
            }
            this.SaveToXmlNode(root);
        }

        /// <summary>
        /// Writes the shared document to path as indented UTF-16 XML, with each attribute on its
        /// own line. The document is written as it stands, so property changes reach the file only
        /// after a method such as SaveFormLayout has copied them into the document.
        /// </summary>
        public void SaveDocument(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.Encoding = System.Text.Encoding.Unicode;
            XmlWriter writer = XmlWriter.Create(path, settings);
            this.document.WriteTo(writer);
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Reads the root's attributes into the properties, then walks its children: control
        /// settings, simulations, multi-ECU entries and raw data, then the proprietary and
        /// undocumented elements, then the four section wrappers. Every attribute is optional. One
        /// that is absent or fails to parse leaves its property as it was, so loading into a used
        /// instance can mix old and new values.
        /// </summary>
        public void LoadFromXmlNode(XmlNode root)
        {
            byte address;
            // value starts at 0 only so it is definitely assigned. Each TryParse overwrites it,
            // and a failed parse sets it to 0 without that value being used.
            int value = 0;
            // capture the Name attribute
            if (root.Attributes[StringTable.GetString(4198)] != null)
            {
                this.Name = root.Attributes[StringTable.GetString(4198)].Value;
            }
            if (root.Attributes[StringTable.GetString(4689)] != null)
            {
                // Non-numeric or out-of-range text such as "abc" or "99999999999" fails
                // int.TryParse, so X_Pos keeps its prior value. The same holds for Y, width,
                // height and splitter distance.
                if (int.TryParse(root.Attributes[StringTable.GetString(4689)].Value, out value))
                {
                    this.X_Pos = value;
                }
            }
            if (root.Attributes[StringTable.GetString(4700)] != null)
            {
                if (int.TryParse(root.Attributes[StringTable.GetString(4700)].Value, out value))
                {
                    this.Y_Pos = value;
                }
            }
            if (root.Attributes[StringTable.GetString(4711)] != null)
            {
                if (int.TryParse(root.Attributes[StringTable.GetString(4711)].Value, out value))
                {
                    this.Width = value;
                }
            }
            if (root.Attributes[StringTable.GetString(4722)] != null)
            {
                if (int.TryParse(root.Attributes[StringTable.GetString(4722)].Value, out value))
                {
                    this.Height = value;
                }
            }
            if (root.Attributes[StringTable.GetString(4735)] != null)
            {
                if (int.TryParse(root.Attributes[StringTable.GetString(4735)].Value, out value))
                {
                    this.SplitterDist = value;
                }
            }
            if (root.Attributes[StringTable.GetString(4207)] != null)
            {
                if (byte.TryParse(root.Attributes[StringTable.GetString(4207)].Value, out address))
                {
                    this.SourceAddress = address;
                }
            }
            // Adapter and baud text is copied as it is, including an empty string. Only an absent
            // attribute keeps the prior value.
            if (root.Attributes[StringTable.GetString(4849)] != null)
            {
                this.Adapter1 = root.Attributes[StringTable.GetString(4849)].Value;
            }
            if (root.Attributes[StringTable.GetString(4860)] != null)
            {
                this.Adapter2 = root.Attributes[StringTable.GetString(4860)].Value;
            }

            if (root.Attributes[StringTable.GetString(4871)] != null)
            {
                this.Baud1 = root.Attributes[StringTable.GetString(4871)].Value;
            }
            if (root.Attributes[StringTable.GetString(4884)] != null)
            {
                this.Baud2 = root.Attributes[StringTable.GetString(4884)].Value;
            }
            if (root.Attributes[StringTable.GetString(4762)] != null)
            {
                // The string == comparison is ordinal and case-sensitive, against the same entry
                // SaveToXmlNode writes for true.
                this.NetworkVisible = root.Attributes[StringTable.GetString(4762)].Value == StringTable.GetString(4);
            }

            if (root.Attributes[StringTable.GetString(4793)] != null)
            {
                this.Maximized = root.Attributes[StringTable.GetString(4793)].Value == StringTable.GetString(4);
            }

            if (root.Attributes[StringTable.GetString(4812)] != null)
            {
                this.SimulationVisible = root.Attributes[StringTable.GetString(4812)].Value == StringTable.GetString(4);
            }
            if (root.Attributes[StringTable.GetString(4965)] != null)
            {
                this.StartGauges = root.Attributes[StringTable.GetString(4965)].Value == StringTable.GetString(4);
            }

            // Sections are matched by element name in document order. Unknown children are
            // skipped, and a section that appears twice is processed twice, the later one
            // overriding.
            foreach (XmlNode section in root.ChildNodes)
            {
                if (section.LocalName == StringTable.GetString(4990))
                {
                    foreach (XmlNode settingsNode in section.ChildNodes)
                    {
                        if (settingsNode.LocalName == StringTable.GetString(5005))
                        {
                            ((DordeRelettings)this.SpnRx.UserSettings).LoadFromXML(settingsNode);
                            // LoadFromXML fills the settings object first, so the object then
                            // passed to AssignUserSettings holds the values read from
                            // settingsNode.
                            this.SpnRx.AssignUserSettings((I_DordeRelettings)this.SpnRx.UserSettings);
                        }
                        else if (settingsNode.LocalName == StringTable.GetString(5036))
                        {
                            ((DordeRelettings)this.DmRx.UserSettings).LoadFromXML(settingsNode);
                            this.DmRx.AssignUserSettings((I_DordeRelettings)this.DmRx.UserSettings);
                        }
                        else if (settingsNode.LocalName == StringTable.GetString(5065))
                        {
                            ((DordeRelettings)this.PGN_Player.UserSettings).LoadFromXML(settingsNode);
                            this.PGN_Player.AssignUserSettings((I_DordeRelettings)this.PGN_Player.UserSettings);
                        }
                        else if (settingsNode.LocalName == StringTable.GetString(5078))
                        {
                            ((DordeRelettings)this.PGN_Tracer.UserSettings).LoadFromXML(settingsNode);
                            this.PGN_Tracer.AssignUserSettings((I_DordeRelettings)this.PGN_Tracer.UserSettings);
                        }
                    }
                }
                else if (section.LocalName == StringTable.GetString(5091))
                {
                    this.Simulations.Clear();
                    foreach (XmlNode simulationNode in section.ChildNodes)
                    {
                        TransmitterSettings simulation = new TransmitterSettings();
                        simulation.LoadFromXml(simulationNode);
                        // The list was cleared above, so loading twice into the same object does
                        // not repeat the entries.
                        this.Simulations.Add(simulation);
                    }
                }
                else if (section.LocalName == StringTable.GetString(5143))
                {
                    this.Multi_ECU_configurations.Clear();
                    foreach (XmlNode ecuNode in section.ChildNodes)
                    {
                        EcuConfiguration ecuConfiguration = new EcuConfiguration();
                        ecuConfiguration.LoadFromXml(ecuNode);
                        // As with simulations, the configurations replace those of the list,
                        // which was cleared first.
                        this.Multi_ECU_configurations.Add(ecuConfiguration);
                    }
                }
                else if (section.LocalName == StringTable.GetString(5193))
                {
                    // Unlike the lists, the raw store is not replaced. LoadFromXml runs on the
                    // existing store, which must already exist.
                    this.RawDataTransmitterConfiguration.LoadFromXml(section);
                }
            }

            // found records whether a matching child exists, and only the first match is taken.
            bool found;
            // capture the proprietary data
            found = false;
            foreach (XmlNode child in root.ChildNodes)
            {
                if (child.LocalName == StringTable.GetString(4897))
                {
                    this.Proprietary = child;
                    found = true;
                    break;
                }
            }
            // When there is no proprietary child, an empty element is appended to root, but
            // Proprietary keeps its prior value. The element is created by this.document, so root
            // must belong to it, as it does when called from LoadFromFile or ReloadFromDocument.
            if (!found)
            {
                XmlNode newNode = this.document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(4897), null);
                root.AppendChild(newNode);
            }

            // capture the undocumented data
            found = false;
            foreach (XmlNode child in root.ChildNodes)
            {
                if (child.LocalName == StringTable.GetString(4930))
                {
                    this.Undocumented = child;
                    found = true;
                    break;
                }
            }
            // This is handled the same way as the proprietary case: an empty element is appended
            // to root and Undocumented keeps its prior value.
            if (!found)
            {
                XmlNode newNode = this.document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(4930), null);
                root.AppendChild(newNode);
            }

            // Each wrapper's first child becomes the section node, and an empty or missing wrapper
            // leaves the property unchanged. XmlDocument drops insignificant whitespace by
            // default, so that first child is the saved element rather than indentation text.
            foreach (XmlNode child in root.ChildNodes)
            {
                if (child.LocalName == StringTable.GetString(5235))
                {
                    if (child.ChildNodes.Count > 0)
                    {
                        // The property now references a node inside this.document, not a copy, so
                        // edits through it change the document.
                        this.XmlNode_Macros = child.ChildNodes[0];
                    }
                }
                if (child.LocalName == StringTable.GetString(5248))
                {
                    if (child.ChildNodes.Count > 0)
                    {
                        this.XmlNode_MacroButtons = child.ChildNodes[0];
                    }
                }
                if (child.LocalName == StringTable.GetString(5275))
                {
                    if (child.ChildNodes.Count > 0)
                    {
                        this.XmlNode_Gauges = child.ChildNodes[0];
                    }
                }
                if (child.LocalName == StringTable.GetString(5288))
                {
                    if (child.ChildNodes.Count > 0)
                    {
                        this.XmlNode_Trace = child.ChildNodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// OK means the file was parsed and a root with the expected name was found and applied;
        /// FileNotExists means there was no file, NotValidData anything else.
        /// </summary>
        public LoadResultEnum LoadFromFile(string path)
        {
            // The previous document is discarded first, so even a failed load leaves this instance
            // with a new document.
            this.document = new XmlDocument();
            if (System.IO.File.Exists(path))
            {
                try
                {
                    // Any exception from Load is swallowed here. The outcome then depends only on
                    // whether the document holds an element with the root name.
                    this.document.Load(path);
                }
                catch (Exception)
                {
                }
            }
            foreach (XmlNode node in this.document.ChildNodes)
            {
                if (node.LocalName == StringTable.GetString(5210))
                {
                    // Exceptions thrown by LoadFromXmlNode are not caught and reach the caller.
                    this.LoadFromXmlNode(node);
                    // FileName changes only on success; on failure it keeps its previous value.
                    FileName = path;
                    return LoadResultEnum.OK;
                }
            }
            // For example, a missing path gives FileNotExists, and an existing file whose top
            // element has another name gives NotValidData.
            return System.IO.File.Exists(path) ? LoadResultEnum.NotValidData : LoadResultEnum.FileNotExists;
        }

        /// <summary>
        /// Returns the settings to their constructed state for a new project. The four controls,
        /// the raw data store, the source address and the adapters with their bauds are kept, so
        /// open adapters stay in use.
        /// </summary>
        public void Clear()
        {
            this.Name = null;
            this.FileName = StringTable.GetString(5435);
            this.X_Pos = 0;
            this.Y_Pos = 0;
            this.Width = 0;
            this.Height = 0;
            this.SplitterDist = 0;
            this.Maximized = false;
            this.NetworkVisible = true;
            this.SimulationVisible = true;
            this.StartGauges = true;
            this.Proprietary = null;
            this.Undocumented = null;
            this.XmlNode_Macros = null;
            this.XmlNode_MacroButtons = null;
            this.XmlNode_Gauges = null;
            this.XmlNode_Trace = null;
            // Only the store's data node is dropped; the store and its transmitter stay. A null
            // store makes this line throw.
            this.RawDataTransmitterConfiguration.PGN_Tx_Data = null;
            this.Simulations.Clear();
            this.Multi_ECU_configurations.Clear();
            // The fresh document has no element. NewProject checks for this before adding a root.
            this.document = new XmlDocument();
        }

        /// <summary>
        /// Starts the document of a new project: the root, then the macro, button, gauge and trace
        /// sections holding the given nodes, which must belong to this.document (a null node leaves
        /// its section empty). The nodes become the project's section nodes.
        /// </summary>
        public void NewProject(XmlNode macrosNode, XmlNode macroButtonsNode, XmlNode gaugesNode, XmlNode traceNode)
        {
            // After Clear or a failed load, the document has no element, so a root with the
            // string-table name is created here because WriteSectionNodes needs one.
            if (this.document.DocumentElement == null)
            {
                this.document.AppendChild(this.document.CreateNode(System.Xml.XmlNodeType.Element, StringTable.GetString(5210), null));
            }
            // The sections are written before the properties are set. If WriteSectionNodes throws,
            // for example on a node from another document, the properties stay as they were.
            this.WriteSectionNodes(macrosNode, macroButtonsNode, gaugesNode, traceNode);
            this.XmlNode_Macros = macrosNode;
            this.XmlNode_MacroButtons = macroButtonsNode;
            this.XmlNode_Gauges = gaugesNode;
            this.XmlNode_Trace = traceNode;
        }

        /// <summary>
        /// Gives the new project its own raw transmitter list, so the raw list of the previous
        /// project is not reused when the configuration is loaded.
        /// </summary>
        public void AddMandatoryPGNs()
        {
            // The node is created by this.document but never attached to it; it is reachable only
            // through the store's PGN_Tx_Data.
            XmlNode node = this.document.CreateNode(System.Xml.XmlNodeType.Element, "PGN_TX_DATA", null);
            SAE_Items_PGN_Collection pgns = new SAE_Items_PGN_Collection();
            // A newly constructed collection is written using the control and data types of the
            // store's transmitter, so the store must exist and hold a transmitter.
            pgns.SaveToXML(this.RawDataTransmitterConfiguration.PGN_Raw_Tx.GetControlType(), this.RawDataTransmitterConfiguration.PGN_Raw_Tx.GetDataType(), node, false);
            this.RawDataTransmitterConfiguration.PGN_Tx_Data = node;
        }

        /// <summary>
        /// Does nothing when the document has no root, as after Clear. Besides the lists, the
        /// attributes and section nodes are read again, and missing proprietary or undocumented
        /// elements are appended to the document.
        /// </summary>
        public void ReloadFromDocument()
        {
            // This reapplies the current in-memory document. The lists are loaded anew, as in any
            // load.
            foreach (XmlNode node in this.document.ChildNodes)
            {
                if (node.LocalName == StringTable.GetString(5210))
                {
                    this.LoadFromXmlNode(node);
                }
            }
        }
    }
}
