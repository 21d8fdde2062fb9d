/*
 * Runs the form's project and traffic plumbing: it loads the license when the application first
 * goes idle, relays CAN frames between real and virtual adapters, and feeds received frames to the
 * controllers. It also saves and restores project files. Each ECU (source address) is an
 * EcuConfiguration in ecuList, and one of them at a time is currentItem, bound to the shared
 * spnTransmitter and dmTransmitter editors. CaptureCurrentSettings copies the editors back into
 * currentItem, and ApplyNodeSettings pushes currentItem into them. Saving, loading and changing
 * the selected ECU all depend on calling these two in the right order so that edits stay with the
 * ECU they belong to.
 */
using System;
using RenteRa;
using LogicNP.CryptoLicensing;
using System.Windows.Forms;
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939_Controls;
using System.IO;
using System.Linq;
using System.Xml;
using System.Drawing;

using AssemblyLoading;

namespace LanveNix
{
    public partial class Form_LanveNix : Form
    {
        /// <summary>
        /// Runs once, at the first Application.Idle after it is hooked up. When the license is
        /// valid it only shows the status. Otherwise it shows the refresh button, disables both
        /// adapter combos, and wires up and opens the first two virtual adapters.
        /// </summary>
        private void OnIdleLoadLicense(object sender, EventArgs e)
        {
            // Unsubscribing first keeps the handler from running again on every later idle event.
            Application.Idle -= OnIdleLoadLicense;

            license.Load();
            licenseStatus = license.Status;

            if (licenseStatus == LicenseStatus.Valid)
            {
                ShowLicenseStatus();
                return;
            }

            buttonRefresh.Visible = true;
            comboSourceAddressA.Enabled = false;
            comboSourceAddressB.Enabled = false;

            // Index 1 is read, so VirtualAdapters must hold at least two entries or this throws.
            nullSpecAdapterOne = adaptersComponent.VirtualAdapters[0];
            nullSpecAdapterTwo = adaptersComponent.VirtualAdapters[1];
            nullSpecAdapterOne.ReceivedMessage += HandleAdapterOneMessage;
            nullSpecAdapterTwo.ReceivedMessage += HandleAdapterTwoMessage;

            // Both virtual adapters are opened with the same argument. The result of the second
            // call is not checked.
            Boolean b = nullSpecAdapterOne.OpenAdapter(250);
            nullSpecAdapterTwo.OpenAdapter(250);
        
        }
        /// <summary>
        /// Forwards a frame to canAdapter when one is assigned. Otherwise it falls back to the
        /// second virtual adapter, not the first. A DataLength of -1 means the whole Data array is
        /// sent, so a frame with 8 data bytes and DataLength -1 goes out with length 8.
        /// </summary>
        private void RelayToAdapterOne(Zaltarix.SAE_J1939.SAE_Declaration.CAN_MessageEventArgs e)
        {
            if (!(canAdapter == null))
            {
                int i = e.DataLength;
                if (i == -1)
                {
                    i = e.Data.Length;
                }
                canAdapter.SendMessage(e.ID, true, e.Data, i);
            }
            else
            {
                int i = e.DataLength;
                if (i == -1)
                {
                    i = e.Data.Length;
                }
                nullSpecAdapterTwo.SendMessage(e.ID, true, e.Data, i);
            }
        }
        /// <summary>
        /// Mirrors RelayToAdapterOne: it uses canAdapterAlternate when assigned and otherwise falls
        /// back to the first virtual adapter. The -1 rule for DataLength is the same.
        /// </summary>
        private void RelayToAdapterTwo(Zaltarix.SAE_J1939.SAE_Declaration.CAN_MessageEventArgs e)
        {
            if (!(canAdapterAlternate == null))
            {
                int i = e.DataLength;
                if (i == -1)
                {
                    i = e.Data.Length;
                }
                canAdapterAlternate.SendMessage(e.ID, true, e.Data, i);
            }
            else
            {
                int i = e.DataLength;
                if (i == -1)
                {
                    i = e.Data.Length;
                }
                nullSpecAdapterOne.SendMessage(e.ID, true, e.Data, i);
            }
        }
        /// <summary>
        /// While pgnTracer is active, frames from the first virtual adapter go only to
        /// tracerController, and controller sees nothing until tracing stops.
        /// </summary>
        private void HandleAdapterOneMessage(ZaltarixMessageCAN_Base message)
        {
            if(pgnTracer.Active)
                tracerController.ManagePacketCAN(message.ID, message.DataCAN, message.TimeStamp);
            else
                controller.ManagePacketCAN(message.ID, message.DataCAN, message.TimeStamp);
        }
        /// <summary>
        /// Each frame from the second virtual adapter is handed to both the raw-data controller and
        /// the multi-ECU controller, in that order.
        /// </summary>
        private void HandleAdapterTwoMessage(ZaltarixMessageCAN_Base message)
        {
            rawDataController.ManagePacketCAN(message.ID, message.DataCAN, message.TimeStamp);
            multiController.ManagePacketCAN(message.ID, message.DataCAN, message.TimeStamp);
        }
        /// <summary>
        /// Resets every dirty flag, both per ECU and per editor, after a successful save.
        /// Modified_Internal is cleared here even when the user declined to save the address in
        /// SaveConfiguration.
        /// </summary>
        private void ClearModifiedFlags()
        {
            for (int i = 0; i < ecuList.Count; ++i)
            {
                ecuList[i].Modified_SPN = false;
                ecuList[i].Modified_DM = false;
            }
            dmListener.Modified = false;
            spnListener.Modified = false;
            proprietaryData.Modified_Internal = false;
            proprietaryData.Modified_External = false;
            undocumentedData.Modified = false;
            spnTransmitter.Modified = false;
            dmTransmitter.Modified = false;
        }

        /// <summary>
        /// Path.GetFullPath throws on null, empty or malformed paths. Any exception maps to false,
        /// so the method only checks that the path has a valid form, not that the file exists.
        /// </summary>
        private bool IsValidPath(string path) { try { Path.GetFullPath(path); return true; } catch (Exception) { return false; } }

        /// <summary>
        /// Writes the project to FileName. The current editors are captured first, so the selected
        /// ECU's unsaved edits are in ecuList before it is stored as Multi_ECU_configurations.
        /// </summary>
        private void SaveConfiguration(string FileName)
        {
            CaptureCurrentSettings();
            simulationController.SplitterDist = splitMain.SplitterDistance;
            simulationController.Multi_ECU_configurations = ecuList;
            simulationController.Maximized = WindowState == FormWindowState.Maximized;
            simulationController.Proprietary = proprietaryData.GetProprietaryNode();
            simulationController.Undocumented = undocumentedData.GetUndocumentedNode();
            // SaveFormLayout runs before the section nodes below are built, because they are
            // created against simulationController.document.
            simulationController.SaveFormLayout(FileName, this);

            // These four nodes are built against document after SaveFormLayout and must be
            // handed to WriteSectionNodes before SaveDocument writes the file.
            XmlNode macrosNode = macroBuilder.Macros.ToXmlNode(simulationController.document);
            XmlNode buttonsNode = macroButtonsEditor.ToXmlNode(simulationController.document);
            XmlNode gaugesNode = gaugesEditor.ToXmlNode(simulationController.document);
            XmlNode playerNode = pgnPlayer.ToXmlNode(simulationController.document);

            simulationController.WriteSectionNodes(macrosNode, buttonsNode, gaugesNode, playerNode);
            simulationController.SaveDocument(FileName);
            simulationController.FileName = FileName;
            // The address prompt comes after the file is written, so answering No or Cancel does
            // not undo the save. Only Yes calls SetChanges.
            if (proprietaryData.Modified_Internal)
            {
                DialogResult mr = FormZaltarixMessage.Show("You have made changes in Address Configuration tab, would you like to save address?", "Address configuration", MessageEnum.YesCancelNo);
                if (mr == DialogResult.Yes)
                {
                    proprietaryData.SetChanges();
                }
            }
            
            // The title falls back to "New Project" when the project name is null or empty, and
            // always shows the full file path in parentheses.
            labelProject.Text = "Zaltarix SAE J1939 Simulator - " + (string.IsNullOrEmpty(simulationController.Name) ? "New Project" : simulationController.Name) + " (" + FileName + ")";
            this.ClearModifiedFlags();
        }
        /// <summary>
        /// The dialog starts in the application's folder under the common application data
        /// directory. Cancelling leaves everything untouched.
        /// </summary>
        private void OnSaveConfigurationClick(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.DefaultExt = "js2c";
            saveFileDialog1.Filter = "Zaltarix Project|*.js2c";
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Zaltarix\LanveNix";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                 this .SaveConfiguration(saveFileDialog1.FileName);
            }
        }
        /// <summary>
        /// Returns the first manufacturer whose HasCode matches, or null when none does. Callers
        /// must handle that null.
        /// </summary>
        private Manufacturer FindManufacturerByCode(uint manufacturer)
        {
            return controller.Manufacturers.FirstOrDefault(m => m.HasCode(manufacturer));
        }
        /// <summary>
        /// Resolves the manufacturer only for the simulation at SAIndex. An out-of-range index
        /// throws from the Simulations indexer.
        /// </summary>
        private void ResolveNetworkMemberManufacturer(int SAIndex)
        {
            simulationController.Simulations[SAIndex].NetworkMember .MemberManufacturer = FindManufacturerByCode(simulationController.Simulations[SAIndex].NetworkMember.ManufacturerCode);
        }
        /// <summary>
        /// Rebuilds ecuList from simulationController.Simulations, one EcuConfiguration per
        /// simulation, and registers each source address with multiController along the way.
        /// dmItems, spnSettings and dmSettings are created once and reused for every unit.
        /// </summary>
        private void BuildNetworkMemberList()
        {
            ecuList.Clear();
            SAE_Items_DM_Collection dmItems = new SAE_Items_DM_Collection();
            DordeRelettings_SPN spnSettings = new DordeRelettings_SPN(spnTransmitter);
            DordeRelettings_DM dmSettings = new DordeRelettings_DM(dmTransmitter);
            
            for (int j = 0; j < simulationController.Simulations.Count; ++j)
            {
                TransmitterSettings transmitter = simulationController.Simulations[j];

                multiController.Add_SA(transmitter.SourceAddress);

                multiController.TransmittedItemsFrom_XML_SPN(transmitter.SourceAddress, transmitter.SPN_Tx_Data);

                // dmItems is refilled from this unit's DM XML using the DM editor's control and
                // data types, then serialized into the ECU below.
                LoadResultEnum result = dmItems.FromXML(dmTransmitter.GetControlType(), dmTransmitter.GetDataType(), transmitter.DM_Tx_Data, false);

                // When a unit carries no per-unit SPN settings, spnSettings keeps what the
                // previous unit loaded, or its initial values for the first unit. The DM settings
                // below behave the same way.
                if (transmitter.SPN_UserSettingsForMultiTransmitter != null)
                    spnSettings.LoadFromXML(transmitter.SPN_UserSettingsForMultiTransmitter);
                // Group rules are set from this unit's settings before they are serialized, since
                // spnSettings and dmSettings are reused for every unit.
                spnTransmitter.GroupRules.CurrentItem = spnSettings.SelectedGroupRules;

                if (transmitter.DM_UserSettingsForMultiTransmitter != null)
                    dmSettings.LoadFromXML(transmitter.DM_UserSettingsForMultiTransmitter);
                dmTransmitter.GroupRules.CurrentItem = dmSettings.SelectedGroupRules;
                            
                EcuConfiguration ecu = new EcuConfiguration();

                ecu.SourceAddress = simulationController.Simulations[j].SourceAddress;
                // A null network name leaves whatever default Name a new EcuConfiguration has.
                ecu.Name = transmitter.NetworkName ?? ecu.Name;
                // The SPN items are read back from multiController after
                // TransmittedItemsFrom_XML_SPN above, so the stored string reflects what the
                // controller actually parsed.
                ecu.SPN_Collection_Out_string = multiController.Get_SPN_data(ecu.SourceAddress).ToXML_string(false);
                ecu.DTC_Collection_Out_string = dmItems.ToXML_string(false);

                // The DM items travel the opposite way: they are serialized from dmItems first and
                // then loaded into multiController from that string.
                multiController.TransmittedItemsFromString_XML_DM(ecu.SourceAddress, ecu.DTC_Collection_Out_string);

                ecu.Settings_SPN = spnSettings.ToXML_string();

                ecu.Settings_DM = dmSettings.ToXML_string();

                ecu.NetworMemberString = simulationController.Simulations[j].NetworkMember.ToXML_string();
                multiController.Set_NAME(ecu.SourceAddress, ecu.NetworMemberString);

                // The display text depends on the hex-mode checkbox at build time.
                // LoadConfiguration recomputes it the same way.
                ecu.DisplayName = ecu.Describe(checkBoxHexMode.Checked);

                ecuList.Add(ecu);
            }
        }
        /// <summary>
        /// Pushes currentItem into the shared editors. The controller and item collections are
        /// assigned first, so the user settings, expanded nodes and transmit modes that follow
        /// apply to this ECU's data. currentItem must not be null.
        /// </summary>
        private void ApplyNodeSettings()
        {
            spnTransmitter.AssignController(currentItem.SourceAddress);
            spnTransmitter.AssignItemCollection();

            dmTransmitter.AssignController(currentItem.SourceAddress);
            dmTransmitter.Assign_DTC_Collection();

            // Step 2: re-assig user settings
            spnTransmitter.UserSettings.FromXML_string(currentItem.Settings_SPN);
            spnTransmitter.AssignUserSettings(spnTransmitter.UserSettings);
            dmTransmitter.UserSettings.FromXML_string(currentItem.Settings_DM);
            dmTransmitter.AssignUserSettings(dmTransmitter.UserSettings);
            // Step 3: Expand nodes
            spnTransmitter.SetExpandedNodes(currentItem.ExpandedNodes_SPN);
            dmTransmitter.SetExpandedNodes(currentItem.ExpandedNodes_DM);
            // Step 4: Transmit mode
            spnTransmitter.SetTransmitMode(currentItem.SPN_Tx_Enable);
            dmTransmitter.SetTransmitMode(currentItem.DM_Tx_Enable);
            spnTransmitter.HexaMode = currentItem.HexaMode_SPN;
            dmTransmitter.HexaMode = currentItem.HexaMode_DM;

            dmTransmitter.ShowRequests();
            panelDmTransmit.BackColor = currentItem.TopColor;

            networkMember.FromXML_string(currentItem.NetworMemberString);

            // If no manufacturer matches the stored code, MemberManufacturer becomes null and the
            // label uses the fallback text below.
            networkMember.MemberManufacturer = FindManufacturerByCode(networkMember.ManufacturerCode);

            String manufacturerName = networkMember.MemberManufacturer?.Name ?? "Unable to recognize manufacturer";

            infoLabel.Text = currentItem.Name + " (Address: " + currentItem.SourceAddress.ToString() + " Choose Manufacturer: " + manufacturerName;
        }
        /// <summary>
        /// Does nothing until an ECU has been selected. The Modified flags are OR-ed, so once an
        /// editor reports a change it stays set on the ECU until ClearModifiedFlags runs, even if
        /// the editor's own flag is later reset.
        /// </summary>
        private void CaptureCurrentSettings()
        {
            if (currentItem != null)
            {
                currentItem.Settings_SPN = spnTransmitter.UserSettings.ToXML_string();

                currentItem.Settings_DM = dmTransmitter.UserSettings.ToXML_string();

                currentItem.SPN_Collection_Out_string = spnTransmitter.SPN_Collection_Out.ToXML_string(false);
                currentItem.DTC_Collection_Out_string = dmTransmitter.DTC_Collection_Out.ToXML_string(false);

                currentItem.ExpandedNodes_SPN = spnTransmitter.GetExpandedNodes();
                currentItem.ExpandedNodes_DM = dmTransmitter.GetExpandedNodes();

                currentItem.SPN_Tx_Enable = spnTransmitter.SPN_TransmitEnable;
                currentItem.DM_Tx_Enable = dmTransmitter.DM_TransmitEnable;

                currentItem.HexaMode_SPN = spnTransmitter.HexaMode;
                currentItem.HexaMode_DM = dmTransmitter.HexaMode;

                currentItem.Modified_SPN |= spnTransmitter.Modified;
                currentItem.Modified_DM |= dmTransmitter.Modified;

                currentItem.NetworMemberString = networkMember.ToXML_string();
            }
        }
        /// <summary>
        /// While isInitialized is true the handler does nothing. Otherwise the outgoing ECU is
        /// captured before currentItem is switched, so its edits are not written into the newly
        /// selected ECU. A null selection leaves currentItem null and the editors unchanged.
        /// </summary>
        private void OnSelectedNodeChanged(object sender, EventArgs e)
        {
            if (isInitialized)
                return;
            CaptureCurrentSettings();
            currentItem = ecuListBox.SelectedItem as EcuConfiguration;
            if (currentItem != null)
            {
                networkMember.FromXML_string(currentItem.NetworMemberString);
                ApplyNodeSettings();
            }
        }
        /// <summary>
        /// Restores the project into the form. When the controller holds no saved ECU
        /// configurations, they are rebuilt from the simulations. Otherwise the stored list is
        /// adopted as ecuList and each ECU is re-registered with multiController. Window geometry
        /// and adapter and view choices follow.
        /// </summary>
        private void LoadConfiguration(bool restoreSize)
        {
            if (simulationController.Multi_ECU_configurations.Count == 0)
            {
                BuildNetworkMemberList();

                for (int i = 0; i < ecuList.Count; ++i)
                    ecuListBox.Items.Add(ecuList[i]);
            }
            else
            {
                // ecuList now refers to the controller's own list, so later changes to ecuList
                // also change Multi_ECU_configurations.
                ecuList = simulationController.Multi_ECU_configurations;

                for (int i = 0; i < ecuList.Count; ++i)
                {
                    EcuConfiguration ecu = ecuList[i];

                    multiController.Add_SA(ecu.SourceAddress);
                    multiController.Set_NAME(ecu.SourceAddress, ecu.NetworMemberString);

                    multiController.SetTransmittMode_SPN(ecu.SourceAddress, ecu.SPN_Tx_Enable);
                    multiController.SetTransmittMode_DM(ecu.SourceAddress, ecu.DM_Tx_Enable);

                    multiController.TransmittedItemsFromString_XML_SPN(ecu.SourceAddress, ecu.SPN_Collection_Out_string);
                    multiController.TransmittedItemsFromString_XML_DM(ecu.SourceAddress, ecu.DTC_Collection_Out_string);

                    ecu.DisplayName = ecu.Describe(checkBoxHexMode.Checked);

                    ecuListBox.Items.Add (ecu);
                }
            }
            // Setting SelectedIndex raises the list box's selection-change event. The tab control
            // is enabled only when at least one ECU exists.
            if (ecuListBox.Items.Count > 0)
            {
                ecuListBox.SelectedIndex = 0;
                mainTabControl.Enabled = true;
            }

            macroBuilder.Clear();

            controller.ControlSourceAddress = simulationController.SourceAddress;

            // The size is applied only when the caller asks for it and both stored dimensions are
            // positive. The position check below ignores restoreSize, and a stored X or Y of 0
            // leaves the position unchanged.
            if (restoreSize)
            {
                if (simulationController.Width > 0)
                {
                    if (simulationController.Height > 0)
                    {
                        this.Width = simulationController.Width;
                        this.Height = simulationController.Height;
                    }
                }
            }
            if (simulationController.X_Pos > 0)
            {
                if (simulationController.Y_Pos > 0)
                {
                    this.Left = simulationController.X_Pos;
                    this.Top = simulationController.Y_Pos;
                }
            }
            if (simulationController.SplitterDist > 0)
            {
                splitMain.SplitterDistance = simulationController.SplitterDist;
            }
            if (simulationController.Maximized)
            {
                WindowState = FormWindowState.Maximized;
            }

            // Both combos are cleared here. The index-0 selections below happen only if the
            // intervening calls refilled them. Otherwise they stay empty.
            comboSpnSettingsEcu.Items.Clear();

            comboDmSettingsEcu.Items.Clear();
            
            rawDataTransmitter.TransmittedItemsFromXML(simulationController.RawDataTransmitterConfiguration.PGN_Tx_Data);

            macroBuilder.SelectECU(0);

            if (comboSpnSettingsEcu.Items.Count > 0)
            {
                comboSpnSettingsEcu.SelectedIndex = 0;
            }
            if (comboDmSettingsEcu.Items.Count > 0)
            {
                comboDmSettingsEcu.SelectedIndex = 0;
            }
            
            // The stored baud string is matched with Equals against each combo item. If nothing
            // matches, or nothing is stored, the current selection stays.
            if (!string.IsNullOrEmpty(simulationController.Baud1))
            {
                for (int i = 0; i < comboBaudRate1.Items.Count; ++i)
                {
                    if (comboBaudRate1.Items[i].Equals(simulationController.Baud1))
                    {
                        comboBaudRate1.SelectedIndex = i;
                        break;
                    }
                }
            }
            // Adapters are matched by Name, and the first match wins. An adapter saved under a
            // name that is no longer listed leaves the combo's selection unchanged. The second
            // loop does the same for adapter B.
            for (int i = 0; i < adaptersComponent.ListOfAdapters.Count; ++i)
            {
                if (simulationController.Adapter1 == adaptersComponent.ListOfAdapters[i].Name)
                {
                    comboSourceAddressA.SelectedItem = adaptersComponent.ListOfAdapters[i];
                    break;
                }
            }
            for (int i = 0; i < adaptersComponent.ListOfAdapters.Count; ++i)
            {
                if (simulationController.Adapter2 == adaptersComponent.ListOfAdapters[i].Name)
                {
                    comboSourceAddressB.SelectedItem = adaptersComponent.ListOfAdapters[i];
                    break;
                }
            }

            // Red text marks a view that is currently shown, whose label offers to hide it. Black
            // marks a hidden one.
            if (simulationController.NetworkVisible)
            {
                labelNetworkView.Text = "Hide Network View";
                labelNetworkView.ForeColor = Color.Red;
            }
            else
            {
                labelNetworkView.Text = "Show Network View";
                labelNetworkView.ForeColor = Color.Black;
            }

            if (simulationController.SimulationVisible)
            {
                labelSimulationView.Text = "Hide Simulation View";
                labelSimulationView.ForeColor = Color.Red;
            }
            else
            {
                labelSimulationView.Text = "Show Simulation View";
                labelSimulationView.ForeColor = Color.Black;
            }

            // The panel collapse state follows the same two flags as the labels above, so the
            // labels and the layout agree.
            splitMain.Panel1Collapsed = !simulationController.NetworkVisible;
            splitMain.Panel2Collapsed = !simulationController.SimulationVisible;
        }
    }
}
