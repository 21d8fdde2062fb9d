/*
 * Runs the J1939 user controls end to end on real WinForms windows. Each test builds a controller
 * whose timestamp timer is stopped and hosts a control on a form whose handles exist. It then
 * feeds frames into the controller core, or moves the controller's TimeStamp to trigger sending.
 * Finally it checks the grid cells, item collections, settings XML and transmitted frames that
 * result. The static helpers keep no state of their own, so each test owns its controllers, forms
 * and temp files. Private handlers and steps with no public entry are reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939_Controls.DordeRel;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Tests
{
    /// <summary>
    /// The class has no instance fields. Tests share only the rules string and the frame bytes, and
    /// no test changes either.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// Assigning this designer XML to a control does not give a single Default rule. The
        /// group-rule test shows it leaves the control's five built-in rules, with the first one
        /// selected.
        /// </summary>
        const string DesignerRules = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArrayOfGroupingRule><GroupingRule><RuleName>Default</RuleName></GroupingRule></ArrayOfGroupingRule>";

        /// <summary>
        /// The control on a form with a window, the way the main window hosts it.
        /// </summary>
        static T Hosted<T>(T control) where T : Control
        {
            // The form is neither shown nor disposed here. Tests that need a visible window call
            // FindForm().Show() and close it themselves.
            Form form = new Form();
            form.Controls.Add(control);
            // Handles are created for the form and every nested control without showing the form,
            // so the control runs as a hosted window would.
            CreateHandles(form);
            return control;
        }

        /// <summary>
        /// The SPN listener test expects this payload on id 0x0CF00400 to display 2500. The tracer
        /// test reuses it as an eight-byte record.
        /// </summary>
        static readonly byte[] Eec1_2500 = { 0xFF, 0xFF, 0xFF, 0x20, 0x4E, 0xFF, 0xFF, 0xFF };

        /// <summary>
        /// A controller whose clock only the test moves. Received frames pass its licence gate
        /// never, so tests hand them to its core (ManagePacketCAN + PollReceive).
        /// </summary>
        static Zaltarix_J1939_Controller Controller(List<CAN_MessageEventArgs> sent = null)
        {
            Zaltarix_J1939_Controller controller = new Zaltarix_J1939_Controller();
            // With the timer stopped, TimeStamp moves only when a test assigns it. Periodic sends
            // therefore happen exactly when the test moves the clock; in the raw transmitter test,
            // setting 101 yields one frame.
            controller.timestampTimer.Change(Timeout.Infinite, Timeout.Infinite);
            if (sent != null)
            {
                // Every frame the controller transmits is appended to the caller's list, where
                // tests read its ID and data.
                controller.Tx_Message += sent.Add;
            }
            return controller;
        }

        static void Receive(Zaltarix_J1939_Controller controller, uint id, byte[] data, long time = 0)
        {
            // ManagePacketCAN takes in the frame with the given timestamp, and PollReceive then
            // delivers it. Tests check grids right after this helper returns, so both calls must
            // run, in this order.
            controller._j1939_Controller.ManagePacketCAN(id, data, time);
            controller._j1939_Controller.PollReceive();
        }

        static Zaltarix_J1939_MultiController Multi(params byte[] addresses)
        {
            Zaltarix_J1939_MultiController multi = new Zaltarix_J1939_MultiController();
            foreach (byte sa in addresses)
            {
                // Add_SA registers a controller under the address. The next line depends on that
                // entry already being in controllers.
                multi.Add_SA(sa);
                // Each ECU's timer is stopped as soon as it exists, so no address advances its
                // clock by itself during a test.
                multi.controllers[sa].timestampTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            return multi;
        }

        static void CreateHandles(Control control)
        {
            // The value is unused; reading Handle is what forces the window to be created.
            IntPtr handle = control.Handle;
            foreach (Control child in control.Controls)
            {
                // Recursion walks depth first, so grids and panels nested inside user controls
                // also get handles.
                CreateHandles(child);
            }
        }

        static XmlNode Element(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // LoadFromXML is given this root element as the settings node to read.
            return doc.DocumentElement;
        }

        /// <summary>
        /// Each control goes through the sequence designer code produces: BeginInit, property
        /// setup, adding to the form, then EndInit. Showing the form and one DoEvents pass then run
        /// its load and paint handling.
        /// </summary>
        [Fact]
        public void Each_control_opens_on_a_form_through_its_designer_initialisation()
        {
            Control[] controls = { new Zaltarix_SPN_Listener(), new Zaltarix_DM_Listener(), new Zaltarix_SPN_Transmitter(), new Zaltarix_DM_Transmitter(),
                new Zaltarix_RawData_Transmitter(), new Zaltarix_PGN_Tracer_Virtual(), new Zaltarix_PGN_Player_Virtual(), new Zaltarix_NetworkManager(),
                new Zaltarix_Undocumented_Data(), new Zaltarix_Proprietary_Data_3() };
            using (Form form = new Form())
            {
                foreach (Control control in controls)
                {
                    (control as ISupportInitialize)?.BeginInit();
                    // Group rules are set while initialisation is open and before the control has
                    // a parent. The assertions show settings and a current rule already exist at
                    // that point.
                    if (control is I_CommonZaltarixControl common)
                    {
                        common.GroupRulesString = DesignerRules;
                        // An empty selection is accepted, and CurrentItem is still non-null
                        // afterwards.
                        common.SelectedGroupRule = "";
                        Assert.NotNull(common.GetUserSettings());
                        Assert.NotNull(common.GroupRules.CurrentItem);
                    }
                    form.Controls.Add(control);
                    (control as ISupportInitialize)?.EndInit();
                }
                form.Show();
                // DoEvents processes the pending show and paint messages before the form is
                // closed.
                Application.DoEvents();
                form.Close();
            }
        }

        [Fact]
        public void Settings_round_trip_through_their_xml()
        {
            Zaltarix_SPN_Transmitter transmitter = new Zaltarix_SPN_Transmitter();
            transmitter.UserSettings.PGN_DataPanelVisible = false;
            transmitter.UserSettings.TopMenuBackColor = Color.Red;
            // Serialised settings start with a SETTINGS_BASED element.
            string xml = transmitter.UserSettings.ToXML_string();
            Assert.StartsWith("<SETTINGS_BASED", xml);
            // A settings object belonging to a different, fresh transmitter reads the text. Equal
            // values therefore come from the XML, not from a shared instance.
            DordeRelettings_SPN spn = new DordeRelettings_SPN(new Zaltarix_SPN_Transmitter());
            spn.FromXML_string(xml);
            Assert.False(spn.PGN_DataPanelVisible);
            Assert.Equal(Color.Red.ToArgb(), spn.TopMenuBackColor.ToArgb());

            Zaltarix_DM_Transmitter dmTransmitter = new Zaltarix_DM_Transmitter();
            dmTransmitter.UserSettings.DM2_Support = true;
            dmTransmitter.UserSettings.AdditionalPanelVisible = false;
            // The DM settings object is built over the same transmitter but loads the XML string.
            // DM3_Support was never set and must still read false afterwards.
            DordeRelettings_DM dm = new DordeRelettings_DM(dmTransmitter);
            dm.FromXML_string(dmTransmitter.UserSettings.ToXML_string());
            Assert.True(dm.DM2_Support);
            Assert.False(dm.AdditionalPanelVisible);
            Assert.False(dm.DM3_Support);

            Zaltarix_PGN_Tracer_Virtual tracer = new Zaltarix_PGN_Tracer_Virtual();
            tracer.UserSettings.SPN_DataPanelVisible = false;
            // Tracer settings round-trip the same way through DordeRelettings_Trace.
            DordeRelettings_Trace trace = new DordeRelettings_Trace(tracer);
            trace.FromXML_string(tracer.UserSettings.ToXML_string());
            Assert.False(trace.SPN_DataPanelVisible);
        }

        [Fact]
        public void Settings_loading_keeps_what_is_absent_bad_or_not_exactly_true()
        {
            // No control is attached, so loading works on the settings object alone.
            DordeRelettings_DM dm = new DordeRelettings_DM(null);
            dm.DM2_Support = true;
            // Loading assigns only the values it can read. DM2_Support, absent from the node,
            // survives. DM3_SUPPORT and STATUS_BAR_VISIBLE written as lowercase true leave both
            // flags false. An unreadable colour keeps PaleTurquoise.
            dm.LoadFromXML(Element("<S DM3_SUPPORT=\"true\" STATUS_BAR_VISIBLE=\"true\" TOP_COLOR=\"red\"/>"));
            Assert.True(dm.DM2_Support);
            Assert.False(dm.DM3_Support);
            Assert.False(dm.StatusBarVisible);
            Assert.Equal(Color.PaleTurquoise.ToArgb(), dm.TopMenuBackColor.ToArgb());
            // A null node is accepted by both DM and SPN settings without throwing.
            dm.LoadFromXML(null);
            new DordeRelettings_SPN(null).LoadFromXML(null);

            // Clone copies MouseOverColor for SPN, PGN and base settings alike. Only the base
            // Clone result needs a cast back.
            DordeRelettings_SPN spn = new DordeRelettings_SPN(null) { MouseOverColor = Color.Blue };
            Assert.Equal(Color.Blue, spn.Clone().MouseOverColor);
            Assert.Equal(Color.Blue, new DordeRelettings_PGN(null) { MouseOverColor = Color.Blue }.Clone().MouseOverColor);
            Assert.Equal(Color.Blue, ((DordeRelettings)new DordeRelettings(null) { MouseOverColor = Color.Blue }.Clone()).MouseOverColor);
            // With no control attached, the name part of ToString is a dash.
            Assert.Equal("ZaltarixControl (-)", spn.ToString());
        }

        [Fact]
        public void Settings_drive_their_control_except_during_initialisation()
        {
            Zaltarix_DM_Listener listener = Hosted(new Zaltarix_DM_Listener { Name = "dm" });
            listener.FindForm().Show();
            // Between BeginInit and EndInit a setting change neither marks the control Modified
            // nor reaches the status strip. EndInit then applies the pending value.
            listener.BeginInit();
            listener.UserSettings.StatusBarVisible = false;
            Assert.False(listener.Modified);
            Assert.True(listener.statusStrip.Visible);
            listener.EndInit();
            Assert.False(listener.statusStrip.Visible);

            // Outside initialisation the same setter updates the strip at once and sets Modified.
            listener.UserSettings.StatusBarVisible = true;
            Assert.True(listener.Modified);
            Assert.True(listener.statusStrip.Visible);
            // ToString takes the control's Name, here dm.
            Assert.Equal("ZaltarixControl (dm)", listener.UserSettings.ToString());
            listener.FindForm().Close();
        }

        [Fact]
        public void Group_rule_strings_parse_and_write_back()
        {
            Zaltarix_SPN_Listener listener = new Zaltarix_SPN_Listener();
            // The designer XML is not kept as rules. The listener holds its five built-in rules
            // and selects the first.
            listener.GroupRulesString = DesignerRules;
            Assert.Equal(5, listener.GroupRules.GroupItemList.Count);
            Assert.Equal(listener.GroupRules.GroupItemList[0].Name, listener.SelectedGroupRule);

            // An unparseable string also leaves five rules. Selecting a name that is not in the
            // list snaps back to the first rule.
            listener.GroupRulesString = "ER.BMBT37";
            Assert.Equal(5, listener.GroupRules.GroupItemList.Count);
            listener.SelectedGroupRule = "ER.BMBT37";
            Assert.Equal(listener.GroupRules.GroupItemList[0].Name, listener.SelectedGroupRule);

            // Slash-separated text yields exactly rules A and B. Reading GroupRulesString back
            // gives the same text unchanged.
            listener.GroupRulesString = "A/A;3;3;3/B;0;3;3";
            Assert.Equal(new[] { "A", "B" }, listener.GroupRules.GroupItemList.Select(r => r.Name));
            Assert.Equal("A/A;3;3;3/B;0;3;3", listener.GroupRulesString);
            // A collection with a current name but no rules serialises to text that deserialises
            // to no rules. A current name alone creates no rule.
            GroupRulesCollections none = new GroupRulesCollections { CurrentItem = "A" };
            none.DeserializeFromString(none.SerializeToString());
            Assert.Empty(none.GroupItemList);
            // With rule B selected, CurrentGroups returns three levels: PGN, NONE, NONE.
            listener.SelectedGroupRule = "B";
            Assert.Equal("PGN,NONE,NONE", string.Join(",", listener.CurrentGroups(GroupEnum_SPN.NONE)));

            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("S"));
            // SaveToXML writes the selected rule name into the SELECTED_GROUP_LEVELS attribute.
            listener.UserSettings.SaveToXML(node);
            Assert.Equal("B", node.Attributes["SELECTED_GROUP_LEVELS"].Value);
            // The DM and raw data transmitters start with three built-in rules, not five.
            Assert.Equal(3, new Zaltarix_DM_Transmitter().GroupRules.GroupItemList.Count);
            Assert.Equal(3, new Zaltarix_RawData_Transmitter().GroupRules.GroupItemList.Count);
        }

        [Fact]
        public void Spn_rows_group_update_in_place_and_keep_their_cells_in_hex()
        {
            DataGridHost grid = Hosted(new DataGridHost());
            // Columns follow the listener's own list, so cell indexes match those the builder
            // writes, such as column 5 for the value.
            foreach (string column in Zaltarix_SPN_Listener.SpnColumns)
            {
                grid.Columns.Add(column, column);
            }
            SpnRowBuilder builder = new SpnRowBuilder { Grid = grid };
            // Two grouping levels, PGN then SA, place a header row for each level above the SPN
            // rows.
            builder.Groups.AddRange(new[] { GroupEnum_SPN.PGN, GroupEnum_SPN.SA });
            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 61444, SourceAddress = 3, Description = new PgnDescription { PGN_Acronym = "EEC1", TransmissionRate = 20 } };
            SAE_Item_SPN_Full[] spns = new[] { 190u, 513u }.Select(n => new SAE_Item_SPN_Full { SPN_Number = n, SourceAddress = 3, ParentPGN = pgn, Description = new SpnDescription(), Slot = new SlotInfo(), Value = 1 }).ToArray();
            foreach (SAE_Item_SPN_Full spn in spns)
            {
                builder.CreateRow(spn, pgn, true);
            }
            // Building again for an SPN that already has a row updates that row in place. The
            // returned context carries the new value.
            spns[0].Value = 2;
            FilterContext row = builder.CreateRow(spns[0], pgn, true);

            // The rows are one PGN header, one SA header under it and two SPN rows, four in all.
            // The repeated call for spns[0] added none.
            FilterContext root = DataGridHost.ContextOf(grid.Rows[0]);
            Assert.Single(root.ChildNodes);
            Assert.Equal(2, root.ChildNodes[0].ChildNodes.Count);
            Assert.Equal(4, grid.Rows.Count);
            // Column 5 of the row behind the returned context shows the new value 2.
            Assert.Equal("2", grid[5, row.ParentRow.Index].Value);
            // Passing the PGN first and the SPN second returns null instead of building a row.
            Assert.Null(builder.CreateRow(pgn, spns[0]));

            // With ShowHex on, RefreshHeader rebuilds the header values for nine columns. The last
            // holds the TransmissionRate 20 as text.
            builder.ShowHex = true;
            builder.RefreshHeader(row);
            Assert.Equal(9, row.Values.Length);
            Assert.Equal("20", row.Values[8]);
        }

        [Fact]
        public void Pgn_and_trace_rows_of_a_pgn_without_description_show_its_number()
        {
            DataGridHost grid = Hosted(new DataGridHost());
            grid.Columns.AddRange(Zaltarix_RawData_Transmitter.PgnColumns.Select(c => new DataGridViewTextBoxColumn { Name = c }).ToArray());
            PgnRowBuilder builder = new PgnRowBuilder { Grid = grid };
            // The PGN has no Description, so its header cell is built from string table text
            // around the number 65280.
            FilterContext row = builder.CreateRow(new SAE_Item_PGN_Full { PGN_Number = 65280, SourceAddress = 3, Data = new byte[8], IsActive = true });
            Assert.Equal(StringTable.Get(26479) + "65280" + StringTable.Get(26484), grid[0, 0].Value);
            // The item's IsActive flag carries over to the row context.
            Assert.True(row.IsActive);

            SAE_TraceRecordItem record = new SAE_TraceRecordItem { PGN_Number = 65280, SourceAddress = 3, Data = new byte[8], InternalPGN = new PgnDefinition { PGN_Number = 65280 } };
            // The trace record filter puts the number once more in front of the same text.
            Assert.Equal("65280" + StringTable.GetString(26479) + "65280" + StringTable.GetString(26484), new TraceRecordFilter(4).CreateItem(record).HeaderText);
        }

        [Fact]
        public void Whole_word_search_passes_over_longer_words_both_ways()
        {
            // Forward from 0, the cat at index 3 inside concatenate is passed over and the
            // standalone one at 12 is returned.
            Assert.Equal(12, CommonItems.TextMatch("cat", "concatenate cat", 0, true, true, true));
            // Backward from 14, the cat at index 7 inside concatenate is passed over, giving index
            // 0.
            Assert.Equal(0, CommonItems.TextMatch("cat", "cat concatenate", 14, false, true, true));
            // When the only match is embedded in a longer word, the result is -1.
            Assert.Equal(-1, CommonItems.TextMatch("cat", "concatenate", 10, false, false, true));
        }

        [Fact]
        public void Pgn_editor_shows_bits_and_writes_its_bytes_back()
        {
            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 65280, Data = new byte[] { 1, 0, 0 } };
            using (FormEditPGN form = new FormEditPGN { PGN = pgn })
            {
                // The bit checkboxes and byte spinners are private fields, so reflection reads
                // them.
                CheckBox[] byte1 = (CheckBox[])typeof(FormEditPGN).GetField("BitCheckBoxes1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                NumericUpDown[] values = (NumericUpDown[])typeof(FormEditPGN).GetField("numBytesValues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                // Data byte 0 is 1, so its lowest bit box starts checked.
                Assert.True(byte1[0].Checked);
                // Data has three bytes, so the spinner for a fourth byte is disabled.
                Assert.False(values[3].Enabled);
                // Checking bit 7 adds 128 to byte 0: 1 + 128 = 129.
                byte1[7].Checked = true;
                Assert.Equal(129, values[0].Value);

                // The same ordering value is set twice in a row before writing, and the bytes
                // still come out as 129, 0, 0.
                form.BytesRightToLeft = true;
                form.BytesRightToLeft = true;
                form.WriteBytes();
                // WriteBytes fills the PGN's existing array; PGN_Data is that same instance, not a
                // copy.
                Assert.Same(pgn.Data, form.PGN_Data);
                Assert.Equal(new byte[] { 129, 0, 0 }, pgn.Data);
            }
        }

        [Fact]
        public void Spn_listener_shows_a_received_spn_value()
        {
            Zaltarix_J1939_Controller controller = Controller();
            Zaltarix_SPN_Listener listener = Hosted(new Zaltarix_SPN_Listener { J1939_Controller = controller });
            // One frame on this id yields exactly one SPN, its PGN in PGN_Collection_In, and one
            // grid row showing 2500 in the value column.
            Receive(controller, 0x0CF00400, Eec1_2500);

            SAE_Item_SPN_Full spn = (SAE_Item_SPN_Full)Assert.Single(listener.SPN_Collection_In.SAE_ItemList);
            FilterContext row = DataGridHost.ContextOf(Assert.Single(listener.grid.Rows.Cast<DataGridViewRow>()));
            // The row context refers to the very SPN object held in the collection.
            Assert.Same(spn, row.DataReference_1);
            Assert.Equal("2500", listener.grid[5, 0].Value);
            Assert.Equal(1, listener.PGN_Collection_In.Count);

            // A second frame on the same id updates that row to 1000 instead of adding a row.
            Receive(controller, 0x0CF00400, new byte[] { 0xFF, 0xFF, 0xFF, 0x40, 0x1F, 0xFF, 0xFF, 0xFF });
            Assert.Equal("1000", listener.grid[5, 0].Value);
            // Deleting through the row context removes the SPN from both the collection and the
            // grid.
            listener.DeleteItem(row);
            Assert.Equal(0, listener.SPN_Collection_In.Count);
            Assert.Equal(0, listener.grid.Rows.Count);
        }

        [Fact]
        public void Dm_listener_lists_a_received_dtc_with_its_lamps()
        {
            Zaltarix_J1939_Controller controller = Controller();
            Zaltarix_DM_Listener listener = Hosted(new Zaltarix_DM_Listener { J1939_Controller = controller });
            // One DTC frame gives one DM item and one row. Cells 6 and 7 hold the text for the two
            // lamps.
            Receive(controller, 0x18FECA00, new byte[] { 0x40, 0x00, 0x64, 0x00, 0x01, 0x03, 0xFF, 0xFF });

            Assert.Single(listener.DM_Collection_In.SAE_ItemList);
            Assert.Equal(new object[] { "DM1", "100", "", "1", "3", "0", "ON/SLOW", "OFF/SLOW" }, Enumerable.Range(0, 8).Select(c => listener.grid[c, 0].Value));
            // An ON lamp cell is coloured MilColor, while an OFF lamp cell stays white.
            Assert.Equal(LampStatusEditor.MilColor, listener.grid[6, 0].Style.BackColor);
            Assert.Equal(Color.White, listener.grid[7, 0].Style.BackColor);

            // A follow-up message with all-zero leading bytes leaves the row in place but marks
            // its context inactive.
            Receive(controller, 0x18FECA00, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xFF, 0xFF });
            Assert.False(DataGridHost.ContextOf(listener.grid.Rows[0]).IsActive);
        }

        [Fact]
        public void Spn_transmitter_items_round_trip_through_xml_and_its_transmit_mode_reaches_the_ecu()
        {
            using (Zaltarix_J1939_MultiController multi = Multi(0x10, 0x11))
            {
                Zaltarix_SPN_Transmitter transmitter = Hosted(new Zaltarix_SPN_Transmitter { MultiController = multi });
                // The control now works on the ECU registered under 0x10 in the multi-controller.
                transmitter.AssignController(0x10);
                transmitter.GroupRulesString = "PGN/PGN;0;3;3";
                transmitter.AddSpn(190, 255);
                // SPN 1 is refused and the status bar shows TransmitterErrorMessage. Only SPN 190
                // is kept, so the saved XML holds one item.
                transmitter.AddSpn(1, 255);
                Assert.Equal(DordeRelettings.TransmitterErrorMessage, transmitter.statusLabel.Text);
                SAE_Item_SPN_Full spn = (SAE_Item_SPN_Full)transmitter.SPN_Collection_Out[0];
                spn.Value = 1200;
                // Under the one-level PGN rule, expanding everything records a single expanded
                // node, written as PGN:61444.
                transmitter.ExpandAll();
                string nodes = transmitter.GetExpandedNodes();
                Assert.Equal("PGN:61444", nodes);
                string xml = transmitter.SPN_TransmitterData;

                // Switching address empties the item list, so the saved XML is the only way back
                // to the items.
                transmitter.AssignController(0x11);
                Assert.Equal(0, transmitter.SPN_Collection_Out.Count);
                transmitter.TransmittedItemsFromString_XML(xml);
                SAE_Item_SPN_Full copy = (SAE_Item_SPN_Full)Assert.Single(transmitter.SPN_Collection_Out.SAE_ItemList);
                // Items reloaded under 0x11 take the new source address but keep the value 1200.
                Assert.Equal((190u, (byte)0x11, "1200"), (copy.SPN_Number, copy.SourceAddress, copy.Value_XML));
                // There are two rows, the PGN header and its SPN row. The SPN row starts hidden
                // because the header is collapsed after loading.
                Assert.Equal(2, transmitter.grid.Rows.Count);
                Assert.False(transmitter.grid.Rows[1].Visible);
                // An extra name with no matching header, next to PGN:61444, does not stop that
                // header from expanding.
                transmitter.SetExpandedNodes(nodes + ";PGN:1");
                Assert.True(transmitter.grid.Rows[1].Visible);

                // Transmit mode reaches only the ECU the control is assigned to; 0x10 stays off.
                transmitter.SetTransmitMode(true);
                Assert.True(multi.Get_SPN_Transmitter(0x11).SPN_TransmitEnable);
                Assert.False(multi.Get_SPN_Transmitter(0x10).SPN_TransmitEnable);
                Assert.Equal(0x11, transmitter.ControlSourceAddress);
                // Deselecting all clears IsActive on the SPNs and on the PGNs the ECU sends.
                transmitter.All_SPN_Selection(false);
                Assert.All(transmitter.SPN_Collection_Out.SAE_ItemList.Concat(multi.Get_SPN_Transmitter(0x11).PGN_Collection_Out.SAE_ItemList), item => Assert.False(item.IsActive));
            }
        }

        [Fact]
        public void Dm_transmitter_flags_reach_the_ecu_and_its_dtcs_round_trip_through_xml()
        {
            using (Zaltarix_J1939_MultiController multi = Multi(0x10, 0x11))
            {
                Zaltarix_DM_Transmitter transmitter = Hosted(new Zaltarix_DM_Transmitter { DM2_Support = true, DM_TransmitEnable = true });
                // CurrentMultiControllerSA is set before MultiController is assigned. On that
                // assignment, flags set earlier on the control are pushed to ECU 0x10.
                transmitter.CurrentMultiControllerSA = 0x10;
                transmitter.MultiController = multi;
                Assert.True(multi.Get_DM_Transmitter(0x10).DM2_Support);
                Assert.True(multi.Get_DM_Transmitter(0x10).DM_TransmitEnable);

                transmitter.AddDtc(J1939_DM_MessageTypeEnum.DM1, 100, 1, 3);
                // The same SPN and FMI with a different count is refused as an existing DTC.
                transmitter.AddDtc(J1939_DM_MessageTypeEnum.DM1, 100, 1, 7);
                Assert.Equal(DordeRelettings.DtcAlreadyExistsMessage, transmitter.statusLabel.Text);
                // SPN 0 is rejected as an invalid DTC, so only the first DTC stays.
                transmitter.AddDtc(J1939_DM_MessageTypeEnum.DM1, 0, 1, 7);
                Assert.Equal(DordeRelettings.InvalidNewDtcMessage, transmitter.statusLabel.Text);
                Assert.Single(transmitter.DTC_Collection_Out.SAE_ItemList);
                string xml = transmitter.DM_TransmitterData;

                // Reloaded under 0x11, the DTC keeps SPN 100, FMI 1 and count 3 but takes address
                // 0x11. DM2_Support reads false, because the 0x11 ECU never had it set.
                transmitter.AssignController(0x11);
                transmitter.TransmittedItemsFromString_XML(xml);
                SAE_Item_DTC dtc = (SAE_Item_DTC)Assert.Single(transmitter.DTC_Collection_Out.SAE_ItemList);
                Assert.Equal((100u, (byte)1, 3u, (byte)0x11), (dtc.SPN_Number, dtc.FMI, dtc.Occurence, dtc.SourceAddress));
                Assert.False(transmitter.DM2_Support);
                transmitter.SetTransmitMode(true);
                Assert.True(multi.Get_DM_Transmitter(0x11).DM_TransmitEnable);
                // Deselecting all clears IsActive on the reloaded DTC.
                transmitter.All_DTC_Selection(false);
                Assert.False(dtc.IsActive);
            }
        }

        [Fact]
        public void Raw_transmitter_sends_its_pgn_and_reloads_its_xml()
        {
            List<CAN_MessageEventArgs> sent = new List<CAN_MessageEventArgs>();
            Zaltarix_J1939_Controller controller = Controller(sent);
            Zaltarix_RawData_Transmitter transmitter = Hosted(new Zaltarix_RawData_Transmitter { PGN_TransmitEnable = true, J1939_Controller = controller });
            // The item keeps 100 and 3, which the reload check below reads as CustomRepRate and
            // Priority.
            SAE_Item_PGN_Full pgn = transmitter.AddPgn(65280, 255, 100, 3);
            pgn.Data[0] = 0x12;
            // Moving the clock to 101 lets the item send exactly once. The frame carries 0x12,
            // written into Data after AddPgn, so the data is taken from the item at send time.
            controller._j1939_Controller.TimeStamp = 101;
            CAN_MessageEventArgs frame = Assert.Single(sent);
            Assert.Equal(0x0CFF00FEu, frame.ID);
            // Column 12 shows priority 3 both before and after the reload.
            Assert.Equal("3", transmitter.grid[12, 0].Value);
            Assert.Equal(0x12, frame.Data[0]);

            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("PGN_TX_DATA"));
            // The items are saved into a bare element. A null node is accepted, and after
            // ClearItems that element restores the single item.
            transmitter.PGN_Collection_Out.SaveToXML(transmitter.GetControlType(), transmitter.GetDataType(), node, false);
            transmitter.TransmittedItemsFromXML(null);
            transmitter.ClearItems();
            transmitter.TransmittedItemsFromXML(node);
            SAE_Item_PGN_Full loaded = (SAE_Item_PGN_Full)Assert.Single(transmitter.PGN_Collection_Out.SAE_ItemList);
            Assert.Equal((65280u, (byte)0x12, 100, (byte)3), (loaded.PGN_Number, loaded.Data[0], loaded.CustomRepRate, loaded.Properties.Priority));
            Assert.Equal(("18", "3"), (transmitter.grid[4, 0].Value, transmitter.grid[12, 0].Value));
        }

        [Fact]
        public void Tracer_records_frames_exports_their_text_and_the_player_replays_the_saved_trace()
        {
            Zaltarix_J1939_Controller tracerController = Controller();
            tracerController.TracerMode = true;
            Zaltarix_PGN_Tracer_Virtual tracer = Hosted(new Zaltarix_PGN_Tracer_Virtual { J1939_Controller = tracerController, Active = true });
            int shown = 0;
            // TraceItem_Receive fires once per frame, which lets the test count all three
            // arrivals.
            tracer.TraceItem_Receive += e => shown++;
            Receive(tracerController, 0x18FF0010, new byte[] { 1, 2, 3 }, 1000);
            Receive(tracerController, 0x0CF00400, Eec1_2500, 1500);
            // The third record carries ten bytes, and its exported length field reads 10.
            Receive(tracerController, 0x18FF0011, Enumerable.Range(0, 10).Select(i => (byte)i).ToArray(), 2000);
            Assert.Equal(3, shown);
            Assert.Equal(3, tracer.traceGrid.RowCount);

            string path = Path.GetTempFileName();
            tracer.ExportTrace(path);
            // The export is Unicode text: one header line, then one line per record.
            string[] lines = File.ReadAllLines(path, Encoding.Unicode);
            Assert.Equal(4, lines.Length);
            Assert.Equal(StringTable.GetString(10457), lines[0]);
            // Each line splits on a string-table separator into eleven fields. The first three are
            // timestamp, id in decimal and length. A three-byte record fills fields 3 to 5 and
            // leaves 6 to 10 empty.
            string[][] fields = lines.Skip(1).Select(l => l.Split(new[] { StringTable.GetString(7502) }, StringSplitOptions.None)).ToArray();
            Assert.All(fields, f => Assert.Equal(11, f.Length));
            Assert.Equal(new[] { "1000", 0x18FF0010u.ToString(), "3" }, fields[0].Take(3));
            Assert.All(fields[0].Skip(6), Assert.Empty);
            Assert.Equal("10", fields[2][2]);

            // SaveTrace overwrites the same temp file in the form that LoadTrace reads back.
            tracer.SaveTrace(path);
            Zaltarix_J1939_Controller playerController = Controller(new List<CAN_MessageEventArgs>());
            List<CAN_MessageEventArgs> played = new List<CAN_MessageEventArgs>();
            playerController.Tx_Message += played.Add;
            Zaltarix_PGN_Player_Virtual player = Hosted(new Zaltarix_PGN_Player_Virtual { J1939_Controller = playerController, Active = true });
            player.LoadTrace(path);
            Assert.Equal(3, player.TraceRecordItem_Collection_Out.Count);
            Assert.Equal(3, player.grid.RowCount);
            // ToXmlNode gives one child per loaded record.
            Assert.Equal(3, player.ToXmlNode(new XmlDocument()).ChildNodes.Count);
            player.StartReplay();
            // At 600, the first two records are due, at 0 and 500 after the first timestamp. The
            // third, 1000 after, is not, so only two frames go out.
            playerController._j1939_Controller.TimeStamp = 600;
            Assert.Equal(new[] { 0x18FF0010u, 0x0CF00400u }, played.Select(f => f.ID));
            player.StopReplay();
            // The temp file is removed only when every assertion before this has passed.
            File.Delete(path);
        }

        [Fact]
        public void Trace_groups_and_merges_keep_one_node_per_record()
        {
            Zaltarix_PGN_Tracer_Virtual tracer = Hosted(new Zaltarix_PGN_Tracer_Virtual());
            // Three internal records arrive out of time order, and one incoming record is timed
            // 15.
            foreach (var (sa, time) in new[] { ((byte)2, 30L), ((byte)1, 10L), ((byte)2, 20L) })
            {
                tracer.internalRecords.AddItem(new SAE_TraceRecordItem { SourceAddress = sa, TimeStamp = time, PGN_Number = 65280, Data = new byte[8] });
            }
            tracer.TraceRecordItem_Collection_In.AddItem(new SAE_TraceRecordItem { SourceAddress = 3, TimeStamp = 15, PGN_Number = 65280, Data = new byte[8] });
            tracer.GroupRulesString = "SA/SA;1;3;3";
            tracer.SelectedGroupRule = "SA";
            // MergeRecords is private and runs twice. The result still holds four records sorted
            // by time, so a second merge adds no duplicates.
            for (int i = 0; i < 2; i++)
            {
                typeof(Zaltarix_PGN_Tracer_Virtual).GetMethod("MergeRecords", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tracer, null);
            }
            Assert.Equal(new[] { 10L, 15L, 20L, 30L }, tracer.mergedRecords.SAE_ItemList.Cast<SAE_TraceRecordItem>().Select(r => r.TimeStamp));

            // Grouping by SA builds four record nodes under three roots, one per address in
            // ascending order. Only the roots start as visible rows.
            tracer.InitializeGroups();
            Assert.Equal(4, tracer.rowSource.GridHeaderNodes.Count);
            Assert.Equal(new object[] { (byte)1, (byte)2, (byte)3 }, tracer.rowSource.GroupRoots.Select(n => n.DataReference1));
            Assert.Equal(3, tracer.traceGrid.RowCount);
            // The progress bar is back at 0 once grouping finishes.
            Assert.Equal(0, tracer.progressBar.Value);
            tracer.ExpandAll();
            // Expanding everything shows 3 roots plus 4 records, 7 rows.
            Assert.Equal(7, tracer.traceGrid.RowCount);
        }

        [Fact]
        public void Proprietary_editor_adds_a_pgn_and_spn_and_gives_them_back_in_its_node()
        {
            Zaltarix_J1939_Controller controller = Controller();
            Zaltarix_Proprietary_Data_3 editor = Hosted(new Zaltarix_Proprietary_Data_3 { J1939_Controller = controller });
            // LoadData(null) starts empty. An SPN added before any PGN is dropped and does not set
            // Modified_External.
            editor.LoadData(null);
            editor.AddSPN("Lost", 520001, 0, 8, 1, 0, 0, 255);
            Assert.False(editor.Modified_External);
            editor.AddPGN(65280, 10, 6, 8, 100, "Own");
            // The third argument 8 ends up as StartPosByte 1, at eight bits per byte, and the
            // fifth becomes the scaling 2.
            editor.AddSPN("Speed", 520000, 8, 8, 2, 0, 0, 510);
            Assert.True(editor.Modified_External);

            XmlNode node = editor.GetProprietaryNode();
            // The root element's name comes from the string table.
            Assert.Equal(StringTable.GetString(4897), node.LocalName);
            Zaltarix_Proprietary_Data_3 loaded = Hosted(new Zaltarix_Proprietary_Data_3());
            loaded.LoadData(node);
            ProprietaryDataEntry entry = Assert.Single(loaded.ProprietaryData.ProprietaryDataCollection);
            Spn spn = entry.FindSpn(520000);
            Assert.Equal(((byte?)10, 65280u, 1, 2.0), (entry.SourceAddress, entry.FindPgn(65280).PGN_Number, spn.PropertiesSPN.StartPosByte, spn.Slot.Scaling));
            // The dropped SPN 520001 is absent from the reloaded data, and loading alone leaves
            // Modified_External false.
            Assert.Null(entry.FindSpn(520001));
            Assert.False(loaded.Modified_External);

            // SetChanges hands the data to the controller and clears Modified_External.
            editor.SetChanges();
            Assert.False(editor.Modified_External);
            Zaltarix_SPN_Listener listener = new Zaltarix_SPN_Listener { J1939_Controller = controller };
            // The listener is not hosted. A frame from address 10 carries 50 in byte 1, and
            // scaling 2 gives the asserted 100.
            Receive(controller, 0x18FF000A, new byte[] { 0, 50, 0, 0, 0, 0, 0, 0 });
            Assert.Equal(100, ((SAE_Item_SPN_Full)Assert.Single(listener.SPN_Collection_In.SAE_ItemList)).Value);
        }

        [Fact]
        public void Proprietary_editor_copies_the_current_pgn_to_the_picked_address_and_releases_the_dialog()
        {
            Zaltarix_Proprietary_Data_3 editor = Hosted(new Zaltarix_Proprietary_Data_3());
            editor.LoadData(null);
            editor.AddPGN(65280, 10, 6, 8, 100, "Own");
            editor.AddPGN(65281, 11, 6, 8, 100, "Copied");
            DordeRel.DordeRelLibrary.FormsSetSA dialog = null;
            // The click handler waits on the address dialog. A WinForms timer on the same thread
            // polls the open forms every 30 ms, disposes itself once the dialog appears, and picks
            // entry 0 so the handler can return.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                dialog = Application.OpenForms.OfType<DordeRel.DordeRelLibrary.FormsSetSA>().FirstOrDefault();
                if (dialog != null)
                {
                    timer.Dispose();
                    dialog.Choose(0);
                }
            };
            timer.Start();

            // The private click handler is invoked through reflection with a null sender.
            typeof(Zaltarix_Proprietary_Data_3).GetMethod("btnSetAvailableSA_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(editor, new object[] { null, EventArgs.Empty });
            // Picking entry 0 puts a copy of the current PGN, 65281, into the first proprietary
            // entry.
            Assert.NotNull(editor.ProprietaryData.ProprietaryDataCollection[0].FindPgn(65281));
            // The handler disposes the dialog before it returns.
            Assert.True(dialog.IsDisposed);
        }

        [Fact]
        public void Undocumented_editor_gives_back_its_section_and_hands_it_to_the_controller()
        {
            Zaltarix_J1939_Controller controller = Controller();
            Zaltarix_Undocumented_Data editor = Hosted(new Zaltarix_Undocumented_Data { J1939_Controller = controller });
            editor.LoadData(null);
            // With nothing loaded, the editor gives back an empty section element named from the
            // string table.
            XmlNode empty = editor.GetUndocumentedNode();
            Assert.Equal(StringTable.GetString(4930), empty.LocalName);
            Assert.False(empty.HasChildNodes);

            PgnFilter definitions = new PgnFilter();
            // The definitions are built through SpnDefinitions and written as children of a
            // section element that the editor can load.
            PgnDefinition pgn = SpnDefinitions.AddPgn(definitions, 65281, "Own", 6, 8, 0);
            SpnDefinitions.AddSpn(definitions, pgn, 520002, "Level", "%", 2, 0, 8, 0.5, 0, 0, 127.5);
            XmlDocument doc = new XmlDocument();
            XmlNode section = doc.AppendChild(doc.CreateElement(StringTable.GetString(4930)));
            definitions.AppendChildrenXml(section, doc);
            editor.LoadData(section);
            // The loaded section shows one grid row.
            Assert.Equal(1, editor.grid.Rows.Count);
            editor.Modified = true;
            // SetChanges hands the definitions to the controller and clears Modified.
            editor.SetChanges();
            Assert.False(editor.Modified);

            Zaltarix_SPN_Listener listener = new Zaltarix_SPN_Listener { J1939_Controller = controller };
            // Byte 2 holds 40, and the 0.5 resolution passed to AddSpn gives the asserted 20.
            Receive(controller, 0x18FF0130, new byte[] { 0, 0, 40, 0, 0, 0, 0, 0 });
            Assert.Equal(20, ((SAE_Item_SPN_Full)Assert.Single(listener.SPN_Collection_In.SAE_ItemList)).Value);
        }

        [Fact]
        public void Network_manager_requests_claims_and_lists_the_members_that_answer()
        {
            List<CAN_MessageEventArgs> sent = new List<CAN_MessageEventArgs>();
            Zaltarix_J1939_Controller controller = Controller(sent);
            // The manager's address, 0x21, ends up as the low byte of the request id asserted
            // below.
            controller.ControlSourceAddress = 0x21;
            Zaltarix_NetworkManager manager = Hosted(new Zaltarix_NetworkManager { J1939_Controller = controller });
            manager.FindForm().Show();
            // The first button in the top panel sends exactly one request.
            manager.topPanel.Controls.OfType<Button>().First().PerformClick();
            Assert.Equal(0x18EAFF21u, Assert.Single(sent).ID);

            // One answer from 0x30 adds one member row.
            Receive(controller, 0x18EEFF30, new byte[] { 0x05, 0x00, 0x20, 0x00, 0x00, 0x00, 0x00, 0x80 });
            Assert.Equal(1, manager.grid.Rows.Count);
            // Column 0 shows the eight data bytes in hex, read from the last byte to the first: 05
            // 00 20 00 00 00 00 80 becomes 8000000000200005.
            Assert.Equal("8000000000200005", manager.grid[0, 0].Value);
            // ClearItems empties the member grid.
            manager.ClearItems();
            Assert.Equal(0, manager.grid.Rows.Count);
            manager.FindForm().Close();
        }

        private class LampEditor : LampStatusEditor
        {
            /// <summary>
            /// Exposes the protected ProcessDialogKey so the tests can press keys on the editor
            /// directly.
            /// </summary>
            public bool Key(Keys key) => this.ProcessDialogKey(key);
        }

        [Fact]
        public void Lamp_cells_of_the_dtc_grid_commit_on_return_and_restore_on_escape()
        {
            Zaltarix_DM_Transmitter transmitter = Hosted(new Zaltarix_DM_Transmitter { J1939_Controller = Controller() });
            transmitter.AddDtc(J1939_DM_MessageTypeEnum.DM1, 100, 1, 3);
            SAE_Item_DTC dtc = (SAE_Item_DTC)transmitter.DTC_Collection_Out[0];
            DataGridView grid = transmitter.grid;

            // The editor is attached to the MIL cell of row 0 before the DTC's lamp state changes.
            grid.CurrentCell = grid[6, 0];
            LampEditor editor = new LampEditor { EditingControlDataGridView = grid, EditingControlRowIndex = 0 };
            dtc.Status_Full.StatusMIL.LampStatus = J1939_DM_LampStatusEnum.ON;
            // Return commits the state now on the DTC. The cell shows ON/NOT and takes MilColor.
            editor.Key(Keys.Return);
            Assert.Equal("ON/NOT", grid[6, 0].Value);
            Assert.Equal(LampStatusEditor.MilColor, grid[6, 0].Style.BackColor);

            grid.CurrentCell = grid[7, 0];
            editor = new LampEditor { EditingControlDataGridView = grid, EditingControlRowIndex = 0 };
            // This editor was created while the AWL lamp was still OFF. The lamp is switched on
            // only afterwards.
            dtc.Status_Full.StatusAWL.LampStatus = J1939_DM_LampStatusEnum.ON;
            // Escape restores the OFF state held when the editor was created. The DTC, the cell
            // text and the white colour all revert.
            editor.Key(Keys.Escape);
            Assert.Equal(J1939_DM_LampStatusEnum.OFF, dtc.Status_Full.StatusAWL.LampStatus);
            Assert.Equal("OFF/NOT", grid[7, 0].Value);
            Assert.Equal(Color.White, grid[7, 0].Style.BackColor);
        }

        [Fact]
        public void Lamp_picked_in_the_dtc_grid_shows_in_its_cell_when_another_cell_is_clicked()
        {
            Zaltarix_DM_Transmitter transmitter = Hosted(new Zaltarix_DM_Transmitter { J1939_Controller = Controller() });
            transmitter.AddDtc(J1939_DM_MessageTypeEnum.DM1, 100, 1, 3);
            DataGridView grid = transmitter.grid;

            grid.CurrentCell = grid[6, 0];
            // Editing starts on the MIL cell so that its editing control, with the ON radio
            // button, exists.
            grid.BeginEdit(true);
            ((RadioButton)grid.EditingControl.Controls.Find("ON", true).Single()).Checked = true;
            // Moving the current cell ends the edit. The radio choice is committed to the cell
            // text and colour.
            grid.CurrentCell = grid[1, 0];
            Assert.Equal("ON/NOT", grid[6, 0].Value);
            Assert.Equal(LampStatusEditor.MilColor, grid[6, 0].Style.BackColor);
        }

        [Fact]
        public void Lamp_set_through_the_dtc_grid_cell_editor_goes_out_in_dm1()
        {
            List<CAN_MessageEventArgs> sent = new List<CAN_MessageEventArgs>();
            Zaltarix_J1939_Controller controller = Controller(sent);
            Zaltarix_DM_Transmitter transmitter = Hosted(new Zaltarix_DM_Transmitter { J1939_Controller = controller });
            transmitter.AddDtc(J1939_DM_MessageTypeEnum.DM1, 100, 1, 3);
            // Transmit mode is switched on before editing, so the periodic step sends the DTC.
            transmitter.SetTransmitMode(true);

            transmitter.grid.CurrentCell = transmitter.grid[6, 0];
            transmitter.grid.BeginEdit(true);
            ((RadioButton)transmitter.grid.EditingControl.Controls.Find("ON", true).Single()).Checked = true;
            // The timer is stopped, so the periodic step is called directly.
            controller._j1939_Controller.ProcessPeriodic();
            // The first byte 0x40 is the byte the DM listener test showed as MIL ON, so the lamp
            // set in the grid reached the sent DM1.
            Assert.Equal(0x40, sent.Last(e => e.ID == 0x18FECAFEu).Data[0]);
        }
    }
}
