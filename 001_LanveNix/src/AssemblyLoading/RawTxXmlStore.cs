/*
 * Saves and restores a raw J1939 transmitter's state as XML. Saving writes two child elements
 * under a given node: the outgoing PGN collection and the user settings. Loading reads the
 * settings element back into the transmitter. It keeps the data element only as a node in
 * PGN_Tx_Data and does not parse it. PGN_Raw_Tx must be assigned before either call.
 */
using System.Xml;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939.SAE_Items;

namespace AssemblyLoading {
    class RawTxXmlStore {
        const string TxDataNodeName = "PGN_TX_DATA";
        const string TxSettingsNodeName = "PGN_TX_SETTINGS";

        Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_RawData_Transmitter rawTransmitter;
        XmlNode txDataNode;

        public RawTxXmlStore() { }
        public Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_RawData_Transmitter PGN_Raw_Tx { get { return rawTransmitter; } set { rawTransmitter = value; } }
        public XmlNode PGN_Tx_Data { get { return txDataNode; } set { txDataNode = value; } }

        /// <summary>
        /// New elements are created from parentNode's OwnerDocument, so parentNode must belong to a
        /// document. Data is appended before settings.
        /// </summary>
        public void SaveToXml(XmlNode parentNode) {
            XmlDocument d = parentNode.OwnerDocument;
            XmlNode c = d.CreateNode(XmlNodeType.Element, "PGN_TX_DATA", null);
            PGN_Raw_Tx.PGN_Collection_Out.SaveToXML(PGN_Raw_Tx.GetControlType(), PGN_Raw_Tx.GetDataType(), c, false);
            parentNode.AppendChild(c);

            c = d.CreateNode(XmlNodeType.Element, "PGN_TX_SETTINGS", null);
            PGN_Raw_Tx.UserSettings.SaveToXML(c);
            parentNode.AppendChild(c);

        }

        public void LoadFromXml(XmlNode parentNode) {
            // Matching is by LocalName, and children with any other name are ignored.
            foreach (XmlNode d in parentNode.ChildNodes) {
                if (d.LocalName == "PGN_TX_DATA") {
                    // The node is kept unparsed. If several data elements exist, the last one
                    // wins.
                    PGN_Tx_Data = d;
                }
                else if (d.LocalName == "PGN_TX_SETTINGS") {
                    PGN_Raw_Tx.UserSettings.LoadFromXML(d);
                    // The freshly loaded UserSettings object is passed back through
                    // AssignUserSettings, so loading alone is not the last step.
                    PGN_Raw_Tx.AssignUserSettings(PGN_Raw_Tx.UserSettings);
                }
            }
        }
    }
}
