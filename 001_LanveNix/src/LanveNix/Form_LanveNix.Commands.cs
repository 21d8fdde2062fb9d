/*
 * Menu, toolbar and form event handlers for the emulator's main form, working on state the form
 * shares across its parts: simulationController (the project and its transmitter list), ecuList
 * with ecuListBox, the listeners and transmitters, and the macro, gauge and player editors.
 * Closing the form runs ConfirmSaveChanges, which can prompt up to three times and saves through
 * SaveConfiguration. Tab reordering swaps entries in simulationController.Simulations and uses
 * each TabPage's Tag as the index into that list. The licensing handlers deactivate the local
 * license and write an encrypted, checksummed record file. ResetProject and ImportDbcFile rebuild
 * the project and then reload the views with LoadConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;

using System.Xml;

using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939_Controls;
using SAE_Declaration = Zaltarix.SAE_J1939.SAE_Declaration;

using DordeRel.ZaltarixSC;

using AssemblyLoading;




namespace LanveNix 
{
    /// <summary>
    /// Form of application ECU Emulator
    /// Its has multiple ECU emulators
    /// </summary>
    public partial class Form_LanveNix : System.Windows.Forms.Form
    {

        #region Menu Events

        /// <summary>
        /// Lets the user pick a single .xml file and hands its full path to CheckLicense; nothing
        /// happens if the dialog is cancelled.
        /// </summary>
        private void OpenFileMenuClick(object sender, System.EventArgs e)
        {

            System.Windows.Forms.OpenFileDialog ld = new System.Windows.Forms.OpenFileDialog();
            ld.Multiselect = false;
            ld.DefaultExt = "xml";
            ld.Filter = "xml files (*.xml)|*.xml";

            if (ld.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                CheckLicense(ld.FileName );
            }

        }


        private void ShowMacroWindowMenuClick(object sender, System.EventArgs e)
        {
            macroBuilder.Show();
            macroBuilder.BringToFront();
        }



        /// <summary>
        /// Shows the application help file
        /// </summary>
        /// <param name="sender">Source of event</param>
        /// <param name="e">Parameter of event</param>
        private void ShowHelpClick(object sender, System.EventArgs e)
        {
            // lastFilePath is set to the executable's folder in InitializeAfterLoad, so the help
            // file is looked up there unless lastFilePath has been changed since.
            System.Windows.Forms.Help.ShowHelp(this, Path.Combine(lastFilePath, "ECUEmulator.hlp"));
        }



        /// <summary>
        /// Initialize all display data in ECU emulator
        /// </summary>
        /// <param name="sender">Source of event</param>
        /// <param name="e">Parameter of event</param>
        private void InitializeAfterLoad(object sender, System.EventArgs e)
        {

            lastFilePath = Path.GetDirectoryName(Application.ExecutablePath);

            // The gauges editor gets the SPN listener before AssignGauges runs.
            gaugesEditor.ECU_Listener = spnListener;

            gaugesEditor.AssignGauges();

            // The macro buttons editor is given the same macro set that the macro builder owns.
            macroButtonsEditor.Macros = macroBuilder.Macros;


            // Runs after all the wiring above.
            ClearModifiedFlags();

        }



        #endregion

        #region J1939 Interface Events

        /// <summary>
        /// Responds to J1939 messages event
        /// When a J1939 message is received this function is called
        /// assigning the label for this PGN.
        /// </summary>
        /// <param name="e">Event message arguments</param>
        private void RequestPgnDescription(SAE_Declaration.PGN_DescriptionEventArgs e )
        {

            // Controllers are asked in array order, and the first one that sets a non-empty
            // PGN_Label wins; later controllers are not asked.
            for( int i = 0; i < controllers.Length; i++ )
            {
                controllers[i].Get_PGN_Description( e );
                if( e.PGN_Label != "" )
                    break;
            }

        }

        /// <summary>
        /// Responds to J1939 messages event
        /// When a J1939 message is received this function is called
        /// assigning the label for this SPN.
        /// </summary>
        /// <param name="e">Event message arguments</param>
        private void RequestSpnDescription(SAE_Declaration.SPN_DescriptionEventArgs e )
        {

            // Same first-match rule as RequestPgnDescription, but the search stops on a non-empty
            // SPN_Name.
            for( int i = 0; i < controllers.Length; i++ )
            {
                controllers[i].Get_SPN_Description( e );
                if( e.SPN_Name != "" )
                    break;
            }

        }





        #endregion

        #region Form Events

        /// <summary>
        /// Open macro window
        /// </summary>
        /// <param name="sender">Source of event</param>
        /// <param name="e">Parameter of event</param>
        private void ShowMacroWindowToolClick(object sender, System.EventArgs e)
        {
            macroBuilder.Show();
            macroBuilder.BringToFront();
        }



        /// <summary>
        /// Returns Abort only when the user answers Cancel at one of the prompts, and OK in every
        /// other case. A Yes on the first or second prompt saves the whole project and returns at
        /// once, so the later checks are skipped. A No moves on to the next check without saving.
        /// </summary>
        private DialogResult ConfirmSaveChanges()
        {

            DialogResult r = DialogResult.Yes;

            // Save ECUE before continue.
            // report with shadowed strings
            if (proprietaryData.Modified_External)
            {
                r = FormZaltarixMessage.Show("Shadowed PGN list was changed. Save before continue?", "Warning", MessageEnum.YesCancelNo);
                if (r == DialogResult.Yes)
                {
                    // SetChanges runs before SaveConfiguration.
                    proprietaryData.SetChanges();
                    SaveConfiguration(simulationController.FileName);
                    return DialogResult.OK;
                }
                else if (r == DialogResult.Cancel)
                    return DialogResult.Abort;
            }

            // report with undocumented info
            if (undocumentedData.Modified)
            {
                r = FormZaltarixMessage.Show("Undocumented info was changed. Save before continue?", "Warning", MessageEnum.YesCancelNo);
                // Answering Yes saves the project; No goes on to the next prompt.
                if (r == DialogResult.Yes)
                {
                    undocumentedData.SetChanges();
                    SaveConfiguration(simulationController.FileName);
                    return DialogResult.OK;
                }
                else if (r == DialogResult.Cancel)
                    return DialogResult.Abort;
            }

            // Set when any ECU entry, or either listener, reports changes.
            bool modified = false;

            // The selected ECU's transmitter edits are taken into its entry first.
            CaptureCurrentSettings();
            // The loop stops at the first ECU whose SPN or DM data is modified, because one hit is
            // enough to prompt.
            for (int i = 0; i < ecuList.Count; i++)
            {
                if (ecuList[i].Modified_SPN)
                {
                    modified = true; break;
                }
                    

                if (ecuList[i].Modified_DM)
                {
                    modified = true; break;
                }
            }

            modified = modified || dmListener.Modified;
            modified = modified || spnListener.Modified;


            if (modified)
            {
                // On No the data is left unsaved and the method still returns OK, so closing goes
                // ahead.
                r = FormZaltarixMessage.Show("Shadowed report data was changed. Save before continue?", "Warning", MessageEnum.YesCancelNo);
                if (r == DialogResult.Yes)
                    SaveConfiguration(simulationController.FileName);
                else if (r == DialogResult.Cancel)
                    return DialogResult.Abort;

                return DialogResult.OK;
            }

            return DialogResult.OK;
        }



        /// <summary>
        /// Asks to save changes before the form closes; cancels closing on abort.
        /// </summary>
        /// <param name="sender">Source of event</param>
        /// <param name="e">Parameter of event</param>
        private void ConfirmOnFormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Only a Cancel answer keeps the form open.
            e.Cancel = (ConfirmSaveChanges() == DialogResult.Abort);
        }


        #endregion

        #region New Events


        #region TabPage Events

        private void MoveTabLeft()
        {
            // The Tag holds the page's index into simulationController.Simulations. It must fit
            // in a short. A null Tag converts to 0, and UpdateTabButtonsEnabled disables the move
            // buttons for such pages.
            int tabID = Convert.ToInt16(innerTabs.SelectedTab.Tag);

            // The first visible tab cannot move left.
            if (innerTabs.SelectedIndex == 0)
                return;

            // Searches backwards from tabID - 1 for the nearest Simulations entry whose Visible is
            // set, skipping hidden entries that have no tab.
            int newIndex = -1;
            int tabPos = tabID - 1;

            while (tabPos >= 0)
            {
                if (simulationController.Simulations[tabPos].Visible)
                {
                    newIndex = tabPos;
                    break;
                }
                tabPos--;
            }

            if (newIndex == -1)
                return;


            // Swap in transmitter list
            TransmitterSettings t = simulationController.Simulations[newIndex];
            // The selected tab's settings and the found visible neighbour's settings trade places
            // in the list.
            simulationController.Simulations[newIndex] = simulationController.Simulations[tabID];
            simulationController.Simulations[tabID] = t;


            int sIndex = innerTabs.SelectedIndex;

            // Swap in TabControl side.
            TabPage tp1 = innerTabs.TabPages[sIndex - 1];
            TabPage tp2 = innerTabs.SelectedTab;

            int index1 = Convert.ToInt16(tp1.Tag);
            int index2 = Convert.ToInt16(tp2.Tag);

            // Both pages are removed and then inserted at sIndex - 1 in this order, so tp2 ends up
            // in front of tp1. For example, with the selected page at index 3, tp2 lands at 2 and
            // tp1 at 3.
            innerTabs.TabPages.Remove(tp1);
            innerTabs.TabPages.Remove(tp2);

            innerTabs.TabPages.Insert(sIndex - 1, tp1);
            innerTabs.TabPages.Insert(sIndex - 1, tp2);

            // The tags are swapped as well, so each page's Tag again points at the list slot that
            // now holds the settings it shows.
            tp1.Tag = index2;
            tp2.Tag = index1;

            // The moved page stays selected, so repeated clicks keep moving the same tab.
            innerTabs.SelectedTab = tp2;

        }


        /// <summary>
        /// Mirror of MoveTabLeft. It searches forward for the next visible Simulations entry, swaps
        /// the two settings, and moves the selected page one position to the right.
        /// </summary>
        private void MoveTabRight()
        {

            int tabID = Convert.ToInt16(innerTabs.SelectedTab.Tag);

            // The last entry in Simulations has nothing to its right.
            if (tabID == simulationController.Simulations.Count - 1)
                return;

            // Also refuses to move when the selected page is the last or next-to-last page in the
            // control.
            if (innerTabs.SelectedIndex >= (innerTabs.TabPages.Count - 2))
                return;


            int newIndex = -1;
            int tabPos = tabID + 1;

            while (tabPos < simulationController.Simulations.Count)
            {
                if (simulationController.Simulations[tabPos].Visible)
                {
                    newIndex = tabPos;
                    break;
                }
                tabPos++;
            }

            if (newIndex == -1)
                return;


            TransmitterSettings t = simulationController.Simulations[newIndex];
            simulationController.Simulations[newIndex] = simulationController.Simulations[tabID];
            simulationController.Simulations[tabID] = t;


            int sIndex = innerTabs.SelectedIndex;

            TabPage tp1 = innerTabs.TabPages[sIndex + 1];
            TabPage tp2 = innerTabs.SelectedTab;

            int index1 = Convert.ToInt16(tp1.Tag);
            int index2 = Convert.ToInt16(tp2.Tag);


            innerTabs.TabPages.Remove(tp1);
            innerTabs.TabPages.Remove(tp2);

            // Inserting tp2 and then tp1 at sIndex leaves tp1 at sIndex and tp2 at sIndex + 1. For
            // example, a selected page at 2 ends at 3.
            innerTabs.TabPages.Insert(sIndex, tp2);
            innerTabs.TabPages.Insert(sIndex, tp1);


            // Swapping the tags keeps each Tag matched to its settings' new slot in Simulations.
            tp1.Tag = index2;
            tp2.Tag = index1;

            innerTabs.SelectedTab = tp2;
        }


        private void MoveTabLeftClick(object sender, System.EventArgs e)
        {
            MoveTabLeft();
        }
        private void MoveTabRightClick(object sender, System.EventArgs e)
        {
            MoveTabRight();
        }


        #endregion



        /// <summary>
        /// Both move buttons are enabled exactly when the selected page carries a Tag, that is,
        /// when it maps to a Simulations entry.
        /// </summary>
        private void UpdateTabButtonsEnabled(object sender, System.EventArgs e)
        {
            buttonMoveTabLeft.Enabled = innerTabs.SelectedTab.Tag != null;
            buttonMoveTabRight.Enabled = innerTabs.SelectedTab.Tag != null;
        }



        #endregion






        #region licensing






        
        /// <summary>
        /// Deactivate Product if have file license
        /// </summary>
        private void DeactivateLicenseLocally()
        {
            if (license != null)
            {
                // selectedFilePath receives the code returned by DeactivateLocally, and
                // WriteLicenseFile later writes it as the last field of the record. It must
                // therefore run before WriteLicenseFile.
                selectedFilePath = license.DeactivateLocally();         // deactivate local
                license.CreateDeactivationRecord(license.ID.ToString()); // deactivation record file
            }
        }






        /// <summary>
        /// Auxiliar function to export License data to file.
        /// </summary>
        /// <param name="path">File Path</param>
        private void WriteLicenseFile(string path)
        {

            // The file is overwritten (append is false) and written as UTF-8.
            UTF8Encoding encoding = new UTF8Encoding();

            try
            {
                using (StreamWriter tw = new StreamWriter(path, false, encoding))
                {

                    try
                    {

                        // The fields are joined with the first character of LR.Delimiter: the
                        // product tag, the license ID, the user data, licenseInfoText, the current
                        // date as year/month/day with no zero padding (so March 7 ends in "/3/7"),
                        // and selectedFilePath.
                        string str = "LanveNix Activation" + LR.Delimiter[0] + license.ID.ToString() + LR.Delimiter[0] + license.UserData.ToString() +
                            LR.Delimiter[0] + licenseInfoText + LR.Delimiter[0] +
                            DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString() + "/" + DateTime.Now.Day.ToString() +
                            LR.Delimiter[0] + selectedFilePath;         // selectedFilePath is the license or deactivate code data


                        // get CRC
                        uint crc = Checksum.GetChecksum(0, str);
                        // The checksum is computed over the joined text, appended as one more
                        // delimited field, and then the whole line, checksum included, is
                        // encrypted.
                        str = str + LR.Delimiter[0] + crc.ToString();

                        str = StringCrypting.EncryptString(str);

                        // Any exception while building or writing the record, or while opening the
                        // file, is caught and not passed on, so the caller gets no sign of whether
                        // the file was written.
                        tw.WriteLine(str);
                    }
                    catch (Exception)
                    { }
                    finally
                    { tw.Close(); }
                }
            }
            catch (Exception)
            { }
        }



        private void ExportLicenseClick(object sender, EventArgs e)
        {


            FormZaltarixMessage fd = new FormZaltarixMessage("Do you want deactivate and export license code?", "Warning", MessageEnum.YesCancelNo);
            DialogResult dr = fd.ShowDialog();

            if (dr == System.Windows.Forms.DialogResult.Yes)
            {
                // Deactivation happens before the save dialog, so the license is already
                // deactivated even if the user cancels saving the file.
                DeactivateLicenseLocally();

                SaveFileDialog sf = new SaveFileDialog();
                sf.DefaultExt = ".lic";
                sf.Filter = "License File|*.lic";

                if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Writes the record built from the code that DeactivateLicenseLocally just
                    // stored in selectedFilePath.
                    WriteLicenseFile(sf.FileName);
                }

            }


        }



        private void ClearDeactivationRecordClick(object sender, EventArgs e)
        {
            // The template-specific record is deleted only if present, and then
            // DeleteDeactivationRecord with no argument is called in every case.
            if (license.IsDeactivationRecordPresent(licenseTemplate))
            {
                license.DeleteDeactivationRecord(licenseTemplate);
            }

            license.DeleteDeactivationRecord();
        }


        private void RemoveLicenseClick(object sender, EventArgs e)
        {
            license.Remove();
        }

        #endregion

        private void ResetProject()
        {

            // Any answer other than Yes leaves the current project untouched.
            DialogResult r = FormZaltarixMessage.Show("Would you like to start a new project?", "Warning", MessageEnum.YesCancelNo);

            if (r == DialogResult.Yes)
            {

                simulationController.Clear();
                ecuList.Clear();
                ecuListBox.Items.Clear();
                multiController.Clear();

                // The current macros, macro buttons, gauges and player are serialized against the
                // controller's document before NewProject. The nodes are passed in, and the form
                // reloads from simulationController's nodes after LoadConfiguration.
                System.Xml.XmlNode XmlNode_Macros = macroBuilder.Macros.ToXmlNode(simulationController.document);
                System.Xml.XmlNode XmlNode_Buttons = macroButtonsEditor.ToXmlNode(simulationController.document);
                System.Xml.XmlNode XmlNode_Gauges = gaugesEditor.ToXmlNode(simulationController.document);
                System.Xml.XmlNode XmlNode_Player = pgnPlayer.ToXmlNode(simulationController.document);



                simulationController.NewProject(XmlNode_Macros, XmlNode_Buttons, XmlNode_Gauges, XmlNode_Player);
                // Mandatory PGNs are added right after the new project is created and before the
                // views are loaded.
                simulationController.AddMandatoryPGNs();

                // The proprietary and undocumented nodes are taken from their editors, stored on
                // the controller, and pushed into the form's XML data before
                // LoadConfiguration(true).
                simulationController.Proprietary = proprietaryData.GetProprietaryNode();
                SetProprietaryXmlData(simulationController.Proprietary);
                simulationController.Undocumented = undocumentedData.GetUndocumentedNode();
                SetUndocumentedXmlData(simulationController.Undocumented);

                LoadConfiguration(true);

                // The reloaded macro set is shared by the buttons editor and the gauges, so it
                // must be loaded before either of them.
                SetOfMacros macros = macroBuilder.LoadMacroSet(simulationController.XmlNode_Macros);
                macroButtonsEditor.Macros = macros;
                gaugesEditor.LoadGauges(simulationController.XmlNode_Gauges, macros);
                macroButtonsEditor.LoadButtonsSet(simulationController.XmlNode_MacroButtons);


                undocumentedData.LoadData(simulationController.Undocumented); 
                proprietaryData.LoadData(simulationController.Proprietary); 
            }


        }





        /// <summary>
        /// The macro is handed to the builder before the window is shown, and DisplayCurrentMacro
        /// runs last so it shows the macro that was just set.
        /// </summary>
        private void EditMacroRequested(EditMacro_EventArgs e)
        {

            macroBuilder.EditMacro(e);

            macroBuilder.Show();
            macroBuilder.BringToFront();

            macroBuilder.DisplayCurrentMacro();

        }

        private void ExecuteCommandClick(object sender, EventArgs e)
        {
            LoadConfigurationFromResource();

        }


        private void AllGaugesTopMostClick(object sender, EventArgs e)
        {
            this.gaugesEditor.AllWindowsTopMost();
        }

        private void AllGaugesNormalClick(object sender, EventArgs e)
        {
            this.gaugesEditor.AllWindowsNormal();
        }

        private void HideAllGaugesClick(object sender, EventArgs e)
        {
            this.gaugesEditor.HideAllWindows();
        }

        private void ShowAllGaugesClick(object sender, EventArgs e)
        {
            this.gaugesEditor.ShowAllWindows();
        }


        private void AllMacroWindowsTopMostClick(object sender, EventArgs e)
        {
            this.macroButtonsEditor.AllWindowsTopMost();
        }

        private void AllMacroWindowsNormalClick(object sender, EventArgs e)
        {
            this.macroButtonsEditor.AllWindowsNormal();
        }

        private void HideAllMacroWindowsClick(object sender, EventArgs e)
        {
            this.macroButtonsEditor.HideAllWindows();
        }

        private void ShowAllMacroWindowsClick(object sender, EventArgs e)
        {
            this.macroButtonsEditor.ShowAllWindows();
        }

        private void HexaModeCheckedChanged(object sender, EventArgs e)
        {
            // Each ECU entry gets the mode for its SPN and DM data, and its DisplayName is rebuilt
            // in that mode so the list box can show it.
            for (int i = 0; i < ecuList.Count; i++)
            {
                ecuList[i].HexaMode_SPN = checkBoxHexMode.Checked;
                ecuList[i].HexaMode_DM = checkBoxHexMode.Checked;
                ecuList[i].DisplayName = ecuList[i].Describe(checkBoxHexMode.Checked);
            }

            spnTransmitter.HexaMode = checkBoxHexMode.Checked;
            dmTransmitter.HexaMode = checkBoxHexMode.Checked;

            // Clearing DisplayMember and setting it again makes the list box re-read DisplayName,
            // which was regenerated above for the new mode.
            // Under Mono the list shows it only once repainted.
            ecuListBox.DisplayMember = "";
            ecuListBox.DisplayMember = "DisplayName";
            ecuListBox.Invalidate();

            // The listeners, the player, the tracer and the raw data transmitter follow the same
            // checkbox value, so every view uses one number format.
            spnListener.HexaMode = checkBoxHexMode.Checked;
            dmListener.HexaMode = checkBoxHexMode.Checked;

            pgnPlayer.HexaMode = checkBoxHexMode.Checked;

            pgnTracer.HexaMode = checkBoxHexMode.Checked;
            rawDataTransmitter.HexaMode = checkBoxHexMode.Checked;
        }

        private void HandleNoAction(object sender, EventArgs e)
        {

        }

        private void ShowLicenseClick(object sender, EventArgs e)
        {

            FormShowLicense f = new FormShowLicense();
            f.License = license;
            f.Mode = LicenseShowMode.Display;
            // Opens the license in display mode; the dialog result is not used.
            DialogResult r =  f.ShowDialog();


        }


        private void ImportDbcFile()
        {

            OpenFileDialog od = new OpenFileDialog();
            od.DefaultExt = ".dbc";
            od.Multiselect = false;
            od.Filter = "DBC Files|*.dbc";

            if (od.ShowDialog() == DialogResult.OK)
            {
                // The selected file replaces dbcDatabase.
                dbcDatabase = CAN_Dbc.LoadMessages(od.FileName);

                foreach (CAN_DbcMsg Msg in dbcDatabase.Messages)
                {
                    // Only messages with a PGN of 0xFF00 or above are added, together with all
                    // their signals, to the proprietary data; all other messages are skipped.
                    if (Msg.PGN >= 0xFF00)
                    {
                        proprietaryData.AddPGN((uint)Msg.PGN, (byte)Msg.SourceAddress, Msg.Priority, Msg.Size, Msg.CycleTime, Msg.Name);

                        foreach (CAN_DbcSignal Signal in Msg.Signals)
                        {
                            proprietaryData.AddSPN(Signal.Name, (uint)Signal.SPN, Signal.StartBit, Signal.Size, Signal.Factor, Signal.Offset, Signal.Min, Signal.Max);
                        }
                    }
                }


                // add ECUs
                int index = 0;

                // Nodes with UseNode set are mapped in order onto the existing Simulations slots,
                // and their source address and name are copied. Used nodes beyond the slot count
                // are counted but ignored; for example, three used nodes and two slots leave the
                // third node unused. Unused nodes do not take a slot.
                foreach (CAN_DbcNode Node in dbcDatabase.Nodes)
                {
                    if (Node.UseNode)
                    {
                        if (index < simulationController.Simulations.Count)
                        {
                            simulationController.Simulations[index].SourceAddress = (byte)Node.SourceAddress;
                            simulationController.Simulations[index].NetworkName = Node.Name;
                        }
                        index++;
                    }
                }

                // The ECU list box, the multi-ECU controller and its stored configurations are
                // cleared before LoadConfiguration(false) rebuilds them from the updated
                // simulations.
                ecuListBox.Items.Clear();
                multiController.Clear();
                simulationController.Multi_ECU_configurations.Clear();
                LoadConfiguration(false);

            }



        }


        private void ImportDbcClick(object sender, EventArgs e)
        {
            ImportDbcFile();

        }

        private void SendAddressClaimedClick(object sender, EventArgs e)
        {
            // Needs a selected ECU. Its source address is sent in an Address Claimed message to
            // the J1939 global address.
            if (currentItem == null) return;
            multiController.SendAddressClaimed(currentItem.SourceAddress, SAE_J1939_Defines.GLOBAL_ADDRESS);

        }
    }
}
