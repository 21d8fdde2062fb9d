using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using System.Xml;


using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939;


using RenteRa;
using LogicNP.CryptoLicensing;
using AssemblyLoading;


namespace LanveNix
{
    public partial class Form_LanveNix : Form
    {
        /// <summary>
        /// Storage mode of the license
        /// </summary>
        private const LicenseStorageMode LicenseStorageLocation = (LicenseStorageMode)2;

        /// <summary>
        /// License status that rejects the license after activation
        /// </summary>
        private const LicenseStatus LicenseStatusBogusClock = (LicenseStatus)0x40000;

        #region Private delegated methods
        /// <summary>
        /// Assign proprietary XML data to the controllers
        /// </summary>
        /// <param name="xmlNode_title"></param>
        private void SetProprietaryXmlData(XmlNode xmlNode_title)
        {
            // A null node leaves the data the controllers already hold unchanged.
            if (xmlNode_title != null)
            {
                controller.ProprietaryXmlData = xmlNode_title;
                tracerController.ProprietaryXmlData = xmlNode_title;
                playerController.ProprietaryXmlData = xmlNode_title;
                rawDataController.ProprietaryXmlData = xmlNode_title;
                multiController.ProprietaryXmlData = xmlNode_title;
            }// endif xmlNode_title != null

            return;
        }

        /// <summary>
        /// Assign undocumented XML data to the controllers
        /// </summary>
        /// <param name="xmlNode_text"></param>
        private void SetUndocumentedXmlData(XmlNode xmlNode_text)
        {
            // A null node leaves the data the controllers already hold unchanged.
            if (xmlNode_text != null)
            {
                controller.UndocumentedXmlData = xmlNode_text;
                tracerController.UndocumentedXmlData = xmlNode_text;
                playerController.UndocumentedXmlData = xmlNode_text;
                rawDataController.UndocumentedXmlData = xmlNode_text;
                multiController.UndocumentedXmlData = xmlNode_text;
            }// endif xmlNode_text != null

            return;
        }

        /// <summary>
        /// Load information from J1939_Simulator XML configuration file
        /// </summary>
        /// <param name="filename"></param>
        private void LoadConfiguration(String filename)
        {
            //  clear ECU list
            ecuListBox.Items.Clear();

            // Clear collection of ECU configured
            ecuList.Clear();

            // Clear multi ECU controller
            multiController.Clear();

            // Load Information
            SetProprietaryXmlData(simulationController.Proprietary);
            SetUndocumentedXmlData(simulationController.Undocumented);

            // load configuration data
            LoadConfiguration(true);

            // load ECUs in comboBoxes
            comboSpnSettingsEcu.Items.Clear();
            comboDmSettingsEcu.Items.Clear();
            for (int index = 0; index < ecuList.Count; index++)
            {
                // add to comboBoxes controls
                comboSpnSettingsEcu.Items.Add(ecuList[index].Name);
                // Both boxes list ECU names in ecuList order, so index i in either box matches
                // ecuList[i].
                comboDmSettingsEcu.Items.Add(ecuList[index].Name);

                // Configure ECUs
                macroBuilder.AddEcu(ecuList[index].Name, ecuList[index].SourceAddress);
            }// endfor
            // Both boxes were cleared above, so with no ECUs index 0 does not exist and nothing
            // is selected.
            macroBuilder.SelectECU(0);
            if (comboSpnSettingsEcu.Items.Count > 0)
                comboSpnSettingsEcu.SelectedIndex = 0;
            if (comboDmSettingsEcu.Items.Count > 0)
                comboDmSettingsEcu.SelectedIndex = 0;

            // load buttons
            SetOfMacros setOfMacros = macroBuilder.LoadMacroSet(simulationController.XmlNode_Macros);
            // The editor and the gauges share one macro set, so a change made through one is seen
            // by the other.
            macroButtonsEditor.Macros = setOfMacros;
            gaugesEditor.Macros = setOfMacros;

            gaugesEditor.LoadGauges(simulationController.XmlNode_Gauges, setOfMacros);


            macroButtonsEditor.LoadButtonsSet(simulationController.XmlNode_MacroButtons);
            // Windows are assigned only after the button set above is loaded.
            macroButtonsEditor.AssignButtonWindows();

            // Load undocumented and proprietary data
            undocumentedData.LoadData(simulationController.Undocumented);
            proprietaryData.LoadData(simulationController.Proprietary);

            // Set title of controls file loaded
            labelProject.Text = Resources.GetString("Loaded") + (String.IsNullOrEmpty(simulationController.Name) ? Resources.GetString("No_name") : simulationController.Name) + Resources.GetString("Loaded_from_file") + filename + Resources.GetString("doubleQuoteAfter");

            // start gauges with start option activated
            if (simulationController.StartGauges)
                gaugesEditor.Start();

            // Configuration loaded without changes
            ClearModifiedFlags();

            // End of load
            return;
        }
        #endregion

        #region Event handlers

        #region Load - Save information
        /// <summary>
        /// Load configuration from a file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenConfigurationClick(object sender, EventArgs e)
        {
            // Only Abort from the save prompt cancels opening. Every other answer carries on and
            // discards unsaved changes.
            if (ConfirmSaveChanges() == System.Windows.Forms.DialogResult.Abort)
                return;

            // connection configuration
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // Saves routine
            openFileDialog.DefaultExt = Resources.GetString("Extension");
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = Resources.GetString("File_filter");

            // filename in application data folder
            String ProgramFolder_configFilename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.GetString("Folder_LanveNix");

            // initial folder
            openFileDialog.InitialDirectory = ProgramFolder_configFilename;


            // File to load
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                // Show splash while loading
                FormSplash splashForm = new FormSplash();
                // The splash runs on its own STA thread because the UI thread is busy with the
                // load below and cannot pump messages. WinForms dialogs need STA.
                Thread thread = new Thread(() => splashForm.ShowDialog());
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();


                // Adapters are released before the workspace is replaced, so no received message
                // goes to handlers of the old setup.
                if (canAdapter != null)
                {
                    canAdapter.IsSelected = false;
                    canAdapter.ReceivedMessage -= new ZaltarixReceivedMessageDelegate(HandleAdapterOneMessage);
                    canAdapter.CloseAdapter();
                    adaptersComponent.CloseAdapter_1();
                    canAdapter = null;
                }

                if (canAdapterAlternate != null)
                {
                    canAdapterAlternate.IsSelected = false;
                    canAdapterAlternate.ReceivedMessage -= new ZaltarixReceivedMessageDelegate(HandleAdapterTwoMessage);
                    canAdapterAlternate.CloseAdapter();
                    adaptersComponent.CloseAdapter_2();
                    canAdapterAlternate = null;
                }

                // Add list of adapters
                comboSourceAddressA.Items.Clear();
                comboSourceAddressB.Items.Clear();
                // The default entry is always first. Real adapters are added only with a valid
                // license, so without one no adapter can be chosen.
                int retItem = comboSourceAddressA.Items.Add(defaultCanAdapter);
                retItem = comboSourceAddressB.Items.Add(defaultCanAdapter);

                // Close buttons windows
                macroButtonsEditor.CloseButtonWindows();
                gaugesEditor.CloseGaugesWindows();

                // load new configuration
                simulationController = new WorkspaceConfig(spnListener, dmListener, pgnTracer, pgnPlayer);
                simulationController.SetRawDataTransmitter("", rawDataTransmitter);

                // If licensed
                if (licenseStatus == LicenseStatus.Valid)
                {
                    // add list of adapters
                    for (int i = 0; i < adaptersComponent.ListOfAdapters.Count; i++)
                    {
                        retItem = comboSourceAddressA.Items.Add(adaptersComponent.ListOfAdapters[i]);
                        retItem = comboSourceAddressB.Items.Add(adaptersComponent.ListOfAdapters[i]);
                    }/// endfor
                }// endif licenseStatus

                // If file loaded load it
                if (simulationController.LoadFromFile(openFileDialog.FileName) == 0)
                {
                    // read Xml configuration
                    LoadConfiguration(openFileDialog.FileName);
                }
                else
                {
                    // Show error on loading file
                    FormZaltarixMessage.Show(Resources.GetString("File_Format_error"), "", MessageEnum.Yes);
                }/// endif LoadFromFile

                // Stop splash
                if (splashForm != null)
                {
                    if (!splashForm.Disposing && !splashForm.IsDisposed)
                    {
                        // Closes on the splash thread, also when its window is not shown yet
                        splashForm.CloseCurrentSplash();
                    }/// endif not disposing
                }// endif not null


                return;


            }// endif OpenFileDialog

            // Finish
            return;
        }

        private void NoOpHandler(object sender, EventArgs e)
        {
        }
        #endregion

        #region Close application
        /// <summary>
        /// Close application
        /// </summary>
        private void ExitClick(object sender, EventArgs e)
        {
            Close();
            return;
        }
        #endregion
        #endregion

        #region Choose adapters
        // Set bauds of current adapters in adapter communication
        private void OnBaudRate1Changed(object sender, System.EventArgs e)
        {
            // avoid use when comms are enabled
            if (isInitialized)
                return;
            // The flag is set before the other baud box is changed, so its handler sees it set and
            // returns at once instead of echoing the change back here.
            isInitialized = true;

            int Baud;

            // Set baud in first connection
            int.TryParse(comboBaudRate1.SelectedItem.ToString(), out Baud);
            // The two baud boxes are kept on the same index because one baud rate is shared by
            // both adapters.
            comboBaudRate2.SelectedIndex = comboBaudRate1.SelectedIndex;

            adaptersComponent.Bauds = Baud;

            // Assign adapter parameters in storing configuration
            simulationController.Baud1 = comboBaudRate1.SelectedItem.ToString();
            // Both stored bauds always get the same text, whichever box was changed.
            simulationController.Baud2 = comboBaudRate1.SelectedItem.ToString();

            // finish
            isInitialized = false;

            // finish
            return;
        }

        // Set bauds of current adapters in adapter communication
        private void OnBaudRate2Changed(object sender, System.EventArgs e)
        {
            // avoid use when comms are enabled
            if (isInitialized)
                return;
            isInitialized = true;

            int Baud;

            // Set baud in second connection
            int.TryParse(comboBaudRate2.SelectedItem.ToString(), out Baud);
            // This mirrors the first box, as in OnBaudRate1Changed. The flag set above stops the
            // mirror from bouncing back.
            comboBaudRate1.SelectedIndex = comboBaudRate2.SelectedIndex;

            adaptersComponent.Bauds = Baud;

            // Assign adapter parameters in storing configuration
            simulationController.Baud1 = comboBaudRate2.SelectedItem.ToString();
            simulationController.Baud2 = comboBaudRate2.SelectedItem.ToString();

            // finish
            isInitialized = false;

            // finish
            return;
        }

        private void OnAdapter1Selected(object sender, System.EventArgs e)
        {
            // Close current adapter
            if (canAdapter != null)
            {
                canAdapter.IsSelected = false;
                // The handler is removed before closing so no message reaches this form from a
                // released adapter. Removing a handler that was never added does nothing.
                canAdapter.ReceivedMessage -= new ZaltarixReceivedMessageDelegate(HandleAdapterOneMessage);
                canAdapter.CloseAdapter();
                // The adapter being released goes back into the second list so it can be picked
                // there again.
                comboSourceAddressB.Items.Add(canAdapter);
                adaptersComponent.CloseAdapter_1();
                canAdapter = null;
            }// endif canAdapter != null

            // Assign new adapter
            if (comboSourceAddressA.SelectedItem is ZaltarixAdapterCAN_Base)
            {
                ZaltarixAdapterCAN_Base adapter = comboSourceAddressA.SelectedItem as ZaltarixAdapterCAN_Base;
                // The default entry stands for "no adapter". Choosing it leaves canAdapter null,
                // and it is never removed from either list.
                if (adapter != null && adapter != defaultCanAdapter)
                {
                    adapter.IsSelected = true;
                    canAdapter = adapter;

                    // An adapter chosen on one channel is removed from the other list, so one
                    // adapter never serves both channels.
                    int index = comboSourceAddressB.Items.IndexOf(canAdapter);
                    if (index > -1)
                        comboSourceAddressB.Items.Remove(canAdapter);

                    adaptersComponent.ChooseAdapter_1(canAdapter);
                }// endif adapter != null
            }// endif SelectedItem is adapter

            return;
        }

        private void OnAdapter2Selected(object sender, System.EventArgs e)
        {
            // Close current adapter
            if (canAdapterAlternate != null)
            {
                canAdapterAlternate.IsSelected = false;
                canAdapterAlternate.ReceivedMessage -= new ZaltarixReceivedMessageDelegate(HandleAdapterTwoMessage);
                canAdapterAlternate.CloseAdapter();
                // The released adapter returns to the first list, the mirror of the step in
                // OnAdapter1Selected.
                comboSourceAddressA.Items.Add(canAdapterAlternate);

                adaptersComponent.CloseAdapter_2();

                canAdapterAlternate = null;
            }// endif canAdapterAlternate != null

            // Assign new adapter
            if (comboSourceAddressB.SelectedItem is ZaltarixAdapterCAN_Base)
            {
                ZaltarixAdapterCAN_Base adapter = comboSourceAddressB.SelectedItem as ZaltarixAdapterCAN_Base;
                if (adapter != null)
                {
                    if (adapter != defaultCanAdapter)
                    {
                        adapter.IsSelected = true;
                        canAdapterAlternate = adapter;

                        // This keeps the rule that the adapter on channel 2 is absent from the
                        // first list.
                        int index = comboSourceAddressA.Items.IndexOf(canAdapterAlternate);
                        if (index > -1)
                            comboSourceAddressA.Items.Remove(canAdapterAlternate);

                        adaptersComponent.ChooseAdapter_2(canAdapterAlternate);
                    }// endif adapter != default adapter
                }// endif adapter != null
            }// endif SelectedItem is adapter
        }
        #endregion

        #region Adapters connection
        /// <summary>
        /// Receive messages of first adapter if it is configured
        /// </summary>
        private void SubscribeAdapter1()
        {
            // If adapter is configured assign them
            if (canAdapter != null)
            {
                // Each connect adds one more subscription, and each close path removes one. They
                // must stay paired or messages are handled more than once.
                canAdapter.ReceivedMessage += new ZaltarixReceivedMessageDelegate(HandleAdapterOneMessage);
                // The adapter name is stored in the workspace so a saved setup records which
                // adapter was used.
                simulationController.Adapter1 = canAdapter.Name;
            }// endif canAdapter != null
        }

        /// <summary>
        /// Receive messages of second adapter if it is configured
        /// </summary>
        private void SubscribeAdapter2()
        {
            // If adapter is configured assign them
            if (canAdapterAlternate != null)
            {
                canAdapterAlternate.ReceivedMessage += new ZaltarixReceivedMessageDelegate(HandleAdapterTwoMessage);
                simulationController.Adapter2 = canAdapterAlternate.Name;
            }// endif canAdapterAlternate != null
        }

        /// <summary>
        /// Event handler on first adapter connected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAdapter1Connected(object sender, EventArgs e)
        {
            SubscribeAdapter1();
        }

        /// <summary>
        /// Event handler on second adapter connected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAdapter2Connected(object sender, EventArgs e)
        {
            SubscribeAdapter2();
        }

        /// <summary>
        /// Event handler on refresh
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRefreshClick(object sender, EventArgs e)
        {
            ResetProject();
        }
        #endregion

        #region massive setting of transmitt and receive
        /// <summary>
        /// DTC all selection pushed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnToggleAllDtcClick(object sender, EventArgs e)
        {
            // The mode is the inverse of the menu check, which is flipped at the end. For example,
            // unchecked selects all DTCs and becomes checked, and the next click deselects them.
            bool selectionMode = !menuItemToggleAllDtc.Checked;

            // common control
            dmTransmitter.All_DTC_Selection(selectionMode);

            // All controls in generator
            for (int i = 0; i < ecuList.Count; i++)
            {
                // on multi ECU controller
                multiController.All_DTC_Selection(ecuList[i].SourceAddress, selectionMode);
            }// endfor number of ECUs

            // Finish - Invert button check state
            menuItemToggleAllDtc.Checked = !menuItemToggleAllDtc.Checked;

            return;
        }

        /// <summary>
        /// SPN all selection pushed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnToggleAllSpnClick(object sender, EventArgs e)
        {
            // This works like the DTC toggle: the mode is the inverse of the check, and the check
            // is flipped afterwards.
            bool selectionMode = !menuItemToggleAllSpn.Checked;

            // common control
            spnTransmitter.All_SPN_Selection(selectionMode);

            // All controls in generator
            for (int i = 0; i < ecuList.Count; i++)
            {
                // on multi ECU controller
                multiController.All_SPN_Selection(ecuList[i].SourceAddress, selectionMode);
            }// endfor number of ECUs

            // Finish - Invert button check state
            menuItemToggleAllSpn.Checked = !menuItemToggleAllSpn.Checked;

            return;
        }

        /// <summary>
        /// SPN Tx enable all configured
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEnableSpnTxClick(object sender, System.EventArgs e)
        {
            // for each configured 
            for (int i = 0; i < ecuList.Count; i++)
            {
                // On active ECU
                ecuList[i].SPN_Tx_Enable = true;

                // on internal control
                multiController.SetTransmittMode_SPN(ecuList[i].SourceAddress, true);

            }// endfor ecuList

            // Control as all
            spnTransmitter.SetTransmitMode(true);

            // finish
            return;
        }

        /// <summary>
        /// DM Tx enable all configured
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEnableDmTxClick(object sender, System.EventArgs e)
        {
            // for each configured 
            for (int i = 0; i < ecuList.Count; i++)
            {
                // On active ECU
                ecuList[i].DM_Tx_Enable = true;

                // on internal control
                multiController.SetTransmittMode_DM(ecuList[i].SourceAddress, true);

            }// endfor ecuList

            // Control as all
            dmTransmitter.SetTransmitMode(true);

            // finish
            return;
        }

        /// <summary>
        /// SPN Tx disable all configured
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDisableSpnTxClick(object sender, System.EventArgs e)
        {
            // for each configured 
            for (int i = 0; i < ecuList.Count; i++)
            {
                // On active ECU
                ecuList[i].SPN_Tx_Enable = false;

                // on internal control
                multiController.SetTransmittMode_SPN(ecuList[i].SourceAddress, false);

            }// endfor ecuList

            // Control as all
            spnTransmitter.SetTransmitMode(false);

            // finish
            return;
        }

        /// <summary>
        /// DM Tx disable all configured
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDisableDmTxClick(object sender, System.EventArgs e)
        {
            // for each configured 
            for (int i = 0; i < ecuList.Count; i++)
            {
                // On active ECU
                ecuList[i].DM_Tx_Enable = false;

                // on internal control
                multiController.SetTransmittMode_DM(ecuList[i].SourceAddress, false);

            }// endfor ecuList

            // Control as all
            dmTransmitter.SetTransmitMode(false);

            // finish
            return;
        }


        #endregion

        #region ECU configuration selection
        /// <summary>
        /// Load SPN settings of the selected ECU and assign them to all ECUs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadSpnSettingsClick(object sender, System.EventArgs e)
        {
            DordeRelettings_SPN settings = null;

            // Find ECU number
            int selectedECU = -1;
            string stringEncodedXmlData = "";

            // seek configured ECU number
            for (int i = 0; i < ecuList.Count; i++)
            {
                // SelectedItem must not be null. The match is by name, so with duplicate names the
                // first ECU wins.
                if (ecuList[i].Name == comboSpnSettingsEcu.SelectedItem.ToString())
                {
                    stringEncodedXmlData = ecuList[i].Settings_SPN;
                    selectedECU = i;
                    break;
                }// endif comboSpnSettingsEcu
            }// endfor ecuList

            // Is selected
            if (selectedECU > -1)
            {
                settings = new DordeRelettings_SPN(spnTransmitter);
                // If no ECU matched, nothing changes.
                settings.FromXML_string(stringEncodedXmlData);

                spnTransmitter.UserSettings = settings;
                spnTransmitter.AssignUserSettings(settings);

                // Assign to all
                for (int i = 0; i < ecuList.Count; i++)
                {
                    // The same encoded string is copied to every ECU, so after this all ECUs hold
                    // the selected ECU's SPN settings.
                    ecuList[i].Settings_SPN = stringEncodedXmlData;
                }// endfor all ECUs
            }// endif selectedECU
        }

        /// <summary>
        /// Load DM settings of the selected ECU and assign them to all ECUs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadDmSettingsClick(object sender, System.EventArgs e)
        {
            DordeRelettings_DM settings = null;

            // Find ECU number
            int selectedECU = -1;
            string stringEncodedXmlData = "";
            for (int i = 0; i < ecuList.Count; i++)
            {
                // The match is by name in the second ECU box, and the first match wins.
                if (ecuList[i].Name == comboDmSettingsEcu.SelectedItem.ToString())
                {
                    stringEncodedXmlData = ecuList[i].Settings_DM;
                    selectedECU = i;
                    break;
                }// endif comboDmSettingsEcu
            }// endfor ecuList

            // selected ECU valid
            if (selectedECU > -1)
            {
                settings = new DordeRelettings_DM(dmTransmitter);
                settings.FromXML_string(stringEncodedXmlData);

                dmTransmitter.UserSettings = settings;
                dmTransmitter.AssignUserSettings(settings);

                // Assign to all
                for (int i = 0; i < ecuList.Count; i++)
                {
                    // Every ECU gets the selected ECU's DM settings as the same encoded string.
                    ecuList[i].Settings_DM = stringEncodedXmlData;
                }// endfor --all
            }// endif selectedECU
        }
        #endregion

        #region License management

        private void CheckLicense(string fileLicense)
        {
            String code = "";
            bool ret = true;

            // Read license code
            UTF8Encoding uTF8Encoding = new UTF8Encoding();
            try
            {
                // Any failure opening the file leaves ret false, so no license is evaluated and
                // the idle handler is not hooked.
                StreamReader sr = new StreamReader(fileLicense, uTF8Encoding);
                try
                {
                    // Only the first line is read. An empty file gives a null code.
                    code = sr.ReadLine();
                }
                catch (Exception e)
                {
                    ret = false;
                }
                finally
                {
                    // The reader is closed even when ReadLine throws.
                    sr.Close();
                }
            }
            catch
            {
                ret = false;
            }

            // Valid license
            if (ret == true)
            {
                // Create license
                CryptoLicense license = new CryptoLicense(LicenseStorageLocation, productKey);

                license.LicenseCode = code;
                licenseStatus = license.Status;

                // The result reflects only the status at this point. If the dialog below is not
                // closed with OK, this result stands and the license is not saved.
                ret = (licenseStatus == LicenseStatus.Valid);

                FormShowLicense formShowLicense = new FormShowLicense() { License = license, Mode = LicenseShowMode.Activation };
                DialogResult dialogResult = formShowLicense.ShowDialog();
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {

                    // A deactivation record for this license ID, or the bogus clock status,
                    // rejects the license even after OK.
                    if (license.IsDeactivationRecordPresent(license.ID.ToString()) || licenseStatus == LicenseStatusBogusClock)
                    {
                        FormZaltarixMessage formZaltarixMessage = new FormZaltarixMessage(Resources.GetString("Internal_Error_license_deactivated"), "", MessageEnum.Yes);
                        DialogResult formResult = formZaltarixMessage.ShowDialog();

                        ret = false;
                    }

                    if (ret)
                    {
                        try
                        {
                            // A failure to save also rejects the license.
                            license.Save();
                        }
                        catch
                        {
                            ret = false;
                        }
                    }
                }// endif OK
            }// endif ret == true

            // This is hooked to Application.Idle, which fires when the message queue empties, so
            // the handler runs after this method returns. It is reached only when every check
            // above passed.
            if (ret)
                System.Windows.Forms.Application.Idle += OnIdleLoadLicense;

            // End of event
            return;
        }

        private void FindLicenseFile()
        {
            // The executable folder is searched before the common application data folder. If
            // neither holds the file, lastConfigPath keeps its previous value.
            string Licence_filename = "LanveNix.lcx";

            // Current execution directory
            this.lastFilePath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            // seek in execution directory
            if (File.Exists(lastFilePath + Resources.GetString("Folder_Delimiter") + Licence_filename))
            {
                lastConfigPath = lastFilePath + Resources.GetString("Folder_Delimiter") + Licence_filename;
            }
            else
            {
                // filename in application data folder
                lastSavedText = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Resources.GetString("Folder_LanveNix");

                if (Directory.Exists(lastSavedText))
                {
                    // Is valid license file
                    if (File.Exists(lastSavedText + Resources.GetString("Folder_Delimiter") + Licence_filename))
                    {
                        lastConfigPath = lastSavedText + Resources.GetString("Folder_Delimiter") + Licence_filename;
                    }
                }
            }// endif
        }

        /// <summary>
        /// Show license request form with machine code and connected adapters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLicenseRequestClick(object sender, EventArgs e)
        {
            FormLicenseRequest formLicenseRequest = new FormLicenseRequest(license.GetLocalMachineCodeAsString(), licenseInfoText);

            // Seek connected adapters
            adaptersComponent.FindConnectedAdapters();
            formLicenseRequest.Adapters = adaptersComponent.ListOfAdapters;

            formLicenseRequest.ShowDialog();
        }

        /// <summary>
        /// Event handler on refresh menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRefreshMenuClick(object sender, EventArgs e)
        {
            ResetProject();
        }
        #endregion
    }// end of class
}// end of namespace LanveNix
