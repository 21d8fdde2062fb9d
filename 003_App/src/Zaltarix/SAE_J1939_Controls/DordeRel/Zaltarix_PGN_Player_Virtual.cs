/*
 * Replays a trace through the controller's PGN player and shows its records in a virtual grid. The
 * grid asks for every cell through CellValueNeeded. TraceGridView answers from the GridTreeNode
 * kept as HeaderCellTag in the current TraceRecordFilter rows, and DecodeSpns fills the side list
 * for the selected record. The control forwards the I_PGN_Player calls to the bound player. Every
 * change of records builds a fresh TraceRecordFilter and resets the grid's RowCount to it. The
 * player's ItemSend events bump a sent counter and repaint on the UI thread, and Active is stored
 * locally and pushed to whichever player gets bound.
 */
using App.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The virtual grid of trace records the tracer and the player show: the PGN header, the four
    /// record cells of TraceRecordFilter and the data bytes; and the decoded SPNs of a record.
    /// </summary>
    internal static class TraceGridView
    {
        /// <summary>
        /// CellValue relies on this order, so adding or moving a column means changing its index
        /// mapping too.
        /// </summary>
        public static readonly string[] Columns = { "PGN", "Time", "SA", "DA", "CAN ID", "Data" };

        public static void Setup(DataGridHost grid)
        {
            // In virtual mode the grid stores no values and asks CellValueNeeded for each visible
            // cell, so RowCount alone decides how many rows exist.
            grid.VirtualMode = true;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
        }

        public static GridTreeNode NodeAt(GridRowCollection rows, int row)
        {
            // Negative rows, such as the -1 WinForms reports for header clicks, give null, and the
            // null-conditionals also cover missing rows.
            return row >= 0 ? rows?[row]?.HeaderCellTag as GridTreeNode : null;
        }

        /// <summary>
        /// Column 0 the (indented) header, 1-4 the node's cells, 5 the record's bytes.
        /// </summary>
        public static object CellValue(GridRowCollection rows, int column, int row)
        {
            GridTreeNode node = NodeAt(rows, row);
            if (node == null)
            {
                return null;
            }
            if (column == 0)
            {
                // The header is indented by two spaces per tree level, e.g. a node at level 2 gets
                // four spaces before its header text.
                return new string(' ', 2 * node.NodeLevel) + node.HeaderText;
            }
            if (column <= 4)
            {
                // Grid columns 1-4 map to the row's cells 0-3, e.g. column 3 reads cell 2.
                return rows[column - 1, row];
            }
            // The bytes become space-separated hex pairs, e.g. {0x01, 0xAB} gives "01 AB". Nodes
            // without a record, such as group headers, and records with null Data show an empty
            // string.
            return node.DataReference1 is SAE_TraceRecordItem record && record.Data != null ? BitConverter.ToString(record.Data).Replace("-", " ") : "";
        }

        /// <summary>
        /// The SPNs of the record's PGN with their values decoded from its bytes; the PGN comes from
        /// the record, else from the database.
        /// </summary>
        public static IEnumerable<string> DecodeSpns(SAE_TraceRecordItem record, object database)
        {
            // The record's own definition is used when it has one; otherwise it is looked up by
            // PGN number and source address, but only when database is a PgnFilter. Any other
            // database yields no lines.
            PgnDefinition pgn = record?.InternalPGN ?? (database as PgnFilter)?.GetPGN_DescriptionItem_Instance(record.PGN_Number, record.SourceAddress);
            if (pgn == null)
            {
                yield break;
            }
            foreach (Spn spn in pgn.SPNs)
            {
                // Each value is read from the record bytes at the SPN's start byte and start bit
                // according to its slot, and a null result prints as EmptyValueText.
                double? value = ItemValueFormatter.ExtractValue(spn.Slot, spn.PropertiesSPN.StartPosBit, record.Data, spn.PropertiesSPN.StartPosByte);
                // For example, SPN 100 named Speed with value 1200 and unit rpm yields "100 Speed:
                // 1200 rpm".
                yield return spn.SPN_Number + " " + spn.Description?.SPN_Name + ": " + (value?.ToString() ?? AddressGrid.EmptyValueText) + " " + spn.Description?.SPN_Unit;
            }
        }
    }

    /// <summary>
    /// Replays a loaded trace through a controller's player, keeping the records' time gaps;
    /// start, pause, continue, stop, and sending the selected record at once.
    /// </summary>
    public partial class Zaltarix_PGN_Player_Virtual : ZaltarixGridControl, I_PGN_Player
    {
        private const string XML_PLAYER = "PLAYER_TRACE";

        /// <summary>
        /// Returned while no player is bound, so callers of TraceRecordItem_Collection_Out never
        /// get null.
        /// </summary>
        private readonly SAE_TraceRecordItem_Collection noRecords = new SAE_TraceRecordItem_Collection();
        /// <summary>
        /// ApplyPanels shows or hides this list from the trace settings.
        /// </summary>
        private readonly ListBox spnList = new ListBox { Dock = DockStyle.Right, Width = 260 };
        /// <summary>
        /// Replaced on every rebuild; the grid handlers read whatever instance this field currently
        /// holds.
        /// </summary>
        private TraceRecordFilter rowSource = new TraceRecordFilter(4);
        private I_PGN_Player player;
        /// <summary>
        /// Keeps the Active value while no player is bound, so BindController can hand it over.
        /// </summary>
        private bool active;
        /// <summary>
        /// Counts ItemSend events since the last StartReplay, for the status text.
        /// </summary>
        private int sentCount;

        public Zaltarix_PGN_Player_Virtual() : base(new DataGridHost(), TraceGridView.Columns)
        {
            this.UserSettings = new DordeRelettings_Trace(this);
            TraceGridView.Setup(this.grid);
            this.grid.CellValueNeeded += (s, e) => e.Value = TraceGridView.CellValue(this.rowSource.Rows, e.ColumnIndex, e.RowIndex);
            this.grid.CellFormatting += (s, e) =>
            {
                // Records the player has marked as sent are painted green, which StopReplay and
                // OnItemSend refresh by invalidating the grid.
                if ((TraceGridView.NodeAt(this.rowSource.Rows, e.RowIndex)?.DataReference1 as SAE_TraceRecordItem)?.WasSent == true)
                {
                    e.CellStyle.BackColor = System.Drawing.Color.LightGreen;
                }
            };
            this.grid.CellDoubleClick += (s, e) => this.ToggleGroup(e.RowIndex);
            this.grid.SelectionChanged += (s, e) => this.ShowSpns();
            this.Controls.Add(this.spnList);
            this.AddButton("Load", (s, e) => this.LoadWithDialog());
            // Active is set before starting because the player replays only while active.
            this.AddButton("Start", (s, e) => { this.Active = true; this.StartReplay(); });
            this.AddButton("Pause", (s, e) => this.PauseReplay());
            this.AddButton("Continue", (s, e) => this.ContinueReplay());
            this.AddButton("Stop", (s, e) => this.StopReplay());
            this.AddButton("Send", (s, e) => this.SendSelected());
            this.AddButton("Graph", (s, e) => this.ShowGraph?.Invoke(this, EventArgs.Empty));
        }

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings_Trace UserSettings { get => (DordeRelettings_Trace)this.settings; set => this.settings = value; }

        /// <summary>
        /// Asks the program to open a graph of the trace.
        /// </summary>
        public event EventHandler ShowGraph;

        /// <summary>
        /// Raised with the record after the player sent it.
        /// </summary>
        public event EventHandler ItemSend;

        /// <summary>
        /// The player replays only while active; kept here until a player is bound.
        /// </summary>
        [Category("Zaltarix")]
        public bool Active
        {
            // When a player is bound its own state is read, so changes made on the player show
            // here too.
            get => this.player?.Active ?? this.active;
            set
            {
                this.active = value;
                if (this.player != null)
                {
                    this.player.Active = value;
                }
            }
        }

        [Browsable(false)]
        public SAE_TraceRecordItem_Collection TraceRecordItem_Collection_Out => this.player?.TraceRecordItem_Collection_Out ?? this.noRecords;

        public override string GetControlType() => nameof(Zaltarix_PGN_Player_Virtual);

        public override string GetDataType() => SAE_TraceRecordItem.TraceRecordItemTypeName;

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_SPN();

        internal override void ApplyPanels(DordeRelettings settings)
        {
            if (settings is DordeRelettings_Trace trace)
            {
                this.spnList.Visible = trace.SPN_DataPanelVisible;
            }
        }

        internal override void BindController()
        {
            if (this.player != null)
            {
                // The old player's handler is removed so ItemSend is never counted twice after
                // rebinding.
                this.player.ItemSend -= this.OnItemSend;
            }
            this.player = this.J1939_Controller?.Get_PGN_Player();
            if (this.player != null)
            {
                this.player.ItemSend += this.OnItemSend;
                // An Active value set before binding carries over to the new player.
                this.player.Active = this.active;
            }
            this.statusLabel.Text = this.player == null ? DordeRelettings.ControllerNotConnectedMessage : "";
            this.RebuildGrid();
        }

        internal override void RebuildGrid()
        {
            // A new filter is built each time with the current hex mode and groups, so nothing of
            // the previous view is reused.
            this.rowSource = new TraceRecordFilter(4) { UseHexFormat = this.HexaMode, Groups = this.CurrentGroups(GroupEnum_SPN.NONE) };
            // A ToList snapshot of the player's records is iterated, not the live list.
            foreach (SAE_TraceRecordItem record in this.TraceRecordItem_Collection_Out.SAE_ItemList.OfType<SAE_TraceRecordItem>().ToList())
            {
                this.rowSource.CreateItem(record, record.TimeStamp, record.IsMarked);
            }
            // Grouping is on only if some selected group is not NONE, e.g. groups {NONE} give a
            // flat list.
            this.rowSource.GroupedMode = this.rowSource.Groups.Any(g => g != GroupEnum_SPN.NONE);
            if (this.rowSource.GroupedMode)
            {
                this.rowSource.BuildGroups();
            }
            this.ShowRows();
        }

        internal override void RefreshHex()
        {
            this.RebuildGrid();
        }

        private void ShowRows()
        {
            this.rowSource.RefreshView();
            // RowCount must follow the rebuilt view, or virtual mode would ask for rows that no
            // longer exist.
            this.grid.RowCount = this.rowSource.Rows.RowCount;
            this.grid.Invalidate();
        }

        private void ToggleGroup(int row)
        {
            GridTreeNode node = TraceGridView.NodeAt(this.rowSource.Rows, row);
            if (node != null && node.HasChildren)
            {
                // After the flip, ShowRows recomputes which rows are visible, so a collapsed
                // group's children drop out of RowCount.
                node.IsExpanded = !node.IsExpanded;
                this.ShowRows();
            }
        }

        private void ShowSpns()
        {
            // With no current cell Y is -1, so NodeAt returns null and the list stays empty.
            SAE_TraceRecordItem record = TraceGridView.NodeAt(this.rowSource.Rows, this.grid.CurrentCellAddress.Y)?.DataReference1 as SAE_TraceRecordItem;
            this.spnList.Items.Clear();
            if (record != null)
            {
                this.spnList.Items.AddRange(TraceGridView.DecodeSpns(record, this.J1939_Controller?._j1939_Controller.PgnDatabase).ToArray<object>());
            }
        }

        #region I_PGN_Player
        public void Clear_TraceRecords()
        {
            this.player?.Clear_TraceRecords();
            this.RebuildGrid();
        }

        public SAE_TraceRecordItem Add_TraceItem_Out(uint id, uint pgn_number, byte sa, byte? da, byte[] data, long timeStamp)
        {
            return this.player?.Add_TraceItem_Out(id, pgn_number, sa, da, data, timeStamp);
        }

        public SAE_TraceRecordItem Add_TraceItem_Out(SAE_TraceRecordItem item)
        {
            return this.player?.Add_TraceItem_Out(item);
        }

        public void Send_PGN(uint pgn_number, byte source_address, byte? destination_address, byte[] data)
        {
            this.player?.Send_PGN(pgn_number, source_address, destination_address, data);
        }

        public void StartReplay()
        {
            // The counter is reset before starting so the status shows progress of this run only.
            this.sentCount = 0;
            this.player?.StartReplay();
        }

        public void PauseReplay()
        {
            this.player?.PauseReplay();
        }

        public void ContinueReplay()
        {
            this.player?.ContinueReplay();
        }

        public void StopReplay()
        {
            this.player?.StopReplay();
            // The grid is repainted so the sent-record colouring matches the player's state.
            this.grid.Invalidate();
        }
        #endregion

        /// <summary>
        /// Replaces the records to play by those of a trace file the tracer saved.
        /// </summary>
        internal void LoadTrace(string path)
        {
            XmlDocument doc = new XmlDocument();
            SAE_TraceRecordItem_Collection records = new SAE_TraceRecordItem_Collection();
            try
            {
                // Only XmlException is caught; other load failures such as an unreadable path
                // propagate to the caller.
                doc.Load(path);
            }
            catch (XmlException)
            {
                doc = null;
            }
            // Loading asks for data tagged with the tracer's control type, and any result other
            // than OK shows the message. The current records stay untouched because the player is
            // cleared only after this check.
            if (doc == null || records.FromXML(nameof(Zaltarix_PGN_Tracer_Virtual), SAE_TraceRecordItem.TraceRecordItemTypeName, doc.DocumentElement, false) != LoadResultEnum.OK)
            {
                this.ShowMessage(DordeRelettings.WrongControlDataMessage);
                return;
            }
            this.player?.Clear_TraceRecords();
            foreach (SAE_TraceRecordItem record in records.SAE_ItemList.OfType<SAE_TraceRecordItem>())
            {
                // Each record goes through Add_TraceItem_Out, so without a bound player the loaded
                // records are not kept.
                this.Add_TraceItem_Out(record);
            }
            this.RebuildGrid();
        }

        /// <summary>
        /// A new element (not appended to the document) holding the records to play.
        /// </summary>
        public XmlNode ToXmlNode(XmlDocument doc)
        {
            // The element is created from the given document but left to the caller to append.
            XmlNode node = doc.CreateNode(XmlNodeType.Element, XML_PLAYER, null);
            this.TraceRecordItem_Collection_Out.SaveToXML(this.GetControlType(), this.GetDataType(), node, false);
            return node;
        }

        private void LoadWithDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.LoadTrace(dialog.FileName);
                }
            }
        }

        private void SendSelected()
        {
            // The selected record is sent at once through Send_PGN, regardless of whether a replay
            // is running.
            if (TraceGridView.NodeAt(this.rowSource.Rows, this.grid.CurrentCellAddress.Y)?.DataReference1 is SAE_TraceRecordItem record)
            {
                this.Send_PGN(record.PGN_Number, record.SourceAddress, record.DestinationAddress, record.Data);
            }
        }

        private void OnItemSend(object sender, EventArgs e)
        {
            // The counter and the grid are touched only inside RunOnUi because the player may
            // raise ItemSend off the UI thread.
            this.RunOnUi(() =>
            {
                this.sentCount++;
                // For example, after 3 sends from a 10-record trace the status reads "3 / 10".
                this.statusLabel.Text = this.sentCount + " / " + this.TraceRecordItem_Collection_Out.Count;
                this.grid.Invalidate();
            });
            // Listeners are notified outside the RunOnUi callback, on the thread that raised the
            // player's event.
            this.ItemSend?.Invoke(sender, e);
        }
    }
}
