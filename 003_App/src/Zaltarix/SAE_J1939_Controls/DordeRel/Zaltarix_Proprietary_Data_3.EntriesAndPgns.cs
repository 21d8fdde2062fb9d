using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Grid;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    public partial class Zaltarix_Proprietary_Data_3 : UserControl
    {
        #region private methods

        /// <summary>
        /// Exactly one entry mode is editable at a time. The six controls are enabled only when
        /// length entry is off, and the length spinner only when it is on.
        /// </summary>
        private void ManageControlEnableDisable(bool UseSPNLength)
        {
            this.labelStartByte.Enabled = !UseSPNLength;
            this.numericUpDownStartByte.Enabled = !UseSPNLength;
            this.labelStartBit.Enabled = !UseSPNLength;
            this.numericUpDownStartBit.Enabled = !UseSPNLength;
            this.labelLength.Enabled = !UseSPNLength;
            this.numericUpDownLength.Enabled = !UseSPNLength;
            this.numericUpDownSPN_Length.Enabled = UseSPNLength;
        }

        private void checkBoxUseSPN_Length_CheckedChanged(object sender, EventArgs e)
        {
            ManageControlEnableDisable(this.checkBoxUseSPN_Length.Checked);

            // Records a pending change so the next PGN selection change applies it through
            // ApplyPendingChanges.
            this.changesPending = true;
        }

        private void numericUpDownSPN_Length_ValueChanged(object sender, EventArgs e)
        {
            // The length is stored in bits, so it is always a multiple of 8. For example, 3 bytes
            // gives 24.
            this.currentSpn.PropertiesSPN.Length = ((int)this.numericUpDownSPN_Length.Value * 8); // Bytes times 8 = bits
        }

        private void FillListOfPGN()
        {
            // This flag stays raised while the grids are rebuilt, so the source-address selection
            // handler ignores selection changes made by code here.
            this.fillingGrids = true;

            this.dataGridViewPGN.Rows.Clear();
            this.dataGridViewSPN.Rows.Clear();
            
            for (int i = 0; i < this.currentEntry.InternalData.ListOf_Standard_PGN.Count; i++)
            {
                int row = this.dataGridViewPGN.Rows.Add(new object[] { ConvertDEC_To_HEX(currentEntry.InternalData.ListOf_Standard_PGN[i].PGN_Number) });
                this.dataGridViewPGN.Rows[row].Tag = this.currentEntry.InternalData.ListOf_Standard_PGN[i];
            }

            // The first PGN in list order becomes the current one. With no PGNs the current PGN is
            // null and the signal list is not refilled.
            if (this.currentEntry.InternalData.ListOf_Standard_PGN.Count > 0)
            {
                this.currentPgn = this.currentEntry.InternalData.ListOf_Standard_PGN[0];
                this.dataGridViewPGN.Rows[0].Selected = true;

                FillListOfSPN();
            }
            else
            {
                this.currentPgn = null;
            }

            // The proposed signal number is the highest existing one plus one, floored at the
            // spinner's Minimum. For example, with Minimum 100 and signals 105 and 110 it proposes
            // 111. With no signals it proposes 101.
            uint maxSpnNumber = (uint)this.numericUpDownNewSPN.Minimum;

            for (int i = 0; i < this.currentEntry.InternalData.ListOf_Standard_SPN.Count; i++)
            {
                if (maxSpnNumber < this.currentEntry.InternalData.ListOf_Standard_SPN[i].SPN_Number)
                {
                    maxSpnNumber = this.currentEntry.InternalData.ListOf_Standard_SPN[i].SPN_Number;
                }
            }

            // The Value is only set while the proposal stays below Maximum, because NumericUpDown
            // throws outside its range. Otherwise the previous value stays.
            if (maxSpnNumber + 1 < this.numericUpDownNewSPN.Maximum)
            {
                this.numericUpDownNewSPN.Value = maxSpnNumber + 1;                
            }

            this.fillingGrids = false;
            if (this.currentPgn != null)
            {
                FillListOfSPN();
            }

            // Sorting is by the hex text and runs after the current PGN was picked by list index.
            this.dataGridViewPGN.Sort(this.dataGridViewPGN.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
        }

        /// <summary>
        /// The Tag holds the entry so row events can map a row back to it. The guard flag keeps the
        /// selection handler from firing, so callers set the current entry themselves.
        /// </summary>
        private void AddEntryAndSelect(ProprietaryDataEntry newEntry)
        {
            this.fillingGrids = true;

            int row = this.dataGridViewPROP_SA.Rows.Add(new object[] { ConvertSA_To_HEX((uint)newEntry.SourceAddress.Value) });
            if (this.dataGridViewPROP_SA.SelectedCells.Count > 0)
            {
                this.dataGridViewPROP_SA.SelectedCells[0].Selected = false;
            }
            this.dataGridViewPROP_SA.Rows[row].Tag = newEntry;
            this.dataGridViewPROP_SA.Rows[row].Cells[0].Selected = true;

            this.fillingGrids = false;
        }

        private void btnAddNewProprietaryData_Click(object sender, EventArgs e)
        {
            // Each source address may appear once. A duplicate is rejected with a message and
            // nothing is added.
            for (int i = 0; i < this.ProprietaryData.ProprietaryDataCollection.Count; i++)
            {
                if (this.ProprietaryData.ProprietaryDataCollection[i].SourceAddress == (byte)this.numericUpDownNewSA.Value)
                {
                    ShowMsg(StringTable.GetString(24584));
                    return;
                }
            }

            ProprietaryDataEntry newEntry = new ProprietaryDataEntry();
            newEntry.SourceAddress = (byte)this.numericUpDownNewSA.Value;

            this.ProprietaryData.ProprietaryDataCollection.Add(newEntry);
            AddEntryAndSelect(newEntry);
            this.currentEntry = newEntry;
            this.FillListOfPGN();

            // Steps the spinner to suggest another address. That value may already be taken, and
            // the check above catches it on the next click.
            if (this.numericUpDownNewSA.Value < this.numericUpDownNewSA.Maximum)
            {
                this.numericUpDownNewSA.Value++;
            }
        }

        private void dataGridViewPROP_SA_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A non-empty result is shown as a message, and the cell is put back to the stored
            // address.
            string errorText = this.CheckSourceAddressCell(e.ColumnIndex, e.RowIndex);

            if (!String.IsNullOrEmpty(errorText))
            {
                ProprietaryDataEntry entry = this.dataGridViewPROP_SA.Rows[e.RowIndex].Tag as ProprietaryDataEntry;

                if (entry != null)
                {
                    this.dataGridViewPROP_SA[e.ColumnIndex, e.RowIndex].Value = entry.SourceAddress;
                }

                ShowMsg(errorText);
                return;
            }
            else
            {
                ProprietaryDataEntry entry = this.dataGridViewPROP_SA.Rows[e.RowIndex].Tag as ProprietaryDataEntry;

                if (entry != null)
                {
                    byte address = 0;
                    // Only text that parses as 0 to 255 updates the entry. Any other input leaves
                    // the stored address unchanged.
                    if (Byte.TryParse(this.dataGridViewPROP_SA[e.ColumnIndex, e.RowIndex].Value.ToString(), out address))
                    {
                        entry.SourceAddress = address;
                    }
                }

            }
        }

        private void dataGridViewPROP_SA_SelectionChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.fillingGrids) return;
            
            this.currentEntry = this.dataGridViewPROP_SA.Rows[e.RowIndex].Tag as ProprietaryDataEntry;
            FillListOfPGN();
        }

        private void CopyCurrentProprietaryData()
        {
            // first, find an address that's not already in use
            if (this.currentEntry != null)
            {
                ProprietaryDataEntry newEntry = ProprietaryDataEntry.Copy(this.currentEntry);

                // Searches downward from 250 for the first unused address. If 250 and 249 are
                // taken, the copy gets 248.
                byte address = 250; // Try to copy to max address first

                bool addressFree = false;

                while (!addressFree)
                {
                    addressFree = true;
                    for (int i = 0; i < this.ProprietaryData.ProprietaryDataCollection.Count; i++)
                    {
                        if (this.ProprietaryData.ProprietaryDataCollection[i].SourceAddress == address)
                        {
                            addressFree = false;
                            break;
                        }
                    }

                    if (!addressFree)
                    {
                        // A byte cannot go below 0, so stopping here avoids wrapping to 255. When
                        // 0 to 250 are all in use the copy is refused with a message.
                        if (address == 0) break;
                        address--;
                    }
                }

                if (addressFree)
                {
                    this.ProprietaryData.ProprietaryDataCollection.Add(newEntry);
                    newEntry.SourceAddress = address;
                    AddEntryAndSelect(newEntry);
                    this.currentEntry = newEntry;

                    this.FillListOfPGN();
                }
                else
                {
                    ShowMsg(StringTable.GetString(39615));
                    return;
                }
            }
        }

        private void btnCopyCurrent_Click(object sender, EventArgs e)
        {
            CopyCurrentProprietaryData();
        }

        private void CopyCurrentPgnTo(byte sourceAddress)
        {
            ProprietaryDataEntry target = null;

            foreach (ProprietaryDataEntry entry in this.ProprietaryData.ProprietaryDataCollection)
            {
                if (entry.SourceAddress == sourceAddress)
                {
                    target = entry;
                    break;
                }
            }

            if (target == null || this.currentPgn == null) return;

            this.CopyPgnToEntry(target, this.currentPgn.PGN_Number, sourceAddress, this.currentPgn);
        }

        private void btnSetAvailableSA_Click(object sender, EventArgs e)
        {
            global::DordeRel.DordeRelLibrary.FormsSetSA dialog = new global::DordeRel.DordeRelLibrary.FormsSetSA();
            List<byte> addresses = new List<byte>();

            for (int i = 0; i < this.ProprietaryData.ProprietaryDataCollection.Count; i++)
            {
                addresses.Add(this.ProprietaryData.ProprietaryDataCollection[i].SourceAddress.GetValueOrDefault());
            }

            // Sorted so that the dialog's SelectedAddress index maps back into this list. Entries
            // without an address count as 0.
            addresses.Sort();
            dialog.SA_List = addresses;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // -1 means the dialog closed with no address picked.
                if (dialog.SelectedAddress > -1)
                {
                    this.CopyCurrentPgnTo(addresses[dialog.SelectedAddress]);
                }
            }
            dialog.Dispose();
        }

        private void dataGridViewPGN_SelectionChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.changesPending)
            {
                ApplyPendingChanges();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The component container is released only on an explicit Dispose, not during
            // finalization.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
