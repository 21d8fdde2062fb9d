using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Declaration;
using AssemblyLoading;

namespace LanveNix
{
    public class FormEditECU : Form
    {
        public string NameECU { get => textBoxNameECU.Text; set => textBoxNameECU.Text = value; }
        public byte SourceAddress { get => (byte)numericUpDownSA.Value; set => numericUpDownSA.Value = value; }
        public bool SPN_TX_Visible { get => checkBox_EnableSPN_TX.Checked; set => checkBox_EnableSPN_TX.Checked = value; }
        public bool DM_TX_Visible { get => checkBox1_EnableDM_TX.Checked; set => checkBox1_EnableDM_TX.Checked = value; }
        public Color TopColor { get => buttonColorPickerTop.BackColor; set { buttonColorPickerTop.BackColor = value; panelColorPickerTop.BackColor = value; } }
        public string NetworkMemberString { get => networkMemberString; set => networkMemberString = value; }
        public List<Manufacturer> Manufacturers { get => manufacturers; set => manufacturers = value; }

        string networkMemberString;
        List<Manufacturer> manufacturers;

        private IContainer components;
        private NumericUpDown numericUpDownSA;
        private Label labelSA;
        private CheckBox checkBox_EnableSPN_TX;
        private Button buttonEditNAME;
        private CheckBox checkBox1_EnableDM_TX;
        private Label labelName;
        private TextBox textBoxNameECU;
        private Button buttonColorPickerTop;
        private Button buttonOK;
        private Button buttonCancel;
        private Panel panelColorPickerTop;

        public FormEditECU()
        {
            InitializeComponent();
        }

        private void buttonColorPickerTop_Click(object sender, EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.TopColor = colorDialog.Color;
            }
        }

        private void buttonEditNAME_Click(object sender, EventArgs e)
        {
            FormNAME formNAME = new FormNAME() { NetworkMemberString = this.NetworkMemberString ,Manufacturers=manufacturers};
            if (formNAME.ShowDialog()==System.Windows.Forms.DialogResult.OK)
            {
                this.NetworkMemberString = formNAME.NetworkMemberString;
            }
            formNAME.Dispose();
        }

        private void numericUpDownSA_Enter(object sender, EventArgs e)
        {
            this.numericUpDownSA.Select(0, this.numericUpDownSA.Value.ToString().Length);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormEditECU));
            this.numericUpDownSA = new NumericUpDown();
            this.labelSA = new Label();
            this.checkBox_EnableSPN_TX = new CheckBox();
            this.buttonEditNAME = new Button();
            this.checkBox1_EnableDM_TX = new CheckBox();
            this.labelName = new Label();
            this.textBoxNameECU = new TextBox();
            this.buttonColorPickerTop = new Button();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.panelColorPickerTop = new Panel();
            ((ISupportInitialize)this.numericUpDownSA).BeginInit();
            this.panelColorPickerTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericUpDownSA
            // 
            this.numericUpDownSA.Location = new Point(59, 75);
            this.numericUpDownSA.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDownSA.Name = StringTable.GetString(499);
            this.numericUpDownSA.Size = new Size(57, 20);
            this.numericUpDownSA.TabIndex = 2;
            this.numericUpDownSA.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownSA.Enter += new EventHandler(this.numericUpDownSA_Enter);
            // 
            // labelSA
            // 
            this.labelSA.AutoSize = true;
            this.labelSA.Location = new Point(17, 77);
            this.labelSA.Name = StringTable.GetString(518);
            this.labelSA.Size = new Size(24, 13);
            this.labelSA.TabIndex = 20;
            this.labelSA.Text = StringTable.GetString(531);
            // 
            // checkBox_EnableSPN_TX
            // 
            this.checkBox_EnableSPN_TX.AutoSize = true;
            this.checkBox_EnableSPN_TX.Location = new Point(275, 50);
            this.checkBox_EnableSPN_TX.Name = StringTable.GetString(538);
            this.checkBox_EnableSPN_TX.Size = new Size(135, 17);
            this.checkBox_EnableSPN_TX.TabIndex = 3;
            this.checkBox_EnableSPN_TX.Text = StringTable.GetString(575);
            this.checkBox_EnableSPN_TX.UseVisualStyleBackColor = true;
            // 
            // buttonEditNAME
            // 
            this.buttonEditNAME.FlatStyle = FlatStyle.Flat;
            this.buttonEditNAME.ForeColor = Color.Red;
            this.buttonEditNAME.Location = new Point(59, 101);
            this.buttonEditNAME.Name = StringTable.GetString(622);
            this.buttonEditNAME.Size = new Size(154, 21);
            this.buttonEditNAME.TabIndex = 24;
            this.buttonEditNAME.Tag = StringTable.GetString(647);
            this.buttonEditNAME.Text = StringTable.GetString(650);
            this.buttonEditNAME.UseVisualStyleBackColor = true;
            this.buttonEditNAME.Click += new EventHandler(this.buttonEditNAME_Click);
            // 
            // checkBox1_EnableDM_TX
            // 
            this.checkBox1_EnableDM_TX.AutoSize = true;
            this.checkBox1_EnableDM_TX.Location = new Point(275, 73);
            this.checkBox1_EnableDM_TX.Name = StringTable.GetString(699);
            this.checkBox1_EnableDM_TX.Size = new Size(130, 17);
            this.checkBox1_EnableDM_TX.TabIndex = 4;
            this.checkBox1_EnableDM_TX.Text = StringTable.GetString(734);
            this.checkBox1_EnableDM_TX.UseVisualStyleBackColor = true;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new Point(17, 54);
            this.labelName.Name = StringTable.GetString(779);
            this.labelName.Size = new Size(38, 13);
            this.labelName.TabIndex = 25;
            this.labelName.Text = StringTable.GetString(792);
            // 
            // textBoxNameECU
            // 
            this.textBoxNameECU.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxNameECU.Location = new Point(59, 50);
            this.textBoxNameECU.Name = StringTable.GetString(803);
            this.textBoxNameECU.Size = new Size(207, 20);
            this.textBoxNameECU.TabIndex = 1;
            // 
            // buttonColorPickerTop
            // 
            this.buttonColorPickerTop.FlatAppearance.MouseOverBackColor = Color.Yellow;
            this.buttonColorPickerTop.FlatStyle = FlatStyle.Flat;
            this.buttonColorPickerTop.Location = new Point(114, 2);
            this.buttonColorPickerTop.Name = StringTable.GetString(818);
            this.buttonColorPickerTop.Size = new Size(154, 23);
            this.buttonColorPickerTop.TabIndex = 81;
            this.buttonColorPickerTop.Text = StringTable.GetString(851);
            this.buttonColorPickerTop.UseVisualStyleBackColor = true;
            this.buttonColorPickerTop.Click += new EventHandler(this.buttonColorPickerTop_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = Color.LightGreen;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatAppearance.MouseOverBackColor = Color.Yellow;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Location = new Point(252, 101);
            this.buttonOK.Name = StringTable.GetString(870);
            this.buttonOK.Size = new Size(74, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = StringTable.GetString(883);
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = Color.PapayaWhip;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatAppearance.MouseOverBackColor = Color.Yellow;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Location = new Point(331, 101);
            this.buttonCancel.Name = StringTable.GetString(888);
            this.buttonCancel.Size = new Size(74, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = StringTable.GetString(909);
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // panelColorPickerTop
            // 
            this.panelColorPickerTop.BorderStyle = BorderStyle.FixedSingle;
            this.panelColorPickerTop.Controls.Add(this.buttonColorPickerTop);
            this.panelColorPickerTop.Location = new Point(20, 4);
            this.panelColorPickerTop.Name = StringTable.GetString(922);
            this.panelColorPickerTop.Size = new Size(385, 29);
            this.panelColorPickerTop.TabIndex = 84;
            // 
            // FormEditECU
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(416, 133);
            this.Controls.Add(this.panelColorPickerTop);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxNameECU);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.numericUpDownSA);
            this.Controls.Add(this.labelSA);
            this.Controls.Add(this.checkBox_EnableSPN_TX);
            this.Controls.Add(this.buttonEditNAME);
            this.Controls.Add(this.checkBox1_EnableDM_TX);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject(StringTable.GetString(400));
            this.Name = StringTable.GetString(941);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringTable.GetString(964);
            ((ISupportInitialize)this.numericUpDownSA).EndInit();
            this.panelColorPickerTop.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
