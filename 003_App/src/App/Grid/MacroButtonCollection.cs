/*
 * Holds the ordered list of macro buttons and moves it between XML and memory. The loaders find
 * the root element by a string-table name and hand it to LoadButtons. LoadButtons clears the list
 * and builds one MacroButton for each matching child. ToXmlElement and SaveFile run the other way
 * and call each button's ToXmlNode in list order, so the saved order matches the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;


namespace App.Grid
{
    internal class MacroButtonCollection
    {
        public const string MacroButtonsKey = "MACRO_BUTTONS";
        /// <summary>
        /// The public list sets the order of saving and shows the order of loading.
        /// </summary>
        public List<MacroButton> Buttons = new List<MacroButton>();

        /// <summary>
        /// The list is cleared first, so a load replaces the buttons rather than adding to them.
        /// Text, comment and other element children are skipped. The node must not be null.
        /// </summary>
        public void LoadButtons(XmlNode node)
        {
            Buttons.Clear();

            foreach (XmlNode nd in node.ChildNodes)
            {
                MacroButton cmbBase = null;

                if (nd.LocalName == StringTable.GetString(15719))
                {
                    cmbBase = new MacroButton();
                }
               

                if (cmbBase != null)
                {
                    cmbBase.LoadAttributes(nd);
                    Buttons.Add(cmbBase);
                }
            }
        }

        /// <summary>
        /// Empty or null content leaves the list as it was. Malformed XML makes LoadXml throw, and
        /// the list is then left as it was.
        /// </summary>
        public void LoadButtonsFromString(string content)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            doc.XmlResolver = null;
            if (!String.IsNullOrEmpty(content))
            {
                doc.LoadXml(content);
                foreach (XmlNode node in doc.ChildNodes)
                {
                    if (node.LocalName == StringTable.GetString(15793))
                    {
                        LoadButtons(node);
                    }
                }
            }
        }

        /// <summary>
        /// When the file is missing or cannot be parsed, the document stays empty and the loop
        /// finds no root, so the existing list is kept.
        /// </summary>
        public void LoadButtonsFromFile(string macroButtonsFileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            if (File.Exists(macroButtonsFileName))
            {
                try
                {
                    doc.Load(macroButtonsFileName);
                }
                catch (Exception)
                {
                }
            }

            foreach (XmlNode node in doc.ChildNodes)
            {
                if (node.LocalName == StringTable.GetString(15793))
                {
                    LoadButtons(node);
                }
            }
        }

        public void LoadFromNode(XmlNode macroButtonsNode)
        {
            LoadButtons(macroButtonsNode);
        }

        /// <summary>
        /// Appends each button's element to the given root, in list order.
        /// </summary>
        private void addMacroButtonToXml(XmlNode macroButtonsNode, XmlDocument doc)
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                XmlNode node = Buttons[i].ToXmlNode(doc);
                XmlNode newNode = macroButtonsNode.AppendChild(node);
            }
        }

        /// <summary>
        /// Returns a detached root element holding all buttons; the caller must insert it into a
        /// document.
        /// </summary>
        public XmlNode ToXmlElement(XmlDocument doc)
        {
            XmlNode node = doc.CreateNode(XmlNodeType.Element, StringTable.GetString(15793), null);

            for (int i = 0; i < Buttons.Count; i++)
            {
                XmlNode childNode = Buttons[i].ToXmlNode(doc);
                node.AppendChild(childNode);
            }
            return node;
        }

        /// <summary>
        /// Overwrites the file in three steps. It writes a UTF-16 skeleton with an empty root,
        /// reloads it as a document, then appends the buttons and writes the whole document again
        /// with indentation and one attribute per line.
        /// </summary>
        public void SaveFile(string macroButtonsFileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlTextWriter writer = new XmlTextWriter(macroButtonsFileName, System.Text.Encoding.Unicode);
            writer.Formatting = Formatting.Indented;

            writer.WriteStartDocument();
            writer.WriteStartElement(StringTable.GetString(15793));
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();

            doc.Load(macroButtonsFileName);

            XmlNode macroButtonsNode = null;
            foreach (XmlNode nd in doc.ChildNodes)
            {
                if (nd.LocalName == StringTable.GetString(15793))
                {
                    macroButtonsNode = nd;
                    // The root has just been written empty, so this loop finds nothing to remove
                    // on a fresh skeleton.
                    while (nd.ChildNodes.Count > 0)
                    {
                        doc.DocumentElement.RemoveChild(nd.ChildNodes[0]);
                    }
                }
            }

            addMacroButtonToXml(macroButtonsNode, doc);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.Encoding = System.Text.Encoding.Unicode;

            using (XmlWriter xmlwriter = XmlWriter.Create(macroButtonsFileName, settings))
            {
                doc.WriteTo(xmlwriter);
                xmlwriter.Flush();
                xmlwriter.Close();
            }
        }
    }
}
