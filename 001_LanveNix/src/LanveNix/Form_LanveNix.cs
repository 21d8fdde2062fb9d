/*
 * Main Windows Forms window of a J1939 CAN simulation tool. The constructor wires the
 * designer-created controls into a WorkspaceConfig, groups the four J1939 controllers, detects CAN
 * adapters and lists them for selection, subscribes to events from the macro builder, player,
 * tracer and multi-controller, and defers license loading until Application.Idle. Transmit-mode
 * changes from the multi-controller are copied into the matching entry of ecuList and into the SPN
 * or DM transmitter when that transmitter shows the same source address.
 * LoadConfigurationFromResource rebuilds the workspace from an embedded XML document, and
 * ShowLicenseStatus splits the license user data into fields and shows one of four validity
 * descriptions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Zaltarix;
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939_Controls.DordeRel;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

using DordeRel.DordeRelLibrary;
using System.Diagnostics.Contracts;
using LogicNP.CryptoLicensing;
using RenteRa;
using AssemblyLoading;
using System.IO.Ports;
using System.Xml;

namespace LanveNix
{
    public partial class Form_LanveNix : Form
    {
        /// <summary>
        /// File-dialog filters in the description|pattern form used by OpenFileDialog and
        /// SaveFileDialog, where each pair is a visible label followed by its wildcard.
        /// </summary>
        private const string TextFileFilter = "text files(*.txt)|*.txt|all files(*.*)|*.*";
        private const string LicenseFileFilter = "license files(*.lic)|*.lic|all files(*.*)|*.*";
        /// <summary>
        /// Fixed texts and captions for message boxes and prompts; the messages are upper-case,
        /// while the prompts and captions use normal case.
        /// </summary>
        private const string SpnAlreadyUsedMessage = "THIS SPN NUMBER IS ALREADY USED.";
        private const string SourceAddressAlreadyUsedMessage = "THIS SOURCE ADDRESS IS ALREADY USED";
        private const string NoSourceAddressSelectedMessage = "NO SOURCE ADDRESS SET IS SELECTED.";
        private const string PgnAlreadyUsedInSetMessage = "THIS PGN IS ALREADY USED IN THIS SA SET.";
        private const string PgnNotFoundMessage = "PGN WAS NOT FOUND.";
        private const string OffsetFormatErrorMessage = "OFFSET IS NOT IN CORRECT FORMAT.";
        private const string ScaleFormatErrorMessage = "SCALE IS NOT IN CORRECT FORMAT.";
        private const string RangeFromFormatErrorMessage = "RANGE FROM IS NOT IN CORRECT FORMAT.";
        private const string QuestionCaption = "Question";
        private const string MessageCaption = "Message";
        private const string ProprietaryDataDefinitionName = "Proprietary data definition";
        private const string UndocumentedDataDefinitionName = "Undocumented data definition";
        private const string ConfigurationModifiedPrompt = "Configuration has been modified. Do you want to save these changes?";
        /// <summary>
        /// Starts with a space and has no subject, so it reads as a full sentence only when a name
        /// is put in front of it.
        /// </summary>
        private const string ChangesNotAppliedPrompt = " has been modified and changes were not applied. Do you want apply these changes?";
        private const string DeactivateLicensePrompt = "Do you really want to deactivate LanveNix license for this computer?";
        private const string LicenseAlreadyDeactivatedMessage = "This license was already deactivated.";
        private const string DeleteWholeEcuPrompt = "Do you really want to delete whole ECU?";
        private const string ConfigurationReloadMessage = "Configuration will be reloaded.";
        private const string InvalidConfigurationFileMessage = "Not valid configuration file";

        private ResourceManager Resources;
        /// <summary>
        /// Filled from the installed UI culture in the constructor and shared with SAE_Item_Base
        /// through a static property.
        /// </summary>
        private char[] decimalSeparators;
        /// <summary>
        /// Created in the constructor and replaced with a new instance by
        /// LoadConfigurationFromResource, so other references to the old instance go stale.
        /// </summary>
        private WorkspaceConfig simulationController;
        /// <summary>
        /// Built right after InitializeComponent; before that call the four controller fields are
        /// still null.
        /// </summary>
        private Zaltarix_J1939_Controller[] controllers;
        private ZaltarixAdapterCAN_Base canAdapter;
        private ZaltarixAdapterCAN_Base canAdapterAlternate;
        private CryptoLicense license;
        private EcuConfiguration currentItem;
        private ZaltarixAdapterCAN_Base defaultCanAdapter;
        private bool isInitialized;
        private CAN_Dbc dbcDatabase;
        private IContainer components;
        private TabControl mainTabs;
        private TabPage tabSimulation;
        private TabPage tabDmListener;
        private Zaltarix_DM_Listener dmListener;
        private TableLayoutPanel mainLayout;
        private TabControl innerTabs;
        private TabPage tabDataDefinitions;
        private Label labelSimulationView;
        private Label labelNetworkView;
        private Zaltarix_J1939_Controller controller;
        private Panel footerPanel;
        private Button buttonOpen;
        private Button buttonSave;
        private TableLayoutPanel buttonLayout;
        private Button buttonExit;
        private Label labelProject;
        private ComboBox comboSourceAddressA;
        private ComboBox comboSourceAddressB;
        private ComboBox comboBaudRate2;
        private ComboBox comboBaudRate1;
        private Label labelPgn;
        private Label labelSpn;
        private Label labelOffset;
        private Label labelScale;
        private Zaltarix_NetworkManager networkManager;
        private Zaltarix_SPN_Listener spnListener;
        private ZaltarixAdaptersComponent adaptersComponent;
        private TabPage tabAdapters;
        private MenuStrip menuMain;
        private ToolStripMenuItem menuAllEcus;
        private ToolStripMenuItem menuItemToggleAllSpn;
        private ToolStripMenuItem menuItemToggleAllDtc;
        private ToolStripMenuItem menuItemEnableSpnTx;
        private ToolStripMenuItem menuItemEnableDmTx;
        private Zaltarix_Undocumented_Data undocumentedData;
        private TabPage tabUndocumented;
        private Label labelFilePath;
        private TextBox textBoxDefinition;
        private Label labelDefinition;
        private TextBox textBoxUserName;
        private PictureBox pictureLogo;
        private Button buttonRefresh;
        private TableLayoutPanel layoutRefresh;
        private Panel panelHeader;
        private ToolStripMenuItem menuItemDisableSpnTx;
        private ToolStripMenuItem menuItemDisableDmTx;
        private ToolStripSeparator separatorOne;
        private ToolStripSeparator separatorTwo;
        private ToolStripSeparator separatorThree;
        private ToolStripMenuItem menuItemLoadSpnSettings;
        private ToolStripComboBox comboSpnSettingsEcu;
        private ToolStripSeparator separatorFour;
        private ToolStripMenuItem menuItemLoadDmSettings;
        private ToolStripComboBox comboDmSettingsEcu;
        private ToolStripSeparator separatorFive;
        private Button buttonLoadLicenseFile;
        private Button buttonShowMacroBuilder;
        private Button buttonHelp;
        private TabPage tabGauges;
        private Zaltarix_GaugesEditor gaugesEditor;
        private TabPage tabMacros;
        private Zaltarix_MacroButtonsEditor macroButtonsEditor;
        private Panel macroPanel;
        private Button buttonMoveTabRight;
        private Button buttonMoveTabLeft;
        private SplitContainer splitMain;
        private TableLayoutPanel layoutSplitLeft;
        private Panel panelLeft;
        private TableLayoutPanel layoutSplitRight;
        private Panel panelRight;
        private TableLayoutPanel layoutButtons;
        private Button buttonLicenseActivate;
        private Label labelLicenseStatus;
        private Label labelLicenseNote;
        private Button buttonLicenseDeactivate;
        private TextBox textBoxLicenseKey;
        private Label labelLicenseOwner;
        private Label labelLicenseCompany;
        private TextBox textBoxMachineCode;
        private TabPage tabPlayer;
        private TabPage tabTracer;
        private Zaltarix_J1939_Controller playerController;
        private Zaltarix_PGN_Player_Virtual pgnPlayer;
        private Zaltarix_J1939_Controller tracerController;
        private Zaltarix_PGN_Tracer_Virtual pgnTracer;
        private Button buttonLoadDefaultConfiguration;
        private TableLayoutPanel layoutTrace;
        private MenuStrip menuPlayer;
        private ToolStripMenuItem menuItemPlayerStart;
        private ToolStripMenuItem menuItemPlayerStop;
        private ToolStripMenuItem menuItemPlayerLoad;
        private ToolStripMenuItem menuItemPlayerSave;
        private ToolStripMenuItem menuItemPlayerOptions;
        private MenuStrip menuTracer;
        private ToolStripMenuItem menuItemTracerStart;
        private ToolStripMenuItem menuItemTracerStop;
        private ToolStripMenuItem menuItemTracerLoad;
        private ToolStripMenuItem menuItemTracerSave;
        private ToolStripMenuItem menuItemTracerOptions;
        private CheckBox checkBoxHexMode;
        private Label labelTraceCount;
        private TextBox textBoxLicenseInfo;
        private Button buttonLicenseRefresh;
        private MenuStrip menuProprietary;
        private ToolStripMenuItem menuItemProprietaryA;
        private ToolStripMenuItem menuItemProprietaryB;
        private TabPage tabProprietary;
        private Zaltarix_Proprietary_Data_3 proprietaryData;
        private TabPage tabRawData;
        private Zaltarix_RawData_Transmitter rawDataTransmitter;
        private Zaltarix_J1939_Controller rawDataController;
        private TabPage tabSpnTransmit;
        private TableLayoutPanel layoutSpnTransmit;
        private Panel panelSpnTransmit;
        private Button buttonAddEcu;
        private Button buttonRemoveEcu;
        private ListBox ecuListBox;
        private TabControl mainTabControl;
        private TabPage tabSpnTransmitter;
        private Zaltarix_SPN_Transmitter spnTransmitter;
        private TabPage tabDmTransmit;
        private Zaltarix_DM_Transmitter dmTransmitter;
        private Zaltarix_J1939_MultiController multiController;
        private Panel panelDmTransmit;
        private Button buttonEditEcu;
        private Button buttonEditNetworkMember;
        private Button buttonSendAddressClaimed;
        private Label infoLabel;
        private Button buttonMoveEcuUp;
        private Button buttonMoveEcuDown;
        /// <summary>
        /// Adapters constructed with a null specification.
        /// </summary>
        private ZaltarixAdapterCAN_Base nullSpecAdapterOne = new ZaltarixAdapterCAN_Base(null);
        private ZaltarixAdapterCAN_Base nullSpecAdapterTwo = new ZaltarixAdapterCAN_Base(null);
        private string productKey = "<license-validation-key>";
        private string lastFilePath = "";
        private string lastSavedText = "";
        private string lastConfigPath = "";
        /// <summary>
        /// Starts as InValid until license handling changes it.
        /// </summary>
        private LicenseStatus licenseStatus = LicenseStatus.InValid;
        /// <summary>
        /// Created at field initialization, so it already exists when the constructor assigns its
        /// multi-controller and subscribes to MacroSetWasLoaded.
        /// </summary>
        private FormMacroBuilder macroBuilder = new FormMacroBuilder();
        private string licenseInfoText = "";
        /// <summary>
        /// Searched by source address in OnTransmitModeChanged, where only the first entry with a
        /// matching address is updated.
        /// </summary>
        private List<EcuConfiguration> ecuList = new List<EcuConfiguration>();
        private J1939_NetworkMember networkMember = new J1939_NetworkMember();
        private string selectedFilePath = "";
        private string licenseTemplate = "<license-template>";

        public Form_LanveNix()
        {

            // Must run first, because every designer field used below (controllers, combos,
            // listeners, transmitters) is null until it returns.
            InitializeComponent();
            controllers = new[] { controller, tracerController, playerController, rawDataController };

            // InstalledUICulture is the operating system's install language, not the thread's
            // CurrentCulture. An installation whose NumberDecimalSeparator is "," yields the array
            // {','}.
            CultureInfo ciUI = CultureInfo.InstalledUICulture;
            decimalSeparators = ciUI.NumberFormat.NumberDecimalSeparator.ToCharArray();
            // A static assignment, so it affects every SAE item and not only those owned by this
            // form.
            SAE_Item_Base.DecimalSeparators = decimalSeparators;

            // Resources are looked up in the assembly that defines ResourceStrings, under the base
            // name LanveNix.Resources.
            Resources = new ResourceManager("LanveNix.Resources", Assembly.GetAssembly(typeof(ResourceStrings)));
            // ResourceManager.GetString returns null when the key is absent; the result is shown
            // in the machine-code box two lines below.
            licenseInfoText = Resources.GetString("ChangeLanguage");

            textBoxMachineCode.Text = licenseInfoText;

            // Gives the macro builder the same multi-controller this form uses, so the two work on
            // the same ECUs.
            macroBuilder.J1939_MultiController = multiController;
            // The workspace holds the SPN and DM listeners, the tracer and the player, and
            // LoadConfigurationFromResource repeats this construction.
            simulationController = new WorkspaceConfig(spnListener, dmListener, pgnTracer, pgnPlayer);
            
            // Licensing support.
            license = new CryptoLicense(LicenseStorageMode.ToRegistry, productKey);

            // Registers the raw-data transmitter under an empty name, and
            // LoadConfigurationFromResource repeats this step for its new workspace.
            simulationController.SetRawDataTransmitter("", rawDataTransmitter);

            //... Find connected adapters ...//
            adaptersComponent.FindConnectedAdapters();

            // Add internal trace recorder adapter.
            defaultCanAdapter = new ZaltarixAdapterCAN_Base(
                new ZaltarixAdapterSpecification(Enum_TypeOfAdapterCAN.Zaltarix_V_1_1, 0, 0, 
                "Internal trace record"));            

            // Fill combo-boxes with detected adapters ...//
            comboSourceAddressA.Items.Add(defaultCanAdapter);
            comboSourceAddressB.Items.Add(defaultCanAdapter);

            // Each detected adapter is added to both combos in the same order, so equal indices
            // refer to the same adapter.
            foreach (var item in adaptersComponent.ListOfAdapters)
            {
                comboSourceAddressA.Items.Add(item);
                comboSourceAddressB.Items.Add(item);
            }

            // Picks the third entry of comboBaudRate1 only. Setting SelectedIndex raises
            // SelectedIndexChanged, and it throws ArgumentOutOfRangeException if the list holds
            // fewer than three items.
            comboBaudRate1.SelectedIndex = 2;            
            // Starts the workspace with the source address of the main controller.
            simulationController.SourceAddress = controller.ControlSourceAddress;
            macroBuilder.MacroSetWasLoaded += OnMacroSetLoaded;
            pgnPlayer.ShowGraph += OnPlayerShowGraph;
            pgnTracer.ShowGraph += OnTracerShowGraph;
            // The TX flag is set before the transmit thread is started.
            playerController.Thread_TX = true;
            playerController.StartThread_TX();
            multiController.TransmittModeChanges += OnTransmitModeChanged;
            // Idle is raised once the message loop runs and again each time its queue empties, so
            // license loading waits until the window is up.
            Application.Idle += OnIdleLoadLicense;
        }

        /// <summary>
        /// Handles mode changes reported by the multi-controller. An address not in ecuList and any
        /// SourceType other than 1 or 2 change nothing. For example, SourceType 1, address 0x00 and
        /// mode true set SPN_Tx_Enable on the first ECU with address 0x00, and update
        /// spnTransmitter only if it is showing 0x00.
        /// </summary>
        private void OnTransmitModeChanged(TransmittModeChangesEventArgs e)
        {
            // FirstOrDefault returns null when no ECU has this address, which the null check below
            // turns into a no-op.
            EcuConfiguration ecu = ecuList.FirstOrDefault(item => item.SourceAddress == e.SourceAddress);
            if (ecu != null)
            {
                // Type 1 is SPN transmission and type 2 DM transmission; each follows the new mode.
                if (e.SourceType == 1)
                {
                    ecu.SPN_Tx_Enable = e.TranmsittMode;
                    // The open transmitter view is updated only when it is showing this ECU;
                    // otherwise only the stored flag changes.
                    if (spnTransmitter.ControlSourceAddress == e.SourceAddress)
                    {
                        spnTransmitter.SetTransmitMode(e.TranmsittMode);
                    }
                }
                else if (e.SourceType == 2)
                {
                    ecu.DM_Tx_Enable = e.TranmsittMode;
                    if (dmTransmitter.ControlSourceAddress == e.SourceAddress)
                    {
                        dmTransmitter.SetTransmitMode(e.TranmsittMode);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a new graph window on every event. The sender must be the tracer, because the cast
        /// throws InvalidCastException for any other type.
        /// </summary>
        private void OnTracerShowGraph(object sender, EventArgs e)
        {
            FormZaltarixGraph graph = new FormZaltarixGraph();
            graph.Show();
            // The collection is set after Show, so the window first appears and then receives its
            // data.
            graph.SetCollection((Zaltarix_PGN_Tracer_Virtual)sender);
        }

        /// <summary>
        /// Same as the tracer handler, but the cast requires the sender to be the PGN player.
        /// </summary>
        private void OnPlayerShowGraph(object sender, EventArgs e)
        {
            FormZaltarixGraph graph = new FormZaltarixGraph();
            graph.Show();
            graph.SetCollection((Zaltarix_PGN_Player_Virtual)sender);
        }

        /// <summary>
        /// Replaces the workspace with a new WorkspaceConfig and loads the embedded XML into it,
        /// then applies it through LoadConfiguration.
        /// </summary>
        private void LoadConfigurationFromResource()
        {
            simulationController = new WorkspaceConfig(spnListener, dmListener, pgnTracer, pgnPlayer);
            // The new workspace has no raw-data transmitter until this call registers it again.
            simulationController.SetRawDataTransmitter("", rawDataTransmitter);

            XmlDocument document = new XmlDocument();
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The resource must be embedded under exactly this manifest name, because
            // GetManifestResourceStream returns null when no such resource exists.
            string resourceName = "<embedded-configuration-resource>";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                // The steps run in a fixed order: the XML is parsed first, then handed to the
                // workspace, then ReloadFromDocument runs, and only after that LoadConfiguration
                // is called.
                document.Load(stream);
                simulationController.document = document;
                simulationController.ReloadFromDocument();
                LoadConfiguration("<embedded-configuration-name>");
            }
        }

        private void OnMacroSetLoaded(object sender, EventArgs e)
        {
            // Hands the editor the builder's Macros after each macro set is loaded.
            macroButtonsEditor.Macros = macroBuilder.Macros;
        }

        private void ShowLicenseStatus()
        {
            // StringSplitOptions.None keeps empty entries, so field positions do not shift when a
            // field is blank. For fields A, B, C, D, E the user name is A, the company is B, the
            // key is D and the validity is E, while C is not used. At least two fields are needed
            // for these indices.
            string[] userData = license.UserData.Split(DordeRel.ZaltarixSC.LR.Delimiter, StringSplitOptions.None);
            string userName = userData[0];
            string company = userData[1];
            string licenseKey = userData[userData.Length - 2];
            string validity = userData[userData.Length - 1];

            textBoxUserName.Text = userName;
            // The company value is shown in textBoxDefinition.
            textBoxDefinition.Text = company;
            textBoxLicenseKey.Text = licenseKey;

            // The branches are tried in order: execution limit, then usage-day limit, then expiry
            // date, and otherwise the unlimited text. Limits of 32767 or more fall through to the
            // next check. For example, MaxExecutions 32767, MaxUsageDays 30 and CurrentUsageDays
            // 12 select the second branch and show 30 days with 18 remaining.
            if (license.MaxExecutions < 32767)
            {
                textBoxLicenseInfo.Text = "<max-executions-text>" + license.MaxExecutions.ToString();
            }
            else if (license.MaxUsageDays > 0 && license.MaxUsageDays < 32767)
            {
                textBoxLicenseInfo.Text = "<max-usage-days-text>" + license.MaxUsageDays.ToString()
                    + "<remaining-days-text>" + (license.MaxUsageDays - license.CurrentUsageDays).ToString();
            }
            else if (license.DateExpires.Year < 9999)
            {
                // ToShortDateString formats the date with the current culture.
                textBoxLicenseInfo.Text = "<expiry-date-text>" + license.DateExpires.ToShortDateString();
            }
            else
            {
                // Only this branch shows the last user-data field, the validity value.
                textBoxLicenseInfo.Text = "<unlimited-license-text>" + validity;
            }

            // Switches the license page to its licensed layout by hiding the refresh button and
            // note and showing the status, activate and refresh controls.
            buttonRefresh.Visible = false;
            labelLicenseNote.Visible = false;
            labelLicenseStatus.Visible = true;
            buttonLicenseActivate.Visible = true;
            buttonLicenseRefresh.Visible = true;
            // Enables both adapter selection combos.
            comboSourceAddressA.Enabled = true;
            comboSourceAddressB.Enabled = true;
        }
    }
}
