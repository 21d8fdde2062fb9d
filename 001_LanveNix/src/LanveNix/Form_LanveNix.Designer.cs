namespace LanveNix
{
    public partial class Form_LanveNix
    {
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_LanveNix));
            mainTabs = new System.Windows.Forms.TabControl();
            tabSimulation = new System.Windows.Forms.TabPage();
            spnListener = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_SPN_Listener();
            controller = new Zaltarix.SAE_J1939_Controls.ZaltarixComponents.Zaltarix_J1939_Controller(components);
            tabPlayer = new System.Windows.Forms.TabPage();
            pgnTracer = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_PGN_Tracer_Virtual();
            tracerController = new Zaltarix.SAE_J1939_Controls.ZaltarixComponents.Zaltarix_J1939_Controller(components);
            tabDmListener = new System.Windows.Forms.TabPage();
            dmListener = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_DM_Listener();
            tabGauges = new System.Windows.Forms.TabPage();
            gaugesEditor = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_GaugesEditor();
            tabProprietary = new System.Windows.Forms.TabPage();
            proprietaryData = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_Proprietary_Data_3();
            tabAdapters = new System.Windows.Forms.TabPage();
            undocumentedData = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_Undocumented_Data();
            tabDataDefinitions = new System.Windows.Forms.TabPage();
            buttonLayout = new System.Windows.Forms.TableLayoutPanel();
            networkManager = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_NetworkManager();
            tabUndocumented = new System.Windows.Forms.TabPage();
            layoutRefresh = new System.Windows.Forms.TableLayoutPanel();
            buttonLicenseDeactivate = new System.Windows.Forms.Button();
            panelHeader = new System.Windows.Forms.Panel();
            buttonLicenseRefresh = new System.Windows.Forms.Button();
            labelTraceCount = new System.Windows.Forms.Label();
            textBoxLicenseInfo = new System.Windows.Forms.TextBox();
            labelLicenseCompany = new System.Windows.Forms.Label();
            textBoxMachineCode = new System.Windows.Forms.TextBox();
            textBoxLicenseKey = new System.Windows.Forms.TextBox();
            labelLicenseOwner = new System.Windows.Forms.Label();
            textBoxDefinition = new System.Windows.Forms.TextBox();
            labelFilePath = new System.Windows.Forms.Label();
            textBoxUserName = new System.Windows.Forms.TextBox();
            labelDefinition = new System.Windows.Forms.Label();
            pictureLogo = new System.Windows.Forms.PictureBox();
            buttonLoadLicenseFile = new System.Windows.Forms.Button();
            buttonLicenseActivate = new System.Windows.Forms.Button();
            buttonRefresh = new System.Windows.Forms.Button();
            labelLicenseStatus = new System.Windows.Forms.Label();
            labelLicenseNote = new System.Windows.Forms.Label();
            mainLayout = new System.Windows.Forms.TableLayoutPanel();
            labelProject = new System.Windows.Forms.Label();
            labelSimulationView = new System.Windows.Forms.Label();
            labelNetworkView = new System.Windows.Forms.Label();
            macroPanel = new System.Windows.Forms.Panel();
            buttonMoveTabRight = new System.Windows.Forms.Button();
            buttonMoveTabLeft = new System.Windows.Forms.Button();
            splitMain = new System.Windows.Forms.SplitContainer();
            layoutSplitLeft = new System.Windows.Forms.TableLayoutPanel();
            panelLeft = new System.Windows.Forms.Panel();
            comboSourceAddressA = new System.Windows.Forms.ComboBox();
            comboBaudRate1 = new System.Windows.Forms.ComboBox();
            labelSpn = new System.Windows.Forms.Label();
            labelScale = new System.Windows.Forms.Label();
            layoutSplitRight = new System.Windows.Forms.TableLayoutPanel();
            panelRight = new System.Windows.Forms.Panel();
            comboSourceAddressB = new System.Windows.Forms.ComboBox();
            comboBaudRate2 = new System.Windows.Forms.ComboBox();
            labelOffset = new System.Windows.Forms.Label();
            labelPgn = new System.Windows.Forms.Label();
            innerTabs = new System.Windows.Forms.TabControl();
            tabSpnTransmit = new System.Windows.Forms.TabPage();
            layoutSpnTransmit = new System.Windows.Forms.TableLayoutPanel();
            panelSpnTransmit = new System.Windows.Forms.Panel();
            buttonMoveEcuUp = new System.Windows.Forms.Button();
            buttonMoveEcuDown = new System.Windows.Forms.Button();
            buttonAddEcu = new System.Windows.Forms.Button();
            buttonRemoveEcu = new System.Windows.Forms.Button();
            ecuListBox = new System.Windows.Forms.ListBox();
            mainTabControl = new System.Windows.Forms.TabControl();
            tabSpnTransmitter = new System.Windows.Forms.TabPage();
            spnTransmitter = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_SPN_Transmitter();
            multiController = new Zaltarix.SAE_J1939_Controls.ZaltarixComponents.Zaltarix_J1939_MultiController(components);
            tabDmTransmit = new System.Windows.Forms.TabPage();
            dmTransmitter = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_DM_Transmitter();
            panelDmTransmit = new System.Windows.Forms.Panel();
            buttonEditEcu = new System.Windows.Forms.Button();
            buttonEditNetworkMember = new System.Windows.Forms.Button();
            buttonSendAddressClaimed = new System.Windows.Forms.Button();
            infoLabel = new System.Windows.Forms.Label();
            tabRawData = new System.Windows.Forms.TabPage();
            rawDataTransmitter = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_RawData_Transmitter();
            rawDataController = new Zaltarix.SAE_J1939_Controls.ZaltarixComponents.Zaltarix_J1939_Controller(components);
            tabMacros = new System.Windows.Forms.TabPage();
            macroButtonsEditor = new DordeRel.DordeRelLibrary.Zaltarix_MacroButtonsEditor();
            tabTracer = new System.Windows.Forms.TabPage();
            pgnPlayer = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_PGN_Player_Virtual();
            playerController = new Zaltarix.SAE_J1939_Controls.ZaltarixComponents.Zaltarix_J1939_Controller(components);
            layoutButtons = new System.Windows.Forms.TableLayoutPanel();
            buttonLoadDefaultConfiguration = new System.Windows.Forms.Button();
            footerPanel = new System.Windows.Forms.Panel();
            buttonHelp = new System.Windows.Forms.Button();
            buttonShowMacroBuilder = new System.Windows.Forms.Button();
            buttonExit = new System.Windows.Forms.Button();
            buttonOpen = new System.Windows.Forms.Button();
            buttonSave = new System.Windows.Forms.Button();
            layoutTrace = new System.Windows.Forms.TableLayoutPanel();
            menuTracer = new System.Windows.Forms.MenuStrip();
            menuItemTracerStart = new System.Windows.Forms.ToolStripMenuItem();
            menuItemTracerStop = new System.Windows.Forms.ToolStripMenuItem();
            menuItemTracerLoad = new System.Windows.Forms.ToolStripMenuItem();
            menuItemTracerSave = new System.Windows.Forms.ToolStripMenuItem();
            menuItemTracerOptions = new System.Windows.Forms.ToolStripMenuItem();
            menuPlayer = new System.Windows.Forms.MenuStrip();
            menuItemPlayerStart = new System.Windows.Forms.ToolStripMenuItem();
            menuItemPlayerStop = new System.Windows.Forms.ToolStripMenuItem();
            menuItemPlayerLoad = new System.Windows.Forms.ToolStripMenuItem();
            menuItemPlayerSave = new System.Windows.Forms.ToolStripMenuItem();
            menuItemPlayerOptions = new System.Windows.Forms.ToolStripMenuItem();
            menuMain = new System.Windows.Forms.MenuStrip();
            menuAllEcus = new System.Windows.Forms.ToolStripMenuItem();
            menuItemToggleAllSpn = new System.Windows.Forms.ToolStripMenuItem();
            menuItemToggleAllDtc = new System.Windows.Forms.ToolStripMenuItem();
            separatorOne = new System.Windows.Forms.ToolStripSeparator();
            menuItemEnableSpnTx = new System.Windows.Forms.ToolStripMenuItem();
            menuItemEnableDmTx = new System.Windows.Forms.ToolStripMenuItem();
            separatorTwo = new System.Windows.Forms.ToolStripSeparator();
            menuItemDisableSpnTx = new System.Windows.Forms.ToolStripMenuItem();
            menuItemDisableDmTx = new System.Windows.Forms.ToolStripMenuItem();
            separatorThree = new System.Windows.Forms.ToolStripSeparator();
            menuItemLoadSpnSettings = new System.Windows.Forms.ToolStripMenuItem();
            comboSpnSettingsEcu = new System.Windows.Forms.ToolStripComboBox();
            separatorFour = new System.Windows.Forms.ToolStripSeparator();
            menuItemLoadDmSettings = new System.Windows.Forms.ToolStripMenuItem();
            comboDmSettingsEcu = new System.Windows.Forms.ToolStripComboBox();
            separatorFive = new System.Windows.Forms.ToolStripSeparator();
            checkBoxHexMode = new System.Windows.Forms.CheckBox();
            menuProprietary = new System.Windows.Forms.MenuStrip();
            menuItemProprietaryA = new System.Windows.Forms.ToolStripMenuItem();
            menuItemProprietaryB = new System.Windows.Forms.ToolStripMenuItem();
            adaptersComponent = new RenteRa.ZaltarixAdaptersComponent(components);
            mainTabs.SuspendLayout();
            tabSimulation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(spnListener)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(controller)).BeginInit();
            tabPlayer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pgnTracer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(tracerController)).BeginInit();
            tabDmListener.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dmListener)).BeginInit();
            tabGauges.SuspendLayout();
            tabProprietary.SuspendLayout();
            tabAdapters.SuspendLayout();
            tabDataDefinitions.SuspendLayout();
            buttonLayout.SuspendLayout();
            tabUndocumented.SuspendLayout();
            layoutRefresh.SuspendLayout();
            panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureLogo)).BeginInit();
            mainLayout.SuspendLayout();
            macroPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitMain)).BeginInit();
            splitMain.Panel1.SuspendLayout();
            splitMain.Panel2.SuspendLayout();
            splitMain.SuspendLayout();
            layoutSplitLeft.SuspendLayout();
            panelLeft.SuspendLayout();
            layoutSplitRight.SuspendLayout();
            panelRight.SuspendLayout();
            innerTabs.SuspendLayout();
            tabSpnTransmit.SuspendLayout();
            layoutSpnTransmit.SuspendLayout();
            panelSpnTransmit.SuspendLayout();
            mainTabControl.SuspendLayout();
            tabSpnTransmitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(spnTransmitter)).BeginInit();
            tabDmTransmit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dmTransmitter)).BeginInit();
            panelDmTransmit.SuspendLayout();
            tabRawData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rawDataController)).BeginInit();
            tabMacros.SuspendLayout();
            tabTracer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pgnPlayer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(playerController)).BeginInit();
            layoutButtons.SuspendLayout();
            footerPanel.SuspendLayout();
            layoutTrace.SuspendLayout();
            menuTracer.SuspendLayout();
            menuPlayer.SuspendLayout();
            menuMain.SuspendLayout();
            menuProprietary.SuspendLayout();
            SuspendLayout();
            // tabControl1
            mainTabs.Controls.Add(tabSimulation);
            mainTabs.Controls.Add(tabPlayer);
            mainTabs.Controls.Add(tabDmListener);
            mainTabs.Controls.Add(tabGauges);
            mainTabs.Controls.Add(tabProprietary);
            mainTabs.Controls.Add(tabAdapters);
            mainTabs.Controls.Add(tabDataDefinitions);
            mainTabs.Controls.Add(tabUndocumented);
            mainTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            mainTabs.Location = new System.Drawing.Point(3, 3);
            mainTabs.Name = "tabControl1";
            mainTabs.SelectedIndex = 0;
            mainTabs.Size = new System.Drawing.Size(796, 533);
            mainTabs.TabIndex = 0;
            // tabPage1
            tabSimulation.Controls.Add(spnListener);
            tabSimulation.Location = new System.Drawing.Point(4, 22);
            tabSimulation.Name = "tabPage1";
            tabSimulation.Padding = new System.Windows.Forms.Padding(3);
            tabSimulation.Size = new System.Drawing.Size(788, 507);
            tabSimulation.TabIndex = 0;
            tabSimulation.Text = "SPN Listener";
            tabSimulation.UseVisualStyleBackColor = true;
            // zaltarix_SPN_Listener1
            spnListener.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            spnListener.Dock = System.Windows.Forms.DockStyle.Fill;
            spnListener.GroupRulesString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArrayOfGroupingRule xmlns:xsi=\"http:/" +
    "/www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchem" +
    "a\">\r\n  <GroupingRule>\r\n    <RuleName>Default</RuleName>\r\n    <GroupingByRule /" +
    ">\r\n  </GroupingRule>\r\n</ArrayOfGroupingRule>";
            spnListener.HexaMode = false;
            spnListener.J1939_Controller = controller;
            spnListener.Location = new System.Drawing.Point(3, 3);
            spnListener.Name = "zaltarix_SPN_Listener1";
            spnListener.SelectedGroupRule = "";
            spnListener.Size = new System.Drawing.Size(782, 501);
            spnListener.TabIndex = 0;
            spnListener.UserSettings.ActionsMenuAvailable = true;
            spnListener.UserSettings.AddSPN_PanelVisible = true;
            spnListener.UserSettings.DisplayHexa = false;
            spnListener.UserSettings.GridSettings.BackColorActive = System.Drawing.Color.White;
            spnListener.UserSettings.GridSettings.BackColorNotActive = System.Drawing.Color.White;
            spnListener.UserSettings.GridSettings.ForeColorActive = System.Drawing.Color.Black;
            spnListener.UserSettings.GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            spnListener.UserSettings.GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            spnListener.UserSettings.GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            spnListener.UserSettings.GridSettings.Name = null;
            spnListener.UserSettings.GroupRules = null;
            spnListener.UserSettings.GroupsPanelVisible = true;
            spnListener.UserSettings.MouseOverColor = System.Drawing.Color.Yellow;
            spnListener.UserSettings.Name = null;
            spnListener.UserSettings.PGN_DataPanelVisible = true;
            spnListener.UserSettings.PGN_DescriptionPanelVisible = true;
            spnListener.UserSettings.SelectedGroupRules = null;
            spnListener.UserSettings.StatusBarVisible = true;
            spnListener.UserSettings.TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            spnListener.UserSettings.TopMenuPanelVisible = true;
            // j1939_Controller_RX
            controller.ControlSourceAddress = (byte)169;
            controller.NAME.ArbitraryAddressCapable = false;
            controller.NAME.ECU_Instance = (uint)0U;
            controller.NAME.Function = (uint)0U;
            controller.NAME.FunctionInstance = (uint)0U;
            controller.NAME.IdentityNumber = (uint)0U;
            controller.NAME.IndustryGroup = (uint)0U;
            controller.NAME.ManufacturerCode = (uint)0U;
            controller.NAME.VehicleSystem = (uint)0U;
            controller.NAME.VehicleSystemInstance = (uint)0U;
            controller.ProprietarySPNs = "";
            controller.ResetTimer = false;
            controller.Thread_RX = false;
            controller.Thread_TX = false;
            controller.TracerMode = false;
            controller.UndocumentedSPNs = "";
            controller.Tx_Message += RelayToAdapterOne;
            // tabPage3
            tabPlayer.Controls.Add(pgnTracer);
            tabPlayer.Location = new System.Drawing.Point(4, 22);
            tabPlayer.Name = "tabPage3";
            tabPlayer.Size = new System.Drawing.Size(788, 507);
            tabPlayer.TabIndex = 8;
            tabPlayer.Text = "PGN Tracer";
            tabPlayer.UseVisualStyleBackColor = true;
            // zaltarix_PGN_Tracer_Virtual1
            pgnTracer.Active = false;
            pgnTracer.Dock = System.Windows.Forms.DockStyle.Fill;
            pgnTracer.GroupRulesString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArrayOfGroupingRule xmlns:xsi=\"http:/" +
    "/www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchem" +
    "a\">\r\n  <GroupingRule>\r\n    <RuleName>Default</RuleName>\r\n    <GroupingByRule /" +
    ">\r\n  </GroupingRule>\r\n</ArrayOfGroupingRule>";
            pgnTracer.HexaMode = false;
            pgnTracer.J1939_Controller = tracerController;
            pgnTracer.Location = new System.Drawing.Point(0, 0);
            pgnTracer.Name = "zaltarix_PGN_Tracer_Virtual1";
            pgnTracer.SelectedGroupRule = "";
            pgnTracer.Size = new System.Drawing.Size(788, 507);
            pgnTracer.TabIndex = 0;
            pgnTracer.UserSettings.ActionsMenuAvailable = true;
            pgnTracer.UserSettings.DisplayHexa = false;
            pgnTracer.UserSettings.GridSettings.BackColorActive = System.Drawing.Color.White;
            pgnTracer.UserSettings.GridSettings.BackColorNotActive = System.Drawing.Color.White;
            pgnTracer.UserSettings.GridSettings.ForeColorActive = System.Drawing.Color.Black;
            pgnTracer.UserSettings.GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            pgnTracer.UserSettings.GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            pgnTracer.UserSettings.GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            pgnTracer.UserSettings.GridSettings.Name = null;
            pgnTracer.UserSettings.GroupRules = null;
            pgnTracer.UserSettings.GroupsPanelVisible = true;
            pgnTracer.UserSettings.MouseOverColor = System.Drawing.Color.Yellow;
            pgnTracer.UserSettings.Name = null;
            pgnTracer.UserSettings.SelectedGroupRules = null;
            pgnTracer.UserSettings.SPN_DataPanelVisible = true;
            pgnTracer.UserSettings.StatusBarVisible = true;
            pgnTracer.UserSettings.TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            pgnTracer.UserSettings.TopMenuPanelVisible = true;
            // j1939_Controller_TX
            tracerController.ControlSourceAddress = (byte)240;
            tracerController.NAME.ArbitraryAddressCapable = false;
            tracerController.NAME.ECU_Instance = (uint)0U;
            tracerController.NAME.Function = (uint)0U;
            tracerController.NAME.FunctionInstance = (uint)0U;
            tracerController.NAME.IdentityNumber = (uint)0U;
            tracerController.NAME.IndustryGroup = (uint)0U;
            tracerController.NAME.ManufacturerCode = (uint)0U;
            tracerController.NAME.VehicleSystem = (uint)0U;
            tracerController.NAME.VehicleSystemInstance = (uint)0U;
            tracerController.ProprietarySPNs = "";
            tracerController.ResetTimer = false;
            tracerController.Thread_RX = false;
            tracerController.Thread_TX = false;
            tracerController.TracerMode = true;
            tracerController.UndocumentedSPNs = "";
            // tabPage10
            tabDmListener.Controls.Add(dmListener);
            tabDmListener.Location = new System.Drawing.Point(4, 22);
            tabDmListener.Name = "tabPage10";
            tabDmListener.Padding = new System.Windows.Forms.Padding(3);
            tabDmListener.Size = new System.Drawing.Size(788, 507);
            tabDmListener.TabIndex = 1;
            tabDmListener.Text = "DM Listener";
            tabDmListener.UseVisualStyleBackColor = true;
            // DM_Listener
            dmListener.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            dmListener.Dock = System.Windows.Forms.DockStyle.Fill;
            dmListener.GroupRulesString = "<?xml version=\"1.0\"?>\r\n<ArrayOfGroupingRule xmlns:xsi=\"http://www.w3.org/2001/XM" +
    "LSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <GroupingRule" +
    ">\r\n    <RuleName>Blank Grouping</RuleName>\r\n    <GroupingByRule />\r\n  </Groupi" +
    "ngRule>\r\n</ArrayOfGroupingRule>";
            dmListener.HexaMode = false;
            dmListener.J1939_Controller = controller;
            dmListener.Location = new System.Drawing.Point(3, 3);
            dmListener.Name = "DM_Listener";
            dmListener.SelectedGroupRule = "";
            dmListener.Size = new System.Drawing.Size(782, 501);
            dmListener.TabIndex = 0;
            dmListener.UserSettings.ActionsMenuAvailable = true;
            dmListener.UserSettings.AdditionalPanelVisible = true;
            dmListener.UserSettings.DisplayHexa = false;
            dmListener.UserSettings.DM2_MPT_CM = false;
            dmListener.UserSettings.DM2_Support = false;
            dmListener.UserSettings.DM3_Support = false;
            dmListener.UserSettings.GridSettings.BackColorActive = System.Drawing.Color.White;
            dmListener.UserSettings.GridSettings.BackColorNotActive = System.Drawing.Color.White;
            dmListener.UserSettings.GridSettings.ForeColorActive = System.Drawing.Color.Black;
            dmListener.UserSettings.GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            dmListener.UserSettings.GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dmListener.UserSettings.GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            dmListener.UserSettings.GridSettings.Name = null;
            dmListener.UserSettings.GroupRules = null;
            dmListener.UserSettings.GroupsPanelVisible = true;
            dmListener.UserSettings.MouseOverColor = System.Drawing.Color.Yellow;
            dmListener.UserSettings.Name = null;
            dmListener.UserSettings.SelectedGroupRules = null;
            dmListener.UserSettings.StatusBarVisible = true;
            dmListener.UserSettings.TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            dmListener.UserSettings.TopMenuPanelVisible = true;
            // tabPage7
            tabGauges.Controls.Add(gaugesEditor);
            tabGauges.Location = new System.Drawing.Point(4, 22);
            tabGauges.Name = "tabPage7";
            tabGauges.Size = new System.Drawing.Size(788, 507);
            tabGauges.TabIndex = 7;
            tabGauges.Text = "Zaltarix Editor";
            tabGauges.UseVisualStyleBackColor = true;
            // zaltarix_GaugesEditor1
            gaugesEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            gaugesEditor.ECU_Listener = null;
            gaugesEditor.EnableUpdate = false;
            gaugesEditor.Location = new System.Drawing.Point(0, 0);
            gaugesEditor.Name = "zaltarix_GaugesEditor1";
            gaugesEditor.Size = new System.Drawing.Size(788, 507);
            gaugesEditor.TabIndex = 0;
            gaugesEditor.RequestFor_SPN_Description += RequestSpnDescription;
            gaugesEditor.RequestFor_PGN_Description += RequestPgnDescription;
            // tabPage6
            tabProprietary.Controls.Add(proprietaryData);
            tabProprietary.Location = new System.Drawing.Point(4, 22);
            tabProprietary.Name = "tabPage6";
            tabProprietary.Size = new System.Drawing.Size(788, 507);
            tabProprietary.TabIndex = 9;
            tabProprietary.Text = "Prop Data 3";
            tabProprietary.UseVisualStyleBackColor = true;
            // zaltarix_ProprietaryData31
            proprietaryData.Dock = System.Windows.Forms.DockStyle.Fill;
            proprietaryData.J1939_Controller = controller;
            proprietaryData.Location = new System.Drawing.Point(0, 0);
            proprietaryData.Name = "zaltarix_ProprietaryData31";
            proprietaryData.Size = new System.Drawing.Size(788, 507);
            proprietaryData.TabIndex = 0;
            proprietaryData.DataChanged += OnRefreshMenuClick;
            // tabPage13
            tabAdapters.Controls.Add(undocumentedData);
            tabAdapters.Location = new System.Drawing.Point(4, 22);
            tabAdapters.Name = "tabPage13";
            tabAdapters.Size = new System.Drawing.Size(788, 507);
            tabAdapters.TabIndex = 4;
            tabAdapters.Text = "Undocumented Data";
            tabAdapters.UseVisualStyleBackColor = true;
            // zaltarix_UndocumentedData1
            undocumentedData.Dock = System.Windows.Forms.DockStyle.Fill;
            undocumentedData.J1939_Controller = controller;
            undocumentedData.Location = new System.Drawing.Point(0, 0);
            undocumentedData.Name = "zaltarix_UndocumentedData1";
            undocumentedData.Size = new System.Drawing.Size(788, 507);
            undocumentedData.TabIndex = 0;
            undocumentedData.DataChanged += OnRefreshClick;
            // tabPage2
            tabDataDefinitions.Controls.Add(buttonLayout);
            tabDataDefinitions.Location = new System.Drawing.Point(4, 22);
            tabDataDefinitions.Name = "tabPage2";
            tabDataDefinitions.Padding = new System.Windows.Forms.Padding(3);
            tabDataDefinitions.Size = new System.Drawing.Size(788, 507);
            tabDataDefinitions.TabIndex = 2;
            tabDataDefinitions.Text = "Network Manager";
            tabDataDefinitions.UseVisualStyleBackColor = true;
            // tableLayoutPanel2
            buttonLayout.ColumnCount = 3;
            buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 319F));
            buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            buttonLayout.Controls.Add(networkManager, 1, 0);
            buttonLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonLayout.Location = new System.Drawing.Point(3, 3);
            buttonLayout.Name = "tableLayoutPanel2";
            buttonLayout.RowCount = 1;
            buttonLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            buttonLayout.Size = new System.Drawing.Size(782, 501);
            buttonLayout.TabIndex = 1;
            // zaltarix_NetworkManager1
            networkManager.Dock = System.Windows.Forms.DockStyle.Fill;
            networkManager.J1939_Controller = controller;
            networkManager.Location = new System.Drawing.Point(234, 3);
            networkManager.Name = "zaltarix_NetworkManager1";
            networkManager.Size = new System.Drawing.Size(313, 495);
            networkManager.TabIndex = 0;
            // tabPage4
            tabUndocumented.Controls.Add(layoutRefresh);
            tabUndocumented.Location = new System.Drawing.Point(4, 22);
            tabUndocumented.Name = "tabPage4";
            tabUndocumented.Padding = new System.Windows.Forms.Padding(3);
            tabUndocumented.Size = new System.Drawing.Size(788, 507);
            tabUndocumented.TabIndex = 5;
            tabUndocumented.Text = "Splash Screen";
            tabUndocumented.UseVisualStyleBackColor = true;
            // tableLayoutPanel6
            layoutRefresh.ColumnCount = 3;
            layoutRefresh.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            layoutRefresh.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 450F));
            layoutRefresh.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            layoutRefresh.Controls.Add(buttonLicenseDeactivate, 2, 0);
            layoutRefresh.Controls.Add(panelHeader, 1, 1);
            layoutRefresh.Controls.Add(buttonLoadLicenseFile, 1, 2);
            layoutRefresh.Controls.Add(buttonLicenseActivate, 2, 2);
            layoutRefresh.Controls.Add(buttonRefresh, 0, 2);
            layoutRefresh.Controls.Add(labelLicenseStatus, 2, 1);
            layoutRefresh.Controls.Add(labelLicenseNote, 0, 1);
            layoutRefresh.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutRefresh.Location = new System.Drawing.Point(3, 3);
            layoutRefresh.Name = "tableLayoutPanel6";
            layoutRefresh.RowCount = 4;
            layoutRefresh.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            layoutRefresh.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 450F));
            layoutRefresh.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            layoutRefresh.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            layoutRefresh.Size = new System.Drawing.Size(782, 501);
            layoutRefresh.TabIndex = 11;
            // btTest
            buttonLicenseDeactivate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonLicenseDeactivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonLicenseDeactivate.Location = new System.Drawing.Point(619, 3);
            buttonLicenseDeactivate.Name = "btTest";
            buttonLicenseDeactivate.Size = new System.Drawing.Size(117, 4);
            buttonLicenseDeactivate.TabIndex = 21;
            buttonLicenseDeactivate.Text = "Confirmation";
            buttonLicenseDeactivate.UseVisualStyleBackColor = true;
            buttonLicenseDeactivate.Visible = false;
            buttonLicenseDeactivate.Click += OnLicenseRequestClick;
            // panel18
            panelHeader.Controls.Add(buttonLicenseRefresh);
            panelHeader.Controls.Add(labelTraceCount);
            panelHeader.Controls.Add(textBoxLicenseInfo);
            panelHeader.Controls.Add(labelLicenseCompany);
            panelHeader.Controls.Add(textBoxMachineCode);
            panelHeader.Controls.Add(textBoxLicenseKey);
            panelHeader.Controls.Add(labelLicenseOwner);
            panelHeader.Controls.Add(textBoxDefinition);
            panelHeader.Controls.Add(labelFilePath);
            panelHeader.Controls.Add(textBoxUserName);
            panelHeader.Controls.Add(labelDefinition);
            panelHeader.Controls.Add(pictureLogo);
            panelHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            panelHeader.Location = new System.Drawing.Point(169, 13);
            panelHeader.Name = "panel18";
            panelHeader.Size = new System.Drawing.Size(444, 444);
            panelHeader.TabIndex = 0;
            // btIgnore
            buttonLicenseRefresh.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonLicenseRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonLicenseRefresh.Location = new System.Drawing.Point(295, 319);
            buttonLicenseRefresh.Name = "btIgnore";
            buttonLicenseRefresh.Size = new System.Drawing.Size(117, 23);
            buttonLicenseRefresh.TabIndex = 21;
            buttonLicenseRefresh.Text = "Ignore";
            buttonLicenseRefresh.UseVisualStyleBackColor = true;
            buttonLicenseRefresh.Visible = false;
            buttonLicenseRefresh.Click += ShowLicenseClick;
            // label14
            labelTraceCount.AutoSize = true;
            labelTraceCount.Location = new System.Drawing.Point(32, 286);
            labelTraceCount.Name = "label14";
            labelTraceCount.Size = new System.Drawing.Size(68, 13);
            labelTraceCount.TabIndex = 12;
            labelTraceCount.Text = "Description:";
            // tbx_PGN_Description
            textBoxLicenseInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBoxLicenseInfo.Location = new System.Drawing.Point(119, 284);
            textBoxLicenseInfo.Name = "tbx_PGN_Description";
            textBoxLicenseInfo.Size = new System.Drawing.Size(293, 20);
            textBoxLicenseInfo.TabIndex = 11;
            textBoxLicenseInfo.Text = "...";
            // label9
            labelLicenseCompany.AutoSize = true;
            labelLicenseCompany.Location = new System.Drawing.Point(32, 413);
            labelLicenseCompany.Name = "label9";
            labelLicenseCompany.Size = new System.Drawing.Size(54, 13);
            labelLicenseCompany.TabIndex = 10;
            labelLicenseCompany.Text = "PGN data:";
            // tbx_PGN_data
            textBoxMachineCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBoxMachineCode.Location = new System.Drawing.Point(119, 411);
            textBoxMachineCode.Name = "tbx_PGN_data";
            textBoxMachineCode.Size = new System.Drawing.Size(293, 20);
            textBoxMachineCode.TabIndex = 9;
            // tbx_PGN_Length
            textBoxLicenseKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBoxLicenseKey.Location = new System.Drawing.Point(119, 248);
            textBoxLicenseKey.Name = "tbx_PGN_Length";
            textBoxLicenseKey.Size = new System.Drawing.Size(293, 20);
            textBoxLicenseKey.TabIndex = 7;
            textBoxLicenseKey.Text = "...";
            // label16
            labelLicenseOwner.AutoSize = true;
            labelLicenseOwner.Location = new System.Drawing.Point(32, 250);
            labelLicenseOwner.Name = "label16";
            labelLicenseOwner.Size = new System.Drawing.Size(26, 13);
            labelLicenseOwner.TabIndex = 8;
            labelLicenseOwner.Text = "Length:";
            // tbx_PGN_DestinationAddress
            textBoxDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBoxDefinition.Location = new System.Drawing.Point(119, 212);
            textBoxDefinition.Name = "tbx_PGN_DestinationAddress";
            textBoxDefinition.Size = new System.Drawing.Size(293, 20);
            textBoxDefinition.TabIndex = 3;
            textBoxDefinition.Text = "...";
            // label11
            labelFilePath.AutoSize = true;
            labelFilePath.Location = new System.Drawing.Point(32, 214);
            labelFilePath.Name = "label11";
            labelFilePath.Size = new System.Drawing.Size(51, 13);
            labelFilePath.TabIndex = 4;
            labelFilePath.Text = "Destination SA: ";
            // tbx_PGN_SourceAddress
            textBoxUserName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBoxUserName.Location = new System.Drawing.Point(119, 177);
            textBoxUserName.Name = "tbx_PGN_SourceAddress";
            textBoxUserName.Size = new System.Drawing.Size(293, 20);
            textBoxUserName.TabIndex = 1;
            textBoxUserName.Text = "...";
            // label9
            labelDefinition.AutoSize = true;
            labelDefinition.Location = new System.Drawing.Point(32, 179);
            labelDefinition.Name = "label9";
            labelDefinition.Size = new System.Drawing.Size(35, 13);
            labelDefinition.TabIndex = 2;
            labelDefinition.Text = "Text";
            // pictureBox3
            pictureLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pictureLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            pictureLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            pictureLogo.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.InitialImage")));
            pictureLogo.Location = new System.Drawing.Point(0, 0);
            pictureLogo.Margin = new System.Windows.Forms.Padding(0);
            pictureLogo.Name = "pictureBox3";
            pictureLogo.Size = new System.Drawing.Size(444, 444);
            pictureLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureLogo.TabIndex = 0;
            pictureLogo.TabStop = false;
            // btYes
            buttonLoadLicenseFile.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonLoadLicenseFile.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonLoadLicenseFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonLoadLicenseFile.Location = new System.Drawing.Point(169, 463);
            buttonLoadLicenseFile.Name = "btYes";
            buttonLoadLicenseFile.Size = new System.Drawing.Size(444, 24);
            buttonLoadLicenseFile.TabIndex = 11;
            buttonLoadLicenseFile.Text = "Yes";
            buttonLoadLicenseFile.UseVisualStyleBackColor = true;
            buttonLoadLicenseFile.Click += OpenFileMenuClick;
            // btPass
            buttonLicenseActivate.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonLicenseActivate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonLicenseActivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonLicenseActivate.Location = new System.Drawing.Point(619, 463);
            buttonLicenseActivate.Name = "btPass";
            buttonLicenseActivate.Size = new System.Drawing.Size(160, 24);
            buttonLicenseActivate.TabIndex = 13;
            buttonLicenseActivate.Text = "Close";
            buttonLicenseActivate.UseVisualStyleBackColor = true;
            buttonLicenseActivate.Visible = false;
            buttonLicenseActivate.Click += ExportLicenseClick;
            // btFail
            buttonRefresh.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonRefresh.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonRefresh.Location = new System.Drawing.Point(3, 463);
            buttonRefresh.Name = "btFail";
            buttonRefresh.Size = new System.Drawing.Size(160, 24);
            buttonRefresh.TabIndex = 10;
            buttonRefresh.Text = "No";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += OnLicenseRequestClick;
            // label36
            labelLicenseStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            labelLicenseStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            labelLicenseStatus.Location = new System.Drawing.Point(619, 13);
            labelLicenseStatus.Margin = new System.Windows.Forms.Padding(3);
            labelLicenseStatus.Name = "label36";
            labelLicenseStatus.Size = new System.Drawing.Size(160, 444);
            labelLicenseStatus.TabIndex = 14;
            labelLicenseStatus.Text = "Well done message";
            labelLicenseStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            labelLicenseStatus.Visible = false;
            // label35
            labelLicenseNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            labelLicenseNote.Dock = System.Windows.Forms.DockStyle.Fill;
            labelLicenseNote.Location = new System.Drawing.Point(3, 13);
            labelLicenseNote.Margin = new System.Windows.Forms.Padding(3);
            labelLicenseNote.Name = "label35";
            labelLicenseNote.Size = new System.Drawing.Size(160, 444);
            labelLicenseNote.TabIndex = 15;
            labelLicenseNote.Text = "Try Error on purpose?";
            labelLicenseNote.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // tableLayoutPanel4
            mainLayout.BackColor = System.Drawing.Color.White;
            mainLayout.ColumnCount = 3;
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 58.21001F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 41.78999F));
            mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 274F));
            mainLayout.Controls.Add(labelProject, 0, 2);
            mainLayout.Controls.Add(labelSimulationView, 1, 0);
            mainLayout.Controls.Add(labelNetworkView, 0, 0);
            mainLayout.Controls.Add(macroPanel, 2, 2);
            mainLayout.Controls.Add(splitMain, 0, 3);
            mainLayout.Controls.Add(layoutButtons, 0, 4);
            mainLayout.Controls.Add(layoutTrace, 1, 1);
            mainLayout.Controls.Add(checkBoxHexMode, 2, 0);
            mainLayout.Controls.Add(menuProprietary, 0, 1);
            mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            mainLayout.Location = new System.Drawing.Point(0, 0);
            mainLayout.Margin = new System.Windows.Forms.Padding(0);
            mainLayout.Name = "tableLayoutPanel4";
            mainLayout.RowCount = 5;
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            mainLayout.Size = new System.Drawing.Size(1644, 675);
            mainLayout.TabIndex = 2;
            // label10
            labelProject.Anchor = System.Windows.Forms.AnchorStyles.Left;
            labelProject.AutoSize = true;
            mainLayout.SetColumnSpan(labelProject, 2);
            labelProject.Location = new System.Drawing.Point(3, 52);
            labelProject.Name = "label10";
            labelProject.Size = new System.Drawing.Size(158, 13);
            labelProject.TabIndex = 11;
            labelProject.Text = "Mouse over any element for help";
            // zaltarixLabelError
            labelSimulationView.Anchor = System.Windows.Forms.AnchorStyles.None;
            labelSimulationView.AutoSize = true;
            labelSimulationView.ForeColor = System.Drawing.Color.Red;
            labelSimulationView.Location = new System.Drawing.Point(1004, 5);
            labelSimulationView.Name = "zaltarixLabelError";
            labelSimulationView.Size = new System.Drawing.Size(158, 13);
            labelSimulationView.TabIndex = 4;
            labelSimulationView.Text = "J1939 not ready, click to activate";
            // label12
            labelNetworkView.Anchor = System.Windows.Forms.AnchorStyles.None;
            labelNetworkView.AutoSize = true;
            labelNetworkView.ForeColor = System.Drawing.Color.Red;
            labelNetworkView.Location = new System.Drawing.Point(351, 5);
            labelNetworkView.Name = "label12";
            labelNetworkView.Size = new System.Drawing.Size(95, 13);
            labelNetworkView.TabIndex = 3;
            labelNetworkView.Text = "Press any SPN key!";
            // panel3
            macroPanel.Controls.Add(buttonMoveTabRight);
            macroPanel.Controls.Add(buttonMoveTabLeft);
            macroPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            macroPanel.Location = new System.Drawing.Point(1369, 45);
            macroPanel.Margin = new System.Windows.Forms.Padding(0);
            macroPanel.Name = "panel3";
            macroPanel.Size = new System.Drawing.Size(275, 27);
            macroPanel.TabIndex = 14;
            // btMainPage
            buttonMoveTabRight.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonMoveTabRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonMoveTabRight.Location = new System.Drawing.Point(111, 2);
            buttonMoveTabRight.Name = "btMainPage";
            buttonMoveTabRight.Size = new System.Drawing.Size(110, 23);
            buttonMoveTabRight.TabIndex = 10;
            buttonMoveTabRight.Text = "Simulation Page";
            buttonMoveTabRight.UseVisualStyleBackColor = true;
            buttonMoveTabRight.Click += MoveTabRightClick;
            // pb_J1939_Help_For_This_Page
            buttonMoveTabLeft.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonMoveTabLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonMoveTabLeft.Location = new System.Drawing.Point(2, 2);
            buttonMoveTabLeft.Name = "pb_J1939_Help_For_This_Page";
            buttonMoveTabLeft.Size = new System.Drawing.Size(110, 23);
            buttonMoveTabLeft.TabIndex = 9;
            buttonMoveTabLeft.Text = "J1939 Help ";
            buttonMoveTabLeft.UseVisualStyleBackColor = true;
            buttonMoveTabLeft.Click += MoveTabLeftClick;
            // splitContainer1
            splitMain.BackColor = System.Drawing.Color.Bisque;
            mainLayout.SetColumnSpan(splitMain, 3);
            splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            splitMain.Location = new System.Drawing.Point(0, 72);
            splitMain.Margin = new System.Windows.Forms.Padding(0);
            splitMain.Name = "splitContainer1";
            // splitContainer1.Panel1
            splitMain.Panel1.BackColor = System.Drawing.Color.White;
            splitMain.Panel1.Controls.Add(layoutSplitLeft);
            // splitContainer1.Panel2
            splitMain.Panel2.BackColor = System.Drawing.Color.White;
            splitMain.Panel2.Controls.Add(layoutSplitRight);
            splitMain.Size = new System.Drawing.Size(1644, 572);
            splitMain.SplitterDistance = 802;
            splitMain.SplitterWidth = 8;
            splitMain.TabIndex = 15;
            // tableLayoutPanel8
            layoutSplitLeft.ColumnCount = 1;
            layoutSplitLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutSplitLeft.Controls.Add(panelLeft, 0, 1);
            layoutSplitLeft.Controls.Add(mainTabs, 0, 0);
            layoutSplitLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutSplitLeft.Location = new System.Drawing.Point(0, 0);
            layoutSplitLeft.Name = "tableLayoutPanel8";
            layoutSplitLeft.RowCount = 2;
            layoutSplitLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutSplitLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            layoutSplitLeft.Size = new System.Drawing.Size(802, 572);
            layoutSplitLeft.TabIndex = 1;
            // panel20
            panelLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelLeft.Controls.Add(comboSourceAddressA);
            panelLeft.Controls.Add(comboBaudRate1);
            panelLeft.Controls.Add(labelSpn);
            panelLeft.Controls.Add(labelScale);
            panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            panelLeft.Location = new System.Drawing.Point(2, 541);
            panelLeft.Margin = new System.Windows.Forms.Padding(2);
            panelLeft.Name = "panel20";
            panelLeft.Size = new System.Drawing.Size(798, 29);
            panelLeft.TabIndex = 0;
            // combo_SPN_TX_RX
            comboSourceAddressA.DisplayMember = "Text";
            comboSourceAddressA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboSourceAddressA.FormattingEnabled = true;
            comboSourceAddressA.Location = new System.Drawing.Point(110, 3);
            comboSourceAddressA.Name = "combo_SPN_TX_RX";
            comboSourceAddressA.Size = new System.Drawing.Size(298, 21);
            comboSourceAddressA.TabIndex = 11;
            comboSourceAddressA.SelectedIndexChanged += OnAdapter1Selected;
            // combo_Offset_Addr
            comboBaudRate1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBaudRate1.FormattingEnabled = true;
            comboBaudRate1.Items.AddRange(new object[] {
            "80",
            "81",
            "82",
            "83",
            "84",
            "85",
            "86",
            "87"});
            comboBaudRate1.Location = new System.Drawing.Point(414, 3);
            comboBaudRate1.Name = "combo_Offset_Addr";
            comboBaudRate1.Size = new System.Drawing.Size(55, 21);
            comboBaudRate1.TabIndex = 13;
            comboBaudRate1.SelectedIndexChanged += OnBaudRate1Changed;
            // label1
            labelSpn.AutoSize = true;
            labelSpn.Location = new System.Drawing.Point(5, 7);
            labelSpn.Name = "label1";
            labelSpn.Size = new System.Drawing.Size(104, 13);
            labelSpn.TabIndex = 15;
            labelSpn.Text = "SPN for TX/RX Test:";
            // label2
            labelScale.AutoSize = true;
            labelScale.Location = new System.Drawing.Point(472, 7);
            labelScale.Name = "label2";
            labelScale.Size = new System.Drawing.Size(43, 13);
            labelScale.TabIndex = 17;
            labelScale.Text = "Offset: ";
            // tableLayoutPanel3
            layoutSplitRight.ColumnCount = 1;
            layoutSplitRight.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutSplitRight.Controls.Add(panelRight, 0, 1);
            layoutSplitRight.Controls.Add(innerTabs, 0, 0);
            layoutSplitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutSplitRight.Location = new System.Drawing.Point(0, 0);
            layoutSplitRight.Name = "tableLayoutPanel3";
            layoutSplitRight.RowCount = 2;
            layoutSplitRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutSplitRight.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            layoutSplitRight.Size = new System.Drawing.Size(834, 572);
            layoutSplitRight.TabIndex = 3;
            // panel19
            panelRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelRight.Controls.Add(comboSourceAddressB);
            panelRight.Controls.Add(comboBaudRate2);
            panelRight.Controls.Add(labelOffset);
            panelRight.Controls.Add(labelPgn);
            panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            panelRight.Location = new System.Drawing.Point(2, 541);
            panelRight.Margin = new System.Windows.Forms.Padding(2);
            panelRight.Name = "panel19";
            panelRight.Size = new System.Drawing.Size(830, 29);
            panelRight.TabIndex = 0;
            // cb_AUX_TX_RX
            comboSourceAddressB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            comboSourceAddressB.DisplayMember = "Text";
            comboSourceAddressB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboSourceAddressB.FormattingEnabled = true;
            comboSourceAddressB.Location = new System.Drawing.Point(418, 3);
            comboSourceAddressB.Name = "cb_AUX_TX_RX";
            comboSourceAddressB.Size = new System.Drawing.Size(298, 21);
            comboSourceAddressB.TabIndex = 12;
            comboSourceAddressB.SelectedIndexChanged += OnAdapter2Selected;
            // cb_Offset_Addr
            comboBaudRate2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            comboBaudRate2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBaudRate2.FormattingEnabled = true;
            comboBaudRate2.Items.AddRange(new object[] {
            "80",
            "81",
            "82",
            "83",
            "84",
            "85",
            "86",
            "87"});
            comboBaudRate2.Location = new System.Drawing.Point(719, 3);
            comboBaudRate2.Name = "cb_Offset_Addr";
            comboBaudRate2.Size = new System.Drawing.Size(55, 21);
            comboBaudRate2.TabIndex = 14;
            comboBaudRate2.SelectedIndexChanged += OnBaudRate2Changed;
            // label3
            labelOffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            labelOffset.AutoSize = true;
            labelOffset.Location = new System.Drawing.Point(777, 7);
            labelOffset.Name = "label3";
            labelOffset.Size = new System.Drawing.Size(43, 13);
            labelOffset.TabIndex = 18;
            labelOffset.Text = "Offset: ";
            // label4
            labelPgn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            labelPgn.AutoSize = true;
            labelPgn.Location = new System.Drawing.Point(308, 7);
            labelPgn.Name = "label4";
            labelPgn.Size = new System.Drawing.Size(104, 13);
            labelPgn.TabIndex = 16;
            labelPgn.Text = "SPN for TX/RX Test:";
            // tabControl3
            innerTabs.Controls.Add(tabSpnTransmit);
            innerTabs.Controls.Add(tabRawData);
            innerTabs.Controls.Add(tabMacros);
            innerTabs.Controls.Add(tabTracer);
            innerTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            innerTabs.Location = new System.Drawing.Point(3, 3);
            innerTabs.Name = "tabControl3";
            innerTabs.SelectedIndex = 0;
            innerTabs.Size = new System.Drawing.Size(828, 533);
            innerTabs.TabIndex = 2;
            innerTabs.Tag = "Changing tabs might cause temporarily communications errors so, for accurate res" +
    "ults, please click the \"Lets Start!\" button again.";
            innerTabs.SelectedIndexChanged += UpdateTabButtonsEnabled;
            // tabPageRX
            tabSpnTransmit.Controls.Add(layoutSpnTransmit);
            tabSpnTransmit.Location = new System.Drawing.Point(4, 22);
            tabSpnTransmit.Name = "tabPageRX";
            tabSpnTransmit.Size = new System.Drawing.Size(820, 507);
            tabSpnTransmit.TabIndex = 15;
            tabSpnTransmit.Text = "Test TX|RX";
            tabSpnTransmit.UseVisualStyleBackColor = true;
            // tableLayoutPanel7
            layoutSpnTransmit.ColumnCount = 2;
            layoutSpnTransmit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 161F));
            layoutSpnTransmit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutSpnTransmit.Controls.Add(panelSpnTransmit, 0, 2);
            layoutSpnTransmit.Controls.Add(ecuListBox, 0, 0);
            layoutSpnTransmit.Controls.Add(mainTabControl, 1, 1);
            layoutSpnTransmit.Controls.Add(panelDmTransmit, 1, 0);
            layoutSpnTransmit.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutSpnTransmit.Location = new System.Drawing.Point(0, 0);
            layoutSpnTransmit.Name = "tableLayoutPanel7";
            layoutSpnTransmit.RowCount = 3;
            layoutSpnTransmit.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            layoutSpnTransmit.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutSpnTransmit.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            layoutSpnTransmit.Size = new System.Drawing.Size(820, 507);
            layoutSpnTransmit.TabIndex = 1;
            // panel17
            panelSpnTransmit.Controls.Add(buttonMoveEcuUp);
            panelSpnTransmit.Controls.Add(buttonMoveEcuDown);
            panelSpnTransmit.Controls.Add(buttonAddEcu);
            panelSpnTransmit.Controls.Add(buttonRemoveEcu);
            panelSpnTransmit.Dock = System.Windows.Forms.DockStyle.Fill;
            panelSpnTransmit.Location = new System.Drawing.Point(0, 477);
            panelSpnTransmit.Margin = new System.Windows.Forms.Padding(0);
            panelSpnTransmit.Name = "panel17";
            panelSpnTransmit.Size = new System.Drawing.Size(161, 30);
            panelSpnTransmit.TabIndex = 34;
            // btStop_2
            buttonMoveEcuUp.BackColor = System.Drawing.Color.White;
            buttonMoveEcuUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonMoveEcuUp.Location = new System.Drawing.Point(78, 4);
            buttonMoveEcuUp.Name = "btStop_2";
            buttonMoveEcuUp.Size = new System.Drawing.Size(45, 23);
            buttonMoveEcuUp.TabIndex = 8;
            buttonMoveEcuUp.Text = "Stop";
            buttonMoveEcuUp.UseVisualStyleBackColor = false;
            buttonMoveEcuUp.Click += OnMoveUpClick;
            // btStart_2
            buttonMoveEcuDown.BackColor = System.Drawing.Color.White;
            buttonMoveEcuDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonMoveEcuDown.Location = new System.Drawing.Point(39, 4);
            buttonMoveEcuDown.Name = "btStart_2";
            buttonMoveEcuDown.Size = new System.Drawing.Size(40, 23);
            buttonMoveEcuDown.TabIndex = 7;
            buttonMoveEcuDown.Text = "Start";
            buttonMoveEcuDown.UseVisualStyleBackColor = false;
            buttonMoveEcuDown.Click += OnMoveDownClick;
            // btDown_2
            buttonAddEcu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            buttonAddEcu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonAddEcu.Location = new System.Drawing.Point(122, 4);
            buttonAddEcu.Name = "btDown_2";
            buttonAddEcu.Size = new System.Drawing.Size(36, 23);
            buttonAddEcu.TabIndex = 1;
            buttonAddEcu.Text = "4";
            buttonAddEcu.UseVisualStyleBackColor = true;
            buttonAddEcu.Click += OnAddEcuClick;
            // btUp_2
            buttonRemoveEcu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonRemoveEcu.Location = new System.Drawing.Point(4, 4);
            buttonRemoveEcu.Name = "btUp_2";
            buttonRemoveEcu.Size = new System.Drawing.Size(36, 23);
            buttonRemoveEcu.TabIndex = 0;
            buttonRemoveEcu.Text = "8";
            buttonRemoveEcu.UseVisualStyleBackColor = true;
            buttonRemoveEcu.Click += OnRemoveEcuClick;
            // lb_RX
            ecuListBox.DisplayMember = "DisplayName";
            ecuListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ecuListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            ecuListBox.FormattingEnabled = true;
            ecuListBox.ItemHeight = 15;
            ecuListBox.Location = new System.Drawing.Point(3, 3);
            ecuListBox.Name = "lb_RX";
            layoutSpnTransmit.SetRowSpan(ecuListBox, 2);
            ecuListBox.Size = new System.Drawing.Size(155, 471);
            ecuListBox.TabIndex = 0;
            ecuListBox.ValueMember = "Text";
            ecuListBox.SelectedIndexChanged += OnSelectedNodeChanged;
            // tabControl4
            mainTabControl.Controls.Add(tabSpnTransmitter);
            mainTabControl.Controls.Add(tabDmTransmit);
            mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            mainTabControl.Enabled = false;
            mainTabControl.Location = new System.Drawing.Point(164, 31);
            mainTabControl.Name = "tabControl4";
            layoutSpnTransmit.SetRowSpan(mainTabControl, 2);
            mainTabControl.SelectedIndex = 0;
            mainTabControl.Size = new System.Drawing.Size(653, 473);
            mainTabControl.TabIndex = 35;
            // tabPage8
            tabSpnTransmitter.Controls.Add(spnTransmitter);
            tabSpnTransmitter.Location = new System.Drawing.Point(4, 22);
            tabSpnTransmitter.Name = "tabPage8";
            tabSpnTransmitter.Padding = new System.Windows.Forms.Padding(3);
            tabSpnTransmitter.Size = new System.Drawing.Size(645, 447);
            tabSpnTransmitter.TabIndex = 0;
            tabSpnTransmitter.Text = "SPN TX";
            tabSpnTransmitter.UseVisualStyleBackColor = true;
            // zaltarix_SPN_Transmitter1
            spnTransmitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            spnTransmitter.CurrentMultiControllerSA = (byte)0;
            spnTransmitter.Dock = System.Windows.Forms.DockStyle.Fill;
            spnTransmitter.GroupRulesString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArrayOfGroupingRule xmlns:xsi=\"http:/" +
    "/www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchem" +
    "a\">\r\n  <GroupingRule>\r\n    <RuleName>Default</RuleName>\r\n    <GroupingByRule /" +
    ">\r\n  </GroupingRule>\r\n</ArrayOfGroupingRule>";
            spnTransmitter.HexaMode = false;
            spnTransmitter.J1939_Controller = null;
            spnTransmitter.Location = new System.Drawing.Point(3, 3);
            spnTransmitter.MultiController = multiController;
            spnTransmitter.Name = "zaltarix_SPN_Transmitter1";
            spnTransmitter.SelectedGroupRule = "";
            spnTransmitter.Size = new System.Drawing.Size(639, 441);
            spnTransmitter.SPN_TransmitEnable = false;
            spnTransmitter.SPN_TransmitterData = null;
            spnTransmitter.TabIndex = 0;
            spnTransmitter.UserSettings.ActionsMenuAvailable = true;
            spnTransmitter.UserSettings.AddSPN_PanelVisible = true;
            spnTransmitter.UserSettings.DisplayHexa = false;
            spnTransmitter.UserSettings.GridSettings.BackColorActive = System.Drawing.Color.White;
            spnTransmitter.UserSettings.GridSettings.BackColorNotActive = System.Drawing.Color.White;
            spnTransmitter.UserSettings.GridSettings.ForeColorActive = System.Drawing.Color.Black;
            spnTransmitter.UserSettings.GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            spnTransmitter.UserSettings.GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            spnTransmitter.UserSettings.GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            spnTransmitter.UserSettings.GridSettings.Name = null;
            spnTransmitter.UserSettings.GroupRules = null;
            spnTransmitter.UserSettings.GroupsPanelVisible = true;
            spnTransmitter.UserSettings.MouseOverColor = System.Drawing.Color.Yellow;
            spnTransmitter.UserSettings.Name = null;
            spnTransmitter.UserSettings.PGN_DataPanelVisible = true;
            spnTransmitter.UserSettings.PGN_DescriptionPanelVisible = true;
            spnTransmitter.UserSettings.SelectedGroupRules = null;
            spnTransmitter.UserSettings.StatusBarVisible = true;
            spnTransmitter.UserSettings.TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            spnTransmitter.UserSettings.TopMenuPanelVisible = true;
            // multiController
            multiController.ResetTimer = false;
            multiController.Tx_Message += RelayToAdapterTwo;
            // tabPage9
            tabDmTransmit.Controls.Add(dmTransmitter);
            tabDmTransmit.Location = new System.Drawing.Point(4, 22);
            tabDmTransmit.Name = "tabPage9";
            tabDmTransmit.Padding = new System.Windows.Forms.Padding(3);
            tabDmTransmit.Size = new System.Drawing.Size(645, 447);
            tabDmTransmit.TabIndex = 1;
            tabDmTransmit.Text = "DM TX";
            tabDmTransmit.UseVisualStyleBackColor = true;
            // zaltarix_DM_Transmitter_1
            dmTransmitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            dmTransmitter.CurrentMultiControllerSA = (byte)0;
            dmTransmitter.DM_TransmitEnable = false;
            dmTransmitter.DM_TransmitterData = null;
            dmTransmitter.DM2_MPT_CM = false;
            dmTransmitter.DM2_Support = false;
            dmTransmitter.DM3_Support = false;
            dmTransmitter.Dock = System.Windows.Forms.DockStyle.Fill;
            dmTransmitter.GroupRulesString = "<?xml version=\"1.0\"?>\r\n<ArrayOfGroupingRule xmlns:xsi=\"http://www.w3.org/2001/XM" +
    "LSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <GroupingRule" +
    ">\r\n    <RuleName>Blank Grouping</RuleName>\r\n    <GroupingByRule />\r\n  </Groupi" +
    "ngRule>\r\n</ArrayOfGroupingRule>";
            dmTransmitter.HexaMode = false;
            dmTransmitter.J1939_Controller = null;
            dmTransmitter.Location = new System.Drawing.Point(3, 3);
            dmTransmitter.MultiController = multiController;
            dmTransmitter.Name = "zaltarix_DM_Transmitter_1";
            dmTransmitter.SelectedGroupRule = "";
            dmTransmitter.SendZeroActiveFaultsDM1 = false;
            dmTransmitter.Size = new System.Drawing.Size(639, 441);
            dmTransmitter.TabIndex = 0;
            dmTransmitter.UserSettings.ActionsMenuAvailable = true;
            dmTransmitter.UserSettings.AdditionalPanelVisible = true;
            dmTransmitter.UserSettings.DisplayHexa = false;
            dmTransmitter.UserSettings.DM2_MPT_CM = false;
            dmTransmitter.UserSettings.DM2_Support = false;
            dmTransmitter.UserSettings.DM3_Support = false;
            dmTransmitter.UserSettings.GridSettings.BackColorActive = System.Drawing.Color.White;
            dmTransmitter.UserSettings.GridSettings.BackColorNotActive = System.Drawing.Color.White;
            dmTransmitter.UserSettings.GridSettings.ForeColorActive = System.Drawing.Color.Black;
            dmTransmitter.UserSettings.GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            dmTransmitter.UserSettings.GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dmTransmitter.UserSettings.GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            dmTransmitter.UserSettings.GridSettings.Name = null;
            dmTransmitter.UserSettings.GroupRules = null;
            dmTransmitter.UserSettings.GroupsPanelVisible = true;
            dmTransmitter.UserSettings.MouseOverColor = System.Drawing.Color.Yellow;
            dmTransmitter.UserSettings.Name = null;
            dmTransmitter.UserSettings.SelectedGroupRules = null;
            dmTransmitter.UserSettings.StatusBarVisible = true;
            dmTransmitter.UserSettings.TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            dmTransmitter.UserSettings.TopMenuPanelVisible = true;
            // panel1
            panelDmTransmit.BackColor = System.Drawing.Color.MistyRose;
            panelDmTransmit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelDmTransmit.Controls.Add(buttonEditEcu);
            panelDmTransmit.Controls.Add(buttonEditNetworkMember);
            panelDmTransmit.Controls.Add(buttonSendAddressClaimed);
            panelDmTransmit.Controls.Add(infoLabel);
            panelDmTransmit.Dock = System.Windows.Forms.DockStyle.Fill;
            panelDmTransmit.Location = new System.Drawing.Point(161, 0);
            panelDmTransmit.Margin = new System.Windows.Forms.Padding(0);
            panelDmTransmit.Name = "panel1";
            panelDmTransmit.Size = new System.Drawing.Size(659, 28);
            panelDmTransmit.TabIndex = 36;
            // btClean_2
            buttonEditEcu.Anchor = System.Windows.Forms.AnchorStyles.Right;
            buttonEditEcu.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonEditEcu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonEditEcu.Location = new System.Drawing.Point(315, 2);
            buttonEditEcu.Name = "btClean_2";
            buttonEditEcu.Size = new System.Drawing.Size(64, 23);
            buttonEditEcu.TabIndex = 20;
            buttonEditEcu.Tag = "4";
            buttonEditEcu.Text = " Remove";
            buttonEditEcu.UseVisualStyleBackColor = true;
            buttonEditEcu.Click += OnEditEcuClick;
            // btClean
            buttonEditNetworkMember.Anchor = System.Windows.Forms.AnchorStyles.Right;
            buttonEditNetworkMember.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonEditNetworkMember.ForeColor = System.Drawing.Color.Black;
            buttonEditNetworkMember.Location = new System.Drawing.Point(518, 2);
            buttonEditNetworkMember.Name = "btClean";
            buttonEditNetworkMember.Size = new System.Drawing.Size(135, 21);
            buttonEditNetworkMember.TabIndex = 19;
            buttonEditNetworkMember.Tag = "0";
            buttonEditNetworkMember.Text = "Clean Transmitter List";
            buttonEditNetworkMember.UseVisualStyleBackColor = true;
            buttonEditNetworkMember.Click += OnEditNetworkMemberClick;
            // btSave_Transmitter_2
            buttonSendAddressClaimed.Anchor = System.Windows.Forms.AnchorStyles.Right;
            buttonSendAddressClaimed.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonSendAddressClaimed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonSendAddressClaimed.Location = new System.Drawing.Point(382, 2);
            buttonSendAddressClaimed.Name = "btSave_Transmitter_2";
            buttonSendAddressClaimed.Size = new System.Drawing.Size(133, 23);
            buttonSendAddressClaimed.TabIndex = 10;
            buttonSendAddressClaimed.Tag = "4";
            buttonSendAddressClaimed.Text = "Save All";
            buttonSendAddressClaimed.UseVisualStyleBackColor = true;
            buttonSendAddressClaimed.Click += SendAddressClaimedClick;
            // label5
            infoLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            infoLabel.AutoSize = true;
            infoLabel.ForeColor = System.Drawing.Color.Black;
            infoLabel.Location = new System.Drawing.Point(4, 7);
            infoLabel.Name = "label5";
            infoLabel.Size = new System.Drawing.Size(172, 13);
            infoLabel.TabIndex = 3;
            infoLabel.Text = "SA: 0x8 (binary 1000) is invalid SA";
            // tabPage12
            tabRawData.Controls.Add(rawDataTransmitter);
            tabRawData.Location = new System.Drawing.Point(4, 22);
            tabRawData.Name = "tabPage12";
            tabRawData.Size = new System.Drawing.Size(820, 507);
            tabRawData.TabIndex = 14;
            tabRawData.Text = "PGN TX Data";
            tabRawData.UseVisualStyleBackColor = true;
            // zaltarix_RawData_Transmitter1
            rawDataTransmitter.Dock = System.Windows.Forms.DockStyle.Fill;
            rawDataTransmitter.GroupRulesString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArrayOfGroupingRule xmlns:xsi=\"http:/" +
    "/www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchem" +
    "a\">\r\n  <GroupingRule>\r\n    <RuleName>Default</RuleName>\r\n    <GroupingByRule /" +
    ">\r\n  </GroupingRule>\r\n</ArrayOfGroupingRule>";
            rawDataTransmitter.HexaMode = false;
            rawDataTransmitter.J1939_Controller = rawDataController;
            rawDataTransmitter.Location = new System.Drawing.Point(0, 0);
            rawDataTransmitter.Name = "zaltarix_RawData_Transmitter1";
            rawDataTransmitter.PGN_TransmitEnable = false;
            rawDataTransmitter.PGN_TransmitterData = null;
            rawDataTransmitter.SelectedGroupRule = "";
            rawDataTransmitter.Size = new System.Drawing.Size(820, 507);
            rawDataTransmitter.TabIndex = 0;
            rawDataTransmitter.UserSettings.ActionsMenuAvailable = true;
            rawDataTransmitter.UserSettings.DisplayHexa = false;
            rawDataTransmitter.UserSettings.GridSettings.BackColorActive = System.Drawing.Color.White;
            rawDataTransmitter.UserSettings.GridSettings.BackColorNotActive = System.Drawing.Color.White;
            rawDataTransmitter.UserSettings.GridSettings.ForeColorActive = System.Drawing.Color.Black;
            rawDataTransmitter.UserSettings.GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            rawDataTransmitter.UserSettings.GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            rawDataTransmitter.UserSettings.GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            rawDataTransmitter.UserSettings.GridSettings.Name = null;
            rawDataTransmitter.UserSettings.GroupRules = null;
            rawDataTransmitter.UserSettings.GroupsPanelVisible = true;
            rawDataTransmitter.UserSettings.MouseOverColor = System.Drawing.Color.Yellow;
            rawDataTransmitter.UserSettings.Name = null;
            rawDataTransmitter.UserSettings.SelectedGroupRules = null;
            rawDataTransmitter.UserSettings.StatusBarVisible = true;
            rawDataTransmitter.UserSettings.TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            rawDataTransmitter.UserSettings.TopMenuPanelVisible = true;
            // j1939_Controller_AUX
            rawDataController.ControlSourceAddress = (byte)254;
            rawDataController.NAME.ArbitraryAddressCapable = false;
            rawDataController.NAME.ECU_Instance = (uint)0U;
            rawDataController.NAME.Function = (uint)0U;
            rawDataController.NAME.FunctionInstance = (uint)0U;
            rawDataController.NAME.IdentityNumber = (uint)0U;
            rawDataController.NAME.IndustryGroup = (uint)0U;
            rawDataController.NAME.ManufacturerCode = (uint)0U;
            rawDataController.NAME.VehicleSystem = (uint)0U;
            rawDataController.NAME.VehicleSystemInstance = (uint)0U;
            rawDataController.ProprietarySPNs = "";
            rawDataController.ResetTimer = false;
            rawDataController.Thread_RX = false;
            rawDataController.Thread_TX = false;
            rawDataController.TracerMode = false;
            rawDataController.UndocumentedSPNs = "";
            rawDataController.Tx_Message += RelayToAdapterTwo;
            // tabPage14
            tabMacros.Controls.Add(macroButtonsEditor);
            tabMacros.Location = new System.Drawing.Point(4, 22);
            tabMacros.Name = "tabPage14";
            tabMacros.Size = new System.Drawing.Size(820, 507);
            tabMacros.TabIndex = 12;
            tabMacros.Text = "Macro Editor";
            tabMacros.UseVisualStyleBackColor = true;
            // zaltarix_MacroButtonsEditor1
            macroButtonsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            macroButtonsEditor.Location = new System.Drawing.Point(0, 0);
            macroButtonsEditor.Name = "zaltarix_MacroButtonsEditor1";
            macroButtonsEditor.Size = new System.Drawing.Size(820, 507);
            macroButtonsEditor.TabIndex = 0;
            macroButtonsEditor.BuildMacroSet += ShowMacroWindowToolClick;
            macroButtonsEditor.EditMacro += EditMacroRequested;
            // tabPage16
            tabTracer.Controls.Add(pgnPlayer);
            tabTracer.Location = new System.Drawing.Point(4, 22);
            tabTracer.Name = "tabPage16";
            tabTracer.Size = new System.Drawing.Size(820, 507);
            tabTracer.TabIndex = 13;
            tabTracer.Text = "PGN Player";
            tabTracer.UseVisualStyleBackColor = true;
            // zaltarix_PGN_Player_Virtual1
            pgnPlayer.Active = false;
            pgnPlayer.Dock = System.Windows.Forms.DockStyle.Fill;
            pgnPlayer.GroupRulesString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArrayOfGroupingRule xmlns:xsi=\"http:/" +
    "/www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchem" +
    "a\">\r\n  <GroupingRule>\r\n    <RuleName>Default</RuleName>\r\n    <GroupingByRule /" +
    ">\r\n  </GroupingRule>\r\n</ArrayOfGroupingRule>";
            pgnPlayer.HexaMode = false;
            pgnPlayer.J1939_Controller = playerController;
            pgnPlayer.Location = new System.Drawing.Point(0, 0);
            pgnPlayer.Name = "zaltarix_PGN_Player_Virtual1";
            pgnPlayer.SelectedGroupRule = "";
            pgnPlayer.Size = new System.Drawing.Size(820, 507);
            pgnPlayer.TabIndex = 0;
            pgnPlayer.UserSettings.ActionsMenuAvailable = true;
            pgnPlayer.UserSettings.DisplayHexa = false;
            pgnPlayer.UserSettings.GridSettings.BackColorActive = System.Drawing.Color.White;
            pgnPlayer.UserSettings.GridSettings.BackColorNotActive = System.Drawing.Color.White;
            pgnPlayer.UserSettings.GridSettings.ForeColorActive = System.Drawing.Color.Black;
            pgnPlayer.UserSettings.GridSettings.ForeColorNotActive = System.Drawing.Color.Black;
            pgnPlayer.UserSettings.GridSettings.GridFontActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            pgnPlayer.UserSettings.GridSettings.GridFontNotActive = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            pgnPlayer.UserSettings.GridSettings.Name = null;
            pgnPlayer.UserSettings.GroupRules = null;
            pgnPlayer.UserSettings.GroupsPanelVisible = true;
            pgnPlayer.UserSettings.MouseOverColor = System.Drawing.Color.Yellow;
            pgnPlayer.UserSettings.Name = null;
            pgnPlayer.UserSettings.SelectedGroupRules = null;
            pgnPlayer.UserSettings.SPN_DataPanelVisible = true;
            pgnPlayer.UserSettings.StatusBarVisible = true;
            pgnPlayer.UserSettings.TopMenuBackColor = System.Drawing.Color.PaleTurquoise;
            pgnPlayer.UserSettings.TopMenuPanelVisible = true;
            // j1939_Controller_PGNPlayer
            playerController.ControlSourceAddress = (byte)248;
            playerController.NAME.ArbitraryAddressCapable = false;
            playerController.NAME.ECU_Instance = (uint)0U;
            playerController.NAME.Function = (uint)0U;
            playerController.NAME.FunctionInstance = (uint)0U;
            playerController.NAME.IdentityNumber = (uint)0U;
            playerController.NAME.IndustryGroup = (uint)0U;
            playerController.NAME.ManufacturerCode = (uint)0U;
            playerController.NAME.VehicleSystem = (uint)0U;
            playerController.NAME.VehicleSystemInstance = (uint)0U;
            playerController.ProprietarySPNs = "";
            playerController.ResetTimer = false;
            playerController.Thread_RX = false;
            playerController.Thread_TX = false;
            playerController.TracerMode = false;
            playerController.UndocumentedSPNs = "";
            playerController.Tx_Message += RelayToAdapterTwo;
            // tableLayoutPanel5
            layoutButtons.ColumnCount = 3;
            mainLayout.SetColumnSpan(layoutButtons, 3);
            layoutButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            layoutButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 611F));
            layoutButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            layoutButtons.Controls.Add(buttonLoadDefaultConfiguration, 0, 0);
            layoutButtons.Controls.Add(footerPanel, 1, 0);
            layoutButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutButtons.Location = new System.Drawing.Point(3, 647);
            layoutButtons.Name = "tableLayoutPanel5";
            layoutButtons.RowCount = 1;
            layoutButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutButtons.Size = new System.Drawing.Size(1638, 25);
            layoutButtons.TabIndex = 16;
            // button6
            buttonLoadDefaultConfiguration.BackColor = System.Drawing.Color.Gold;
            buttonLoadDefaultConfiguration.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonLoadDefaultConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonLoadDefaultConfiguration.Location = new System.Drawing.Point(0, 0);
            buttonLoadDefaultConfiguration.Margin = new System.Windows.Forms.Padding(0);
            buttonLoadDefaultConfiguration.Name = "button6";
            buttonLoadDefaultConfiguration.Size = new System.Drawing.Size(117, 23);
            buttonLoadDefaultConfiguration.TabIndex = 21;
            buttonLoadDefaultConfiguration.Text = "Copy to clipboard";
            buttonLoadDefaultConfiguration.UseVisualStyleBackColor = false;
            buttonLoadDefaultConfiguration.Click += ExecuteCommandClick;
            // panel8
            footerPanel.BackColor = System.Drawing.Color.White;
            footerPanel.Controls.Add(buttonHelp);
            footerPanel.Controls.Add(buttonShowMacroBuilder);
            footerPanel.Controls.Add(buttonExit);
            footerPanel.Controls.Add(buttonOpen);
            footerPanel.Controls.Add(buttonSave);
            footerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            footerPanel.Location = new System.Drawing.Point(513, 0);
            footerPanel.Margin = new System.Windows.Forms.Padding(0);
            footerPanel.Name = "panel8";
            footerPanel.Size = new System.Drawing.Size(611, 25);
            footerPanel.TabIndex = 5;
            // button13
            buttonHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonHelp.Location = new System.Drawing.Point(4, 0);
            buttonHelp.Name = "button13";
            buttonHelp.Size = new System.Drawing.Size(117, 23);
            buttonHelp.TabIndex = 20;
            buttonHelp.Text = "Confirmation";
            buttonHelp.UseVisualStyleBackColor = true;
            buttonHelp.Click += ShowHelpClick;
            // button8
            buttonShowMacroBuilder.BackColor = System.Drawing.Color.Violet;
            buttonShowMacroBuilder.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonShowMacroBuilder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonShowMacroBuilder.ForeColor = System.Drawing.Color.Black;
            buttonShowMacroBuilder.Location = new System.Drawing.Point(490, 0);
            buttonShowMacroBuilder.Name = "button8";
            buttonShowMacroBuilder.Size = new System.Drawing.Size(117, 23);
            buttonShowMacroBuilder.TabIndex = 19;
            buttonShowMacroBuilder.Text = "Reset Transmitter";
            buttonShowMacroBuilder.UseVisualStyleBackColor = false;
            buttonShowMacroBuilder.Click += ShowMacroWindowMenuClick;
            // button10
            buttonExit.BackColor = System.Drawing.Color.MistyRose;
            buttonExit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonExit.Location = new System.Drawing.Point(126, 0);
            buttonExit.Name = "button10";
            buttonExit.Size = new System.Drawing.Size(117, 23);
            buttonExit.TabIndex = 10;
            buttonExit.Text = "Clean";
            buttonExit.UseVisualStyleBackColor = false;
            buttonExit.Click += ExitClick;
            // button7
            buttonOpen.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonOpen.Location = new System.Drawing.Point(368, 0);
            buttonOpen.Name = "button7";
            buttonOpen.Size = new System.Drawing.Size(117, 23);
            buttonOpen.TabIndex = 8;
            buttonOpen.Text = "Clean attributes";
            buttonOpen.UseVisualStyleBackColor = true;
            buttonOpen.Click += OpenConfigurationClick;
            // button11
            buttonSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Yellow;
            buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonSave.Location = new System.Drawing.Point(246, 0);
            buttonSave.Name = "button11";
            buttonSave.Size = new System.Drawing.Size(117, 23);
            buttonSave.TabIndex = 7;
            buttonSave.Text = "Clean all";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += OnSaveConfigurationClick;
            // tableLayoutPanel1
            layoutTrace.BackColor = System.Drawing.Color.White;
            layoutTrace.ColumnCount = 4;
            mainLayout.SetColumnSpan(layoutTrace, 2);
            layoutTrace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutTrace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 113F));
            layoutTrace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 156F));
            layoutTrace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 225F));
            layoutTrace.Controls.Add(menuTracer, 2, 0);
            layoutTrace.Controls.Add(menuPlayer, 1, 0);
            layoutTrace.Controls.Add(menuMain, 3, 0);
            layoutTrace.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutTrace.Location = new System.Drawing.Point(797, 23);
            layoutTrace.Margin = new System.Windows.Forms.Padding(0);
            layoutTrace.Name = "tableLayoutPanel1";
            layoutTrace.RowCount = 1;
            layoutTrace.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutTrace.Size = new System.Drawing.Size(847, 22);
            layoutTrace.TabIndex = 17;
            // menuStrip2
            menuTracer.BackColor = System.Drawing.Color.LightCyan;
            menuTracer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuItemTracerStart});
            menuTracer.Location = new System.Drawing.Point(466, 0);
            menuTracer.Name = "menuStrip2";
            menuTracer.Size = new System.Drawing.Size(156, 22);
            menuTracer.TabIndex = 59;
            menuTracer.Text = "menuStrip2";
            // configuration
            menuItemTracerStart.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuItemTracerStop,
            menuItemTracerLoad,
            menuItemTracerSave,
            menuItemTracerOptions});
            menuItemTracerStart.Name = "configuration";
            menuItemTracerStart.Size = new System.Drawing.Size(142, 18);
            menuItemTracerStart.Text = "DM Answer - Configuration";
            // dM3clrActiveDTCsToolStripMenuItem
            menuItemTracerStop.Name = "dM3clrActiveDTCsToolStripMenuItem";
            menuItemTracerStop.Size = new System.Drawing.Size(282, 22);
            menuItemTracerStop.Text = "Send All PGNs depending of SPN values";
            menuItemTracerStop.Click += AllMacroWindowsTopMostClick;
            // dM3clrPreviouslyActiveDTCsToolStripMenuItem
            menuItemTracerLoad.Name = "dM3clrPreviouslyActiveDTCsToolStripMenuItem";
            menuItemTracerLoad.Size = new System.Drawing.Size(282, 22);
            menuItemTracerLoad.Text = "Send Proprietary PGNs depending of SPN values";
            menuItemTracerLoad.Click += AllMacroWindowsNormalClick;
            // byteOccurrencesInActiveADTCsToolStripMenuItem
            menuItemTracerSave.Name = "byteOccurrencesInActiveADTCsToolStripMenuItem";
            menuItemTracerSave.Size = new System.Drawing.Size(282, 22);
            menuItemTracerSave.Text = "All PGNs with one SPN = 0 -> Fail";
            menuItemTracerSave.Click += HideAllMacroWindowsClick;
            // byteOccurrencesInPreviouslyActiveDTCsToolStripMenuItem
            menuItemTracerOptions.Name = "byteOccurrencesInPreviouslyActiveDTCsToolStripMenuItem";
            menuItemTracerOptions.Size = new System.Drawing.Size(282, 22);
            menuItemTracerOptions.Text = "Proprietary SPN -> Fail";
            menuItemTracerOptions.Click += ShowAllMacroWindowsClick;
            // menuStrip3
            menuPlayer.BackColor = System.Drawing.Color.LightCyan;
            menuPlayer.Dock = System.Windows.Forms.DockStyle.Fill;
            menuPlayer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuItemPlayerStart});
            menuPlayer.Location = new System.Drawing.Point(353, 0);
            menuPlayer.Name = "menuStrip3";
            menuPlayer.Size = new System.Drawing.Size(113, 22);
            menuPlayer.TabIndex = 58;
            menuPlayer.Text = "menuStrip3";
            // computerSpecsToolStripMenuItem
            menuItemPlayerStart.BackColor = System.Drawing.Color.LightCyan;
            menuItemPlayerStart.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuItemPlayerStop,
            menuItemPlayerLoad,
            menuItemPlayerSave,
            menuItemPlayerOptions});
            menuItemPlayerStart.Name = "computerSpecsToolStripMenuItem";
            menuItemPlayerStart.Size = new System.Drawing.Size(103, 18);
            menuItemPlayerStart.Text = "DTC Answers";
            // dM3clrActiveDTCsToolStripMenuItem1
            menuItemPlayerStop.Name = "dM3clrActiveDTCsToolStripMenuItem1";
            menuItemPlayerStop.Size = new System.Drawing.Size(242, 22);
            menuItemPlayerStop.Text = "DM3 - clrActiveDTCs";
            menuItemPlayerStop.Click += AllGaugesTopMostClick;
            // dM3clrPreviouslyActiveDTCsToolStripMenuItem1
            menuItemPlayerLoad.Name = "dM3clrPreviouslyActiveDTCsToolStripMenuItem1";
            menuItemPlayerLoad.Size = new System.Drawing.Size(242, 22);
            menuItemPlayerLoad.Text = "DM3 - clrPreviouslyActiveDTCs";
            menuItemPlayerLoad.Click += AllGaugesNormalClick;
            // byteOccurrenceInActiveDTCsToolStripMenuItem
            menuItemPlayerSave.Name = "byteOccurrenceInActiveDTCsToolStripMenuItem";
            menuItemPlayerSave.Size = new System.Drawing.Size(242, 22);
            menuItemPlayerSave.Text = "Active DTC - Byte occurence";
            menuItemPlayerSave.Click += HideAllGaugesClick;
            // byteOccurrenceInPreviouslyActiveDTCsToolStripMenuItem
            menuItemPlayerOptions.Name = "byteOccurrenceInPreviouslyActiveDTCsToolStripMenuItem";
            menuItemPlayerOptions.Size = new System.Drawing.Size(242, 22);
            menuItemPlayerOptions.Text = "Previous DTC - Byte occurence";
            menuItemPlayerOptions.Click += ShowAllGaugesClick;
            // menuStrip1
            menuMain.BackColor = System.Drawing.Color.LightCyan;
            menuMain.Dock = System.Windows.Forms.DockStyle.Fill;
            menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuAllEcus});
            menuMain.Location = new System.Drawing.Point(623, 1);
            menuMain.Margin = new System.Windows.Forms.Padding(1);
            menuMain.Name = "menuStrip1";
            menuMain.Size = new System.Drawing.Size(223, 20);
            menuMain.TabIndex = 13;
            menuMain.Text = "menuStrip3";
            // fake_DM_Answers
            menuAllEcus.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuItemToggleAllSpn,
            menuItemToggleAllDtc,
            separatorOne,
            menuItemEnableSpnTx,
            menuItemEnableDmTx,
            separatorTwo,
            menuItemDisableSpnTx,
            menuItemDisableDmTx,
            separatorThree,
            menuItemLoadSpnSettings,
            comboSpnSettingsEcu,
            separatorFour,
            menuItemLoadDmSettings,
            comboDmSettingsEcu,
            separatorFive});
            menuAllEcus.Name = "fake_DM_Answers";
            menuAllEcus.Size = new System.Drawing.Size(157, 16);
            menuAllEcus.Text = "Allow DM answers from...";
            // cb_sendboth_DM24
            menuItemToggleAllSpn.Name = "cb_sendboth_DM24";
            menuItemToggleAllSpn.Size = new System.Drawing.Size(347, 22);
            menuItemToggleAllSpn.Text = "Send both  -  DM24 and DM20 (predefined transmitter)";
            menuItemToggleAllSpn.Click += OnToggleAllSpnClick;
            // cb_sendDM24_DM20
            menuItemToggleAllDtc.Name = "cb_sendDM24_DM20";
            menuItemToggleAllDtc.Size = new System.Drawing.Size(347, 22);
            menuItemToggleAllDtc.Text = "Send DM24 (auxiliary) ONLY";
            menuItemToggleAllDtc.Click += OnToggleAllDtcClick;
            // toolStripSeparator4
            separatorOne.Name = "toolStripSeparator4";
            separatorOne.Size = new System.Drawing.Size(344, 6);
            // cb_sendboth_Power
            menuItemEnableSpnTx.Name = "cb_sendboth_Power";
            menuItemEnableSpnTx.Size = new System.Drawing.Size(347, 22);
            menuItemEnableSpnTx.Text = "Send both - Power flooding ON and predefined transmitter";
            menuItemEnableSpnTx.Click += OnEnableSpnTxClick;
            // cb_SendPowerFlood_Only
            menuItemEnableDmTx.Name = "cb_SendPowerFlood_Only";
            menuItemEnableDmTx.Size = new System.Drawing.Size(347, 22);
            menuItemEnableDmTx.Text = "Send Power Flooding ON ONLY";
            menuItemEnableDmTx.Click += OnEnableDmTxClick;
            // toolStripSeparator5
            separatorTwo.Name = "toolStripSeparator5";
            separatorTwo.Size = new System.Drawing.Size(344, 6);
            // cb_sendboth_NoAnswers
            menuItemDisableSpnTx.Name = "cb_sendboth_NoAnswers";
            menuItemDisableSpnTx.Size = new System.Drawing.Size(347, 22);
            menuItemDisableSpnTx.Text = "Send both - No answers and predefined transmitter";
            menuItemDisableSpnTx.Click += OnDisableSpnTxClick;
            // cb_SendNoAnswers_Only
            menuItemDisableDmTx.Name = "cb_SendNoAnswers_Only";
            menuItemDisableDmTx.Size = new System.Drawing.Size(347, 22);
            menuItemDisableDmTx.Text = "Send No answers ONLY";
            menuItemDisableDmTx.Click += OnDisableDmTxClick;
            // toolStripSeparator8
            separatorThree.Name = "toolStripSeparator8";
            separatorThree.Size = new System.Drawing.Size(344, 6);
            // cb_sendboth_Active
            menuItemLoadSpnSettings.ForeColor = System.Drawing.Color.ForestGreen;
            menuItemLoadSpnSettings.Name = "cb_sendboth_Active";
            menuItemLoadSpnSettings.Size = new System.Drawing.Size(347, 22);
            menuItemLoadSpnSettings.Text = "Send both - Forced DM variation and predefined transmitter";
            menuItemLoadSpnSettings.Click += OnLoadSpnSettingsClick;
            // cb_variation_Active
            comboSpnSettingsEcu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboSpnSettingsEcu.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            comboSpnSettingsEcu.Items.AddRange(new object[] {
            "Variation 1 - L1 only",
            "Variation 2 - L2 only"});
            comboSpnSettingsEcu.Name = "cb_variation_Active";
            comboSpnSettingsEcu.Size = new System.Drawing.Size(196, 23);
            // toolStripSeparator7
            separatorFour.Name = "toolStripSeparator7";
            separatorFour.Size = new System.Drawing.Size(344, 6);
            // cb_sendboth_Previous
            menuItemLoadDmSettings.ForeColor = System.Drawing.Color.RoyalBlue;
            menuItemLoadDmSettings.Name = "cb_sendboth_Previous";
            menuItemLoadDmSettings.Size = new System.Drawing.Size(347, 22);
            menuItemLoadDmSettings.Text = "Send both - Forced previous variation and predefined transmitter";
            menuItemLoadDmSettings.Click += OnLoadDmSettingsClick;
            // cb_variation_Previous
            comboDmSettingsEcu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboDmSettingsEcu.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            comboDmSettingsEcu.Name = "cb_variation_Previous";
            comboDmSettingsEcu.Size = new System.Drawing.Size(196, 23);
            // toolStripSeparator6
            separatorFive.Name = "toolStripSeparator6";
            separatorFive.Size = new System.Drawing.Size(344, 6);
            // cbTraceMode
            checkBoxHexMode.Anchor = System.Windows.Forms.AnchorStyles.Right;
            checkBoxHexMode.AutoSize = true;
            checkBoxHexMode.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            checkBoxHexMode.Location = new System.Drawing.Point(1461, 3);
            checkBoxHexMode.Name = "cbTraceMode";
            checkBoxHexMode.Size = new System.Drawing.Size(180, 17);
            checkBoxHexMode.TabIndex = 18;
            checkBoxHexMode.Text = "Trace ON (Needs restart)";
            checkBoxHexMode.UseVisualStyleBackColor = true;
            checkBoxHexMode.CheckedChanged += HexaModeCheckedChanged;
            // menuStrip4
            menuProprietary.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuItemProprietaryA});
            menuProprietary.Location = new System.Drawing.Point(0, 23);
            menuProprietary.Name = "menuStrip4";
            menuProprietary.Size = new System.Drawing.Size(797, 22);
            menuProprietary.TabIndex = 19;
            menuProprietary.Text = "menuStrip4";
            // fakeMenu_Error
            menuItemProprietaryA.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            menuItemProprietaryB});
            menuItemProprietaryA.Name = "fakeMenu_Error";
            menuItemProprietaryA.Size = new System.Drawing.Size(53, 18);
            menuItemProprietaryA.Text = "Error";
            menuItemProprietaryA.Visible = false;
            // triggerForAP_Selective_Error
            menuItemProprietaryB.Name = "triggerForAP_Selective_Error";
            menuItemProprietaryB.Size = new System.Drawing.Size(145, 22);
            menuItemProprietaryB.Text = "triggerForSelectiveError";
            menuItemProprietaryB.Click += ImportDbcClick;
            // zaltarixAdapter_comARM
            adaptersComponent.Bauds = 0;
            adaptersComponent.NewChosenAdapter_1 += OnAdapter1Connected;
            adaptersComponent.NewChosenAdapter_2 += OnAdapter2Connected;
            // Form_LanveNix
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1644, 675);
            Controls.Add(mainLayout);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MainMenuStrip = menuProprietary;
            Name = "Form_LanveNix";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "BRIVIVIA J1939 Simulator";
            FormClosing += ConfirmOnFormClosing;
            Load += InitializeAfterLoad;
            mainTabs.ResumeLayout(false);
            tabSimulation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(spnListener)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(controller)).EndInit();
            tabPlayer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pgnTracer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(tracerController)).EndInit();
            tabDmListener.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dmListener)).EndInit();
            tabGauges.ResumeLayout(false);
            tabProprietary.ResumeLayout(false);
            tabAdapters.ResumeLayout(false);
            tabDataDefinitions.ResumeLayout(false);
            buttonLayout.ResumeLayout(false);
            tabUndocumented.ResumeLayout(false);
            layoutRefresh.ResumeLayout(false);
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureLogo)).EndInit();
            mainLayout.ResumeLayout(false);
            mainLayout.PerformLayout();
            macroPanel.ResumeLayout(false);
            splitMain.Panel1.ResumeLayout(false);
            splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitMain)).EndInit();
            splitMain.ResumeLayout(false);
            layoutSplitLeft.ResumeLayout(false);
            panelLeft.ResumeLayout(false);
            panelLeft.PerformLayout();
            layoutSplitRight.ResumeLayout(false);
            panelRight.ResumeLayout(false);
            panelRight.PerformLayout();
            innerTabs.ResumeLayout(false);
            tabSpnTransmit.ResumeLayout(false);
            layoutSpnTransmit.ResumeLayout(false);
            panelSpnTransmit.ResumeLayout(false);
            mainTabControl.ResumeLayout(false);
            tabSpnTransmitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(spnTransmitter)).EndInit();
            tabDmTransmit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dmTransmitter)).EndInit();
            panelDmTransmit.ResumeLayout(false);
            panelDmTransmit.PerformLayout();
            tabRawData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(rawDataController)).EndInit();
            tabMacros.ResumeLayout(false);
            tabTracer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pgnPlayer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(playerController)).EndInit();
            layoutButtons.ResumeLayout(false);
            footerPanel.ResumeLayout(false);
            layoutTrace.ResumeLayout(false);
            layoutTrace.PerformLayout();
            menuTracer.ResumeLayout(false);
            menuTracer.PerformLayout();
            menuPlayer.ResumeLayout(false);
            menuPlayer.PerformLayout();
            menuMain.ResumeLayout(false);
            menuMain.PerformLayout();
            menuProprietary.ResumeLayout(false);
            menuProprietary.PerformLayout();
            ResumeLayout(false);

        }
    }
}
