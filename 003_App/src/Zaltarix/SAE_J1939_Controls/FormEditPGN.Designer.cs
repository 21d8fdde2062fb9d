using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zaltarix.SAE_J1939_Controls
{
    public partial class FormEditPGN
    {
        /// <summary>
        /// Builds the dialog: for each of the 8 bytes a panel with its value label and 0-255
        /// spinner above a panel with its 8 bit boxes (bit 7 on top), the options row below, and
        /// fills BitCheckBoxes1..8 and numBytesValues.
        /// </summary>
        private void InitializeControls()
        {
            this.components = new Container();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel(); this.panel2 = new Panel(); this.panel3 = new Panel(); this.panel4 = new Panel(); this.panel5 = new Panel(); this.panel6 = new Panel(); this.panel7 = new Panel(); this.panel8 = new Panel(); this.panel9 = new Panel(); this.panel10 = new Panel(); this.panel11 = new Panel(); this.panel12 = new Panel(); this.panel13 = new Panel(); this.panel14 = new Panel(); this.panel15 = new Panel(); this.panel16 = new Panel(); this.panel17 = new Panel();
            this.labelByte1Bit0 = new Label(); this.labelByte1Bit1 = new Label(); this.labelByte1Bit2 = new Label(); this.labelByte1Bit3 = new Label(); this.labelByte1Bit4 = new Label(); this.labelByte1Bit5 = new Label(); this.labelByte1Bit6 = new Label(); this.labelByte1Bit7 = new Label();
            this.checkBoxByte1D0 = new CheckBox(); this.checkBoxByte1D1 = new CheckBox(); this.checkBoxByte1D2 = new CheckBox(); this.checkBoxByte1D3 = new CheckBox(); this.checkBoxByte1D4 = new CheckBox(); this.checkBoxByte1D5 = new CheckBox(); this.checkBoxByte1D6 = new CheckBox(); this.checkBoxByte1D7 = new CheckBox();
            this.labelByte1Value = new Label(); this.numericUpDownByte1Value = new NumericUpDown();
            this.labelByte2Bit0 = new Label(); this.labelByte2Bit1 = new Label(); this.labelByte2Bit2 = new Label(); this.labelByte2Bit3 = new Label(); this.labelByte2Bit4 = new Label(); this.labelByte2Bit5 = new Label(); this.labelByte2Bit6 = new Label(); this.labelByte2Bit7 = new Label();
            this.checkBoxByte2D0 = new CheckBox(); this.checkBoxByte2D1 = new CheckBox(); this.checkBoxByte2D2 = new CheckBox(); this.checkBoxByte2D3 = new CheckBox(); this.checkBoxByte2D4 = new CheckBox(); this.checkBoxByte2D5 = new CheckBox(); this.checkBoxByte2D6 = new CheckBox(); this.checkBoxByte2D7 = new CheckBox();
            this.labelByte2Value = new Label(); this.numericUpDownByte2Value = new NumericUpDown();
            this.labelByte3Bit0 = new Label(); this.labelByte3Bit1 = new Label(); this.labelByte3Bit2 = new Label(); this.labelByte3Bit3 = new Label(); this.labelByte3Bit4 = new Label(); this.labelByte3Bit5 = new Label(); this.labelByte3Bit6 = new Label(); this.labelByte3Bit7 = new Label();
            this.checkBoxByte3D0 = new CheckBox(); this.checkBoxByte3D1 = new CheckBox(); this.checkBoxByte3D2 = new CheckBox(); this.checkBoxByte3D3 = new CheckBox(); this.checkBoxByte3D4 = new CheckBox(); this.checkBoxByte3D5 = new CheckBox(); this.checkBoxByte3D6 = new CheckBox(); this.checkBoxByte3D7 = new CheckBox();
            this.labelByte3Value = new Label(); this.numericUpDownByte3Value = new NumericUpDown();
            this.labelByte4Bit0 = new Label(); this.labelByte4Bit1 = new Label(); this.labelByte4Bit2 = new Label(); this.labelByte4Bit3 = new Label(); this.labelByte4Bit4 = new Label(); this.labelByte4Bit5 = new Label(); this.labelByte4Bit6 = new Label(); this.labelByte4Bit7 = new Label();
            this.checkBoxByte4D0 = new CheckBox(); this.checkBoxByte4D1 = new CheckBox(); this.checkBoxByte4D2 = new CheckBox(); this.checkBoxByte4D3 = new CheckBox(); this.checkBoxByte4D4 = new CheckBox(); this.checkBoxByte4D5 = new CheckBox(); this.checkBoxByte4D6 = new CheckBox(); this.checkBoxByte4D7 = new CheckBox();
            this.labelByte4Value = new Label(); this.numericUpDownByte4Value = new NumericUpDown();
            this.labelByte5Bit0 = new Label(); this.labelByte5Bit1 = new Label(); this.labelByte5Bit2 = new Label(); this.labelByte5Bit3 = new Label(); this.labelByte5Bit4 = new Label(); this.labelByte5Bit5 = new Label(); this.labelByte5Bit6 = new Label(); this.labelByte5Bit7 = new Label();
            this.checkBoxByte5D0 = new CheckBox(); this.checkBoxByte5D1 = new CheckBox(); this.checkBoxByte5D2 = new CheckBox(); this.checkBoxByte5D3 = new CheckBox(); this.checkBoxByte5D4 = new CheckBox(); this.checkBoxByte5D5 = new CheckBox(); this.checkBoxByte5D6 = new CheckBox(); this.checkBoxByte5D7 = new CheckBox();
            this.labelByte5Value = new Label(); this.numericUpDownByte5Value = new NumericUpDown();
            this.labelByte6Bit0 = new Label(); this.labelByte6Bit1 = new Label(); this.labelByte6Bit2 = new Label(); this.labelByte6Bit3 = new Label(); this.labelByte6Bit4 = new Label(); this.labelByte6Bit5 = new Label(); this.labelByte6Bit6 = new Label(); this.labelByte6Bit7 = new Label();
            this.checkBoxByte6D0 = new CheckBox(); this.checkBoxByte6D1 = new CheckBox(); this.checkBoxByte6D2 = new CheckBox(); this.checkBoxByte6D3 = new CheckBox(); this.checkBoxByte6D4 = new CheckBox(); this.checkBoxByte6D5 = new CheckBox(); this.checkBoxByte6D6 = new CheckBox(); this.checkBoxByte6D7 = new CheckBox();
            this.labelByte6Value = new Label(); this.numericUpDownByte6Value = new NumericUpDown();
            this.labelByte7Bit0 = new Label(); this.labelByte7Bit1 = new Label(); this.labelByte7Bit2 = new Label(); this.labelByte7Bit3 = new Label(); this.labelByte7Bit4 = new Label(); this.labelByte7Bit5 = new Label(); this.labelByte7Bit6 = new Label(); this.labelByte7Bit7 = new Label();
            this.checkBoxByte7D0 = new CheckBox(); this.checkBoxByte7D1 = new CheckBox(); this.checkBoxByte7D2 = new CheckBox(); this.checkBoxByte7D3 = new CheckBox(); this.checkBoxByte7D4 = new CheckBox(); this.checkBoxByte7D5 = new CheckBox(); this.checkBoxByte7D6 = new CheckBox(); this.checkBoxByte7D7 = new CheckBox();
            this.labelByte7Value = new Label(); this.numericUpDownByte7Value = new NumericUpDown();
            this.labelByte8Bit0 = new Label(); this.labelByte8Bit1 = new Label(); this.labelByte8Bit2 = new Label(); this.labelByte8Bit3 = new Label(); this.labelByte8Bit4 = new Label(); this.labelByte8Bit5 = new Label(); this.labelByte8Bit6 = new Label(); this.labelByte8Bit7 = new Label();
            this.checkBoxByte8D0 = new CheckBox(); this.checkBoxByte8D1 = new CheckBox(); this.checkBoxByte8D2 = new CheckBox(); this.checkBoxByte8D3 = new CheckBox(); this.checkBoxByte8D4 = new CheckBox(); this.checkBoxByte8D5 = new CheckBox(); this.checkBoxByte8D6 = new CheckBox(); this.checkBoxByte8D7 = new CheckBox();
            this.labelByte8Value = new Label(); this.numericUpDownByte8Value = new NumericUpDown();
            this.checkBoxOption1 = new CheckBox();
            this.checkBoxOption2 = new CheckBox();
            this.checkBoxBytesRightToLeft = new CheckBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();

            this.BitCheckBoxes1 = new CheckBox[] { this.checkBoxByte1D0, this.checkBoxByte1D1, this.checkBoxByte1D2, this.checkBoxByte1D3, this.checkBoxByte1D4, this.checkBoxByte1D5, this.checkBoxByte1D6, this.checkBoxByte1D7 };
            this.BitCheckBoxes2 = new CheckBox[] { this.checkBoxByte2D0, this.checkBoxByte2D1, this.checkBoxByte2D2, this.checkBoxByte2D3, this.checkBoxByte2D4, this.checkBoxByte2D5, this.checkBoxByte2D6, this.checkBoxByte2D7 };
            this.BitCheckBoxes3 = new CheckBox[] { this.checkBoxByte3D0, this.checkBoxByte3D1, this.checkBoxByte3D2, this.checkBoxByte3D3, this.checkBoxByte3D4, this.checkBoxByte3D5, this.checkBoxByte3D6, this.checkBoxByte3D7 };
            this.BitCheckBoxes4 = new CheckBox[] { this.checkBoxByte4D0, this.checkBoxByte4D1, this.checkBoxByte4D2, this.checkBoxByte4D3, this.checkBoxByte4D4, this.checkBoxByte4D5, this.checkBoxByte4D6, this.checkBoxByte4D7 };
            this.BitCheckBoxes5 = new CheckBox[] { this.checkBoxByte5D0, this.checkBoxByte5D1, this.checkBoxByte5D2, this.checkBoxByte5D3, this.checkBoxByte5D4, this.checkBoxByte5D5, this.checkBoxByte5D6, this.checkBoxByte5D7 };
            this.BitCheckBoxes6 = new CheckBox[] { this.checkBoxByte6D0, this.checkBoxByte6D1, this.checkBoxByte6D2, this.checkBoxByte6D3, this.checkBoxByte6D4, this.checkBoxByte6D5, this.checkBoxByte6D6, this.checkBoxByte6D7 };
            this.BitCheckBoxes7 = new CheckBox[] { this.checkBoxByte7D0, this.checkBoxByte7D1, this.checkBoxByte7D2, this.checkBoxByte7D3, this.checkBoxByte7D4, this.checkBoxByte7D5, this.checkBoxByte7D6, this.checkBoxByte7D7 };
            this.BitCheckBoxes8 = new CheckBox[] { this.checkBoxByte8D0, this.checkBoxByte8D1, this.checkBoxByte8D2, this.checkBoxByte8D3, this.checkBoxByte8D4, this.checkBoxByte8D5, this.checkBoxByte8D6, this.checkBoxByte8D7 };
            this.numBytesValues = new NumericUpDown[] { this.numericUpDownByte1Value, this.numericUpDownByte2Value, this.numericUpDownByte3Value, this.numericUpDownByte4Value, this.numericUpDownByte5Value, this.numericUpDownByte6Value, this.numericUpDownByte7Value, this.numericUpDownByte8Value };

            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.RowCount = 3;
            for (int i = 0; i < 8; i++)
            {
                this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12.5F));
            }
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 170F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));

            this.LayoutByte(1, this.panel1, this.panel5, new Label[] { this.labelByte1Bit0, this.labelByte1Bit1, this.labelByte1Bit2, this.labelByte1Bit3, this.labelByte1Bit4, this.labelByte1Bit5, this.labelByte1Bit6, this.labelByte1Bit7 }, this.BitCheckBoxes1, this.labelByte1Value, this.numericUpDownByte1Value);
            this.LayoutByte(2, this.panel9, this.panel14, new Label[] { this.labelByte2Bit0, this.labelByte2Bit1, this.labelByte2Bit2, this.labelByte2Bit3, this.labelByte2Bit4, this.labelByte2Bit5, this.labelByte2Bit6, this.labelByte2Bit7 }, this.BitCheckBoxes2, this.labelByte2Value, this.numericUpDownByte2Value);
            this.LayoutByte(3, this.panel8, this.panel13, new Label[] { this.labelByte3Bit0, this.labelByte3Bit1, this.labelByte3Bit2, this.labelByte3Bit3, this.labelByte3Bit4, this.labelByte3Bit5, this.labelByte3Bit6, this.labelByte3Bit7 }, this.BitCheckBoxes3, this.labelByte3Value, this.numericUpDownByte3Value);
            this.LayoutByte(4, this.panel7, this.panel12, new Label[] { this.labelByte4Bit0, this.labelByte4Bit1, this.labelByte4Bit2, this.labelByte4Bit3, this.labelByte4Bit4, this.labelByte4Bit5, this.labelByte4Bit6, this.labelByte4Bit7 }, this.BitCheckBoxes4, this.labelByte4Value, this.numericUpDownByte4Value);
            this.LayoutByte(5, this.panel6, this.panel11, new Label[] { this.labelByte5Bit0, this.labelByte5Bit1, this.labelByte5Bit2, this.labelByte5Bit3, this.labelByte5Bit4, this.labelByte5Bit5, this.labelByte5Bit6, this.labelByte5Bit7 }, this.BitCheckBoxes5, this.labelByte5Value, this.numericUpDownByte5Value);
            this.LayoutByte(6, this.panel15, this.panel10, new Label[] { this.labelByte6Bit0, this.labelByte6Bit1, this.labelByte6Bit2, this.labelByte6Bit3, this.labelByte6Bit4, this.labelByte6Bit5, this.labelByte6Bit6, this.labelByte6Bit7 }, this.BitCheckBoxes6, this.labelByte6Value, this.numericUpDownByte6Value);
            this.LayoutByte(7, this.panel4, this.panel2, new Label[] { this.labelByte7Bit0, this.labelByte7Bit1, this.labelByte7Bit2, this.labelByte7Bit3, this.labelByte7Bit4, this.labelByte7Bit5, this.labelByte7Bit6, this.labelByte7Bit7 }, this.BitCheckBoxes7, this.labelByte7Value, this.numericUpDownByte7Value);
            this.LayoutByte(8, this.panel16, this.panel3, new Label[] { this.labelByte8Bit0, this.labelByte8Bit1, this.labelByte8Bit2, this.labelByte8Bit3, this.labelByte8Bit4, this.labelByte8Bit5, this.labelByte8Bit6, this.labelByte8Bit7 }, this.BitCheckBoxes8, this.labelByte8Value, this.numericUpDownByte8Value);

            this.checkBoxOption1.Visible = false;
            this.checkBoxOption2.Visible = false;
            this.checkBoxBytesRightToLeft.Text = "Bytes right to left";
            this.checkBoxBytesRightToLeft.AutoSize = true;
            this.checkBoxBytesRightToLeft.Location = new Point(4, 10);
            this.checkBoxBytesRightToLeft.CheckedChanged += (s, e) => this.BytesRightToLeft = this.checkBoxBytesRightToLeft.Checked;
            this.buttonOK.Text = "OK";
            this.buttonOK.Location = new Point(300, 6);
            this.buttonOK.Click += (s, e) =>
            {
                this.WriteBytes();
                this.DialogResult = DialogResult.OK;
            };
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Location = new Point(390, 6);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.panel17.Dock = DockStyle.Fill;
            this.panel17.Controls.AddRange(new Control[] { this.checkBoxOption1, this.checkBoxOption2, this.checkBoxBytesRightToLeft, this.buttonOK, this.buttonCancel });
            this.tableLayoutPanel1.Controls.Add(this.panel17, 0, 2);
            this.tableLayoutPanel1.SetColumnSpan(this.panel17, 8);
            this.ApplyRightToLeftLayout(false);

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(560, 266);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = nameof(FormEditPGN);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Value panels of bytes 1..8.
        /// </summary>
        private Panel[] ValuePanels => new Panel[] { this.panel1, this.panel9, this.panel8, this.panel7, this.panel6, this.panel15, this.panel4, this.panel16 };

        /// <summary>
        /// Bit panels of bytes 1..8.
        /// </summary>
        private Panel[] BitPanels => new Panel[] { this.panel5, this.panel14, this.panel13, this.panel12, this.panel11, this.panel10, this.panel2, this.panel3 };
    }
}
