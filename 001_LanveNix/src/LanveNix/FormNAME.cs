/*
 * Edits the fields of a J1939_NetworkMember in a dialog. Assigning the member or its XML string
 * fills one check box and eight numeric controls. Reading either property first copies the
 * controls back into the stored object. A grid bound to a manufacturer list lets the user copy the
 * selected row's code into the manufacturer code control. A member or string must be assigned
 * before either property is read, because both getters write into the stored object.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Declaration;

namespace LanveNix
{
    public class FormNAME : Form
    {
        #region Constructor
        public FormNAME()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Class Properties
        /// <summary>
        /// The getter copies the control values into the stored object before returning it, so a
        /// read after Cancel still picks up whatever the controls hold. With nothing assigned, it
        /// dereferences null. The setter keeps the caller's instance and refreshes the controls
        /// from it.
        /// </summary>
        public Zaltarix.SAE_J1939.SAE_Interface.J1939_NetworkMember NetworkMember
        {
            get
            {
                setNetworkMember();
                return _NetworkMember;
            }
            set
            {
                _NetworkMember = value;
                setFormUIProperties();
            }
        }

        /// <summary>
        /// The getter serializes through NetworkMember, so the XML reflects the current controls,
        /// not the last string assigned.
        /// </summary>
        public string NetworkMemberString
        {
            get
            {
                _NetworkMemberString = this.NetworkMember.ToXML_string();
                return this._NetworkMemberString;
            }
            set
            {
                _NetworkMemberString = value;
                setNetworkMemberString(value);
            }
        }

        public List<Manufacturer> Manufacturers
        {
            get { return _Manufacturers; }
            // The grid is bound to this same list, so row indexes match list indexes, which
            // buttonGetManCode_Click relies on.
            set { _Manufacturers = value; dataGridView1.DataSource = value; }
        }
        #endregion

        #region Private Class Properties
        J1939_NetworkMember _NetworkMember;
        string _NetworkMemberString;
        List<Manufacturer> _Manufacturers;
        #endregion

        #region Private Class Methods
        /// <summary>
        /// A NumericUpDown throws if its Value is set above its Maximum. For example, an
        /// IndustryGroup of 8 fails against its maximum of 7, so an out-of-range member stops
        /// partway through filling the controls.
        /// </summary>
        private void setFormUIProperties()
        {
            checkBoxArbitraryAddressCapabale.Checked = _NetworkMember.ArbitraryAddressCapable;
            numericUpDownECU_Instance.Value = _NetworkMember.ECU_Instance;
            numericUpDownFunction.Value = _NetworkMember.Function;
            numericUpDownFunctionInstance.Value = _NetworkMember.FunctionInstance;
            numericUpDownIdentityNumber.Value = _NetworkMember.IdentityNumber;
            numericUpDownIndustryGroup.Value = _NetworkMember.IndustryGroup;
            numericUpDownManufacturerCode.Value = _NetworkMember.ManufacturerCode;
            numericUpDownVehicleSystem.Value = _NetworkMember.VehicleSystem;
            numericUpDownVehicleSystemInstance.Value = _NetworkMember.VehicleSystemInstance;
        }

        /// <summary>
        /// The uint casts hold because no numeric control changes its default Minimum of zero or
        /// its default of no decimal places.
        /// </summary>
        private void setNetworkMember()
        {
            _NetworkMember.ArbitraryAddressCapable = checkBoxArbitraryAddressCapabale.Checked;
            _NetworkMember.ECU_Instance = (uint)numericUpDownECU_Instance.Value;
            _NetworkMember.Function = (uint)numericUpDownFunction.Value;
            _NetworkMember.FunctionInstance =(uint) numericUpDownFunctionInstance.Value;
            _NetworkMember.IdentityNumber =(uint) numericUpDownIdentityNumber.Value;
            _NetworkMember.IndustryGroup =(uint) numericUpDownIndustryGroup.Value;
            _NetworkMember.ManufacturerCode =(uint) numericUpDownManufacturerCode.Value;
            _NetworkMember.VehicleSystem =(uint) numericUpDownVehicleSystem.Value;
            _NetworkMember.VehicleSystemInstance =(uint) numericUpDownVehicleSystemInstance.Value;
        }
        #endregion

        #region Control Eveny Handlers
        /// <summary>
        /// This copy runs before the dialog closes with OK. Cancel closes without it.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            setNetworkMember();
        }

        private void buttonGetManCode_Click(object sender, EventArgs e)
        {
            // MultiSelect is off and selection is by full row, so at most one row is selected.
            // With none selected, nothing changes.
            if (dataGridView1.SelectedRows.Count > 0)
            {
                numericUpDownManufacturerCode.Value =
                        Manufacturers[dataGridView1.Rows.IndexOf(dataGridView1.SelectedRows[0])].Code;
            }
        }

        /// <summary>
        /// A new object replaces the current one, so a caller still holding the previous member no
        /// longer sees later edits.
        /// </summary>
        private void setNetworkMemberString(string XMLwtring)
        {
            J1939_NetworkMember nm = new J1939_NetworkMember();
            nm.FromXML_string(XMLwtring);
            this.NetworkMember = nm;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown numericUpDownFunctionInstance;
        private System.Windows.Forms.Label labelFunctionInstance;
        private System.Windows.Forms.NumericUpDown numericUpDownFunction;
        private System.Windows.Forms.Label labelFunction;
        private System.Windows.Forms.NumericUpDown numericUpDownVehicleSystemInstance;
        private System.Windows.Forms.Label labelVehicleSystemInstance;
        private System.Windows.Forms.NumericUpDown numericUpDownVehicleSystem;
        private System.Windows.Forms.Label labelVehicleSystem;
        private System.Windows.Forms.NumericUpDown numericUpDownIndustryGroup;
        private System.Windows.Forms.Label labelIndustryGroup;
        private System.Windows.Forms.Label labelArbitraryAddressCapable;
        private System.Windows.Forms.NumericUpDown numericUpDownECU_Instance;
        private System.Windows.Forms.Label labelECU_Instance;
        private System.Windows.Forms.NumericUpDown numericUpDownIdentityNumber;
        private System.Windows.Forms.Label labelIdentityNumber;
        private System.Windows.Forms.NumericUpDown numericUpDownManufacturerCode;
        private System.Windows.Forms.Label labelManufacturerCode;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.CheckBox checkBoxArbitraryAddressCapabale;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label labelManufacturers;
        private System.Windows.Forms.Button buttonGetManCode;

        /// <summary>
        /// The Maximum values set here bound what setFormUIProperties can load. BeginInit and
        /// EndInit bracket the numeric controls and the grid so their properties apply together.
        /// Layout stays suspended until every control is added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNAME));
            this.numericUpDownFunctionInstance = new System.Windows.Forms.NumericUpDown();
            this.labelFunctionInstance = new System.Windows.Forms.Label();
            this.numericUpDownFunction = new System.Windows.Forms.NumericUpDown();
            this.labelFunction = new System.Windows.Forms.Label();
            this.numericUpDownVehicleSystemInstance = new System.Windows.Forms.NumericUpDown();
            this.labelVehicleSystemInstance = new System.Windows.Forms.Label();
            this.numericUpDownVehicleSystem = new System.Windows.Forms.NumericUpDown();
            this.labelVehicleSystem = new System.Windows.Forms.Label();
            this.numericUpDownIndustryGroup = new System.Windows.Forms.NumericUpDown();
            this.labelIndustryGroup = new System.Windows.Forms.Label();
            this.labelArbitraryAddressCapable = new System.Windows.Forms.Label();
            this.numericUpDownECU_Instance = new System.Windows.Forms.NumericUpDown();
            this.labelECU_Instance = new System.Windows.Forms.Label();
            this.numericUpDownIdentityNumber = new System.Windows.Forms.NumericUpDown();
            this.labelIdentityNumber = new System.Windows.Forms.Label();
            this.numericUpDownManufacturerCode = new System.Windows.Forms.NumericUpDown();
            this.labelManufacturerCode = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.checkBoxArbitraryAddressCapabale = new System.Windows.Forms.CheckBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.labelManufacturers = new System.Windows.Forms.Label();
            this.buttonGetManCode = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFunctionInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFunction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVehicleSystemInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVehicleSystem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIndustryGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownECU_Instance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIdentityNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownManufacturerCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDownFunctionInstance
            // 
            this.numericUpDownFunctionInstance.Location = new System.Drawing.Point(136, 125);
            this.numericUpDownFunctionInstance.Maximum = new decimal(new int[] { 31, 0, 0, 0 });
            this.numericUpDownFunctionInstance.Name = AssemblyLoading.StringTable.Get(6505);
            this.numericUpDownFunctionInstance.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownFunctionInstance.TabIndex = 23;
            this.numericUpDownFunctionInstance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelFunctionInstance
            // 
            this.labelFunctionInstance.AutoSize = true;
            this.labelFunctionInstance.Location = new System.Drawing.Point(17, 127);
            this.labelFunctionInstance.Name = AssemblyLoading.StringTable.Get(3185);
            this.labelFunctionInstance.Size = new System.Drawing.Size(91, 13);
            this.labelFunctionInstance.TabIndex = 22;
            this.labelFunctionInstance.Text = AssemblyLoading.StringTable.Get(6544);
            // 
            // numericUpDownFunction
            // 
            this.numericUpDownFunction.Location = new System.Drawing.Point(136, 102);
            this.numericUpDownFunction.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDownFunction.Name = AssemblyLoading.StringTable.Get(6579);
            this.numericUpDownFunction.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownFunction.TabIndex = 21;
            this.numericUpDownFunction.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelFunction
            // 
            this.labelFunction.AutoSize = true;
            this.labelFunction.Location = new System.Drawing.Point(17, 104);
            this.labelFunction.Name = AssemblyLoading.StringTable.Get(3443);
            this.labelFunction.Size = new System.Drawing.Size(48, 13);
            this.labelFunction.TabIndex = 20;
            this.labelFunction.Text = AssemblyLoading.StringTable.Get(6602);
            // 
            // numericUpDownVehicleSystemInstance
            // 
            this.numericUpDownVehicleSystemInstance.Location = new System.Drawing.Point(136, 79);
            this.numericUpDownVehicleSystemInstance.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
            this.numericUpDownVehicleSystemInstance.Name = AssemblyLoading.StringTable.Get(6619);
            this.numericUpDownVehicleSystemInstance.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownVehicleSystemInstance.TabIndex = 19;
            this.numericUpDownVehicleSystemInstance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelVehicleSystemInstance
            // 
            this.labelVehicleSystemInstance.AutoSize = true;
            this.labelVehicleSystemInstance.Location = new System.Drawing.Point(17, 82);
            this.labelVehicleSystemInstance.Name = AssemblyLoading.StringTable.Get(3415);
            this.labelVehicleSystemInstance.Size = new System.Drawing.Size(120, 13);
            this.labelVehicleSystemInstance.TabIndex = 18;
            this.labelVehicleSystemInstance.Text = AssemblyLoading.StringTable.Get(6668);
            // 
            // numericUpDownVehicleSystem
            // 
            this.numericUpDownVehicleSystem.Location = new System.Drawing.Point(136, 56);
            this.numericUpDownVehicleSystem.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this.numericUpDownVehicleSystem.Name = AssemblyLoading.StringTable.Get(6715);
            this.numericUpDownVehicleSystem.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownVehicleSystem.TabIndex = 17;
            this.numericUpDownVehicleSystem.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelVehicleSystem
            // 
            this.labelVehicleSystem.AutoSize = true;
            this.labelVehicleSystem.Location = new System.Drawing.Point(17, 58);
            this.labelVehicleSystem.Name = AssemblyLoading.StringTable.Get(3230);
            this.labelVehicleSystem.Size = new System.Drawing.Size(77, 13);
            this.labelVehicleSystem.TabIndex = 16;
            this.labelVehicleSystem.Text = AssemblyLoading.StringTable.Get(6748);
            // 
            // numericUpDownIndustryGroup
            // 
            this.numericUpDownIndustryGroup.Location = new System.Drawing.Point(136, 34);
            this.numericUpDownIndustryGroup.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this.numericUpDownIndustryGroup.Name = AssemblyLoading.StringTable.Get(6777);
            this.numericUpDownIndustryGroup.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownIndustryGroup.TabIndex = 15;
            this.numericUpDownIndustryGroup.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelIndustryGroup
            // 
            this.labelIndustryGroup.AutoSize = true;
            this.labelIndustryGroup.Location = new System.Drawing.Point(17, 36);
            this.labelIndustryGroup.Name = AssemblyLoading.StringTable.Get(3269);
            this.labelIndustryGroup.Size = new System.Drawing.Size(74, 13);
            this.labelIndustryGroup.TabIndex = 14;
            this.labelIndustryGroup.Text = AssemblyLoading.StringTable.Get(6810);
            // 
            // labelArbitraryAddressCapable
            // 
            this.labelArbitraryAddressCapable.AutoSize = true;
            this.labelArbitraryAddressCapable.Location = new System.Drawing.Point(17, 14);
            this.labelArbitraryAddressCapable.Name = AssemblyLoading.StringTable.Get(3324);
            this.labelArbitraryAddressCapable.Size = new System.Drawing.Size(126, 13);
            this.labelArbitraryAddressCapable.TabIndex = 12;
            this.labelArbitraryAddressCapable.Text = AssemblyLoading.StringTable.Get(6839);
            // 
            // numericUpDownECU_Instance
            // 
            this.numericUpDownECU_Instance.Location = new System.Drawing.Point(136, 148);
            this.numericUpDownECU_Instance.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this.numericUpDownECU_Instance.Name = AssemblyLoading.StringTable.Get(6890);
            this.numericUpDownECU_Instance.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownECU_Instance.TabIndex = 25;
            this.numericUpDownECU_Instance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelECU_Instance
            // 
            this.labelECU_Instance.AutoSize = true;
            this.labelECU_Instance.Location = new System.Drawing.Point(17, 150);
            this.labelECU_Instance.Name = AssemblyLoading.StringTable.Get(779);
            this.labelECU_Instance.Size = new System.Drawing.Size(100, 13);
            this.labelECU_Instance.TabIndex = 24;
            this.labelECU_Instance.Text = AssemblyLoading.StringTable.Get(6921);
            // 
            // numericUpDownIdentityNumber
            // 
            this.numericUpDownIdentityNumber.Location = new System.Drawing.Point(136, 171);
            this.numericUpDownIdentityNumber.Maximum = new decimal(new int[] { 2097151, 0, 0, 0 });
            this.numericUpDownIdentityNumber.Name = AssemblyLoading.StringTable.Get(6954);
            this.numericUpDownIdentityNumber.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownIdentityNumber.TabIndex = 27;
            this.numericUpDownIdentityNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelIdentityNumber
            // 
            this.labelIdentityNumber.AutoSize = true;
            this.labelIdentityNumber.Location = new System.Drawing.Point(17, 173);
            this.labelIdentityNumber.Name = AssemblyLoading.StringTable.Get(518);
            this.labelIdentityNumber.Size = new System.Drawing.Size(79, 13);
            this.labelIdentityNumber.TabIndex = 26;
            this.labelIdentityNumber.Text = AssemblyLoading.StringTable.Get(6989);
            // 
            // numericUpDownManufacturerCode
            // 
            this.numericUpDownManufacturerCode.Location = new System.Drawing.Point(136, 195);
            this.numericUpDownManufacturerCode.Maximum = new decimal(new int[] { 2047, 0, 0, 0 });
            this.numericUpDownManufacturerCode.Name = AssemblyLoading.StringTable.Get(7020);
            this.numericUpDownManufacturerCode.Size = new System.Drawing.Size(78, 20);
            this.numericUpDownManufacturerCode.TabIndex = 29;
            this.numericUpDownManufacturerCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelManufacturerCode
            // 
            this.labelManufacturerCode.AutoSize = true;
            this.labelManufacturerCode.Location = new System.Drawing.Point(17, 197);
            this.labelManufacturerCode.Name = AssemblyLoading.StringTable.Get(3130);
            this.labelManufacturerCode.Size = new System.Drawing.Size(97, 13);
            this.labelManufacturerCode.TabIndex = 28;
            this.labelManufacturerCode.Text = AssemblyLoading.StringTable.Get(7059);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(476, 221);
            this.buttonCancel.Name = AssemblyLoading.StringTable.Get(888);
            this.buttonCancel.Size = new System.Drawing.Size(69, 23);
            this.buttonCancel.TabIndex = 31;
            this.buttonCancel.Text = AssemblyLoading.StringTable.Get(909);
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OKButton.Location = new System.Drawing.Point(403, 221);
            this.OKButton.Name = AssemblyLoading.StringTable.Get(870);
            this.OKButton.Size = new System.Drawing.Size(69, 23);
            this.OKButton.TabIndex = 30;
            this.OKButton.Text = AssemblyLoading.StringTable.Get(883);
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // checkBoxArbitraryAddressCapabale
            // 
            this.checkBoxArbitraryAddressCapabale.AutoSize = true;
            this.checkBoxArbitraryAddressCapabale.Location = new System.Drawing.Point(199, 16);
            this.checkBoxArbitraryAddressCapabale.Name = AssemblyLoading.StringTable.Get(7094);
            this.checkBoxArbitraryAddressCapabale.Size = new System.Drawing.Size(15, 14);
            this.checkBoxArbitraryAddressCapabale.TabIndex = 32;
            this.checkBoxArbitraryAddressCapabale.UseVisualStyleBackColor = true;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(220, 34);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = AssemblyLoading.StringTable.Get(7123);
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(325, 181);
            this.dataGridView1.TabIndex = 33;
            // 
            // labelManufacturers
            // 
            this.labelManufacturers.AutoSize = true;
            this.labelManufacturers.Location = new System.Drawing.Point(345, 14);
            this.labelManufacturers.Name = AssemblyLoading.StringTable.Get(3081);
            this.labelManufacturers.Size = new System.Drawing.Size(75, 13);
            this.labelManufacturers.TabIndex = 34;
            this.labelManufacturers.Text = AssemblyLoading.StringTable.Get(7158);
            // 
            // buttonGetManCode
            // 
            this.buttonGetManCode.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonGetManCode.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(255, 255, 128);
            this.buttonGetManCode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonGetManCode.Location = new System.Drawing.Point(220, 221);
            this.buttonGetManCode.Name = AssemblyLoading.StringTable.Get(7185);
            this.buttonGetManCode.Size = new System.Drawing.Size(102, 23);
            this.buttonGetManCode.TabIndex = 35;
            this.buttonGetManCode.Text = AssemblyLoading.StringTable.Get(7200);
            this.buttonGetManCode.UseVisualStyleBackColor = true;
            this.buttonGetManCode.Click += new System.EventHandler(this.buttonGetManCode_Click);
            // 
            // FormNAME
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(557, 254);
            this.Controls.Add(this.buttonGetManCode);
            this.Controls.Add(this.labelManufacturers);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.checkBoxArbitraryAddressCapabale);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.numericUpDownManufacturerCode);
            this.Controls.Add(this.labelManufacturerCode);
            this.Controls.Add(this.numericUpDownIdentityNumber);
            this.Controls.Add(this.labelIdentityNumber);
            this.Controls.Add(this.numericUpDownECU_Instance);
            this.Controls.Add(this.labelECU_Instance);
            this.Controls.Add(this.numericUpDownFunctionInstance);
            this.Controls.Add(this.labelFunctionInstance);
            this.Controls.Add(this.numericUpDownFunction);
            this.Controls.Add(this.labelFunction);
            this.Controls.Add(this.numericUpDownVehicleSystemInstance);
            this.Controls.Add(this.labelVehicleSystemInstance);
            this.Controls.Add(this.numericUpDownVehicleSystem);
            this.Controls.Add(this.labelVehicleSystem);
            this.Controls.Add(this.numericUpDownIndustryGroup);
            this.Controls.Add(this.labelIndustryGroup);
            this.Controls.Add(this.labelArbitraryAddressCapable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = (System.Drawing.Icon)resources.GetObject(AssemblyLoading.StringTable.Get(400));
            this.MaximizeBox = false;
            this.Name = AssemblyLoading.StringTable.Get(7233);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = AssemblyLoading.StringTable.Get(7250);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFunctionInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFunction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVehicleSystemInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVehicleSystem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIndustryGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownECU_Instance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIdentityNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownManufacturerCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
