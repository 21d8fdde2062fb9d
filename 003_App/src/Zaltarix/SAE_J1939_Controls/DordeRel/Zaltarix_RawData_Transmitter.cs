/*
 * Lists the raw PGNs that a controller's PGN transmitter sends, and lets the user add, send,
 * delete and edit them. BindController fetches the transmitter from J1939_Controller and fills the
 * grid through PgnRowBuilder. Rows of PGNs with fewer than 8 bytes hold a padded display copy, so
 * every action first maps a row back to the transmitter's own item with Original. Without a
 * transmitter, the collection falls back to a placeholder, the enable flag waits in pendingEnable,
 * and adds and loads do nothing or show a message. The XML property gives and takes the
 * transmitted collection as text.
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
    /// Raw PGNs sent by a controller's PGN transmitter with the bytes given here: one row per PGN,
    /// source and destination; a double click edits the bytes bit by bit.
    /// </summary>
    public partial class Zaltarix_RawData_Transmitter : ZaltarixGridControl
    {
        /// <summary>
        /// There are eight byte columns, D0 to D7, one per data byte; Shown pads shorter PGNs so
        /// every row fills all eight.
        /// </summary>
        internal static readonly string[] PgnColumns = { "PGN", "Label", "SA", "DA", "D0", "D1", "D2", "D3", "D4", "D5", "D6", "D7", "Priority", "Rate" };

        private readonly PgnRowBuilder builder = new PgnRowBuilder();
        /// <summary>
        /// PGN_Collection_Out returns this while no transmitter is bound, so readers never meet
        /// null; nothing in this class adds to it.
        /// </summary>
        private readonly SAE_Items_PGN_Collection noPgns = new SAE_Items_PGN_Collection();
        private readonly NumericUpDown newPgn = Number(262143);
        private readonly NumericUpDown newAddress = Number(255, 255);
        private readonly NumericUpDown newRate = Number(60000, 100);
        private readonly NumericUpDown newPriority = Number(7, 6);
        private readonly GroupBox addPgnBox;
        private readonly CheckBox enableBox;
        private I_PGN_Transmitter transmitter;
        /// <summary>
        /// Holds an enable value set before a transmitter exists. BindController applies it to the
        /// transmitter and clears it, and the getter reports it in the meantime.
        /// </summary>
        private bool? pendingEnable;
        /// <summary>
        /// True while code sets enableBox, so the box's CheckedChanged handler does not write the
        /// value back through PGN_TransmitEnable.
        /// </summary>
        private bool showingMode;

        public Zaltarix_RawData_Transmitter() : base(new DataGridHost(), PgnColumns)
        {
            this.UserSettings = new DordeRelettings_PGN(this);
            // The builder writes its rows into the base control's grid, so it gets the grid before
            // any row is shown.
            this.builder.Grid = this.grid;
            this.grid.CellDoubleClick += (s, e) => this.EditPgn(e.RowIndex);
            // User changes to the box go to PGN_TransmitEnable; changes made while showingMode is
            // set are ignored.
            this.enableBox = this.AddCheckBox("Transmit", (s, e) =>
            {
                if (!this.showingMode)
                {
                    this.PGN_TransmitEnable = this.enableBox.Checked;
                }
            });
            this.AddButton("Send", (s, e) => this.SendSelected());
            Button add = new Button { Text = "Add", AutoSize = true };
            // The NumericUpDown values are decimal and are cast to the types AddPgn takes.
            add.Click += (s, e) => this.AddPgn((uint)this.newPgn.Value, (byte)this.newAddress.Value, (uint)this.newRate.Value, (byte)this.newPriority.Value);
            this.addPgnBox = this.AddBox("Add PGN", Caption("PGN"), this.newPgn, Caption("DA"), this.newAddress, Caption("Rate"), this.newRate, Caption("Priority"), this.newPriority, add);
        }

        [Category("Zaltarix")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DordeRelettings_PGN UserSettings { get => (DordeRelettings_PGN)this.settings; set => this.settings = value; }

        [Browsable(false)]
        public SAE_Items_PGN_Collection PGN_Collection_Out => this.transmitter?.PGN_Collection_Out ?? this.noPgns;

        /// <summary>
        /// The transmitter's enable flag; kept here until a transmitter is bound.
        /// </summary>
        [Category("Zaltarix")]
        public bool PGN_TransmitEnable
        {
            // Reads through to the bound transmitter; when unbound, it returns the pending value,
            // or false if none was set.
            get => this.transmitter?.PGN_TransmitEnable ?? this.pendingEnable ?? false;
            set
            {
                if (this.transmitter != null)
                {
                    this.transmitter.PGN_TransmitEnable = value;
                }
                else
                {
                    this.pendingEnable = value;
                }
                // Setting Checked raises the box's handler, which would call this setter again;
                // the flag makes that handler skip.
                this.showingMode = true;
                this.enableBox.Checked = value;
                this.showingMode = false;
            }
        }

        /// <summary>
        /// The transmitted PGNs as the XML text of their collection; setting text loads them.
        /// </summary>
        [Category("Zaltarix")]
        public string PGN_TransmitterData
        {
            get => this.PGN_Collection_Out.ToXML_string(false);
            set
            {
                // Null or empty text loads nothing and keeps the present PGNs.
                if (!string.IsNullOrEmpty(value))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(value);
                    this.TransmittedItemsFromXML(doc.DocumentElement);
                }
            }
        }

        internal override RowBuilderBase Builder => this.builder;

        public override string GetControlType() => nameof(Zaltarix_RawData_Transmitter);

        public override string GetDataType() => SAE_Item_PGN_Full.PgnFullTypeName;

        internal override void SetDefaultGroupRules(GroupRulesCollections rules) => rules.SetDefaultCollection_PGN();

        internal override IList<Enum> EffectiveGroups() => WithoutNone(this.CurrentGroups(GroupEnum_PGN.NONE), GroupEnum_PGN.NONE);

        internal override void BindController()
        {
            // Rebinding replaces the previous transmitter. Without a controller, or when the
            // controller gives no PGN transmitter, the field becomes null and the grid shows the
            // placeholder collection.
            this.transmitter = this.J1939_Controller?.Get_PGN_Transmitter();
            // A pending enable is handed over once and then cleared, so a later bind does not
            // apply it again.
            if (this.transmitter != null && this.pendingEnable.HasValue)
            {
                this.transmitter.PGN_TransmitEnable = this.pendingEnable.Value;
                this.pendingEnable = null;
            }
            this.statusLabel.Text = this.transmitter == null ? DordeRelettings.ControllerNotConnectedMessage : "";
            this.RebuildGrid();
        }

        /// <summary>
        /// Loads the transmitted PGNs from the node RawTxXmlStore saved (with this control's type
        /// and data type), replacing the present ones; a null node loads nothing.
        /// </summary>
        public void TransmittedItemsFromXML(XmlNode node)
        {
            // Without a bound transmitter there is nowhere to put the PGNs, so the node is
            // ignored.
            if (node == null || this.transmitter == null)
            {
                return;
            }
            SAE_Items_PGN_Collection items = new SAE_Items_PGN_Collection();
            // Items are read into a fresh collection first; a failed load shows a message and
            // leaves the present PGNs untouched.
            if (items.FromXML(this.GetControlType(), this.GetDataType(), node, false) != LoadResultEnum.OK)
            {
                this.ShowMessage(DordeRelettings.WrongControlDataMessage);
                return;
            }
            // Clearing before adding makes the loaded set replace the present one rather than join
            // it; only full PGN items are added.
            this.transmitter.Clear_PGNs_Out();
            foreach (SAE_Item_PGN_Full pgn in items.SAE_ItemList.OfType<SAE_Item_PGN_Full>())
            {
                this.transmitter.Add_PGN_Out(pgn);
            }
            this.RebuildGrid();
        }

        internal override void RebuildGrid()
        {
            // Groups are set before any row is added, so each row lands under the current grouping
            // rule.
            this.builder.Clear();
            this.builder.Groups = this.CurrentGroups(GroupEnum_PGN.NONE);
            // ToList iterates a snapshot, so a change to the collection during the loop does not
            // disturb the enumeration.
            foreach (SAE_Item_PGN_Full pgn in this.PGN_Collection_Out.SAE_ItemList.OfType<SAE_Item_PGN_Full>().ToList())
            {
                this.ShowItem(Shown(pgn));
            }
        }

        /// <summary>
        /// The PGN rows have no RefreshHeader of their own, so they are made again.
        /// </summary>
        internal override void RefreshHex()
        {
            // The builder takes the current hex setting before the rows are made again.
            this.builder.ShowHex = this.HexaMode;
            this.RebuildGrid();
        }

        /// <summary>
        /// The rows need 8 bytes: a PGN with fewer is shown from a copy padded with 0xFF.
        /// </summary>
        private static SAE_Item_PGN_Full Shown(SAE_Item_PGN_Full pgn)
        {
            // Example: a PGN with 8 or more bytes is shown as the item itself; bytes {01 02 03}
            // become a copy holding {01 02 03 FF FF FF FF FF}; null data gives eight 0xFF.
            if (pgn.Data != null && pgn.Data.Length >= 8)
            {
                return pgn;
            }
            byte[] data = Enumerable.Repeat((byte)0xFF, 8).ToArray();
            pgn.Data?.CopyTo(data, 0);
            // The copy is a new object, which is why Original compares with MatchesItem as well as
            // by reference.
            return new SAE_Item_PGN_Full
            {
                PGN_Number = pgn.PGN_Number,
                SourceAddress = pgn.SourceAddress,
                DestinationAddress = pgn.DestinationAddress,
                Data = data,
                Description = pgn.Description,
                Properties = pgn.Properties,
                CustomRepRate = pgn.CustomRepRate,
                IsActive = pgn.IsActive
            };
        }

        /// <summary>
        /// The transmitted item a row shows (rows of short PGNs hold a padded copy).
        /// </summary>
        private SAE_Item_PGN_Full Original(FilterContext row)
        {
            SAE_Item_PGN_Full shown = row?.DataReference_1 as SAE_Item_PGN_Full;
            // Looks the row's item up in the transmitted collection, by reference or else by
            // MatchesItem. It gives null for a null row, or for a row whose item is no longer in
            // the collection.
            return shown == null ? null : this.PGN_Collection_Out.SAE_ItemList.OfType<SAE_Item_PGN_Full>().FirstOrDefault(p => p == shown || p.MatchesItem(shown));
        }

        /// <summary>
        /// Adds an active PGN (destination 255 meaning none) sent at the given rate.
        /// </summary>
        internal SAE_Item_PGN_Full AddPgn(uint pgnNumber, byte destinationAddress, uint rate, byte priority)
        {
            if (this.transmitter == null)
            {
                this.ShowMessage(DordeRelettings.ControllerNotConnectedMessage);
                return null;
            }
            // Example: a destination of 255 is passed as null; any other address, such as 0x21, is
            // passed as it stands.
            SAE_Item_PGN_Full pgn = this.transmitter.Add_PGN_Out(pgnNumber, destinationAddress == SAE_J1939_Defines.GLOBAL_ADDRESS ? (byte?)null : destinationAddress, rate, priority);
            // Rate and priority are also written onto the returned item, with the priority stored
            // both as CustomPriority and in Properties.
            pgn.CustomRepRate = (int)rate;
            pgn.CustomPriority = pgn.Properties.Priority = priority;
            pgn.IsActive = true;
            // The row shows the padded copy, while the caller gets the transmitter's own item.
            this.ShowItem(Shown(pgn));
            this.Modified = true;
            return pgn;
        }

        private void SendSelected()
        {
            // The original item is sent, not the padded row copy, so a short PGN goes out with its
            // own byte count.
            SAE_Item_PGN_Full pgn = this.Original(this.SelectedContext());
            if (pgn != null)
            {
                this.transmitter?.Send_PGN(pgn.PGN_Number, pgn.Data, pgn.DestinationAddress, true, false);
            }
        }

        internal override void DeleteItem(FilterContext row)
        {
            SAE_Item_PGN_Full pgn = this.Original(row);
            if (pgn != null)
            {
                // The item leaves the transmitter first, and then its row is removed from the
                // grid.
                this.transmitter?.Delete_PGN_Out(pgn);
                this.builder.RemoveRow(row);
            }
        }

        internal override void ClearItems()
        {
            this.transmitter?.Clear_PGNs_Out();
            this.builder.Clear();
        }

        private void EditPgn(int rowIndex)
        {
            // DataGridView reports -1 for a double click on the header row, and that click is
            // skipped here.
            FilterContext row = rowIndex >= 0 ? DataGridHost.ContextOf(this.grid.Rows[rowIndex]) : null;
            // Group rows carry no PGN to edit and are skipped.
            SAE_Item_PGN_Full pgn = row == null || row.IsGroupRow ? null : this.Original(row);
            if (pgn == null)
            {
                return;
            }
            using (FormEditPGN form = new FormEditPGN { ECU_PGN = this, PGN = pgn })
            {
                // Only a confirmed dialog redraws the row from a new padded copy and marks the
                // control modified; a cancel leaves both as they were.
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    this.ShowItem(Shown(pgn));
                    this.Modified = true;
                }
            }
        }
    }
}
