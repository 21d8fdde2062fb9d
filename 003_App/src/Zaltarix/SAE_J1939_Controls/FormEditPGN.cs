/*
 * Declares a Windows Forms dialog that edits data bytes one bit at a time. For each of eight bytes
 * it has a row of eight bit check boxes with bit labels, plus a numeric value box and a value
 * label, laid out in panels with OK, Cancel, two option check boxes and a byte-order check box.
 * The constructor creates the controls first, then collects each byte's bit labels and the value
 * labels into arrays so code can reach them by index instead of by field name. Setting PGN loads
 * that item into the form through LoadPgnItem, and setting BytesRightToLeft re-lays the bytes
 * through ApplyRightToLeftLayout. The transmitter properties and PGN_Data only store what callers
 * assign.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;
using C1.Win.FlexChart;
using C1.Chart;

using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939_Controls.DordeRel;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls
{
    public partial class FormEditPGN : System.Windows.Forms.Form
    {
        #region BitCheckBoxes arrays

        /// <summary>
        /// One array per data byte, for that byte's bit check boxes. The constructor does not fill
        /// any of these arrays, so each stays null until it is assigned elsewhere in the class.
        /// </summary>
        CheckBox[] BitCheckBoxes8;

        CheckBox[] BitCheckBoxes7;

        CheckBox[] BitCheckBoxes6;

        CheckBox[] BitCheckBoxes5;

        CheckBox[] BitCheckBoxes4;

        CheckBox[] BitCheckBoxes3;

        CheckBox[] BitCheckBoxes2;

        CheckBox[] BitCheckBoxes1;

        /// <summary>
        /// Bit labels for byte 8, indexed by bit number: element 0 is labelByte8Bit0 and element 7
        /// is labelByte8Bit7, as the constructor builds it.
        /// </summary>
        Label[] ByteBitLabels8;

        /// <summary>
        /// Bytes 7 down to 1 follow the same rule as byte 8: element i of each array is that byte's
        /// Bit i label.
        /// </summary>
        Label[] ByteBitLabels7;

        Label[] ByteBitLabels6;

        Label[] ByteBitLabels5;

        Label[] ByteBitLabels4;

        Label[] ByteBitLabels3;

        Label[] ByteBitLabels2;

        Label[] ByteBitLabels1;

        /// <summary>
        /// Value labels in reverse byte order: element 0 is byte 8's label and element 7 is byte
        /// 1's label, so element k belongs to byte 8 - k.
        /// </summary>
        Label[] ByteValueLabels;

        /// <summary>
        /// The constructor does not fill this array, so it is null until it is assigned elsewhere.
        /// </summary>
        NumericUpDown[] numBytesValues;
        #endregion

        /// <summary>
        /// Starts false, and the constructor leaves it unchanged.
        /// </summary>
        private bool firstActivate = false;

        #region SPN Transmitter

        /// <summary>
        /// Backing field for ECU_SPN. It is null until a caller assigns it.
        /// </summary>
        private Zaltarix_SPN_Transmitter _ECU_SPN;
        /// <summary>
        /// Plain pass-through. It does no validation, accepts null and raises no change notice.
        /// </summary>
        public Zaltarix_SPN_Transmitter ECU_SPN
        {
            get { return _ECU_SPN; }
            set { _ECU_SPN = value; }
        }

        /// <summary>
        /// Backing field for ECU_PGN, null until assigned.
        /// </summary>
        private Zaltarix_RawData_Transmitter _ECU_PGN;
        /// <summary>
        /// Plain pass-through like ECU_SPN, with no checks and no side effects.
        /// </summary>
        public Zaltarix_RawData_Transmitter ECU_PGN
        {
            get { return _ECU_PGN; }
            set { _ECU_PGN = value; }
        }

        #endregion

        /// <summary>
        /// Backing field for PGN. Only the PGN setter writes it, and the setter always loads the
        /// new value into the form.
        /// </summary>
        private SAE_Item_PGN_Full _PGN;
        public SAE_Item_PGN_Full PGN
        {
            get { return _PGN; }
            // The field is stored before LoadPgnItem runs, so the loader sees the new item whether
            // it reads its argument or the field. Null is passed through unchanged.
            set { _PGN = value; LoadPgnItem(value); }
        }

        /// <summary>
        /// The initializer writes the field directly and skips the setter, so the check box state
        /// and layout are not synced by this default.
        /// </summary>
        private bool _BytesRightToLeft = false;
        public bool BytesRightToLeft
        {
            get { return _BytesRightToLeft; }
            // Order matters here. The field is stored first, then the check box is synced, then
            // the layout is applied. Setting Checked to a different value raises that check box's
            // CheckedChanged event, so any handler attached to it runs inside this setter, before
            // ApplyRightToLeftLayout.
            set { _BytesRightToLeft = value; checkBoxBytesRightToLeft.Checked = value; ApplyRightToLeftLayout(value); }
        }

        /// <summary>
        /// Holds the array reference the caller passes in. Arrays are reference types, so later
        /// changes through either reference are visible to both sides.
        /// </summary>
        private Byte[] _PGN_Data;
        public Byte[] PGN_Data
        {
            get { return _PGN_Data; }
            set { _PGN_Data = value; }
        }

        #region Controls

        /// <summary>
        /// Container for components created by the control setup code.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Value boxes follow the pattern numericUpDownByteNValue, each with a matching
        /// labelByteNValue, for N from 1 to 8.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownByte1Value;
        private System.Windows.Forms.Label labelByte1Value;
        /// <summary>
        /// Bit labels follow labelByteNBitB and check boxes follow checkBoxByteNDB, where B runs
        /// from 0 to 7. Label Bit B and check box D B refer to the same bit of byte N.
        /// </summary>
        private System.Windows.Forms.Label labelByte7Bit7;
        private System.Windows.Forms.Label labelByte7Bit6;
        private System.Windows.Forms.Label labelByte7Bit5;
        private System.Windows.Forms.Label labelByte7Bit4;
        private System.Windows.Forms.Label labelByte7Bit3;
        private System.Windows.Forms.Label labelByte7Bit2;
        private System.Windows.Forms.Label labelByte7Bit1;
        private System.Windows.Forms.Label labelByte7Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte7D7;
        private System.Windows.Forms.CheckBox checkBoxByte7D6;
        private System.Windows.Forms.CheckBox checkBoxByte7D5;
        private System.Windows.Forms.CheckBox checkBoxByte7D4;
        private System.Windows.Forms.CheckBox checkBoxByte7D3;
        private System.Windows.Forms.CheckBox checkBoxByte7D2;
        private System.Windows.Forms.CheckBox checkBoxByte7D1;
        private System.Windows.Forms.CheckBox checkBoxByte7D0;
        /// <summary>
        /// Panels are numbered in declaration order, not in byte order, so a panel's number does
        /// not tell which byte it holds.
        /// </summary>
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label labelByte8Bit7;
        private System.Windows.Forms.Label labelByte8Bit6;
        private System.Windows.Forms.Label labelByte8Bit5;
        private System.Windows.Forms.Label labelByte8Bit4;
        private System.Windows.Forms.Label labelByte8Bit3;
        private System.Windows.Forms.Label labelByte8Bit2;
        private System.Windows.Forms.Label labelByte8Bit1;
        private System.Windows.Forms.Label labelByte8Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte8D7;
        private System.Windows.Forms.CheckBox checkBoxByte8D6;
        private System.Windows.Forms.CheckBox checkBoxByte8D5;
        private System.Windows.Forms.CheckBox checkBoxByte8D4;
        private System.Windows.Forms.CheckBox checkBoxByte8D3;
        private System.Windows.Forms.CheckBox checkBoxByte8D2;
        private System.Windows.Forms.CheckBox checkBoxByte8D1;
        private System.Windows.Forms.CheckBox checkBoxByte8D0;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label labelByte7Value;
        private System.Windows.Forms.NumericUpDown numericUpDownByte7Value;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label labelByte1Bit7;
        private System.Windows.Forms.Label labelByte1Bit6;
        private System.Windows.Forms.Label labelByte1Bit5;
        private System.Windows.Forms.Label labelByte1Bit4;
        private System.Windows.Forms.Label labelByte1Bit3;
        private System.Windows.Forms.Label labelByte1Bit2;
        private System.Windows.Forms.Label labelByte1Bit1;
        private System.Windows.Forms.Label labelByte1Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte1D7;
        private System.Windows.Forms.CheckBox checkBoxByte1D6;
        private System.Windows.Forms.CheckBox checkBoxByte1D5;
        private System.Windows.Forms.CheckBox checkBoxByte1D4;
        private System.Windows.Forms.CheckBox checkBoxByte1D3;
        private System.Windows.Forms.CheckBox checkBoxByte1D2;
        private System.Windows.Forms.CheckBox checkBoxByte1D1;
        private System.Windows.Forms.CheckBox checkBoxByte1D0;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label labelByte5Value;
        private System.Windows.Forms.NumericUpDown numericUpDownByte5Value;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label labelByte4Value;
        private System.Windows.Forms.NumericUpDown numericUpDownByte4Value;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Label labelByte3Value;
        private System.Windows.Forms.NumericUpDown numericUpDownByte3Value;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Label labelByte2Value;
        private System.Windows.Forms.NumericUpDown numericUpDownByte2Value;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Label labelByte6Bit7;
        private System.Windows.Forms.Label labelByte6Bit6;
        private System.Windows.Forms.Label labelByte6Bit5;
        private System.Windows.Forms.Label labelByte6Bit4;
        private System.Windows.Forms.Label labelByte6Bit3;
        private System.Windows.Forms.Label labelByte6Bit2;
        private System.Windows.Forms.Label labelByte6Bit1;
        private System.Windows.Forms.Label labelByte6Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte6D7;
        private System.Windows.Forms.CheckBox checkBoxByte6D6;
        private System.Windows.Forms.CheckBox checkBoxByte6D5;
        private System.Windows.Forms.CheckBox checkBoxByte6D4;
        private System.Windows.Forms.CheckBox checkBoxByte6D3;
        private System.Windows.Forms.CheckBox checkBoxByte6D2;
        private System.Windows.Forms.CheckBox checkBoxByte6D1;
        private System.Windows.Forms.CheckBox checkBoxByte6D0;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Label labelByte5Bit7;
        private System.Windows.Forms.Label labelByte5Bit6;
        private System.Windows.Forms.Label labelByte5Bit5;
        private System.Windows.Forms.Label labelByte5Bit4;
        private System.Windows.Forms.Label labelByte5Bit3;
        private System.Windows.Forms.Label labelByte5Bit2;
        private System.Windows.Forms.Label labelByte5Bit1;
        private System.Windows.Forms.Label labelByte5Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte5D7;
        private System.Windows.Forms.CheckBox checkBoxByte5D6;
        private System.Windows.Forms.CheckBox checkBoxByte5D5;
        private System.Windows.Forms.CheckBox checkBoxByte5D4;
        private System.Windows.Forms.CheckBox checkBoxByte5D3;
        private System.Windows.Forms.CheckBox checkBoxByte5D2;
        private System.Windows.Forms.CheckBox checkBoxByte5D1;
        private System.Windows.Forms.CheckBox checkBoxByte5D0;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Label labelByte4Bit7;
        private System.Windows.Forms.Label labelByte4Bit6;
        private System.Windows.Forms.Label labelByte4Bit5;
        private System.Windows.Forms.Label labelByte4Bit4;
        private System.Windows.Forms.Label labelByte4Bit3;
        private System.Windows.Forms.Label labelByte4Bit2;
        private System.Windows.Forms.Label labelByte4Bit1;
        private System.Windows.Forms.Label labelByte4Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte4D7;
        private System.Windows.Forms.CheckBox checkBoxByte4D6;
        private System.Windows.Forms.CheckBox checkBoxByte4D5;
        private System.Windows.Forms.CheckBox checkBoxByte4D4;
        private System.Windows.Forms.CheckBox checkBoxByte4D3;
        private System.Windows.Forms.CheckBox checkBoxByte4D2;
        private System.Windows.Forms.CheckBox checkBoxByte4D1;
        private System.Windows.Forms.CheckBox checkBoxByte4D0;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Label labelByte3Bit7;
        private System.Windows.Forms.Label labelByte3Bit6;
        private System.Windows.Forms.Label labelByte3Bit5;
        private System.Windows.Forms.Label labelByte3Bit4;
        private System.Windows.Forms.Label labelByte3Bit3;
        private System.Windows.Forms.Label labelByte3Bit2;
        private System.Windows.Forms.Label labelByte3Bit1;
        private System.Windows.Forms.Label labelByte3Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte3D7;
        private System.Windows.Forms.CheckBox checkBoxByte3D6;
        private System.Windows.Forms.CheckBox checkBoxByte3D5;
        private System.Windows.Forms.CheckBox checkBoxByte3D4;
        private System.Windows.Forms.CheckBox checkBoxByte3D3;
        private System.Windows.Forms.CheckBox checkBoxByte3D2;
        private System.Windows.Forms.CheckBox checkBoxByte3D1;
        private System.Windows.Forms.CheckBox checkBoxByte3D0;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.Label labelByte2Bit7;
        private System.Windows.Forms.Label labelByte2Bit6;
        private System.Windows.Forms.Label labelByte2Bit5;
        private System.Windows.Forms.Label labelByte2Bit4;
        private System.Windows.Forms.Label labelByte2Bit3;
        private System.Windows.Forms.Label labelByte2Bit2;
        private System.Windows.Forms.Label labelByte2Bit1;
        private System.Windows.Forms.Label labelByte2Bit0;
        private System.Windows.Forms.CheckBox checkBoxByte2D7;
        private System.Windows.Forms.CheckBox checkBoxByte2D6;
        private System.Windows.Forms.CheckBox checkBoxByte2D5;
        private System.Windows.Forms.CheckBox checkBoxByte2D4;
        private System.Windows.Forms.CheckBox checkBoxByte2D3;
        private System.Windows.Forms.CheckBox checkBoxByte2D2;
        private System.Windows.Forms.CheckBox checkBoxByte2D1;
        private System.Windows.Forms.CheckBox checkBoxByte2D0;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Label labelByte6Value;
        private System.Windows.Forms.NumericUpDown numericUpDownByte6Value;
        private System.Windows.Forms.Panel panel16;
        private System.Windows.Forms.Label labelByte8Value;
        private System.Windows.Forms.NumericUpDown numericUpDownByte8Value;
        private System.Windows.Forms.Panel panel17;
        private System.Windows.Forms.CheckBox checkBoxOption1;
        /// <summary>
        /// Dialog buttons. What closing the dialog returns depends on how these are wired when the
        /// controls are set up.
        /// </summary>
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxOption2;
        /// <summary>
        /// The BytesRightToLeft setter writes its value into this check box's Checked state, so the
        /// check box follows the property whenever the property is set.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxBytesRightToLeft;

        #endregion

        /// <summary>
        /// Buffer of 1000 bytes, all zero at construction, which is larger than the eight bytes the
        /// form shows.
        /// </summary>
        byte[] ByteValues = new byte[1000];

        /// <summary>
        /// Builds the controls first, then gathers the bit labels and value labels into index-based
        /// arrays. The check box arrays and numBytesValues are left unassigned here.
        /// </summary>
        public FormEditPGN()
        {
            // Must come first: until the controls exist, every control field is null, and the
            // arrays below would capture nulls that stay in the arrays.
            InitializeControls();

            // Element i is byte 8's Bit i label. For example, ByteBitLabels8[3] is labelByte8Bit3,
            // so a bit number can index the array directly.
            ByteBitLabels8 = new Label[]{this.labelByte8Bit0, this.labelByte8Bit1, this.labelByte8Bit2, this.labelByte8Bit3, this.labelByte8Bit4,
                                         this.labelByte8Bit5, this.labelByte8Bit6, this.labelByte8Bit7};

            // Same bit-number order for byte 7.
            ByteBitLabels7 = new Label[]{this.labelByte7Bit0, this.labelByte7Bit1, this.labelByte7Bit2, this.labelByte7Bit3, this.labelByte7Bit4,
                                         this.labelByte7Bit5, this.labelByte7Bit6, this.labelByte7Bit7};

            // Same bit-number order for byte 6.
            ByteBitLabels6 = new Label[]{this.labelByte6Bit0, this.labelByte6Bit1, this.labelByte6Bit2, this.labelByte6Bit3, this.labelByte6Bit4,
                                         this.labelByte6Bit5, this.labelByte6Bit6, this.labelByte6Bit7};

            // Same bit-number order for byte 5.
            ByteBitLabels5 = new Label[]{this.labelByte5Bit0, this.labelByte5Bit1, this.labelByte5Bit2, this.labelByte5Bit3, this.labelByte5Bit4,
                                         this.labelByte5Bit5, this.labelByte5Bit6, this.labelByte5Bit7};

            // Same bit-number order for byte 4.
            ByteBitLabels4 = new Label[]{this.labelByte4Bit0, this.labelByte4Bit1, this.labelByte4Bit2, this.labelByte4Bit3, this.labelByte4Bit4,
                                         this.labelByte4Bit5, this.labelByte4Bit6, this.labelByte4Bit7};

            // Same bit-number order for byte 3.
            ByteBitLabels3 = new Label[]{this.labelByte3Bit0, this.labelByte3Bit1, this.labelByte3Bit2, this.labelByte3Bit3, this.labelByte3Bit4,
                                         this.labelByte3Bit5, this.labelByte3Bit6, this.labelByte3Bit7};

            // Same bit-number order for byte 2.
            ByteBitLabels2 = new Label[]{this.labelByte2Bit0, this.labelByte2Bit1, this.labelByte2Bit2, this.labelByte2Bit3, this.labelByte2Bit4,
                                         this.labelByte2Bit5, this.labelByte2Bit6, this.labelByte2Bit7};

            // Same bit-number order for byte 1.
            ByteBitLabels1 = new Label[]{this.labelByte1Bit0, this.labelByte1Bit1, this.labelByte1Bit2, this.labelByte1Bit3, this.labelByte1Bit4,
                                         this.labelByte1Bit5, this.labelByte1Bit6, this.labelByte1Bit7};

            // Listed from byte 8 down to byte 1, the reverse of the bit arrays' ascending order.
            // For example, ByteValueLabels[0] is labelByte8Value and ByteValueLabels[7] is
            // labelByte1Value, so code that indexes by byte number N must use 8 - N.
            ByteValueLabels = new Label[]{this.labelByte8Value, this.labelByte7Value, this.labelByte6Value, this.labelByte5Value,
                                          this.labelByte4Value, this.labelByte3Value, this.labelByte2Value, this.labelByte1Value};
        }
    }
}
