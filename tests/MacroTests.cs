/*
 * Exercises the macro, condition, gauge, button and chart components of the J1939 controls library
 * through their public members, and through private fields and handlers reached by reflection.
 * Each fact builds its objects in memory or on an ECU of a multi-controller. It then drives them
 * either by direct calls or by pumping the WinForms message loop until a timer or background task
 * finishes. Saved forms are checked by comparing XML strings or flattened descriptions before and
 * after a round trip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using DordeRel.DordeRelLibrary;
using DordeRel.DordeRelLibrary.Folder_DesignerForms;
using Xunit;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939_Controls.DordeRel;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Tests
{
    /// <summary>
    /// Forms, grids and timers of these tests run on one thread at a time: Mono's WinForms and
    /// libgdiplus crash when UI from other test classes runs alongside.
    /// </summary>
    [CollectionDefinition(nameof(MacroTests), DisableParallelization = true)]
    [Collection(nameof(MacroTests))]
    public class MacroTests
    {
        /// <summary>
        /// Reads a private instance field by its exact name; GetField returns null for an unknown
        /// name, so a renamed field fails the test with a NullReferenceException.
        /// </summary>
        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Runs the message loop so WinForms timers and posted work can fire on this thread, and
        /// fails the test if the condition is still false after five seconds.
        /// </summary>
        static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            // Checks the condition once more after the loop, so a timeout fails here rather than
            // passing silently.
            Assert.True(done());
        }

        /// <summary>
        /// Builds a free-standing SPN with an 8-bit slot, scale 1 and start byte 1, so a value read
        /// from the PGN data equals that byte; source address defaults to 3.
        /// </summary>
        static SAE_Item_SPN_Full Spn(uint number, byte sa = 3) =>
            new SAE_Item_SPN_Full { SPN_Number = number, SourceAddress = sa, Slot = new SlotInfo { Bit_Length = 8, Scaling = 1 }, PropertiesSPN = new SpnProperties { StartPosByte = 1, Length = 8 } };

        /// <summary>
        /// Builds an SPN step that points at both the SPN object and its number, so it can be
        /// applied without an ECU lookup.
        /// </summary>
        static SpnMacroItem SpnStep(SAE_Item_SPN_Full spn, MacroEventKind kind, string value, bool enable = true) =>
            new SpnMacroItem { SPN_Full = spn, SPN_Number = spn.SPN_Number, MacroEvent = kind, MacroEventValue = value, Enable = enable };

        /// <summary>
        /// Flattens a set to one string of macro names and per-step type, enable flag, ECU, event,
        /// value and SPN or PGN number, so two sets compare with a single string equality; a null
        /// value prints as "null" and a plain step ends with an empty number.
        /// </summary>
        static string Describe(SetOfMacros set) => string.Join("|", set.MacroList.Select(m => m.Name + ":" + string.Join(",", m.Items.Select(i =>
            i.GetType().Name + "/" + i.Enable + "/" + i.ECU_SA + "/" + i.ECU_Name + "/" + i.MacroEvent + "/" + (i.MacroEventValue ?? "null") + "/"
            + ((i as SpnMacroItem)?.SPN_Number ?? (i as PgnMacroItem2)?.PGN_Number)))));

        /// <summary>
        /// One macro holds one step of each item type, including a disabled SPN step and a PGN step
        /// with no value; the second macro is empty, so a set with no steps must survive too.
        /// </summary>
        static SetOfMacros SampleSet()
        {
            Macro macro = new Macro { Name = "Run" };
            macro.Items.Add(new MacroItem { Enable = true, ECU_SA = 16, ECU_Name = "E1", MacroEvent = MacroEventKind.Comment, MacroEventValue = "hello" });
            macro.Items.Add(new MacroItem { Enable = true, ECU_SA = 16, ECU_Name = "E1", MacroEvent = MacroEventKind.TimeInterval, MacroEventValue = "200" });
            macro.Items.Add(new SpnMacroItem { Enable = false, ECU_SA = 16, ECU_Name = "E1", MacroEvent = MacroEventKind.SetValue_SPN, MacroEventValue = "12", SPN_Number = 190 });
            macro.Items.Add(new PgnMacroItem2 { Enable = true, ECU_SA = 16, ECU_Name = "E1", MacroEvent = MacroEventKind.SendPGN, PGN_Number = 61444 });
            macro.Items.Add(new PgnMacroItem { Enable = true, ECU_SA = 16, ECU_Name = "E1", MacroEvent = MacroEventKind.SetPGNBytes, MacroEventValue = "1;2;3", PGN_Number = 65262 });
            SetOfMacros set = new SetOfMacros();
            set.MacroList.Add(macro);
            set.MacroList.Add(new Macro { Name = "Empty" });
            return set;
        }

        [Fact]
        public void Macro_set_round_trips_through_node_and_file()
        {
            SetOfMacros set = SampleSet();
            SetOfMacros loaded = new SetOfMacros();
            // Round-trips through an in-memory node first, with no file involved.
            Assert.Equal(LoadResultEnum.OK, loaded.FromXML(set.ToXmlNode(new XmlDocument())));
            Assert.Equal(Describe(set), Describe(loaded));
            // The SendPGN step was saved with no value and must read back as null, not as an empty
            // string.
            Assert.Null(loaded.MacroList[0].Items[3].MacroEventValue);

            string file = Path.GetTempFileName();
            set.SaveToXML(file);
            SetOfMacros fromFile = new SetOfMacros();
            Assert.Equal(LoadResultEnum.OK, fromFile.LoadFromXML(file));
            Assert.Equal(Describe(set), Describe(fromFile));

            // A name XML cannot hold fails the save, and the file is let go.
            set.MacroList[1].Name = "a\u0001b";
            Assert.ThrowsAny<ArgumentException>(() => set.SaveToXML(file));
            // Opening the file with FileShare.None throws if the failed save still holds a handle,
            // so this line proves the handle was released.
            new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(file);

            // A missing file or a null node keeps the list; unknown children are skipped and an
            // unknown event reads as Comment.
            Assert.Equal(LoadResultEnum.NotValidControlType, fromFile.LoadFromXML(file));
            Assert.Equal(LoadResultEnum.NotValidData, fromFile.FromXML((XmlNode)null));
            Assert.Equal(2, fromFile.MacroList.Count);
            fromFile.FromXML("<s15706><s15668 s6479=\"X\"><OTHER/><s15476 s15537=\"Bogus\"/></s15668></s15706>");
            // Per the expected string, the parsed set holds only macro X with one plain step:
            // enabled, SA 0, no ECU name or value, event Comment.
            Assert.Equal("X:MacroItem/True/0//Comment/null/", Describe(fromFile));
        }

        /// <summary>
        /// Registers source address 0x10 on the controller, records every transmitted frame into
        /// the given list, and returns that address's transmitter as an Ecu.
        /// </summary>
        static Ecu NewEcu(Zaltarix_J1939_MultiController multi, List<CAN_MessageEventArgs> frames)
        {
            multi.Add_SA(0x10);
            multi.Tx_Message += e => frames.Add(e);
            Ecu ecu = (Ecu)multi.Get_SPN_Transmitter(0x10);
            ecu.SetTransmitMode(false);
            return ecu;
        }

        [Fact]
        public void Macro_timer_applies_enabled_steps_in_order_after_their_intervals()
        {
            List<CAN_MessageEventArgs> frames = new List<CAN_MessageEventArgs>();
            using (Zaltarix_J1939_MultiController multi = new Zaltarix_J1939_MultiController())
            {
                Ecu ecu = NewEcu(multi, frames);
                // The first SPN is built into PGN 61444 on the ECU, so its steps reach real PGN
                // data; the second is a free-standing SPN used only by a disabled step.
                SAE_Item_SPN_Full spn = ecu.Add_SPN_Out(190, 61444, null), skipped = Spn(3);
                Macro macro = new Macro();
                macro.Items.Add(new PgnMacroItem { Enable = true, ECU = ecu, PGN_Full = spn.ParentPGN, MacroEvent = MacroEventKind.SetPGNBytes, MacroEventValue = "1;2" });
                macro.Items.Add(SpnStep(spn, MacroEventKind.SetValueAndTransmit_SPN, "1000"));
                macro.Items.Add(new MacroItem { Enable = true, MacroEvent = MacroEventKind.TimeInterval, MacroEventValue = "300" });
                macro.Items.Add(SpnStep(skipped, MacroEventKind.SetValue_SPN, "9", false));
                macro.Items.Add(new PgnMacroItem2 { Enable = true, ECU = ecu, PGN_Full = spn.ParentPGN, MacroEvent = MacroEventKind.SendPGN });
                macro.Start();
                // A second Start must not add the intervals again; the clocks below are those of a
                // single start.
                macro.Start();
                // Each step's clock is an initial 100 plus the intervals of the steps before it:
                // the first two fire at 100, and every step after the 300 interval fires at 400.
                Assert.Equal(new uint[] { 100, 100, 400, 400, 400 }, macro.Items.Select(i => i.TimerClock));

                Stopwatch watch = Stopwatch.StartNew();
                long applied = -1, sent = -1;
                Pump(() =>
                {
                    // Records when the SetPGNBytes step has written byte 0, and when the first
                    // frame leaves, both against the same stopwatch.
                    if (applied < 0 && spn.ParentPGN.Data[0] == 1) applied = watch.ElapsedMilliseconds;
                    if (sent < 0 && frames.Count > 0) sent = watch.ElapsedMilliseconds;
                    return !macro.TickTimer.Enabled;
                });
                // The frame must follow the byte write by most of the 300 interval; 250 leaves
                // room for timer and loop jitter.
                Assert.True(applied >= 0 && sent - applied >= 250, applied + " " + sent);
                // The disabled step never ran, so the SPN it targets still has no value.
                Assert.Null(skipped.Value);
                CAN_MessageEventArgs frame = Assert.Single(frames);
                // In J1939 terms this ID is priority 3, PGN 0xF004 (61444) and source address 0x10
                // from NewEcu.
                Assert.Equal(0x0CF00410u, frame.ID);
                // Bytes 0 and 1 come from the "1;2" step; 0x40,0x1F is little-endian 8000, which
                // is the 1000 set for SPN 190 at its 0.125-per-bit resolution. The other bytes
                // stay 255.
                Assert.Equal(new byte[] { 1, 2, 255, 0x40, 0x1F, 255, 255, 255 }, frame.Data);
            }

            Macro empty = new Macro();
            // A macro with no steps starts and then stops its own timer.
            empty.Start();
            Pump(() => !empty.TickTimer.Enabled);
        }

        [Fact]
        public void Steps_set_spn_values_and_pgn_bytes()
        {
            SAE_Item_SPN_Full spn = Spn(190);
            spn.Last_RX = 99;
            // The value is formatted with the current culture, so the step parses it back under
            // the same culture whatever the test machine's setting.
            SpnStep(spn, MacroEventKind.SetValue_SPN, 12.5.ToString()).ApplyEvent();
            Assert.Equal(12.5, spn.Value);
            // Setting a value also clears Last_RX, here from 99 down to 0.
            Assert.Equal(0ul, spn.Last_RX);
            // Text that does not parse as a number leaves the previous value, 12.5, in place.
            SpnStep(spn, MacroEventKind.SetValue_SPN, "abc").ApplyEvent();
            Assert.Equal(12.5, spn.Value);
            SpnStep(spn, MacroEventKind.Transmit_SPN, "True").ApplyEvent();
            Assert.True(spn.IsActive);
            SpnStep(spn, MacroEventKind.Transmit_SPN, "False").ApplyEvent();
            Assert.False(spn.IsActive);
            SpnStep(spn, MacroEventKind.SetValueAndTransmit_SPN, "7").ApplyEvent();
            Assert.True(spn.IsActive && spn.Value == 7);

            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 65262, Data = new byte[] { 9, 9, 9, 9, 9, 9, 9, 9 } };
            pgn.SPNsInside.Add(spn);
            // Each number becomes one byte, from byte 0: 1 and 2 as given, and 300, which does not
            // fit a byte, as 0. Bytes not named keep their 9.
            new PgnMacroItem { PGN_Full = pgn, MacroEventValue = "1;2;300" }.ApplyEvent();
            Assert.Equal(new byte[] { 1, 2, 0, 9, 9, 9, 9, 9 }, pgn.Data);
            // The SPN at start byte 1 is read back from the new data, giving Data[1] = 2.
            Assert.Equal(2, spn.Value);
            new PgnMacroItem2 { PGN_Full = pgn, MacroEvent = MacroEventKind.Transmit_PGN, MacroEventValue = "True" }.ApplyEvent();
            Assert.True(pgn.IsActive);

            using (Zaltarix_J1939_MultiController multi = new Zaltarix_J1939_MultiController())
            {
                Ecu ecu = NewEcu(multi, new List<CAN_MessageEventArgs>());
                SAE_Item_SPN_Full sent = ecu.Add_SPN_Out(190, 61444, null);
                new MacroItem { ECU = ecu, MacroEvent = MacroEventKind.Transmit_ECU, MacroEventValue = "True" }.ApplyEvent();
                Assert.True(ecu.SPN_TransmitEnable);
                // Passing False through SelectItems_ECU deactivates the ECU's SPNs.
                new MacroItem { ECU = ecu, MacroEvent = MacroEventKind.SelectItems_ECU, MacroEventValue = "False" }.ApplyEvent();
                Assert.False(sent.IsActive);
                // "yes" is not a boolean, so the step leaves the SPN as it was, inactive.
                new MacroItem { ECU = ecu, MacroEvent = MacroEventKind.SelectItems_ECU, MacroEventValue = "yes" }.ApplyEvent();
                Assert.False(sent.IsActive);
            }

            // Unparsable input falls back by kind: 0u for an interval and false for a transmit
            // flag. A null byte list stays null, an SPN value becomes a double, and a comment
            // keeps its text.
            Assert.Equal(0u, MacroItem.ConvertEventValue(MacroEventKind.TimeInterval, "abc"));
            Assert.Equal(false, MacroItem.ConvertEventValue(MacroEventKind.Transmit_SPN, "x"));
            Assert.Null(MacroItem.ConvertEventValue(MacroEventKind.SetPGNBytes, null));
            Assert.Equal(12.0, MacroItem.ConvertEventValue(MacroEventKind.SetValue_SPN, "12"));
            Assert.Equal("abc", MacroItem.ConvertEventValue(MacroEventKind.Comment, "abc"));
        }

        [Fact]
        public void Pgn_bytes_step_reads_spns_from_the_merged_data_and_keeps_its_bytes_when_cloned_or_saved()
        {
            SAE_Item_SPN_Full spn = Spn(190);
            // Moves the SPN past the two bytes that the step will write, so it must read an
            // untouched byte.
            spn.PropertiesSPN.StartPosByte = 2;
            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full { PGN_Number = 65262, Data = new byte[] { 9, 9, 9, 9 } };
            pgn.SPNsInside.Add(spn);
            new PgnMacroItem { PGN_Full = pgn, MacroEventValue = "1;2" }.ApplyEvent();
            Assert.Equal(new byte[] { 1, 2, 9, 9 }, pgn.Data);
            // Only bytes 0 and 1 are replaced, so the SPN at byte 2 reads the original 9 from the
            // merged data.
            Assert.Equal(9.0, spn.Value);

            MacroItem copy = new MacroItem { MacroEvent = MacroEventKind.SetPGNBytes, MacroEventValue = "3;4" }.Clone();
            // Per these asserts, cloning a SetPGNBytes step turns its "3;4" text into a byte
            // array, and cloning again keeps that array.
            Assert.Equal(new byte[] { 3, 4 }, copy.Clone().MacroEventValue);
            Assert.Equal(new byte[] { 3, 4 }, new PgnMacroItem { MacroEvent = MacroEventKind.SetPGNBytes, MacroEventValue = copy.MacroEventValue }.Clone().MacroEventValue);
            MacroItem read = new MacroItem();
            read.ReadXml(copy.ToXmlNode(new XmlDocument()));
            // Saving writes the bytes back out as semicolon-separated text.
            Assert.Equal("3;4", read.MacroEventValue);
            // A step whose value is already a byte array applies the same way as one holding text.
            new PgnMacroItem { PGN_Full = pgn, MacroEventValue = copy.MacroEventValue }.ApplyEvent();
            Assert.Equal(new byte[] { 3, 4, 9, 9 }, pgn.Data);
        }

        [Fact]
        public void Conditions_are_met_by_their_items_and_chained_by_and_or()
        {
            SAE_Item_SPN_Full spn = Spn(190);
            SpnCondition range = new SpnCondition { ConditionValueFrom = 1.0, ConditionValueTo = 5.0 };
            // A condition with no SPN attached is never met.
            Assert.False(range.IsConditionMet());
            range.SPN_Full = spn;
            spn.IsActive = true;
            spn.Value = 5;
            // Both bounds are inclusive: 5 meets the range 1 to 5 and 6 does not.
            Assert.True(range.IsConditionMet());
            spn.Value = 6;
            Assert.False(range.IsConditionMet());
            spn.Value = 1;
            spn.IsActive = false;
            // An inactive SPN fails the range even when its value, here 1, lies inside it.
            Assert.False(range.IsConditionMet());

            SpnAvailableCondition available = new SpnAvailableCondition { ConditionValueFrom = false };
            // Expecting "not available" with no SPN attached counts as met.
            Assert.True(available.IsConditionMet());
            available.ConditionValueFrom = true;
            available.SPN_Full = spn;
            Assert.False(available.IsConditionMet());
            spn.IsActive = true;
            Assert.True(available.IsConditionMet());

            SAE_Item_PGN_Full pgn = new SAE_Item_PGN_Full();
            PgnCondition active = new PgnCondition { Condition = ConditionType.PGN_Is_Available, ConditionValueFrom = true, ConditionValueTo = true, PGN_Full = pgn };
            // A PGN counts as available only through an active SPN inside it; with none it is not.
            Assert.False(active.IsConditionMet());
            pgn.SPNsInside.Add(spn);
            Assert.True(active.IsConditionMet());
            // A value condition with no settings is not met.
            Assert.False(new ValueCondition().IsConditionMet());

            // A saved PGN condition reads its values back as bools.
            PgnCondition reloaded = new PgnCondition { PGN_Full = pgn };
            // The condition is saved and read back, and must still be met against the same PGN.
            reloaded.LoadFromXml(active.SaveToXml(new XmlDocument()));
            Assert.True(reloaded.IsConditionMet());

            StateCondition state = new StateCondition();
            // An empty state is true when chained by AND and false when chained by OR.
            Assert.True(state.Evaluate());
            state.ChainedByAnd = false;
            Assert.False(state.Evaluate());
            state.Conditions.Add(active);
            state.Conditions.Add(new ValueCondition());
            // With one met and one unmet condition, OR gives true and AND gives false.
            Assert.True(state.Evaluate());
            state.ChainedByAnd = true;
            Assert.False(state.Evaluate());
        }

        static DisplayItem SampleGauge(SetOfMacros macros)
        {
            // Sets a few display and window fields to non-default values so the round trip can
            // show they were written and read.
            DisplayItem gauge = new DisplayItem { Name = "Speed", ShowValueOnly = false, SPN_Number = 190, SPN_SA = 3, HeaderBackColor = Color.Red, FormVisible = true, Form_L = 20 };
            // The first state is OR-chained, has a fractional font size and holds one condition of
            // each of the four types.
            StateCondition high = new StateCondition { StateText = "High", MacroName = "M", StateMacro = macros.MacroList[0], FontSize = 14.5f, ChainedByAnd = false };
            high.Conditions.Add(new SpnCondition { SPN_Number = 190, Condition_SA = 3, Condition = ConditionType.Equals_SPN_Value, ConditionValueFrom = 1000.0, ConditionValueTo = 2000.0, SPN_Name = "Engine speed", SPN_Unit = "rpm", Enable = true });
            high.Conditions.Add(new SpnAvailableCondition { SPN_Number = 91, Condition_SA = 3, Condition = ConditionType.SPN_Is_Available, ConditionValueFrom = true, ConditionValueTo = true, SPN_Name = "Pedal" });
            high.Conditions.Add(new PgnCondition { PGN_Number = 61444, Condition_SA = 3, Condition = ConditionType.PGN_Is_Available, ConditionValueFrom = false, ConditionValueTo = false, PGN_Label = "EEC1" });
            high.Conditions.Add(new ValueCondition { Condition = ConditionType.NOT_SET, ConditionValueFrom = 1.0, ConditionValueTo = 2.0 });
            gauge.States.Add(high);
            // The second state has no conditions; it links its macro only by name.
            gauge.States.Add(new StateCondition { StateText = "Low", MacroName = "M" });
            return gauge;
        }

        static SetOfMacros OneMacro()
        {
            SetOfMacros macros = new SetOfMacros();
            macros.MacroList.Add(new Macro { Name = "M" });
            // The one step waits 100000, so a started macro stays enabled for the whole test and
            // must be stopped by hand.
            macros.MacroList[0].Items.Add(new MacroItem { Enable = true, MacroEvent = MacroEventKind.TimeInterval, MacroEventValue = "100000" });
            return macros;
        }

        [Fact]
        public void Gauge_state_comes_from_the_listener_and_runs_its_macro_once_per_change()
        {
            SetOfMacros macros = OneMacro();
            SAE_Item_SPN_Full spn = Spn(190);
            spn.Description = new SpnDescription { SPN_Unit = "rpm" };
            Zaltarix_SPN_Listener listener = new Zaltarix_SPN_Listener();
            listener.SPN_Collection_In.AddItem(spn);
            GaugeCollection gauges = new GaugeCollection();
            gauges.Gauges.Add(SampleGauge(macros));
            // Keeps only the rpm range condition of 1000 to 2000, so the SPN value alone picks the
            // state.
            gauges.Gauges[0].States[0].Conditions.RemoveRange(1, 3);
            Macro macro = macros.MacroList[0];
            spn.IsActive = true;
            spn.Value = 1250;
            using (Zaltarix_GaugesEditor editor = new Zaltarix_GaugesEditor() { ECU_Listener = listener })
            {
                // Loading from XML rather than passing the object makes the editor bind the
                // condition to the listener's SPN by number and source address.
                editor.LoadGauges(gauges.CreateGaugesNode(new XmlDocument()), macros);
                editor.Start();
                // A value of 1250 lies in the range, so the window's body shows "High".
                Pump(() => editor.windows[0].body.Text == "High");
                editor.Stop();
                // Entering High started the state's macro; it is switched off so later checks see
                // only new starts.
                Assert.True(macro.TickTimer.Enabled);
                macro.TickTimer.Enabled = false;

                DisplayItem gauge = editor.gauges.Gauges[0];
                Assert.Same(spn, ((SpnCondition)gauge.States[0].Conditions[0]).SPN_Full);
                gauge.GetCurrentState();
                // Evaluating again while the state is still High does not start the macro a second
                // time.
                Assert.False(macro.TickTimer.Enabled);
                spn.Value = 500;
                // At 500 the range fails, so the condition-free Low state is chosen.
                Assert.Equal("Low", gauge.GetCurrentState().StateText);
                spn.Value = 1500;
                Assert.Equal("High", gauge.GetCurrentState().StateText);
                // Returning to High is a change of state, so the macro starts again.
                Assert.True(macro.TickTimer.Enabled);
                macro.TickTimer.Enabled = false;
            }

            DisplayItem value = new DisplayItem { SPN_Number = 190, SPN_SA = 3, ECU_Listener = listener };
            // A gauge with no states shows its SPN's value; before binding it has none and shows
            // "- ".
            Assert.Equal("- ", value.GetCurrentState().StateText);
            value.BindListenerItems();
            spn.Value = 1250;
            // Once bound to the listener, it shows the value followed by the SPN's unit.
            Assert.Equal("1250 rpm", value.GetCurrentState().StateText);
        }

        [Fact]
        public void Gauges_round_trip_with_states_conditions_and_macros()
        {
            SetOfMacros macros = OneMacro();
            GaugeCollection gauges = new GaugeCollection();
            gauges.Gauges.Add(SampleGauge(macros));
            gauges.Gauges[0].DefaultFontSize = 11.5f;
            XmlDocument doc = new XmlDocument();
            XmlNode node = gauges.CreateGaugesNode(doc);

            GaugeCollection loaded = new GaugeCollection();
            loaded.ReadGauges(node, macros);
            Assert.Equal(gauges.Gauges[0].ToXmlString(), loaded.Gauges[0].ToXmlString());
            Assert.Equal(11.5f, loaded.Gauges[0].DefaultFontSize);
            StateCondition high = loaded.Gauges[0].States[0];
            // Each condition reloads as its own subclass, in saved order.
            Assert.Equal(new[] { typeof(SpnCondition), typeof(SpnAvailableCondition), typeof(PgnCondition), typeof(ValueCondition) }, high.Conditions.Select(c => c.GetType()));
            Assert.False(high.ChainedByAnd);
            Assert.Equal(14.5f, high.FontSize);
            // The state's macro is looked up by name in the given set, and the same object is
            // returned.
            Assert.Same(macros.MacroList[0], high.StateMacro);

            using (Zaltarix_GaugesEditor editor = new Zaltarix_GaugesEditor())
            {
                editor.LoadGauges(node, macros);
                Assert.Single(editor.windows);
                // Hiding the window must be saved as not visible, and a reload must then open no
                // window.
                editor.windows[0].Hide();
                XmlNode saved = editor.ToXmlNode(doc);
                Assert.Contains("FORM_VISIBLE=\"FALSE\"", saved.OuterXml);
                editor.LoadGauges(saved, macros);
                Assert.Empty(editor.windows);
                // A second save after reloading gives the same XML.
                Assert.Equal(saved.OuterXml, editor.ToXmlNode(doc).OuterXml);
                // The second state saved only a macro name, and reloading resolves it to the macro
                // object.
                Assert.Same(macros.MacroList[0], editor.gauges.Gauges[0].States[1].StateMacro);
            }
        }

        [Fact]
        public void Gauge_dialog_returns_the_edited_gauge()
        {
            SetOfMacros macros = OneMacro();
            DisplayItem gauge = SampleGauge(macros);
            ((SpnCondition)gauge.States[0].Conditions[0]).SPN_Name = "";
            using (Zaltarix_GaugesEditor editor = new Zaltarix_GaugesEditor() { Macros = macros })
            {
                uint asked = 0;
                editor.RequestFor_SPN_Description += e => { asked = e.SPN_Number; e.SPN_Name = "Engine speed"; };
                using (MacroEditorForm form = editor.CreateEditorForm(gauge.ToXmlString()))
                {
                    // The dialog raised the description request for the unnamed SPN 190; the
                    // handler filled the name in.
                    Assert.Equal(190u, asked);
                    ((SpnCondition)gauge.States[0].Conditions[0]).SPN_Name = "Engine speed";
                    form.Show();
                    Field<Button>(form, "okButton").PerformClick();
                    Assert.Equal(gauge.ToXmlString(), form.GaugeXml);

                    // The font size cell edits its state; an SPN condition added by its button
                    // holds numbers.
                    DataGridView states = Field<DataGridView>(form, "stateGrid");
                    // Column 3 of the state grid holds the state's font size.
                    states.CurrentCell = states[3, 0];
                    states.BeginEdit(true);
                    states.EditingControl.Text = "16";
                    states.EndEdit();
                    Field<NumericUpDown>(form, "spnNumberBox").Value = 190;
                    Field<TextBox>(form, "fromBox").Text = "1";
                    Field<TextBox>(form, "toBox").Text = "5";
                    Field<Button>(form, "addSpnConditionButton").PerformClick();
                    Field<Button>(form, "okButton").PerformClick();
                    StateCondition edited = DisplayItem.FromXmlString(form.GaugeXml, macros).States[0];
                    Assert.Equal(16f, edited.FontSize);
                    // The four loaded conditions plus the one added from the number and range
                    // boxes.
                    Assert.Equal(5, edited.Conditions.Count);
                    SpnCondition added = (SpnCondition)edited.Conditions[4];
                    // The range typed as text is stored as a double.
                    Assert.Equal(5.0, added.ConditionValueTo);
                    added.SPN_Full = Spn(190);
                    added.SPN_Full.IsActive = true;
                    added.SPN_Full.Value = 3;
                    // The added condition is the range 1 to 5, so a value of 3 on an active SPN
                    // meets it.
                    Assert.True(added.IsConditionMet());
                }
            }
        }

        /// <summary>
        /// Hands a grid's cell event to a handler of the form. Mono's grid raises none for header
        /// cells (index -1), which other grids do.
        /// </summary>
        static void Handle(MacroEditorForm form, string handler, DataGridView grid, int column, int row) =>
            typeof(MacroEditorForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { grid, new DataGridViewCellEventArgs(column, row) });

        [Fact]
        public void Gauge_dialog_ignores_header_clicks_and_a_condition_selection_left_by_a_clear()
        {
            SetOfMacros macros = OneMacro();
            using (Zaltarix_GaugesEditor editor = new Zaltarix_GaugesEditor() { Macros = macros })
            using (MacroEditorForm form = editor.CreateEditorForm(SampleGauge(macros).ToXmlString()))
            using (Timer answer = new Timer { Interval = 30 })
            {
                form.Show();
                DataGridView states = Field<DataGridView>(form, "stateGrid");
                DataGridView conditions = Field<DataGridView>(form, "conditionGrid");
                states.CurrentCell = states[0, 0];
                // Reaches the handlers directly with header indices, which must be ignored without
                // throwing.
                Handle(form, "OnConditionRowHeaderClick", conditions, 0, 1);
                Handle(form, "OnConditionCellClick", conditions, -1, 1);

                // A colour dialog, if one opens, is answered with OK.
                answer.Tick += (s, e) =>
                {
                    // Looks for a visible form titled "Color" on each tick and presses its OK
                    // button, so a dialog opened from the state grid cannot block the test.
                    Form colour = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Color");
                    if (colour != null) FindButton(colour, "OK").PerformClick();
                };
                answer.Start();
                // A click on the header of the colour column must be ignored, as the other header
                // clicks were.
                Handle(form, "OnStateCellClick", states, 1, -1);

                Field<Button>(form, "clearConditionsButton").PerformClick();
                // With no conditions left, moving one up changes nothing and must not throw.
                Field<Button>(form, "moveUpButton").PerformClick();
                Assert.Equal(0, conditions.Rows.Count);

                // With the states cleared, or the only one removed, a new condition goes nowhere.
                Field<Button>(form, "clearStatesButton").PerformClick();
                Field<Button>(form, "addSpnConditionButton").PerformClick();
                Assert.Equal(0, conditions.Rows.Count);
                Field<Button>(form, "addStateButton").PerformClick();
                Field<Button>(form, "addSpnConditionButton").PerformClick();
                Assert.Equal(1, conditions.Rows.Count);
                Field<Button>(form, "removeStateButton").PerformClick();
                Field<Button>(form, "addSpnConditionButton").PerformClick();
                Assert.Equal(0, conditions.Rows.Count);
            }
        }

        /// <summary>
        /// Searches the control tree depth first and returns the first button whose text matches,
        /// or null.
        /// </summary>
        static Button FindButton(Control parent, string text) =>
            parent.Controls.OfType<Button>().FirstOrDefault(b => b.Text == text) ?? parent.Controls.Cast<Control>().Select(c => FindButton(c, text)).FirstOrDefault(b => b != null);

        [Fact]
        public void Macro_buttons_round_trip_and_run_their_macro()
        {
            SetOfMacros macros = OneMacro();
            MacroButtonCollection buttons = new MacroButtonCollection();
            // The window bounds stored here are the ones the test later gives the window, so the
            // saved XML can match.
            buttons.Buttons.Add(new MacroButton { Text = "Go", Row = 1, Col = 2, MacroName = "M", ForeColor = Color.Blue, BackColor = Color.Yellow, FormVisible = true, Form_L = 5, Form_T = 6, Form_W = 150, Form_H = 70 });
            XmlDocument doc = new XmlDocument();
            XmlNode node = buttons.ToXmlElement(doc);
            using (Form host = new Form())
            using (Zaltarix_MacroButtonsEditor editor = new Zaltarix_MacroButtonsEditor() { Macros = macros })
            {
                host.Controls.Add(editor);
                host.Show();
                editor.LoadButtonsSet(node);
                // A null node leaves the loaded set in place, so one window is still assigned.
                editor.LoadButtonsSet(null);
                editor.AssignButtonWindows();
                MacroButtonWindow window = Assert.Single(editor.windows);
                // Puts the window back on its saved bounds, since showing it may have moved or
                // resized it.
                window.Bounds = new Rectangle(5, 6, 150, 70);
                Assert.Equal(node.OuterXml, editor.ToXmlNode(doc).OuterXml);

                // Clicking the window's button starts the macro it names.
                window.button.PerformClick();
                Assert.True(macros.MacroList[0].TickTimer.Enabled);
                macros.MacroList[0].TickTimer.Enabled = false;

                string edited = null;
                editor.EditMacro += e => edited = e.MacroName;
                Field<ListBox>(editor, "listButtons").SelectedIndex = 0;
                // With the first button selected, the Edit macro button raises EditMacro with that
                // button's macro name.
                FindButton(editor, "Edit macro").PerformClick();
                Assert.Equal("M", edited);
            }

            // A caption XML cannot carry stops the save; the file is not left open.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            buttons.Buttons[0].Text = "Go\u0001";
            // A control character in a caption makes the save throw; opening the file with
            // FileShare.None then proves the file was closed.
            Assert.Throws<ArgumentException>(() => buttons.SaveFile(path));
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(path);
        }

        [Fact]
        public void Macro_builder_links_loads_saves_and_selects_macros()
        {
            using (Zaltarix_J1939_MultiController multi = new Zaltarix_J1939_MultiController())
            using (Zaltarix_MacroEditor editor = new Zaltarix_MacroEditor() { J1939_MultiController = multi })
            {
                Ecu ecu = NewEcu(multi, new List<CAN_MessageEventArgs>());
                SAE_Item_SPN_Full spn = ecu.Add_SPN_Out(190, 61444, null);
                // The table panel is hidden before any ECU has been added.
                Assert.False(Field<TableLayoutPanel>(editor, "tableLayoutPanel1").Visible);
                editor.AddECU("E1", 0x10);
                int loaded = 0;
                editor.MacroSetWasLoaded += (s, e) => loaded++;
                // Keeps the editor's set; loading must fill this same object, not replace it.
                SetOfMacros shared = editor.Macros;
                editor.LoadMacroSet(SampleSet().ToXmlNode(new XmlDocument()));
                Assert.Equal(1, loaded);
                // Loading sorts the macros by name, so "Empty" comes before "Run".
                Assert.Equal(new[] { "Empty", "Run" }, shared.MacroList.Select(m => m.Name));
                List<MacroItem> steps = shared.MacroList[1].Items;
                // Steps on SA 16 (0x10) are linked to the ECU's SPN and PGN objects by their
                // numbers.
                Assert.Same(spn, ((SpnMacroItem)steps[2]).SPN_Full);
                Assert.Same(spn.ParentPGN, ((PgnMacroItem2)steps[3]).PGN_Full);
                Assert.Same(ecu, steps[3].ECU);
                // The comment step names the same ECU but is not linked to it.
                Assert.Null(steps[0].ECU);

                string file = Path.GetTempFileName();
                editor.Save(file);
                // Saving records the path as the editor's current macro-set file.
                Assert.Equal(file, editor.MacroSetFile);
                string saved = Describe(shared);
                editor.ClearAll();
                // Clearing leaves a single macro in the set.
                Assert.Single(shared.MacroList);
                // A path with no file reports NotValidControlType.
                Assert.Equal(LoadResultEnum.NotValidControlType, editor.LoadMacroSet(file + ".none"));
                Assert.Equal(LoadResultEnum.OK, editor.LoadMacroSet(file));
                File.Delete(file);
                // MacroSetWasLoaded fires once for each successful load; the failed load does not
                // count.
                Assert.Equal(2, loaded);
                Assert.Equal(saved, Describe(shared));

                editor.EditMacro(new EditMacro_EventArgs { MacroName = "Run" });
                editor.DisplayCurrentMacro();
                // Selecting "Run" and displaying it shows one grid row for each of its five steps.
                Assert.Equal(5, Field<DataGridView>(editor, "dgv_macroItems").RowCount);
            }
        }

        [Fact]
        public void Chart_series_widen_their_axis_keep_a_window_and_round_trip()
        {
            ChartSeries series = new ChartSeries { WindowSize = 10 };
            double[] xs = { 12.7, 15, 21.9, 22, 30 };
            for (int i = 0; i < xs.Length; i++)
                series.AddPoint(xs[i], new[] { 3, -5, 10, 0, 1 }[i]);
            // The axis widens to the lowest and highest values, -5 and 10; the assert also fixes
            // the major unit at 3.
            Assert.Equal(new[] { -5.0, 10, 3 }, new[] { series.ValueAxis.Min, series.ValueAxis.Max, series.ValueAxis.MajorUnit });
            series.ApplyWindow();
            Assert.Equal(new[] { 12.7, 15, 21.9 }, series.SerieDataSubset.Select(p => p.DataX));
            // Five points have indices 0 to 4, so a start of 5 is past the end and the previous
            // three-point subset remains.
            series.WindowStartIdx = 5;
            series.ApplyWindow();
            Assert.Equal(3, series.SerieDataSubset.Count);

            GraphDocument document = new GraphDocument();
            series.SPN_Number = 190;
            // Saved as MinValue and read back as the value axis minimum.
            series.MinValue = 1.5;
            series.Properties.MarkerShape = C1.Chart.SymbolMarker.Box;
            document.GraphSeries.Add(series);
            string file = Path.GetTempFileName();
            document.Save(file);
            GraphDocument loaded = new GraphDocument();
            loaded.Load(file);
            File.Delete(file);
            ChartSeries back = Assert.Single(loaded.GraphSeries);
            Assert.Equal(190u, back.SPN_Number);
            // A series with no destination address reloads with it still null.
            Assert.Null(back.DestinationAddress);
            Assert.Equal(1.5, back.ValueAxis.Min);
            Assert.Equal(C1.Chart.SymbolMarker.Box, back.Properties.MarkerShape);

            // The readable fore colour is white on black and black on white.
            Assert.Equal(Color.White, Zaltarix_Graph.GetReadableForeColor(Color.Black));
            Assert.Equal(Color.Black, Zaltarix_Graph.GetReadableForeColor(Color.White));
        }

        [Fact]
        public void Graph_shows_the_spn_series_of_a_played_trace()
        {
            Zaltarix_PGN_Player_Virtual player = new Zaltarix_PGN_Player_Virtual();
            // Bytes 3 and 4 hold 0x1F40 = 8000 and, in the next record, 0x3E80 = 16000; at 0.125
            // per bit these are 1000 and 2000.
            player.TraceRecordItem_Collection_Out.AddItem(new SAE_TraceRecordItem { PGN_Number = 61444, SourceAddress = 0, TimeStamp = 1000, Data = new byte[] { 255, 255, 255, 0x40, 0x1F, 255, 255, 255 } });
            player.TraceRecordItem_Collection_Out.AddItem(new SAE_TraceRecordItem { PGN_Number = 61444, SourceAddress = 0, TimeStamp = 2500, Data = new byte[] { 255, 255, 255, 0x80, 0x3E, 255, 255, 255 } });
            // A record for another PGN must not add a series of its own.
            player.TraceRecordItem_Collection_Out.AddItem(new SAE_TraceRecordItem { PGN_Number = 65535, SourceAddress = 0, TimeStamp = 3000, Data = new byte[8] });
            using (Form host = new Form())
            {
                Zaltarix_Graph graph = new Zaltarix_Graph();
                host.Controls.Add(graph);
                host.Show();
                graph.SetCollection(player);
                // Waits for the background task to finish, then for the series list to be filled.
                Pump(() => !graph.TaskIsRunning);
                Pump(() => Field<ListBox>(graph, "listBox_Series").Items.Count == 1);
                ChartSeries series = Assert.Single(Field<Zaltarix_FlexGraph>(graph, "zaltarix_FlexGraph1").GraphSeries);
                // Timestamps 1000 and 2500 become x values of 1.0 and 2.5, dividing by 1000,
                // paired with the decoded values 1000 and 2000.
                Assert.Equal(new[] { 1.0, 1000, 2.5, 2000 }, series.SerieData.SelectMany(p => new[] { p.DataX, p.DataY }));
                Assert.Equal(2000, series.ValueAxis.Max);
            }
        }

        [Fact]
        public void Macro_manager_window_opens_with_its_editor()
        {
            using (FormBuildMacroSet window = new FormBuildMacroSet())
            {
                window.Show();
                // The window holds exactly one macro editor, and it is visible once the window is
                // shown.
                Assert.True(Assert.Single(window.Controls.OfType<Zaltarix_MacroEditor>()).Visible);
            }
        }
    }
}
