using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939_Controls.DordeRel;

namespace Tests
{
    public class ControlTests
    {
        const string DesignerRules = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ArrayOfGroupingRule><GroupingRule><RuleName>Default</RuleName></GroupingRule></ArrayOfGroupingRule>";

        /// <summary>
        /// The control on a form with a window, the way the main window hosts it.
        /// </summary>
        static T Hosted<T>(T control) where T : Control
        {
            Form form = new Form();
            form.Controls.Add(control);
            form.CreateControl();
            control.CreateControl();
            return control;
        }

        static XmlNode Element(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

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
                    if (control is I_CommonZaltarixControl common)
                    {
                        common.GroupRulesString = DesignerRules;
                        common.SelectedGroupRule = "";
                        Assert.NotNull(common.GetUserSettings());
                        Assert.NotNull(common.GroupRules.CurrentItem);
                    }
                    form.Controls.Add(control);
                    (control as ISupportInitialize)?.EndInit();
                }
                form.Show();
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
            string xml = transmitter.UserSettings.ToXML_string();
            Assert.StartsWith("<SETTINGS_BASED", xml);
            DordeRelettings_SPN spn = new DordeRelettings_SPN(new Zaltarix_SPN_Transmitter());
            spn.FromXML_string(xml);
            Assert.False(spn.PGN_DataPanelVisible);
            Assert.Equal(Color.Red.ToArgb(), spn.TopMenuBackColor.ToArgb());

            Zaltarix_DM_Transmitter dmTransmitter = new Zaltarix_DM_Transmitter();
            dmTransmitter.UserSettings.DM2_Support = true;
            dmTransmitter.UserSettings.AdditionalPanelVisible = false;
            DordeRelettings_DM dm = new DordeRelettings_DM(dmTransmitter);
            dm.FromXML_string(dmTransmitter.UserSettings.ToXML_string());
            Assert.True(dm.DM2_Support);
            Assert.False(dm.AdditionalPanelVisible);
            Assert.False(dm.DM3_Support);

            Zaltarix_PGN_Tracer_Virtual tracer = new Zaltarix_PGN_Tracer_Virtual();
            tracer.UserSettings.SPN_DataPanelVisible = false;
            DordeRelettings_Trace trace = new DordeRelettings_Trace(tracer);
            trace.FromXML_string(tracer.UserSettings.ToXML_string());
            Assert.False(trace.SPN_DataPanelVisible);
        }

        [Fact]
        public void Settings_loading_keeps_what_is_absent_bad_or_not_exactly_true()
        {
            DordeRelettings_DM dm = new DordeRelettings_DM(null);
            dm.DM2_Support = true;
            dm.LoadFromXML(Element("<S DM3_SUPPORT=\"true\" STATUS_BAR_VISIBLE=\"true\" TOP_COLOR=\"red\"/>"));
            Assert.True(dm.DM2_Support);
            Assert.False(dm.DM3_Support);
            Assert.False(dm.StatusBarVisible);
            Assert.Equal(Color.PaleTurquoise.ToArgb(), dm.TopMenuBackColor.ToArgb());
            dm.LoadFromXML(null);
            new DordeRelettings_SPN(null).LoadFromXML(null);

            DordeRelettings_SPN spn = new DordeRelettings_SPN(null) { MouseOverColor = Color.Blue };
            Assert.Equal(Color.Blue, spn.Clone().MouseOverColor);
            Assert.Equal("ZaltarixControl (-)", spn.ToString());
        }

        [Fact]
        public void Settings_drive_their_control_except_during_initialisation()
        {
            Zaltarix_DM_Listener listener = Hosted(new Zaltarix_DM_Listener { Name = "dm" });
            listener.FindForm().Show();
            listener.BeginInit();
            listener.UserSettings.StatusBarVisible = false;
            Assert.False(listener.Modified);
            Assert.True(listener.statusStrip.Visible);
            listener.EndInit();
            Assert.False(listener.statusStrip.Visible);

            listener.UserSettings.StatusBarVisible = true;
            Assert.True(listener.Modified);
            Assert.True(listener.statusStrip.Visible);
            Assert.Equal("ZaltarixControl (dm)", listener.UserSettings.ToString());
            listener.FindForm().Close();
        }

        [Fact]
        public void Group_rule_strings_parse_and_write_back()
        {
            Zaltarix_SPN_Listener listener = new Zaltarix_SPN_Listener();
            listener.GroupRulesString = DesignerRules;
            Assert.Equal(5, listener.GroupRules.GroupItemList.Count);
            Assert.Equal(listener.GroupRules.GroupItemList[0].Name, listener.SelectedGroupRule);

            listener.GroupRulesString = "ER.BMBT37";
            Assert.Equal(5, listener.GroupRules.GroupItemList.Count);
            listener.SelectedGroupRule = "ER.BMBT37";
            Assert.Equal(listener.GroupRules.GroupItemList[0].Name, listener.SelectedGroupRule);

            listener.GroupRulesString = "A/A;3;3;3/B;0;3;3";
            Assert.Equal(new[] { "A", "B" }, listener.GroupRules.GroupItemList.Select(r => r.Name));
            Assert.Equal("A/A;3;3;3/B;0;3;3", listener.GroupRulesString);
            listener.SelectedGroupRule = "B";
            Assert.Equal("PGN,NONE,NONE", string.Join(",", listener.CurrentGroups(GroupEnum_SPN.NONE)));

            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("S"));
            listener.UserSettings.SaveToXML(node);
            Assert.Equal("B", node.Attributes["SELECTED_GROUP_LEVELS"].Value);
            Assert.Equal(3, new Zaltarix_DM_Transmitter().GroupRules.GroupItemList.Count);
            Assert.Equal(3, new Zaltarix_RawData_Transmitter().GroupRules.GroupItemList.Count);
        }

        [Fact]
        public void Spn_rows_group_update_in_place_and_keep_their_cells_in_hex()
        {
            DataGridHost grid = Hosted(new DataGridHost());
            foreach (string column in Zaltarix_SPN_Listener.SpnColumns)
            {
                grid.Columns.Add(column, column);
            }
            SpnRowBuilder builder = new SpnRowBuilder { Grid = grid };
            builder.Groups.AddRange(new[] { GroupEnum_SPN.PGN, GroupEnum_SPN.SA });
            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 61444, SourceAddress = 3, Description = new PgnDescription { PGN_Acronym = "EEC1", TransmissionRate = 20 } };
            SAE_Item_SPN_Full[] spns = new[] { 190u, 513u }.Select(n => new SAE_Item_SPN_Full { SPN_Number = n, SourceAddress = 3, ParentPGN = pgn, Description = new SpnDescription(), Slot = new SlotInfo(), Value = 1 }).ToArray();
            foreach (SAE_Item_SPN_Full spn in spns)
            {
                builder.CreateRow(spn, pgn, true);
            }
            spns[0].Value = 2;
            FilterContext row = builder.CreateRow(spns[0], pgn, true);

            Assert.Single(builder.RootRows);
            Assert.Single(builder.RootRows[0].ChildNodes);
            Assert.Equal(2, builder.RootRows[0].ChildNodes[0].ChildNodes.Count);
            Assert.Equal(4, grid.Rows.Count);
            Assert.Equal("2", grid[5, row.ParentRow.Index].Value);
            Assert.Null(builder.CreateRow(pgn, spns[0]));

            builder.ShowHex = true;
            builder.RefreshHeader(row);
            Assert.Equal(9, row.Values.Length);
            Assert.Equal("20", row.Values[8]);
        }

        [Fact]
        public void Pgn_editor_shows_bits_and_writes_its_bytes_back()
        {
            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 65280, Data = new byte[] { 1, 0, 0 } };
            using (FormEditPGN form = new FormEditPGN { PGN = pgn })
            {
                CheckBox[] byte1 = (CheckBox[])typeof(FormEditPGN).GetField("BitCheckBoxes1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                NumericUpDown[] values = (NumericUpDown[])typeof(FormEditPGN).GetField("numBytesValues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                Assert.True(byte1[0].Checked);
                Assert.False(values[3].Enabled);
                byte1[7].Checked = true;
                Assert.Equal(129, values[0].Value);

                form.BytesRightToLeft = true;
                form.BytesRightToLeft = true;
                form.WriteBytes();
                Assert.Same(pgn.Data, form.PGN_Data);
                Assert.Equal(new byte[] { 129, 0, 0 }, pgn.Data);
            }
        }
    }
}
