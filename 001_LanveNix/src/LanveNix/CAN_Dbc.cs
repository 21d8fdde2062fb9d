using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections.Generic;


namespace LanveNix {
    /// <summary>
    /// A complete set of DBC parser result
    /// </summary>
    public class CAN_Dbc {
        /// <summary>
        /// The nodes containing the list of messages
        /// </summary>
        List<CAN_DbcNode> nodes = new List<CAN_DbcNode>();
        /// <summary>
        /// All messages list
        /// </summary>
        List<CAN_DbcMsg> messages = new List<CAN_DbcMsg>();
        /// <summary>
        /// All signals list
        /// </summary>
        List<CAN_DbcSignal> signals = new List<CAN_DbcSignal>();
        /// <summary>
        /// All defined attributes in the DBC file
        /// </summary>
        List<CAN_DbcAttrDef> attrDefs = new List<CAN_DbcAttrDef>();
        /// <summary>
        /// List of all attribue values, comes after the list of messages
        /// </summary>
        List<CAN_DbcAttrValue> attrValues = new List<CAN_DbcAttrValue>();

        /// <summary>
        /// Default construction
        /// </summary>
        public CAN_Dbc() {

        }


        #region Properties

        /// <summary>
        /// Get the list of nodes, one for each source address used by the messages
        /// </summary>
        public List<CAN_DbcNode> Nodes { get => nodes; set => nodes = value; }
        /// <summary>
        /// The list of messages are defined in BO_ section of the DBC file
        /// </summary>
        public List<CAN_DbcMsg> Messages { get => messages; set => messages = value; }
        /// <summary>
        /// The list of signals defined in the BO_, SG_ section
        /// </summary>
        public List<CAN_DbcSignal> Signals { get => signals; set => signals = value; }
        /// <summary>
        /// A list of attribute definitions, defined in the start of the DBC file, and named BA_DEF*
        /// </summary>
        public List<CAN_DbcAttrDef> AttrDefs { get => attrDefs; set => attrDefs = value; }
        /// <summary>
        /// Attribute values, at the end of the DBC file named BA_*
        /// </summary>
        public List<CAN_DbcAttrValue> AttrValues { get => attrValues; set => attrValues = value; }

        #endregion

        /// <summary>
        /// Loads a DBC file.
        /// </summary>
        /// <param name="file">The complete name of the DBC file </param>
        /// <returns>The content read from the DBC file</returns>
        public static CAN_Dbc LoadMessages(string file) {
            CAN_Dbc dbc = new CAN_Dbc();
            CAN_DbcMsg curMsg = null;
            CAN_DbcSignal curSignal = null;
            UTF8Encoding encoding = new UTF8Encoding();
            // If the file cannot be opened or read, the outer catch keeps whatever was collected,
            // possibly nothing, and sorting, node setup and the dialog still run.
            try {

                using (StreamReader myfile = new StreamReader(file, encoding)) {
                    string s = "";
                    while ((s = myfile.ReadLine()) != null) {
                        // Lines shorter than the prefix being tested make Substring throw; the
                        // empty catch below skips such lines, so blank and short lines are
                        // ignored.
                        try {
                            s = s.TrimStart();
                            // read BO_
                            string msgStr = s.Substring(0, 4);
                #region DBC Reading
                if (msgStr == "BO_ ") {
                                CAN_DbcMsg msg = CAN_DbcMsg.FromString(s);
                                dbc.Messages.Add(msg);
                                curMsg = msg;
                                continue;
                            }

                            // read SG_
                            msgStr = s.Substring(0, 4);
                            if (msgStr == "SG_ ") {
                                CAN_DbcSignal sig = CAN_DbcSignal.FromString(s);
                                dbc.Signals.Add(sig);
                                curSignal = sig;
                                // A signal belongs to the most recent BO_ line read. Signals that
                                // come before any BO_ line go only into the global Signals list.
                                if (curMsg != null)
                                    if (curSignal != null)
                                        curMsg.Signals.Add(curSignal);

                                continue;
                            }

                            // read BA_
                            msgStr = s.Substring(0, 4);
                            if (msgStr == "BA_ ") {
                                CAN_DbcAttrValue av = CAN_DbcAttrValue.FromString(s);
                                dbc.AttrValues.Add(av);
                                continue;
                            }

                            // read BA_DEF_
                            msgStr = s.Substring(0, 8);
                            if (msgStr == "BA_DEF_ ") {
                                CAN_DbcAttrDef ad = CAN_DbcAttrDef.FromString(s);
                                dbc.AttrDefs.Add(ad);
                                continue;
                            }
                #endregion
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception) {

            }
            // Sorting before SetNodes keeps each node's message list in PGN order.
            dbc.Messages.Sort((msg1, msg2) => msg1.PGN.CompareTo(msg2.PGN));
            dbc.SetNodes();
            // This must follow SetNodes, because BU attributes only rename nodes that already
            // exist.
            dbc.SetAttributes();

            // The modal dialog blocks loading until the user closes it, and it shows the node
            // names that SetAttributes assigned.
            FormNodesDBC formNodesDBC = new FormNodesDBC();
            formNodesDBC.NodesDBC = dbc.Nodes;
            formNodesDBC.ShowDialog();

            // Nodes are ordered by source address only after the review dialog, so the dialog sees
            // them in PGN-derived order.
            dbc.Nodes.Sort((node1, node2) => node1.SourceAddress.CompareTo(node2.SourceAddress));
            return dbc;
        }

        /// <summary>
        /// Replaces quotes by a simple space
        /// </summary>
        /// <param name="s">The original string</param>
        /// <returns>A string with the quotes replaced</returns>
        public static string ReplaceQuotes(string s) {
            // Only leading and trailing spaces are trimmed, so "\"A\" \"B\"" becomes "A   B" with
            // three inner spaces.
            s = s.Replace('"', ' ').Trim();
            return s;
        }
        /// <summary>
        /// Specified character is replaced by a simple space
        /// </summary>
        /// <param name="r">The character to be replaced</param>
        /// <param name="s">The original string </param>
        /// <returns>A string with the character replaced</returns>
        public static string Replace(char r, string s) {
            s = s.Replace(r, ' ').Trim();
            return s;
        }

        /// <summary>
        /// Set the attributes to be matched with messages and signals
        /// </summary>
        public void SetAttributes() {
            // Set attributes
            // We need to set it after all signals are determined
            foreach (CAN_DbcAttrValue av in AttrValues) {
                switch (av.ObjectType) {
                    case CAN_DbcObjectTypeEnum.BO:
                        foreach (CAN_DbcMsg msg in Messages) {
                            // The match is by text, so the ID's decimal form must equal MessageID
                            // exactly. 2364540158 matches "2364540158" but not "0x8CF00400".
                            if (msg.ID_raw.ToString() == av.MessageID) {
                                msg.Attributes.Add(av);
                                if (av.Name == "GenMsgCycleTime") {
                                    int ct = 0;
                                    // A value that fails to parse sets CycleTime to 0. If several
                                    // GenMsgCycleTime values match, the last one wins.
                                    int.TryParse(av.AttrValue, out ct);
                                    msg.CycleTime = ct;
                                }
                            }
                        }
                        break;

                    case CAN_DbcObjectTypeEnum.SG:
                        foreach (CAN_DbcSignal sig in Signals) {
                            // Signals are matched by name alone, so every signal sharing that name
                            // receives the attribute.
                            if (sig.Name == av.SignalName) {
                                sig.Attributes.Add(av);
                                // Any attribute whose name contains "SPN" sets the SPN, and a
                                // non-numeric value gives 0.
                                if (av.Name.IndexOf("SPN") > -1) {
                                    int.TryParse(av.AttrValue, out int spn);
                                    sig.SPN = spn;
                                }
                            }
                        }
                        break;

                    case CAN_DbcObjectTypeEnum.BU:
                        if (av.Name == "SourceAddress") {
                            // A non-numeric address is ignored. An address with no matching node
                            // names nothing, because nodes come only from message source
                            // addresses.
                            if (int.TryParse(av.AttrValue, out int sa)) {
                                foreach (CAN_DbcNode node in Nodes) {
                                    if ((node.SourceAddress == sa)) {
                                        node.Name = av.NodeName;
                                    }
                                }
                            }
                        }
                        break;
                    // Other object types are kept in AttrValues but applied to nothing.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Sets the nodes from the source addresses of the messages
        /// </summary>
        public void SetNodes() {
            // Set nodes
            // First we got to set the messages for each node
            foreach (CAN_DbcMsg msg in Messages) {
                // This keeps exactly one node per source address. Calling SetNodes a second time
                // would add every message and signal to its node again.
                CAN_DbcNode node = Nodes.Find(n => (n.SourceAddress == msg.SourceAddress));
                if (node == null) {
                    node = new CAN_DbcNode() { SourceAddress = msg.SourceAddress };
                    Nodes.Add(node);
                }

                node.Messages.Add(msg);
                for (int i = 0; i < msg.Signals.Count; i++) {
                    node.Signals.Add(msg.Signals[i]);
                }



            }
        }
    }
}
