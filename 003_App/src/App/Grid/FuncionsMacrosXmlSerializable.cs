using C1.Win.FlexChart;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using static App.Grid.PgnMacroItem;
using Zaltarix.SAE_J1939.SAE_Items;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;



namespace App.Grid
{
    //Funcionalidad Macro de Items de envio de mensajes
    internal class PgnMacroItem : PgnMacroItem2
    {
        internal const string PgnDataTag = "MACRO_ITEM_PGN_DATA";

        //Data, ex: 00.00.00.FF.FF.FF.FF.FF
        //Se inserta el valor de data
        public PgnMacroItem()
        {

        }


        internal override string XmlElementName
        {
            // Must match the name Macro.FromXml maps to PgnMacroItem, or saved items won't load
            // back as this type.
            get { return StringTable.Get(15629); }
        }

        public override void ApplyEvent()
        {
            // A null result leaves both the data bytes and the SPN values unchanged.
            byte[] bytes = (byte[])MacroItem.ConvertEventValue( MacroEventKind.SetPGNBytes , EventValueText);
            //cuando actualiza los bytes
            if (bytes!=null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {                    
                    // Extra converted bytes are dropped; if there are fewer, the remaining bytes
                    // of Data keep their old values.
                    if (i < PGN_Full.Data.Length)
                    {
                        PGN_Full.Data[i] = bytes[i];
                    }
                }

                for (int i = 0; i < PGN_Full.SPNsInside.Count; i++)
                {
                    // Each SPN is recomputed from the merged data so that the signal values
                    // match the new data.
                    PGN_Full.SPNsInside[i].Value=ItemValueFormatter.ExtractValue(PGN_Full.SPNsInside[i].Slot,PGN_Full.SPNsInside[i].PropertiesSPN.StartPosBit, PGN_Full.Data, PGN_Full.SPNsInside[i].PropertiesSPN.StartPosByte) ;
                }
            }
        }

       
    }
    internal class Macro
    {
        public const string SingleMacroTag = "ONE_MACRO";
        public const string NameAttributeTag = "NAME";
        private uint elapsedTime;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so items are applied there.
        /// </summary>
        internal Timer TickTimer;

        string name = StringTable.Get(15687);


        List<MacroItem> items = new List<MacroItem>();
        private int currentIndex = -1;

        public Macro()
        {

        }

        /// <summary>
        /// Name of the Macro
        /// </summary>
        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// Each macro is composed by a list of  actions
        /// </summary>
        public List<MacroItem> Items { get { return items; } set { items = value; } }

        /// <summary>
        /// Calculates the time of each Macro Event
        /// </summary>
        private void CalculateTimes()
        {
            //Recorre cada elemento macro evento y calcula el Time para según su posición
            uint time = 100;

            for (int i = 0; i < Items.Count; i++)
            {
                MacroItem item = Items[i];
                // The interval is added even when that item is disabled, so the items after a
                // disabled interval still wait for it.
                if (item.MacroEvent == MacroEventKind.TimeInterval)
                    //Si o es TimeInterval, le aumenta el valor del Time
                    time += (uint)MacroItem.ConvertEventValue(Items[i].MacroEvent, Items[i].MacroEventValue.ToString());                    
                
                // The clock is cumulative from 100 ms (the first tick) and includes the item's own
                // interval. Ex: Send, TimeInterval 500, Send gives 100, 600, 600, so the second
                // Send fires on the tick the interval ends.
                item.TimerClock = time;
            }
        }

        /// <summary>
        /// Asigna el indice del item siguiente a ser procesado
        /// </summary>
        /// <param name="index"></param>
        private void SetNextIndex(int index)
        {
            currentIndex = index;
        }

        /// <summary>
        /// Executes each item , if is the turn on this moment. <br />
        /// Timer can be 0 , because of a previous macroevent Time Interval is in progress
        /// </summary>
        private void ProcessItems()
        {            
            //Si el indice es mayor a items
            //termina el evento
            if (currentIndex >= Items.Count)
            {
                // The index reaches Count only when the list is empty, so an empty macro stops on
                // its first tick.
                TickTimer.Enabled = false;
                return;
            }


            // Si el indice es válido
            if (currentIndex < Items.Count)
            {
                //Si es momento de ejecutar el Item con el indice correspondiente
                if (Items[currentIndex].TimerClock <= elapsedTime)
                {
                    //Metodo para simular el efecto de time interval entre eventos
                    while (currentIndex < Items.Count - 1 && Items[currentIndex].MacroEvent != MacroEventKind.TimeInterval)
                    {                        
                        //Procesa los demás elementos que no sean el tiempo
                        if (Items[currentIndex].Enable)
                            //Envía el item
                            ExecuteItem( currentIndex);

                        //Si es macro envento , es diferente a Time Interval
                        SetNextIndex(currentIndex + 1);
                    }

                    // si es Time interval
                    if (Items[currentIndex].MacroEvent == MacroEventKind.TimeInterval)
                    {
                        //Este caso en que , termino de bucle por ser el último elemento , pero corresponde que el mismo sea Time
                        //Se evalua, eso
                        if (currentIndex < Items.Count - 1)
                        {
                            //Si ya es hora de ejecutar el siguiente , tiene sentido corrobar
                            //Que está al horario indicado
                            //Sino espera otro ciclo de timers
                            if (Items[currentIndex].TimerClock <= elapsedTime || Items[currentIndex].Enable==false)
                            {
                                //Apunta al siguiente elemento a ejecutar
                                SetNextIndex(currentIndex + 1);
                            }
                        }

                    }

                    //Si es el último elemento
                    if (currentIndex == Items.Count - 1)
                    {
                        //Que no sea de tipo intervalo de tiempo
                        if (Items[currentIndex].MacroEvent != MacroEventKind.TimeInterval)
                        {
                            // The loop above stops one index short of the end, so a last
                            // non-interval item is only sent here.
                            if (Items[currentIndex].Enable)
                                //Envía el item por el controlador de comunicación
                                ExecuteItem(currentIndex);
                        }
                    }
     
                    // A trailing TimeInterval only delays the stop until its own clock is due.
                    if (currentIndex >= Items.Count - 1)                        
                         TickTimer.Enabled = false;
                }
            }
        }

        public void ExecuteItem(int index)
        {
            if (index < Items.Count)
            {
                if (Items[index].Enable)
                    //Envia el mensaje
                    Items[index].ApplyEvent();
            }
        }

        public void Start()
        {
            // The timer is created and subscribed only once, so calling Start again restarts the
            // run without a second Tick handler.
            if (TickTimer == null)
            {
                TickTimer = new Timer();
                TickTimer.Tick += TickTimer_Tick;
            }

            currentIndex = 0;
            elapsedTime = 0;
            // Must agree with the 100 start in CalculateTimes: the first tick adds Interval, and
            // the first item is due when that reaches 100.
            TickTimer.Interval = 100;

            // Clocks are rebuilt on every start, so edits to items or intervals apply from the
            // next run.
            CalculateTimes();

            TickTimer.Enabled = true;
        }

        private void TickTimer_Tick(object sender, EventArgs e)
        {
            elapsedTime += (uint)TickTimer.Interval;
            ProcessItems();
        }

        internal static Macro FromXml(XmlNode node)
        {
            // The default name stays if the node has no NAME attribute.
            Macro macro = new Macro();

            //Atributos del XML Control de Macros
            if (node.Attributes[StringTable.Get(6479)] != null)
                macro.Name = node.Attributes[StringTable.Get(6479)].Value;            
           
            // Items keep document order, which is their run order. Children with unknown element
            // names are skipped.
            foreach (XmlNode xmlNode in node.ChildNodes)
            {
                MacroItem item = null;

                if (xmlNode.LocalName == StringTable.Get(15476))
                    item = new MacroItem();
                else if (xmlNode.LocalName == StringTable.Get(15571))
                    item = new SpnMacroItem();
                else if (xmlNode.LocalName == StringTable.Get(15600))
                    item = new PgnMacroItem2();
                else if (xmlNode.LocalName == StringTable.Get(15629))
                    item = new PgnMacroItem();

                if (item != null)
                {
                    item.ReadXml(xmlNode);

                    macro.Items.Add(item);
                }
                                
            }

            return macro;
        }

        internal XmlNode ToXmlNode(XmlDocument doc)
        {

            // Must match the element name SetOfMacros.FromXML selects, or saved macros are skipped
            // on load.
            XmlNode newChild = doc.CreateNode(XmlNodeType.Element, StringTable.Get(15668), null);

            XmlAttribute attribute = doc.CreateAttribute(StringTable.Get(6479));
            attribute.Value = Name;            
            XmlAttribute attr = newChild.Attributes.Append(attribute);            

            for (int i = 0; i < Items.Count; i++)
            {
                XmlNode itemNode = Items[i].ToXmlNode(doc);
                XmlNode appended = newChild.AppendChild(itemNode);
            }

            return newChild;

        }
    }
}

namespace Zaltarix.SAE_J1939_Controls
{
    public class SetOfMacros 
    {        
        public const string XML_MACROS = "MACROS";        

        internal List<App.Grid.Macro> MacroList = new List<App.Grid.Macro>();

        public SetOfMacros()
        {

        }

        public void OrderCollection() 
        {
            // string.CompareTo uses the current culture, and List.Sort is unstable, so macros with
            // equal names may swap places.
            MacroList.Sort((a, b) => a.Name.CompareTo(b.Name));
        }

        public void Clear()
        {
            MacroList.Clear();
        }

        public Zaltarix.SAE_J1939.SAE_Items.LoadResultEnum FromXML(XmlNode node)
        {

            if (node == null)
                return LoadResultEnum.NotValidData;

            // Existing macros are cleared even when the node holds no macro element, and OK is
            // returned either way.
            MacroList.Clear();


            foreach (XmlNode node2 in node.ChildNodes)
            {
                if (node2.LocalName == App.Grid.StringTable.Get(15668))
                {
                    //Convierte el XmlNode a una macro
                    App.Grid.Macro macro = App.Grid.Macro.FromXml(node2);
                    MacroList.Add(macro);
                }
            }

                

            return LoadResultEnum.OK;
        }

        /// <summary>
        /// Carga las macros del objeto serializado XML
        /// </summary>
        /// <param name="xml_string"></param>
        public void FromXML(string xml_string)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched.
            xmlDoc.XmlResolver = null;
            //Convierte el string a XmlDocument

            if (!string.IsNullOrEmpty(xml_string))
            {
                // Malformed XML throws here. A null or empty string leaves the list as it is.
                xmlDoc.LoadXml(xml_string);

                //Parsea el XmlDocument
                foreach (XmlNode node in xmlDoc.ChildNodes)
                {
                    //Si es el nodo base
                    if (node.LocalName == App.Grid.StringTable.Get(15706))
                    {
                        LoadResultEnum loadResult = FromXML(node);
                    }
                }
            }
        }
        public LoadResultEnum LoadFromXML(string file)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            //Parsea al documento XML
            if (File.Exists(file))
            {
                try
                {
                    // Read errors are swallowed. A missing or unreadable file leaves the document
                    // empty, which returns NotValidControlType and keeps the current list.
                    xmlDoc.Load(file);
                }
                catch (Exception)
                {
                }
            }

            //Parsea el XmlDocument
            foreach (XmlNode node in xmlDoc.ChildNodes)
            {
                //Si es el nodo base
                if (node.LocalName == App.Grid.StringTable.Get(15706))
                {
                    return FromXML(node);
                }
            }
            return LoadResultEnum.NotValidControlType;
        }

        public void LoadFromXML(XmlNode root)
        {
            FromXML(root);
        }


        private void AppendMacros(XmlNode parent, XmlDocument doc)
        {
            for (int i = 0; i < MacroList.Count; i++)
            {
                XmlNode macroNode = MacroList[i].ToXmlNode(doc);
                XmlNode xmlNode = parent.AppendChild(macroNode);
            }
        }

        /// <summary>
        /// Exporta las macros a un nodo XML
        /// </summary>
        /// <returns>Nodo XML</returns>
        public XmlNode ToXmlNode(XmlDocument doc)
        {
            // This is the same root name the loaders look for, so the result can be passed back to
            // FromXML(XmlNode).
            XmlNode newChild = doc.CreateNode(XmlNodeType.Element, App.Grid.StringTable.Get(15706), null);
            for (int i = 0; i < MacroList.Count; i++)
            {
                XmlNode macroNode = MacroList[i].ToXmlNode(doc);
                XmlNode appended = newChild.AppendChild(macroNode);
            }

            return newChild;
        }


        /// <summary>
        /// Salva las macros al archivo de datos XML seleccionado
        /// </summary>
        /// <param name="file"></param>
        public void SaveToXML(string file)
        {
            // The file is first overwritten with an empty root, then reloaded and filled. If a
            // later step throws, the file holds that root or the part written before the fault,
            // and it is closed either way.
            XmlDocument xmlDoc = new XmlDocument();

            //Crea el archivo XML                   
            XmlTextWriter xtw = new XmlTextWriter(file, Encoding.Unicode);
            xtw.Formatting = Formatting.Indented;
            xtw.WriteStartDocument();
            xtw.WriteStartElement(App.Grid.StringTable.Get(15706));  //Nodo inicial
            xtw.WriteEndElement();
            xtw.WriteEndDocument();
            xtw.Flush();
            xtw.Close();

            //Parsea el archivo XML                 
            xmlDoc.Load(file);            
            XmlNode xmlControl = null;

            foreach (XmlNode xmlNode in xmlDoc.ChildNodes)
            {
                //Nodo raiz
                if (xmlNode.LocalName == App.Grid.StringTable.Get(15706))
                {
                    xmlControl = xmlNode;

                    //Remueve todos los nodos hijos                    
                    while (xmlNode.ChildNodes.Count > 0)
                    {                        
                        // The root is the document element, so removing from DocumentElement
                        // clears it. A freshly written root has no children, so this normally does
                        // nothing.
                        XmlNode removed = xmlDoc.DocumentElement.RemoveChild(xmlNode.ChildNodes[0]);
                    }
                }
            }
            AppendMacros(xmlControl, xmlDoc);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            // The output is UTF-16, with each attribute on its own line.
            settings.Encoding = Encoding.Unicode;
            using (XmlWriter xmlWriter = XmlWriter.Create(file, settings))
            {
                xmlDoc.WriteTo(xmlWriter);
                xmlWriter.Flush();
                xmlWriter.Close();
            }
        }
    }
}
