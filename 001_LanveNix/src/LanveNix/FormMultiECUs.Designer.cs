namespace LanveNix
{
    partial class FormMultiECUs
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Zaltarix.SAE_J1939_Controls.ZaltarixComponents.Zaltarix_J1939_MultiController zaltarix_J1939_MultiController1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox cb_Configs;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnStopSerial;
        private System.Windows.Forms.Button btnStartSerial;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_SPN_Transmitter zaltarix_SPN_Transmitter1;
        private Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_DM_Transmitter zaltarix_DM_Transmitter1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMultiECUs));
            this.zaltarix_J1939_MultiController1 = new Zaltarix.SAE_J1939_Controls.ZaltarixComponents.Zaltarix_J1939_MultiController(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnStartSerial = new System.Windows.Forms.Button();
            this.btnStopSerial = new System.Windows.Forms.Button();
            this.cb_Configs = new System.Windows.Forms.ListBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.zaltarix_SPN_Transmitter1 = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_SPN_Transmitter();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.zaltarix_DM_Transmitter1 = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_DM_Transmitter();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zaltarix_SPN_Transmitter1)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zaltarix_DM_Transmitter1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cb_Configs, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tabControl1, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1057, 613);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnStartSerial);
            this.panel1.Controls.Add(this.btnStopSerial);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 583);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 30);
            this.panel1.TabIndex = 34;
            // 
            // btnStartSerial
            // 
            this.btnStartSerial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStartSerial.Location = new System.Drawing.Point(162, 4);
            this.btnStartSerial.Name = "btnStartSerial";
            this.btnStartSerial.Size = new System.Drawing.Size(36, 23);
            this.btnStartSerial.TabIndex = 1;
            this.btnStartSerial.Text = ">";
            this.btnStartSerial.UseVisualStyleBackColor = true;
            // 
            // btnStopSerial
            // 
            this.btnStopSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopSerial.Location = new System.Drawing.Point(4, 4);
            this.btnStopSerial.Name = "btnStopSerial";
            this.btnStopSerial.Size = new System.Drawing.Size(36, 23);
            this.btnStopSerial.TabIndex = 0;
            this.btnStopSerial.Text = "||";
            this.btnStopSerial.UseVisualStyleBackColor = true;
            // 
            // cb_Configs
            // 
            this.cb_Configs.DisplayMember = "Name";
            this.cb_Configs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cb_Configs.FormattingEnabled = true;
            this.cb_Configs.Location = new System.Drawing.Point(3, 23);
            this.cb_Configs.Name = "cb_Configs";
            this.cb_Configs.Size = new System.Drawing.Size(194, 557);
            this.cb_Configs.TabIndex = 0;
            this.cb_Configs.ValueMember = "Name";
            this.cb_Configs.SelectedIndexChanged += new System.EventHandler(this.cb_Configs_SelectedIndexChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(203, 23);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(851, 557);
            this.tabControl1.TabIndex = 35;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.zaltarix_SPN_Transmitter1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(843, 531);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "SPN Tx";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // zaltarix_SPN_Transmitter1
            // 
            this.zaltarix_SPN_Transmitter1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.zaltarix_SPN_Transmitter1.CurrentMultiControllerSA = ((byte)(0));
            this.zaltarix_SPN_Transmitter1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zaltarix_SPN_Transmitter1.GroupRulesString = "ER.BMBT37";
            this.zaltarix_SPN_Transmitter1.HexaMode = false;
            this.zaltarix_SPN_Transmitter1.J1939_Controller = null;
            this.zaltarix_SPN_Transmitter1.Location = new System.Drawing.Point(3, 3);
            this.zaltarix_SPN_Transmitter1.MultiController = this.zaltarix_J1939_MultiController1;
            this.zaltarix_SPN_Transmitter1.Name = "zaltarix_SPN_Transmitter1";
            this.zaltarix_SPN_Transmitter1.SelectedGroupRule = "ER.BMBT37";
            this.zaltarix_SPN_Transmitter1.Size = new System.Drawing.Size(837, 525);
            this.zaltarix_SPN_Transmitter1.SPN_TransmitEnable = false;
            this.zaltarix_SPN_Transmitter1.SPN_TransmitterData = null;
            this.zaltarix_SPN_Transmitter1.TabIndex = 0;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).ActionsMenuAvailable = true;
            this.zaltarix_SPN_Transmitter1.UserSettings.AddSPN_PanelVisible = true;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GridSettings.BackColorActive = System.Drawing.Color.White;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GridSettings.BackColorNotActive = System.Drawing.Color.White;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GridSettings.ForeColorActive = System.Drawing.Color.Black;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GridSettings.Name = "SPN_GridSettings 0";
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GroupRules = null;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).GroupsPanelVisible = true;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).MouseOverColor = System.Drawing.Color.Yellow;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).Name = "SPN_GridSettings 0";
            this.zaltarix_SPN_Transmitter1.UserSettings.PGN_DataPanelVisible = true;
            this.zaltarix_SPN_Transmitter1.UserSettings.PGN_DescriptionPanelVisible = true;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).SelectedGroupRules = null;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).StatusBarVisible = true;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_SPN_Transmitter1.UserSettings)).TopMenuPanelVisible = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.zaltarix_DM_Transmitter1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(843, 531);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "DM Tx";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // zaltarix_DM_Transmitter1
            // 
            this.zaltarix_DM_Transmitter1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.zaltarix_DM_Transmitter1.CurrentMultiControllerSA = ((byte)(0));
            this.zaltarix_DM_Transmitter1.DM_TransmitEnable = false;
            this.zaltarix_DM_Transmitter1.DM_TransmitterData = null;
            this.zaltarix_DM_Transmitter1.DM2_MPT_CM = false;
            this.zaltarix_DM_Transmitter1.DM2_Support = true;
            this.zaltarix_DM_Transmitter1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zaltarix_DM_Transmitter1.GroupRulesString = "ER.BMBT37";
            this.zaltarix_DM_Transmitter1.HexaMode = false;
            this.zaltarix_DM_Transmitter1.J1939_Controller = null;
            this.zaltarix_DM_Transmitter1.Location = new System.Drawing.Point(3, 3);
            this.zaltarix_DM_Transmitter1.MultiController = this.zaltarix_J1939_MultiController1;
            this.zaltarix_DM_Transmitter1.Name = "zaltarix_DM_Transmitter1";
            this.zaltarix_DM_Transmitter1.SelectedGroupRule = "ER.BMBT37";
            this.zaltarix_DM_Transmitter1.SendZeroActiveFaultsDM1 = false;
            this.zaltarix_DM_Transmitter1.Size = new System.Drawing.Size(837, 525);
            this.zaltarix_DM_Transmitter1.TabIndex = 0;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).ActionsMenuAvailable = true;
            this.zaltarix_DM_Transmitter1.UserSettings.AdditionalPanelVisible = true;
            this.zaltarix_DM_Transmitter1.UserSettings.DM2_MPT_CM = false;
            this.zaltarix_DM_Transmitter1.UserSettings.DM2_Support = false;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GridSettings.BackColorActive = System.Drawing.Color.White;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GridSettings.BackColorNotActive = System.Drawing.Color.White;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GridSettings.ForeColorActive = System.Drawing.Color.Black;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GridSettings.Name = "SPN_GridSettings 0";
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GroupRules = null;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).GroupsPanelVisible = true;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).MouseOverColor = System.Drawing.Color.Yellow;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).Name = "SPN_GridSettings 0";
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).SelectedGroupRules = null;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).StatusBarVisible = true;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            ((Zaltarix.SAE_J1939_Controls.DordeRelettings)(this.zaltarix_DM_Transmitter1.UserSettings)).TopMenuPanelVisible = true;
            // 
            // FormMultiECUs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1057, 613);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMultiECUs";
            this.Text = "Simulador de ECUs ";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.zaltarix_SPN_Transmitter1)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.zaltarix_DM_Transmitter1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
