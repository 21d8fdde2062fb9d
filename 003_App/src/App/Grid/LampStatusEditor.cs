/*
 * Edits one J1939 lamp entry (MIL, AWL, RSL or PL) of a DTC inside a DataGridView cell, as the
 * grid's hosted editing control. When the grid sets the row index, the control finds the DTC
 * through the current row header's Tag, picks the lamp by the column header text, snapshots it and
 * checks the matching radio buttons. Each radio change writes into the lamp status and commits at
 * once, putting its text and a lamp colour into the current cell. Return commits again; Escape or
 * the cancel button restores the snapshot and commits that. The grid must set
 * EditingControlDataGridView before the row index.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Items;


namespace App.Grid
{
    /// <summary>
    /// Two radio groups sit beside the check and cancel buttons: lamp state in panelLamp and flash
    /// state in panelFlash. Because they are in separate panels, choosing a lamp state never clears
    /// the flash choice.
    /// </summary>
    class LampStatusEditor : UserControl, IDataGridViewEditingControl
    {
        #region Üye Degiskenleri

        DataGridView dataGridView;
        bool valueChanged;
        int rowIndex;
        /// <summary>
        /// The lamp entry being edited, taken from the DTC's Status_Full; the radio handlers and
        /// the Escape path write into it.
        /// </summary>
        J1939_DM_OneLampAndFlashStatus lampStatus;
        /// <summary>
        /// Holds both fields of lampStatus as they were when the row index was set, so Escape can
        /// put back the values from before this edit.
        /// </summary>
        J1939_DM_OneLampAndFlashStatus originalLampStatus;
        /// <summary>
        /// Assigned only when the row header Tag is a FilterContext whose DataReference_1 is a DTC.
        /// </summary>
        SAE_Item_DTC dtcItem;

        IContainer components;
        RadioButton rbtnOn;
        RadioButton rbtnOff;
        RadioButton rbtnNot;
        RadioButton rbtnFast;
        RadioButton rbtnSlow;
        Label lblLampBasic;
        Label lblFlashBasic;
        Panel panelLamp;
        Panel panelFlash;
        RadioButton rbtnNA;
        Button btnCheck;
        Button btnCancel;


        /// <summary>
        /// Chooses which static colour CommitLampStatus uses to mark an ON lamp.
        /// </summary>
        enum LampSource  // MIL,AWL,RSL ve PL Lambalarin HexColor Ayari kullanilir.
        {
            MilLamp,
            AwlLamp,
            RslLamp,
            PlLamp
        }
        /// <summary>
        /// Stays AWL until a MIL, AWL, RSL or PL column header is matched.
        /// </summary>
        LampSource lampSource = LampSource.AwlLamp;

        int editingColIndex;
        string value;

        #endregion

        #region Sabit Degiskenler

        /// <summary>
        /// These are public and static, so a change affects every editor and applies to cells
        /// coloured after the change.
        /// </summary>
        public static Color MilColor = Color.LightBlue;  // MIL Lampasi
        public static Color AwlColor = Color.LightGoldenrodYellow; // AWL Lampasi
        public static Color RslColor = Color.LightPink; // RSL Lampasi
        public static Color PlColor = Color.LightGreen; // PL Lampasi

        #endregion

        #region Konstruktor

        /// <summary>
        /// Only builds the child controls; no lamp is loaded until EditingControlRowIndex is set.
        /// </summary>
        public LampStatusEditor() : base()
        {
            InitializeComponent(); 
        }

        #endregion

        #region Propertylar

        public int EditingColIndex
        {
            get { return editingColIndex; }
            set { editingColIndex = value; }
        }
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        #endregion

        #region Test Metodu

        /// <summary>
        /// Writes the text of lampStatus into the grid's current cell, not the row held in
        /// rowIndex, then colours that cell by lampSource. It needs dataGridView and its
        /// CurrentCell to be set. Only LampStatus decides the colour; LampFlashStatus appears in
        /// the text alone.
        /// </summary>
        private void CommitLampStatus()
        {

            dataGridView.CurrentCell.Value = lampStatus.ToString();


            // RENKLER ICIN BAKILIYOR
            switch (lampSource)
            {
                // Example: in a MIL column with LampStatus ON, the cell turns LightBlue; with OFF
                // or NA it turns White. The other three cases follow the same pattern with their
                // own colours.
                case LampSource.MilLamp:

                    if (lampStatus.LampStatus == J1939_DM_LampStatusEnum.ON)  //ACIK OLAN VAR MI? 
                    {
                        // SelectionBackColor is set as well, so the cell keeps its colour while it
                        // is selected.
                        dataGridView.CurrentCell.Style.BackColor = MilColor;
                        dataGridView.CurrentCell.Style.SelectionBackColor = MilColor;
                    }
                    else
                    {
                        dataGridView.CurrentCell.Style.BackColor = Color.White;
                        dataGridView.CurrentCell.Style.SelectionBackColor = Color.White;
                    }

                    break;

                case LampSource.AwlLamp:

                    if (lampStatus.LampStatus == J1939_DM_LampStatusEnum.ON)
                    {
                        dataGridView.CurrentCell.Style.BackColor = AwlColor;
                        dataGridView.CurrentCell.Style.SelectionBackColor = AwlColor;
                    }
                    else
                    {
                        dataGridView.CurrentCell.Style.BackColor = Color.White;
                        dataGridView.CurrentCell.Style.SelectionBackColor = Color.White;
                    }

                    break;

                case LampSource.RslLamp:

                    if (lampStatus.LampStatus == J1939_DM_LampStatusEnum.ON)
                    {
                        dataGridView.CurrentCell.Style.BackColor = RslColor;
                        dataGridView.CurrentCell.Style.SelectionBackColor = RslColor;
                    }
                    else
                    {
                        dataGridView.CurrentCell.Style.BackColor = Color.White;
                        dataGridView.CurrentCell.Style.SelectionBackColor = Color.White;
                    }

                    break;

                case LampSource.PlLamp:

                    if (lampStatus.LampStatus == J1939_DM_LampStatusEnum.ON)
                    {
                        dataGridView.CurrentCell.Style.BackColor = PlColor;
                        dataGridView.CurrentCell.Style.SelectionBackColor = PlColor;
                    }
                    else
                    {
                        dataGridView.CurrentCell.Style.BackColor = Color.White;
                        dataGridView.CurrentCell.Style.SelectionBackColor = Color.White;
                    }

                    break;

            }

            // Buny LampSatus eskiden hangi rengi aliyor idiyse onu verebilmek icindir.
            if (dataGridView is AddressGrid)
            {
                (dataGridView as AddressGrid).RefreshLampColors();
            }
        }

        /// <summary>
        /// The Return check runs before Escape is rewritten. A cancelled edit puts the snapshot
        /// back and commits it, so the cell shows its old text and colour again.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                CommitLampStatus();
            }

            if (keyData == Keys.Escape)
            {
                // Both fields are copied back into lampStatus and then committed, so the cell's
                // text and colour show the old values.
                lampStatus.LampStatus = originalLampStatus.LampStatus;
                lampStatus.LampFlashStatus = originalLampStatus.LampFlashStatus;
                CommitLampStatus();
                keyData = Keys.Return;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// In WinForms key preprocessing, this runs before ProcessDialogKey. Unlike that method, it
        /// restores and commits on Escape but passes Escape to the base unchanged.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                CommitLampStatus();
            }
            if (keyData == Keys.Escape)
            {
                lampStatus.LampStatus = originalLampStatus.LampStatus;
                lampStatus.LampFlashStatus = originalLampStatus.LampFlashStatus;
                CommitLampStatus();

            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Setting Checked raises CheckedChanged, whose handlers write the same value back into
        /// lampStatus and the cell. A value outside the listed cases leaves the previous radio
        /// button checked, which is OFF and SLOW from the designer.
        /// </summary>
        private void ShowLampStatus()
        {
            // Setting a button that is already checked raises no CheckedChanged, so nothing is
            // committed for that group here.
            switch (lampStatus.LampStatus)
            {
                case J1939_DM_LampStatusEnum.OFF:
                    rbtnOff.Checked = true;
                    break;
                case J1939_DM_LampStatusEnum.ON:
                    rbtnOn.Checked = true;
                    break;
                case J1939_DM_LampStatusEnum.NA:
                    rbtnNA.Checked = true;
                    break;
            }

            switch (lampStatus.LampFlashStatus)
            {
                case J1939_DM_LampFlashStatusEnum.SLOW:
                    rbtnSlow.Checked = true;
                    break;
                case J1939_DM_LampFlashStatusEnum.FAST:
                    rbtnFast.Checked = true;
                    break;
                case J1939_DM_LampFlashStatusEnum.NOT:
                    rbtnNot.Checked = true;
                    break;
            }

        }


        #endregion

        #region KOMUTLAR

        /// <summary>
        /// The value reported to the grid is always the text of lampStatus; whatever the grid
        /// assigns through the setter is ignored.
        /// </summary>
        public object EditingControlFormattedValue
        {
            get
            {
                return lampStatus.ToString();
            }
            set
            {
            }
        }

        // Degeri Grid.e bildirir.
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        // Defauft Font Setting ayarlari verildi.
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font is taken from the cell style; cell colours come from CommitLampStatus.
            this.Font = dataGridViewCellStyle.Font;
        }

        // Row Degerini Geri Bildirir
        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set
            {
                rowIndex = value;
                // Reads the grid's CurrentCell and CurrentRow rather than the index just stored,
                // so dataGridView must already be set.
                int colIndex = dataGridView.CurrentCell.ColumnIndex;

                // If the Tag is not a FilterContext holding a DTC, nothing is loaded and
                // lampStatus keeps its earlier value.
                FilterContext head = dataGridView.CurrentRow.HeaderCell.Tag as FilterContext;

                if (head != null)
                {
                    if (head.DataReference_1 is SAE_Item_DTC)
                    {
                        dtcItem = head.DataReference_1 as SAE_Item_DTC;

                        // The column header text picks the lamp. For example, header "RSL" loads
                        // StatusRSL and sets RslLamp, so a later ON colours the cell LightPink.
                        // Matching is exact and case-sensitive.
                        switch (dataGridView.Columns[colIndex].HeaderText)
                        {
                            case "MIL":
                                lampStatus = dtcItem.Status_Full.StatusMIL;
                                lampSource = LampSource.MilLamp;
                                break;

                            case "AWL":
                                lampStatus = dtcItem.Status_Full.StatusAWL;
                                lampSource = LampSource.AwlLamp;
                                break;

                            case "RSL":
                                lampStatus = dtcItem.Status_Full.StatusRSL;
                                lampSource = LampSource.RslLamp;
                                break;

                            case "PL":
                                lampStatus = dtcItem.Status_Full.StatusPL;
                                lampSource = LampSource.PlLamp;
                                break;
                        }


                        // Creates a new object and copies both fields into it, so later changes to
                        // lampStatus don't alter the snapshot.
                        originalLampStatus = new J1939_DM_OneLampAndFlashStatus();
                        originalLampStatus.LampStatus = lampStatus.LampStatus;
                        originalLampStatus.LampFlashStatus = lampStatus.LampFlashStatus;

                        // Runs last so that the CheckedChanged commits it triggers see the loaded
                        // lamp and lampSource.
                        ShowLampStatus();
                    }
                }
            }
        }
        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops Shift, Control and Alt, so Shift+Down counts as Down.
            Keys keyPressed = key & Keys.KeyCode;

            // Check that the Key is the Enter key or a navigation key (PageUp through Down)
            if (keyPressed == Keys.Return || (keyPressed >= Keys.PageUp && keyPressed <= Keys.Down))
            {
                // Return and the page, End, Home and arrow keys (PageUp through Down in the Keys
                // enum) are kept by the editor.
                return true; // We Want this Key
            }

            // For any other key, the editor takes the key only if the grid does not want it. For
            // example, when the grid wants Tab, this returns false.
            return !dataGridViewWantsInputKey;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            //No preparation needs to be done.
        }

        public bool RepositionEditingControlOnValueChange
        {
            // The grid never moves or resizes the control because its value changed.
            get { return false; }
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        #endregion // KOMUTLAR

        #region EVENTLAR

        /// <summary>
        /// Commits the grid's pending edit as soon as its current cell is marked dirty, without
        /// waiting for the cell to lose focus.
        /// </summary>
        void GridCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Eklenen EventHandler ile Grid'in sabit calismasi saglanir.
            if ((sender as DataGridView).IsCurrentCellDirty)
            {
                (sender as DataGridView).CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        void GridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// CheckedChanged fires for both the button being cleared and the one being set. Only the
        /// one being set writes a value, and commits it at once: the DTC's lamp has changed, so
        /// the cell's text and colour follow it however the edit ends.
        /// </summary>
        void rbtnOff_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                lampStatus.LampStatus = J1939_DM_LampStatusEnum.OFF;
                CommitLampStatus();
            }
        }


        void rbtnOn_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                lampStatus.LampStatus = J1939_DM_LampStatusEnum.ON;
                CommitLampStatus();
            }
        }

        void rbtnSlow_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                lampStatus.LampFlashStatus = J1939_DM_LampFlashStatusEnum.SLOW;
                CommitLampStatus();
            }
        }


        void rbtnFast_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                lampStatus.LampFlashStatus = J1939_DM_LampFlashStatusEnum.FAST;
                CommitLampStatus();
            }
        }

        void rbtnNot_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                lampStatus.LampFlashStatus = J1939_DM_LampFlashStatusEnum.NOT;
                CommitLampStatus();
            }
        }


        /// <summary>
        /// NA sets only LampStatus; like OFF, it leaves the cell white.
        /// </summary>
        void rbtnNA_CheckedChanged(object sender, EventArgs e)
        {
            if ((sender as RadioButton).Checked)
            {
                lampStatus.LampStatus = J1939_DM_LampStatusEnum.NA;
                CommitLampStatus();
            }
        }




        void btnCheck_Click(object sender, EventArgs e)
        {
            // Acts exactly like pressing Return: commits the current lamp status.
            ProcessDialogKey(Keys.Return);
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            // Takes the Escape path of ProcessDialogKey: the snapshot is restored and committed,
            // and the base is handed Return.
            ProcessDialogKey(Keys.Escape);
        }

        #endregion // EVENTS

        #region KULLANILMIYAN METOTLAR

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region COMPONENT DESIGNER KODLARI

        /// <summary>
        /// OFF and SLOW get Checked = true before their CheckedChanged handlers are attached. As a
        /// result, no commit runs during construction, while dataGridView is still null. The
        /// control is laid out at 253 by 48, with the buttons on the left and the lamp and flash
        /// panels stacked on the right.
        /// </summary>
        void InitializeComponent()
        {
            this.rbtnOn = new RadioButton();
            this.rbtnOff = new RadioButton();
            this.rbtnNot = new RadioButton();
            this.rbtnFast = new RadioButton();
            this.rbtnSlow = new RadioButton();
            this.lblLampBasic = new Label();
            this.lblFlashBasic = new Label();
            this.panelLamp = new Panel();
            this.rbtnNA = new RadioButton();
            this.panelFlash = new Panel();
            this.btnCheck = new Button();
            this.btnCancel = new Button();

            this.panelLamp.SuspendLayout();
            this.panelFlash.SuspendLayout();
            this.SuspendLayout();

            // rbtnOn
            this.rbtnOn.AutoSize = true;
            this.rbtnOn.Location = new System.Drawing.Point(109, 3);
            this.rbtnOn.Name = "ON";
            this.rbtnOn.Size = new System.Drawing.Size(41, 17);
            this.rbtnOn.TabIndex = 1;
            this.rbtnOn.TabStop = true;
            this.rbtnOn.Text = "ON";
            this.rbtnOn.UseVisualStyleBackColor = true;
            this.rbtnOn.CheckedChanged += new EventHandler(this.rbtnOn_CheckedChanged);

            // rbtnOff
            this.rbtnOff.AutoSize = true;
            this.rbtnOff.Checked = true;
            this.rbtnOff.Location = new System.Drawing.Point(50, 3);
            this.rbtnOff.Name = "OFF";
            this.rbtnOff.Size = new System.Drawing.Size(45, 17);
            this.rbtnOff.TabIndex = 0;
            this.rbtnOff.TabStop = true;
            this.rbtnOff.Text = "OFF";
            this.rbtnOff.UseVisualStyleBackColor = true;
            this.rbtnOff.CheckedChanged += new EventHandler(this.rbtnOff_CheckedChanged);

            // rbtnNot
            this.rbtnNot.AutoSize = true;
            this.rbtnNot.Location = new System.Drawing.Point(163, 3);
            this.rbtnNot.Name = "NOT";
            this.rbtnNot.Size = new System.Drawing.Size(51, 17);
            this.rbtnNot.TabIndex = 3;
            this.rbtnNot.TabStop = true;
            this.rbtnNot.Text = "NOT";
            this.rbtnNot.UseVisualStyleBackColor = true;
            this.rbtnNot.CheckedChanged += new EventHandler(this.rbtnNot_CheckedChanged);

            // rbtnFast
            this.rbtnFast.AutoSize = true;
            this.rbtnFast.Location = new System.Drawing.Point(109, 3);
            this.rbtnFast.Name = "FAST";
            this.rbtnFast.Size = new System.Drawing.Size(52, 17);
            this.rbtnFast.TabIndex = 2;
            this.rbtnFast.TabStop = true;
            this.rbtnFast.Text = "FAST";
            this.rbtnFast.UseVisualStyleBackColor = true;
            this.rbtnFast.CheckedChanged += new EventHandler(this.rbtnFast_CheckedChanged);

            // rbtnSlow
            this.rbtnSlow.AutoSize = true;
            this.rbtnSlow.Checked = true;
            this.rbtnSlow.Location = new System.Drawing.Point(50, 3);
            this.rbtnSlow.Name = "SLOW";
            this.rbtnSlow.Size = new System.Drawing.Size(57, 17);
            this.rbtnSlow.TabIndex = 1;
            this.rbtnSlow.TabStop = true;
            this.rbtnSlow.Text = "SLOW";
            this.rbtnSlow.UseVisualStyleBackColor = true;
            this.rbtnSlow.CheckedChanged += new EventHandler(this.rbtnSlow_CheckedChanged);

            // lblLampBasic
            this.lblLampBasic.AutoSize = true;
            this.lblLampBasic.ForeColor = System.Drawing.Color.Red;
            this.lblLampBasic.Location = new System.Drawing.Point(3, 5);
            this.lblLampBasic.Name = "LblLampBasic";
            this.lblLampBasic.Size = new System.Drawing.Size(36, 13);
            this.lblLampBasic.TabIndex = 4;
            this.lblLampBasic.Text = "LAMBA";

            // lblFlashBasic
            this.lblFlashBasic.AutoSize = true;
            this.lblFlashBasic.ForeColor = System.Drawing.Color.Red;
            this.lblFlashBasic.Location = new System.Drawing.Point(3, 5);
            this.lblFlashBasic.Name = "LblFlashBasic";
            this.lblFlashBasic.Size = new System.Drawing.Size(41, 13);
            this.lblFlashBasic.TabIndex = 5;
            this.lblFlashBasic.Text = "FLASH";

            // panelLamp
            this.panelLamp.Controls.Add(this.rbtnNA);
            this.panelLamp.Controls.Add(this.rbtnOn);
            this.panelLamp.Controls.Add(this.rbtnOff);
            this.panelLamp.Controls.Add(this.lblLampBasic);
            this.panelLamp.Location = new System.Drawing.Point(34, 1);
            this.panelLamp.Margin = new System.Windows.Forms.Padding(0);
            this.panelLamp.Name = "panelLAMP";
            this.panelLamp.Size = new System.Drawing.Size(212, 23);
            this.panelLamp.TabIndex = 6;

            // rbtnNA
            this.rbtnNA.AutoSize = true;
            this.rbtnNA.Location = new System.Drawing.Point(163, 3);
            this.rbtnNA.Name = "rbtnNA";
            this.rbtnNA.Size = new System.Drawing.Size(45, 17);
            this.rbtnNA.TabIndex = 5;
            this.rbtnNA.TabStop = true;
            this.rbtnNA.Text = "N/A";
            this.rbtnNA.UseVisualStyleBackColor = true;
            this.rbtnNA.CheckedChanged += new EventHandler(this.rbtnNA_CheckedChanged);

            // panelFlash
            this.panelFlash.Controls.Add(this.rbtnSlow);
            this.panelFlash.Controls.Add(this.rbtnFast);
            this.panelFlash.Controls.Add(this.lblFlashBasic);
            this.panelFlash.Controls.Add(this.rbtnNot);
            this.panelFlash.Location = new System.Drawing.Point(34, 24);
            this.panelFlash.Margin = new System.Windows.Forms.Padding(0);
            this.panelFlash.Name = "panelFLASH";
            this.panelFlash.Size = new System.Drawing.Size(217, 23);
            this.panelFlash.TabIndex = 7;

            // btnCheck
            this.btnCheck.BackColor = System.Drawing.Color.LightGreen;
            this.btnCheck.FlatStyle = FlatStyle.Flat;
            this.btnCheck.Location = new System.Drawing.Point(1, 1);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(32, 23);
            this.btnCheck.TabIndex = 8;
            this.btnCheck.Text = "ˇ";
            this.btnCheck.UseVisualStyleBackColor = false;
            this.btnCheck.Click += new EventHandler(this.btnCheck_Click);

            // btnCancel
            this.btnCancel.BackColor = System.Drawing.Color.LightCoral;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(1, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(32, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "X";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            // conLightControl2
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.panelFlash);
            this.Controls.Add(this.panelLamp);
            this.Name = "conLightControl2";
            this.Size = new System.Drawing.Size(253, 48);

            this.panelLamp.ResumeLayout(false);
            this.panelLamp.PerformLayout();
            this.panelFlash.ResumeLayout(false);
            this.panelFlash.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }

}
