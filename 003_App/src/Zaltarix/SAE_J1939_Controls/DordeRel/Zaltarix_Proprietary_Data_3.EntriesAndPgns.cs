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
            this.c09b8379d5c75a31635adc20fc167f159.Enabled = !UseSPNLength;
            this.cde6f95eb1a747f6030dfd07e168dfdec.Enabled = !UseSPNLength;
            this.cd5f0d16df6ff0fe2033e8bae4b954611.Enabled = !UseSPNLength;
            this.cc324c1052f73368167d19c167e14afa3.Enabled = !UseSPNLength;
            this.c9b116b448eb06293fc206e6b4b6d707c.Enabled = !UseSPNLength;
            this.cbeee0fbf5e8fcf2eedbeec6085a42eac.Enabled = !UseSPNLength;
            this.c2afb7a26bef21d1b75691f08ee377123.Enabled = UseSPNLength;
        }

        private void checkBoxUseSPN_Length_CheckedChanged(object sender, EventArgs e)
        {
            ManageControlEnableDisable(this.cdb095c725eb565969f10e48da544b27e.Checked);

            // Records a pending change so the next PGN selection change applies it through
            // ApplyPendingChanges.
            this.ce56e89f596e6220bf676a72cee506d71 = true;
        }

        private void numericUpDownSPN_Length_ValueChanged(object sender, EventArgs e)
        {
            // The length is stored in bits, so it is always a multiple of 8. For example, 3 bytes
            // gives 24.
            this.c724dff34b5bb0b53964657ee310d6697.PropertiesSPN.Length = ((int)this.c2afb7a26bef21d1b75691f08ee377123.Value * 8); // Bytes times 8 = bits
        }

        private void FillListOfPGN()
        {
            // This flag stays raised while the grids are rebuilt, so the source-address selection
            // handler ignores selection changes made by code here.
            this.cf0d6e5f09d4f0cb69aecf7310c61da35 = true;

            this.cd918a1c4c27760848c9b6f091cb73d8e.Rows.Clear();
            this.cebc8c151f7b6d6dc89987ae0b4b1fd53.Rows.Clear();
            
            for (int i = 0; i < this.cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_PGN.Count; i++)
            {
                int row = this.cd918a1c4c27760848c9b6f091cb73d8e.Rows.Add(new object[] { ConvertDEC_To_HEX(cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_PGN[i].PGN_Number) });
                this.cd918a1c4c27760848c9b6f091cb73d8e.Rows[row].Tag = this.cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_PGN[i];
            }

            // The first PGN in list order becomes the current one. With no PGNs the current PGN is
            // null and the signal list is not refilled.
            if (this.cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_PGN.Count > 0)
            {
                this.cc8f6c417743a083c9ba11e345dc96578 = this.cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_PGN[0];
                this.cd918a1c4c27760848c9b6f091cb73d8e.Rows[0].Selected = true;

                FillListOfSPN();
            }
            else
            {
                this.cc8f6c417743a083c9ba11e345dc96578 = null;
            }

            // The proposed signal number is the highest existing one plus one, floored at the
            // spinner's Minimum. For example, with Minimum 100 and signals 105 and 110 it proposes
            // 111. With no signals it proposes 101.
            uint MaxSPNNumbber = (uint)this.c778b1a81402cf0cef77635dacf89e855.Minimum;

            for (int i = 0; i < this.cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_SPN.Count; i++)
            {
                if (MaxSPNNumbber < this.cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_SPN[i].SPN_Number)
                {
                    MaxSPNNumbber = this.cf6e707454c8942a3323cb6b6cee5f4eb.InternalData.ListOf_Standard_SPN[i].SPN_Number;
                }
            }

            // The Value is only set while the proposal stays below Maximum, because NumericUpDown
            // throws outside its range. Otherwise the previous value stays.
            if (MaxSPNNumbber + 1 < this.c778b1a81402cf0cef77635dacf89e855.Maximum)
            {
                this.c778b1a81402cf0cef77635dacf89e855.Value = MaxSPNNumbber + 1;                
            }

            this.cf0d6e5f09d4f0cb69aecf7310c61da35 = false;
            if (this.cc8f6c417743a083c9ba11e345dc96578 != null)
            {
                FillListOfSPN();
            }

            // Sorting is by the hex text and runs after the current PGN was picked by list index.
            this.cd918a1c4c27760848c9b6f091cb73d8e.Sort(this.cd918a1c4c27760848c9b6f091cb73d8e.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
        }

        /// <summary>
        /// The Tag holds the entry so row events can map a row back to it. The guard flag keeps the
        /// selection handler from firing, so callers set the current entry themselves.
        /// </summary>
        private void AddBrightNewSPAndSelect(ProprietaryDataEntry BrightNewSA)
        {
            this.cf0d6e5f09d4f0cb69aecf7310c61da35 = true;

            int row = this.cf0fcb1272a3f3ececc3a361083a8f9bf.Rows.Add(new object[] { ConvertSA_To_HEX((uint)BrightNewSA.SourceAddress.Value) });
            if (this.cf0fcb1272a3f3ececc3a361083a8f9bf.SelectedCells.Count > 0)
            {
                this.cf0fcb1272a3f3ececc3a361083a8f9bf.SelectedCells[0].Selected = false;
            }
            this.cf0fcb1272a3f3ececc3a361083a8f9bf.Rows[row].Tag = BrightNewSA;
            this.cf0fcb1272a3f3ececc3a361083a8f9bf.Rows[row].Cells[0].Selected = true;

            this.cf0d6e5f09d4f0cb69aecf7310c61da35 = false;
        }

        private void btnAddNewProprietaryData_Click(object sender, EventArgs e)
        {
            // Each source address may appear once. A duplicate is rejected with a message and
            // nothing is added.
            for (int i = 0; i < this.ProprietaryData.ProprietaryDataCollection.Count; i++)
            {
                if (this.ProprietaryData.ProprietaryDataCollection[i].SourceAddress == (byte)this.c5e9ed8af68b392c85e4f28472b654a3b.Value)
                {
                    ShowMsg(StringTable.GetString(24584));
                    return;
                }
            }

            ProprietaryDataEntry BrightNewSA = new ProprietaryDataEntry();
            BrightNewSA.SourceAddress = (byte)this.c5e9ed8af68b392c85e4f28472b654a3b.Value;

            this.ProprietaryData.ProprietaryDataCollection.Add(BrightNewSA);
            AddBrightNewSPAndSelect(BrightNewSA);
            this.cf6e707454c8942a3323cb6b6cee5f4eb = BrightNewSA;
            this.FillListOfPGN();

            // Steps the spinner to suggest another address. That value may already be taken, and
            // the check above catches it on the next click.
            if (this.c5e9ed8af68b392c85e4f28472b654a3b.Value < this.c5e9ed8af68b392c85e4f28472b654a3b.Maximum)
            {
                this.c5e9ed8af68b392c85e4f28472b654a3b.Value++;
            }
        }

        private void dataGridViewPROP_SA_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A non-empty result is shown as a message, and the cell is put back to the stored
            // address.
            string CurrentHex = this.ConvertDataBase_To_DataBase(e.ColumnIndex, e.RowIndex);

            if (!String.IsNullOrEmpty(CurrentHex))
            {
                ProprietaryDataEntry CurrentSA = this.cf0fcb1272a3f3ececc3a361083a8f9bf.Rows[e.RowIndex].Tag as ProprietaryDataEntry;

                if (CurrentSA != null)
                {
                    this.cf0fcb1272a3f3ececc3a361083a8f9bf[e.ColumnIndex, e.RowIndex].Value = CurrentSA.SourceAddress;
                }

                ShowMsg(CurrentHex);
                return;
            }
            else
            {
                ProprietaryDataEntry CurrentSA = this.cf0fcb1272a3f3ececc3a361083a8f9bf.Rows[e.RowIndex].Tag as ProprietaryDataEntry;

                if (CurrentSA != null)
                {
                    byte CurrentDec = 0;
                    // Only text that parses as 0 to 255 updates the entry. Any other input leaves
                    // the stored address unchanged.
                    if (Byte.TryParse(this.cf0fcb1272a3f3ececc3a361083a8f9bf[e.ColumnIndex, e.RowIndex].Value.ToString(), out CurrentDec))
                    {
                        CurrentSA.SourceAddress = CurrentDec;
                    }
                }

            }
        }

        private void dataGridViewPROP_SA_SelectionChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.cf0d6e5f09d4f0cb69aecf7310c61da35) return;
            
            this.cf6e707454c8942a3323cb6b6cee5f4eb = this.cf0fcb1272a3f3ececc3a361083a8f9bf.Rows[e.RowIndex].Tag as ProprietaryDataEntry;
            FillListOfPGN();
        }

        private void CopyCurrentProprietaryData()
        {
            // first, find an address that's not already in use
            if (this.cf6e707454c8942a3323cb6b6cee5f4eb != null)
            {
                ProprietaryDataEntry BrightNewSA = ProprietaryDataEntry.Copy(this.cf6e707454c8942a3323cb6b6cee5f4eb);

                // Searches downward from 250 for the first unused address. If 250 and 249 are
                // taken, the copy gets 248.
                byte Add = 250; // Try to copy to max address first

                bool BrightFound = false;

                while (!BrightFound)
                {
                    BrightFound = true;
                    for (int i = 0; i < this.ProprietaryData.ProprietaryDataCollection.Count; i++)
                    {
                        if (this.ProprietaryData.ProprietaryDataCollection[i].SourceAddress == Add)
                        {
                            BrightFound = false;
                            break;
                        }
                    }

                    if (!BrightFound)
                    {
                        // A byte cannot go below 0, so stopping here avoids wrapping to 255. When
                        // 0 to 250 are all in use the copy is refused with a message.
                        if (Add == 0) break;
                        Add--;
                    }
                }

                if (BrightFound)
                {
                    this.ProprietaryData.ProprietaryDataCollection.Add(BrightNewSA);
                    BrightNewSA.SourceAddress = Add;
                    AddBrightNewSPAndSelect(BrightNewSA);
                    this.cf6e707454c8942a3323cb6b6cee5f4eb = BrightNewSA;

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

        private void FormsSetSA(byte Is_Already_Used_SA)
        {
            ProprietaryDataEntry CurrentSA = null;

            foreach (ProprietaryDataEntry Brighter in this.ProprietaryData.ProprietaryDataCollection)
            {
                if (Brighter.SourceAddress == Is_Already_Used_SA)
                {
                    CurrentSA = Brighter;
                    break;
                }
            }

            if (CurrentSA == null || this.cc8f6c417743a083c9ba11e345dc96578 == null) return;

            this.FormsSetSubAddress(CurrentSA, this.cc8f6c417743a083c9ba11e345dc96578.PGN_Number, Is_Already_Used_SA, this.cc8f6c417743a083c9ba11e345dc96578);
        }

        private void btnSetAvailableSA_Click(object sender, EventArgs e)
        {
            global::DordeRel.DordeRelLibrary.FormsSetSA Bittselp = new global::DordeRel.DordeRelLibrary.FormsSetSA();
            List<byte> Bytler = new List<byte>();

            for (int i = 0; i < this.ProprietaryData.ProprietaryDataCollection.Count; i++)
            {
                Bytler.Add(this.ProprietaryData.ProprietaryDataCollection[i].SourceAddress.GetValueOrDefault());
            }

            // Sorted so that the dialog's SelectedAddress index maps back into this list. Entries
            // without an address count as 0.
            Bytler.Sort();
            Bittselp.SA_List = Bytler;

            if (Bittselp.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // -1 means the dialog closed with no address picked.
                if (Bittselp.SelectedAddress > -1)
                {
                    this.FormsSetSA(Bytler[Bittselp.SelectedAddress]);
                }
            }
            Bittselp.Dispose();
        }

        private void dataGridViewPGN_SelectionChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.ce56e89f596e6220bf676a72cee506d71 && this.ce56e89f596e6220bf676a72cee506d71)
            {
                ApplyPendingChanges();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The component container is released only on an explicit Dispose, not during
            // finalization.
            if (disposing && (this.cb227a44f0f9d5a908cfdf317333010d4 != null))
            {
                this.cb227a44f0f9d5a908cfdf317333010d4.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
