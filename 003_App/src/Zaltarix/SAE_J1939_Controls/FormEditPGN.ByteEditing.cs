using System;
using System.Drawing;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls
{
    public partial class FormEditPGN
    {
        private bool showingByte;

        /// <summary>
        /// Places one byte's controls in its two panels and wires the spinner and the bit boxes
        /// to follow each other.
        /// </summary>
        private void LayoutByte(int byteNumber, Panel valuePanel, Panel bitPanel, Label[] bitLabels, CheckBox[] bits, Label valueLabel, NumericUpDown value)
        {
            valueLabel.AutoSize = true;
            valueLabel.Location = new Point(2, 2);
            valueLabel.Text = "Byte " + byteNumber.ToString();
            value.Maximum = 255;
            value.Width = 56;
            value.Location = new Point(2, 20);
            value.ValueChanged += (s, e) => this.ShowBits(value, bits);
            valuePanel.Dock = DockStyle.Fill;
            valuePanel.Controls.Add(valueLabel);
            valuePanel.Controls.Add(value);

            bitPanel.Dock = DockStyle.Fill;
            for (int bit = 7; bit >= 0; bit--)
            {
                int top = 2 + (7 - bit) * 20;
                bitLabels[bit].AutoSize = true;
                bitLabels[bit].Location = new Point(2, top + 2);
                bitLabels[bit].Text = "b" + bit.ToString();
                bits[bit].AutoSize = true;
                bits[bit].Location = new Point(26, top);
                bits[bit].CheckedChanged += (s, e) => this.ShowByteValue(value, bits);
                bitPanel.Controls.Add(bitLabels[bit]);
                bitPanel.Controls.Add(bits[bit]);
            }
        }

        private void ShowBits(NumericUpDown value, CheckBox[] bits)
        {
            if (this.showingByte)
            {
                return;
            }
            this.showingByte = true;
            for (int bit = 0; bit < 8; bit++)
            {
                bits[bit].Checked = (((int)value.Value >> bit) & 1) == 1;
            }
            this.showingByte = false;
        }

        private void ShowByteValue(NumericUpDown value, CheckBox[] bits)
        {
            if (this.showingByte)
            {
                return;
            }
            int result = 0;
            for (int bit = 0; bit < 8; bit++)
            {
                result |= bits[bit].Checked ? 1 << bit : 0;
            }
            this.showingByte = true;
            value.Value = result;
            this.showingByte = false;
        }

        /// <summary>
        /// Byte 1 in the first column and byte 8 in the last, or the other way round.
        /// </summary>
        private void ApplyRightToLeftLayout(bool rightToLeft)
        {
            Panel[] values = this.ValuePanels;
            Panel[] bits = this.BitPanels;
            for (int i = 0; i < 8; i++)
            {
                int column = rightToLeft ? 7 - i : i;
                if (!this.tableLayoutPanel1.Controls.Contains(values[i]))
                {
                    this.tableLayoutPanel1.Controls.Add(values[i], column, 0);
                    this.tableLayoutPanel1.Controls.Add(bits[i], column, 1);
                }
                this.tableLayoutPanel1.SetCellPosition(values[i], new TableLayoutPanelCellPosition(column, 0));
                this.tableLayoutPanel1.SetCellPosition(bits[i], new TableLayoutPanelCellPosition(column, 1));
            }
        }

        /// <summary>
        /// Shows the item's bytes (its Data array, kept by reference); bytes past its length are
        /// disabled. A null item clears the dialog.
        /// </summary>
        private void LoadPgnItem(SAE_Item_PGN_Full item)
        {
            this.PGN_Data = item?.Data;
            this.Text = item == null ? "" : "PGN " + item.PGN_Number.ToString() + " " + (item.Description?.PGN_Label ?? "");
            CheckBox[][] bitBoxes = { this.BitCheckBoxes1, this.BitCheckBoxes2, this.BitCheckBoxes3, this.BitCheckBoxes4, this.BitCheckBoxes5, this.BitCheckBoxes6, this.BitCheckBoxes7, this.BitCheckBoxes8 };
            for (int i = 0; i < 8; i++)
            {
                bool present = this.PGN_Data != null && i < this.PGN_Data.Length;
                this.numBytesValues[i].Value = present ? this.PGN_Data[i] : 0;
                this.ShowBits(this.numBytesValues[i], bitBoxes[i]);
                this.numBytesValues[i].Enabled = present;
                foreach (CheckBox bit in bitBoxes[i])
                {
                    bit.Enabled = present;
                }
            }
        }

        /// <summary>
        /// Writes the spinners into the item's bytes (OK).
        /// </summary>
        internal void WriteBytes()
        {
            for (int i = 0; this.PGN_Data != null && i < 8 && i < this.PGN_Data.Length; i++)
            {
                this.PGN_Data[i] = (byte)this.numBytesValues[i].Value;
            }
        }
    }
}
