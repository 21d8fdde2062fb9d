using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// The proprietary PGN and SPN definitions per source address: entries (one per address),
    /// their PGNs and the SPNs of the current PGN, with the current SPN's layout. Set changes
    /// hands them to the controller; the DBC import adds PGNs and SPNs through AddPGN and AddSPN.
    /// </summary>
    public partial class Zaltarix_Proprietary_Data_3
    {
        private PgnDefinition importTarget;
        private ProprietaryDataEntry importEntry;

        public Zaltarix_Proprietary_Data_3()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised by the Apply button after the definitions went to the controller.
        /// </summary>
        public event EventHandler DataChanged;

        [Category("Zaltarix")]
        public Zaltarix_J1939_Controller J1939_Controller { get; set; }

        /// <summary>
        /// Edits made in this control since the definitions were loaded or applied.
        /// </summary>
        [Browsable(false)]
        public bool Modified_Internal { get; set; }

        /// <summary>
        /// Definitions added from outside (the DBC import) since they were loaded or applied.
        /// </summary>
        [Browsable(false)]
        public bool Modified_External { get; set; }

        internal ProprietaryDataList ProprietaryData { get; private set; } = new ProprietaryDataList();

        /// <summary>
        /// Takes the workspace section (StringTable id 4897): its list element (id 7458), or the
        /// node itself when it is the list; null gives no definitions. Clears both flags.
        /// </summary>
        public void LoadData(XmlNode node)
        {
            XmlNode list = node?.ChildNodes.Cast<XmlNode>().FirstOrDefault(child => child.LocalName == StringTable.GetString(7458)) ?? node;
            this.ProprietaryData = ProprietaryDataList.FromXmlNode(list) ?? new ProprietaryDataList();
            this.Modified_Internal = false;
            this.Modified_External = false;
            this.importTarget = null;
            this.dataGridViewPROP_SA.Rows.Clear();
            this.dataGridViewPGN.Rows.Clear();
            this.dataGridViewSPN.Rows.Clear();
            this.currentEntry = null;
            this.currentPgn = null;
            this.currentSpn = null;
            foreach (ProprietaryDataEntry entry in this.ProprietaryData.ProprietaryDataCollection)
            {
                this.AddEntryAndSelect(entry);
            }
            if (this.ProprietaryData.ProprietaryDataCollection.Count > 0)
            {
                this.currentEntry = this.ProprietaryData.ProprietaryDataCollection[0];
                this.FillListOfPGN();
            }
        }

        /// <summary>
        /// The workspace section (an element named by StringTable id 4897) holding the list, the
        /// shape LoadData and the controller read.
        /// </summary>
        public XmlNode GetProprietaryNode()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode section = doc.CreateNode(XmlNodeType.Element, StringTable.GetString(4897), null);
            section.AppendChild(doc.ImportNode(this.ProprietaryData.ToXmlNode(), true));
            return section;
        }

        /// <summary>
        /// Hands the definitions to the controller and clears both flags.
        /// </summary>
        public void SetChanges()
        {
            if (this.changesPending)
            {
                this.ApplyPendingChanges();
            }
            if (this.J1939_Controller != null)
            {
                this.J1939_Controller.ProprietaryXmlData = this.GetProprietaryNode();
            }
            this.Modified_Internal = false;
            this.Modified_External = false;
        }

        /// <summary>
        /// Adds (or replaces) a PGN in the entry of the source address, made when missing; the
        /// SPNs of following AddSPN calls go into it.
        /// </summary>
        public void AddPGN(uint pgn, byte sa, byte priority, int size, int cycleMs, string name)
        {
            ProprietaryDataEntry entry = this.ProprietaryData.ProprietaryDataCollection.FirstOrDefault(e => e.SourceAddress == sa);
            if (entry == null)
            {
                entry = new ProprietaryDataEntry { SourceAddress = sa };
                this.ProprietaryData.ProprietaryDataCollection.Add(entry);
                this.AddEntryAndSelect(entry);
                this.currentEntry = entry;
            }
            this.importTarget = SpnDefinitions.AddPgn(entry.InternalData, pgn, name, priority, size, cycleMs);
            this.importEntry = entry;
            this.Modified_External = true;
            if (entry == this.currentEntry)
            {
                this.FillListOfPGN();
            }
        }

        /// <summary>
        /// Adds an SPN to the PGN of the last AddPGN, at the start bit counted over the whole
        /// payload, scaled by factor and offset within min..max. Nothing happens before an AddPGN.
        /// </summary>
        public void AddSPN(string name, uint spn, int startBit, int size, double factor, double offset, double min, double max)
        {
            if (this.importTarget == null)
            {
                return;
            }
            SpnDefinitions.AddSpn(this.importEntry.InternalData, this.importTarget, spn, name, "", startBit / 8, startBit % 8, size, factor, offset, min, max);
            this.Modified_External = true;
            if (this.importTarget == this.currentPgn)
            {
                this.FillListOfSPN();
            }
        }

        /// <summary>
        /// Shows the text in a message box while the control is on screen.
        /// </summary>
        internal void ShowMsg(string text)
        {
            if (this.Visible)
            {
                MessageBox.Show(this, text);
            }
        }

        /// <summary>
        /// Lists the SPNs of the current PGN; the first becomes the current SPN.
        /// </summary>
        private void FillListOfSPN()
        {
            bool guard = this.fillingGrids;
            this.fillingGrids = true;
            this.dataGridViewSPN.Rows.Clear();
            this.currentSpn = null;
            if (this.currentPgn != null)
            {
                foreach (Spn spn in this.currentPgn.SPNs)
                {
                    int row = this.dataGridViewSPN.Rows.Add(spn.SPN_Number, spn.Description?.SPN_Name);
                    this.dataGridViewSPN.Rows[row].Tag = spn;
                }
                this.ShowSpn(this.currentPgn.SPNs.FirstOrDefault());
            }
            this.fillingGrids = guard;
        }

        /// <summary>
        /// Makes the SPN current and shows its layout in the entries.
        /// </summary>
        private void ShowSpn(Spn spn)
        {
            bool guard = this.fillingGrids;
            this.fillingGrids = true;
            this.currentSpn = spn;
            if (spn != null)
            {
                this.numericUpDownStartByte.Value = Math.Min(spn.PropertiesSPN.StartPosByte, (int)this.numericUpDownStartByte.Maximum);
                this.numericUpDownStartBit.Value = Math.Min(spn.PropertiesSPN.StartPosBit, 7);
                this.numericUpDownLength.Value = Math.Max(1, Math.Min(spn.PropertiesSPN.Length, 64));
            }
            this.fillingGrids = guard;
        }

        /// <summary>
        /// Applies the entries to the current SPN: whole bytes from byte 0 of its start byte in
        /// length mode, else start byte, start bit and length. Clears the pending flag.
        /// </summary>
        private void ApplyPendingChanges()
        {
            Spn spn = this.currentSpn;
            if (spn != null)
            {
                spn.PropertiesSPN.StartPosByte = (int)this.numericUpDownStartByte.Value;
                if (this.checkBoxUseSPN_Length.Checked)
                {
                    spn.PropertiesSPN.StartPosBit = 0;
                    spn.PropertiesSPN.Length = (int)this.numericUpDownSPN_Length.Value * 8;
                }
                else
                {
                    spn.PropertiesSPN.StartPosBit = (int)this.numericUpDownStartBit.Value;
                    spn.PropertiesSPN.Length = (int)this.numericUpDownLength.Value;
                }
                if (spn.Slot != null)
                {
                    spn.Slot.Bit_Length = spn.PropertiesSPN.Length;
                }
            }
            this.changesPending = false;
            this.Modified_Internal = true;
        }

        private string ConvertDEC_To_HEX(uint pgn)
        {
            return CommonItems.FormatHexaString(pgn.ToString("X"));
        }

        private string ConvertSA_To_HEX(uint sa)
        {
            return CommonItems.FormatHexaByte((byte)sa);
        }

        /// <summary>
        /// Empty when the cell holds an address (0-255 in decimal) or the text the grid writes for
        /// the row's address, else the error text.
        /// </summary>
        private string CheckSourceAddressCell(int column, int row)
        {
            object value = this.dataGridViewPROP_SA[column, row].Value;
            bool own = Equals(value, CommonItems.FormatHexaByte((this.dataGridViewPROP_SA.Rows[row].Tag as ProprietaryDataEntry)?.SourceAddress));
            return own || byte.TryParse(value?.ToString(), out byte _) ? "" : "THE SOURCE ADDRESS MUST BE A NUMBER FROM 0 TO 255.";
        }

        /// <summary>
        /// Copies the PGN definition with its SPNs into the target entry unless the entry already
        /// defines that PGN.
        /// </summary>
        private void CopyPgnToEntry(ProprietaryDataEntry target, uint pgn, byte sa, PgnDefinition definition)
        {
            if (target.FindPgn(pgn) != null)
            {
                return;
            }
            PgnDefinition copy = SpnDefinitions.AddPgn(target.InternalData, pgn, definition.Description.PGN_Label, definition.Priority, definition.DataLength, definition.Description.TransmissionRate);
            copy.Description.PGN_Acronym = definition.Description.PGN_Acronym;
            foreach (Spn spn in definition.SPNs)
            {
                SpnDefinitions.AddSpn(target.InternalData, copy, spn.SPN_Number, spn.Description?.SPN_Name, spn.Description?.SPN_Unit, spn.PropertiesSPN.StartPosByte, spn.PropertiesSPN.StartPosBit,
                    spn.PropertiesSPN.Length, spn.Slot?.Scaling ?? 1, spn.Slot?.Offset ?? 0, spn.Slot?.RangeFrom ?? 0, spn.Slot?.RangeTo ?? 0);
            }
            this.Modified_Internal = true;
        }

        /// <summary>
        /// Adds an SPN with the proposed number (one byte at byte 0) to the current PGN.
        /// </summary>
        private void AddSpnToCurrentPgn()
        {
            if (this.currentEntry == null || this.currentPgn == null)
            {
                return;
            }
            uint number = (uint)this.numericUpDownNewSPN.Value;
            SpnDefinitions.AddSpn(this.currentEntry.InternalData, this.currentPgn, number, "SPN " + number.ToString(), "", 0, 0, 8, 1, 0, 0, 255);
            this.Modified_Internal = true;
            this.FillListOfSPN();
        }

        private void OnPgnRowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (this.fillingGrids || !(this.dataGridViewPGN.Rows[e.RowIndex].Tag is PgnDefinition pgn))
            {
                return;
            }
            this.currentPgn = pgn;
            this.FillListOfSPN();
        }

        private void OnSpnRowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (this.fillingGrids)
            {
                return;
            }
            if (this.changesPending)
            {
                this.ApplyPendingChanges();
            }
            this.ShowSpn(this.dataGridViewSPN.Rows[e.RowIndex].Tag as Spn);
        }

        /// <summary>
        /// Edits of an address cell; values the code puts in while the guard is raised are not
        /// edits (Mono reports the cells of added rows as changed).
        /// </summary>
        private void OnSaCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this.fillingGrids && e.RowIndex >= 0)
            {
                this.dataGridViewPROP_SA_CellValueChanged(sender, e);
            }
        }

        private void OnLayoutChanged(object sender, EventArgs e)
        {
            if (!this.fillingGrids)
            {
                this.changesPending = true;
            }
        }
    }
}
