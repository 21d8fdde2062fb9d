/*
 * Drives the main window Form_LanveNix through reflection: private handlers are invoked by name,
 * private fields are read, and modal dialogs are answered by timers that poll the open forms, all
 * on one STA thread per test. The usual pattern is that a test queues the answer to the dialog it
 * expects and then calls the handler that opens it, because a modal dialog blocks the handler
 * until a timer tick inside the dialog's loop answers it. Project, DBC and licence files go
 * through unique temp directories. The later regions check the workspace loader, the DBC parsers,
 * the licence helpers and the dialogs directly, mostly without the main window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using AssemblyLoading;
using Zaltarix_MacroButtonsEditor = DordeRel.DordeRelLibrary.Zaltarix_MacroButtonsEditor;
using DordeRel.ZaltarixSC;
using LanveNix;
using LogicNP.CryptoLicensing;
using RenteRa;
using Xunit;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939_Controls.DordeRel;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace Tests
{
    /// <summary>
    /// The program: each job of the main window through its handler on a form under Xvfb (the
    /// licence stays refused), then the rules of the project file, the DBC import, the licence
    /// files and the dialogs.
    /// </summary>
    public class ProgramTests
    {
        #region Harness
        /// <summary>
        /// Binding flags that reach private and public instance members alike.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// D is the first entry of LR.Delimiter, the separator that the licence files join their
        /// fields with; the checksum test splits on the whole LR.Delimiter array.
        /// </summary>
        static readonly string D = LR.Delimiter[0];

        /// <summary>
        /// Looks in the type and then in each base type in turn, because GetField with these flags
        /// does not return private fields declared in base classes.
        /// </summary>
        static FieldInfo FindField(Type t, string name) => t.GetField(name, All) ?? FindField(t.BaseType, name);
        static T Field<T>(object o, string name) => (T)FindField(o.GetType(), name).GetValue(o);

        static object Call(object o, string name, params object[] args)
        {
            // Exactly one method must match on name, argument count and argument types, with a
            // null argument matching any parameter; Single throws when no method fits or several
            // do.
            MethodInfo m = o.GetType().GetMethods(All).Single(x => x.Name == name && x.GetParameters().Length == args.Length
                && x.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            // Invoke wraps the handler's own exception; rethrowing the inner one through
            // ExceptionDispatchInfo keeps its stack trace, so asserts and Assert.Throws see the
            // real exception type.
            try { return m.Invoke(o, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>
        /// Handlers have the (sender, EventArgs) shape, and the ones clicked here are given a null
        /// sender.
        /// </summary>
        static void Click(object form, string handler) => Call(form, handler, null, EventArgs.Empty);

        /// <summary>Runs body on an STA thread, as the program's UI thread.</summary>
        static void OnSta(Action body)
        {
            // An exception in body is caught on the UI thread and rethrown on the test thread
            // after Join, so a failing assert fails the test instead of being lost on the other
            // thread.
            Exception error = null;
            Thread t = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            // Windows Forms and its dialogs need a single-threaded apartment.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // A dialog left unanswered would block forever; the 60-second Join turns that into a
            // failure.
            Assert.True(t.Join(60000), "UI thread did not finish");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>A shown main window after its first idle (licence refused), closed afterwards.</summary>
        static void WithForm(Action<Form_LanveNix> body)
        {
            OnSta(() =>
            {
                Form_LanveNix form = new Form_LanveNix();
                try
                {
                    form.Show();
                    // The idle handler is called directly, so the licence check has finished, and
                    // has been refused, before the test body runs.
                    Click(form, "OnIdleLoadLicense");
                    body(form);
                }
                finally
                {
                    // Clearing the modified flags first keeps Close from asking to save, a modal
                    // prompt that no Answer is waiting for.
                    Call(form, "ClearModifiedFlags");
                    form.Close();
                    form.Dispose();
                }
            });
        }

        /// <summary>Answers the next modal window of type T (and name) on this thread; a failed answer cancels it.</summary>
        static void Answer<T>(Action<T> answer, string typeName = null) where T : Form
        {
            // A Windows Forms timer ticks from this thread's message loop, which keeps running
            // inside a modal dialog's own loop, so a tick can find a dialog that was opened after
            // Answer returned. Answer must therefore be called before the action that shows the
            // dialog.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                // Only visible modal forms created on this thread count; typeName narrows the
                // match for internal forms that can only be named by their type name.
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible && x.Modal && !x.InvokeRequired && (typeName == null || x.GetType().Name == typeName));
                if (f == null) return;
                // The timer is disposed on the first match, so each Answer handles exactly one
                // dialog; nested dialogs need a second Answer queued inside the first.
                timer.Dispose();
                // If answer throws, the dialog is cancelled so its modal loop ends instead of
                // hanging, and the exception still propagates.
                try { answer(f); }
                catch { f.DialogResult = DialogResult.Cancel; throw; }
            };
            timer.Start();
        }

        static void Answer<T>(DialogResult result) where T : Form => Answer<T>(f => f.DialogResult = result);

        /// <summary>Answers the next file dialog as typing path and pressing Open/Save does (Mono's managed dialog).</summary>
        static void AnswerFile(string path)
        {
            Answer<Form>(d =>
            {
                // The internal DialogForm holds its FileDialog in a field; the file name box and
                // the Open/Save button are private fields of that dialog.
                FileDialog owner = d.GetType().GetFields(All).Select(fi => fi.GetValue(d)).OfType<FileDialog>().First();
                Field<ComboBox>(owner, "fileNameComboBox").Text = path;
                Field<Button>(owner, "openSaveButton").PerformClick();
            }, "DialogForm");
        }

        static void WaitFor(Func<bool> condition)
        {
            // Pumps messages for up to 200 rounds of 20 ms, about four seconds, then checks the
            // condition once more so that a timeout fails the assert.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Every call makes a fresh directory under the temp path, so fixed names such as
        /// "open.js2c" never collide between tests or runs.
        /// </summary>
        static string TempFile(string name) => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lanvenix-" + Guid.NewGuid().ToString("N"))).FullName, name);

        static string DefaultProject()
        {
            // The built-in project is an embedded resource of the application assembly; the tests
            // use its text as a ready-made project file.
            using (StreamReader r = new StreamReader(typeof(Form_LanveNix).Assembly.GetManifestResourceStream("<embedded-configuration-resource>")))
                return r.ReadToEnd();
        }

        /// <summary>The built-in project with a macro, a macro button and a gauge, both windows shown.</summary>
        static string ProjectWithWindows()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(DefaultProject());
            SetOfMacros macros = new SetOfMacros();
            macros.MacroList.Add(new Macro { Name = "M" });
            MacroButtonCollection buttons = new MacroButtonCollection();
            // FormVisible on the button and on the gauge makes their windows show when the project
            // loads, which the window-command test relies on.
            buttons.Buttons.Add(new MacroButton { Text = "Go", MacroName = "M", FormVisible = true });
            GaugeCollection gauges = new GaugeCollection();
            gauges.Gauges.Add(new DisplayItem { Name = "Speed", SPN_Number = 190, FormVisible = true });
            // The macros, buttons and gauges nodes are appended to the root's existing children
            // named s5235, s5248 and s5275.
            doc.DocumentElement["s5235"].AppendChild(macros.ToXmlNode(doc));
            doc.DocumentElement["s5248"].AppendChild(buttons.ToXmlElement(doc));
            doc.DocumentElement["s5275"].AppendChild(gauges.CreateGaugesNode(doc));
            return doc.OuterXml;
        }

        static void Open(Form_LanveNix f, string text)
        {
            // The text is written to a temp file and opened through the file dialog, so Open takes
            // the same path as the menu command.
            string path = TempFile("open.js2c");
            File.WriteAllText(path, text);
            AnswerFile(path);
            Click(f, "OpenConfigurationClick");
        }

        /// <summary>
        /// ecuList and simulationController are private fields of the form; these accessors return
        /// the live objects, so changes made through them reach the form.
        /// </summary>
        static List<EcuConfiguration> Ecus(Form_LanveNix f) => Field<List<EcuConfiguration>>(f, "ecuList");
        static WorkspaceConfig Workspace(Form_LanveNix f) => Field<WorkspaceConfig>(f, "simulationController");

        static EcuConfiguration AddEcu(Form_LanveNix f, string name, byte sa)
        {
            // The ECU dialog is answered with the given name and source address before the add
            // handler opens it.
            Answer<FormEditECU>(d => { d.NameECU = name; d.SourceAddress = sa; d.DialogResult = DialogResult.OK; });
            Click(f, "OnAddEcuClick");
            // The new ECU is taken as the last entry of the list.
            return Ecus(f).Last();
        }

        /// <summary>
        /// Extended IDs carry bit 31 as a flag. 2566853153 is 0x98FF1221; without that bit it is
        /// 0x18FF1221: priority 6, PGN 0xFF12 = 65298, source 0x21 = 33. 2364540158 is 0x8CF004FE:
        /// priority 3, PGN 61444, source 0xFE = 254. The BA_ lines give PropB a cycle time of 100,
        /// map EngineSpeed to SPN 190 and give node Engine address 33.
        /// </summary>
        const string Dbc =
            "BO_ 2566853153 PropB: 8 Engine\n" +
            " SG_ Level : 0|8@1+ (0.4,0) [0|100] \"%\" Vector__XXX\n" +
            "BO_ 2364540158 EEC1: 8 Engine\n" +
            " SG_ EngineSpeed : 24|16@1+ (0.125,0) [0|8031.875] \"rpm\" Vector__XXX\n" +
            "BA_ \"GenMsgCycleTime\" BO_ 2566853153 100;\n" +
            "BA_ \"SPN\" SG_ 2364540158 EngineSpeed 190;\n" +
            "BA_ \"SourceAddress\" BU_ Engine 33;\n";
        #endregion

        #region Jobs of the main window
        [Fact]
        public void Program_starts_goes_idle_and_closes()
        {
            OnSta(() =>
            {
                Form_LanveNix form = new Form_LanveNix();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                // The timer waits until the source address box is disabled, which happens once the
                // refused licence has been applied, and only then closes the form; Application.Run
                // returns after the close and leaves the form disposed.
                timer.Tick += (s, e) => { if (!Field<ComboBox>(form, "comboSourceAddressA").Enabled) { timer.Dispose(); form.Close(); } };
                timer.Start();
                Application.Run(form);
                Assert.True(form.IsDisposed);
            });
        }

        [Fact]
        public void Project_file_is_opened_and_saved()
        {
            string saved = TempFile("q.js2c");
            WithForm(f =>
            {
                Open(f, DefaultProject());
                // The built-in project has one ECU, Engine, which appears in the SPN settings
                // combo and in the ECU list after opening.
                Assert.Equal(new object[] { "Engine" }, Field<ToolStripComboBox>(f, "comboSpnSettingsEcu").Items.Cast<object>());
                Assert.Single(Field<ListBox>(f, "ecuListBox").Items);
                AnswerFile(saved);
                // Saving through the dialog also makes the chosen path the workspace's file name.
                Click(f, "OnSaveConfigurationClick");
                Assert.Equal(saved, Workspace(f).FileName);
            });
            XmlDocument doc = new XmlDocument();
            doc.Load(saved);
            // The saved file keeps exactly one element at /s5210/s5143/s5178, and its s4198
            // attribute holds the ECU name.
            Assert.Equal("Engine", doc.SelectSingleNode("/s5210/s5143/s5178/@s4198").Value);
            Assert.Single(doc.SelectNodes("/s5210/s5143/s5178"));
        }

        [Fact]
        public void Open_of_a_file_that_is_no_project_shows_the_error_text()
        {
            WithForm(f =>
            {
                string text = null;
                // The answer copies the prompt text before confirming, so the test can compare it
                // with the File_Format_error resource string.
                Answer<FormZaltarixMessage>(m => { text = Field<TextBox>(m, "textBox1").Text; m.DialogResult = DialogResult.Yes; });
                Open(f, "<other/>");
                Assert.Equal(Field<System.Resources.ResourceManager>(f, "Resources").GetString("File_Format_error"), text);
            });
        }

        [Fact]
        public void Exit_with_unsaved_changes_can_be_cancelled()
        {
            WithForm(f =>
            {
                // Marking the listener as modified is enough to make exit and open ask about
                // unsaved changes.
                Field<Zaltarix_SPN_Listener>(f, "spnListener").Modified = true;
                Answer<FormZaltarixMessage>(DialogResult.Cancel);
                Click(f, "ExitClick");
                // Cancel on the save prompt stops the exit, so the form stays shown.
                Assert.True(f.Visible);
                Answer<FormZaltarixMessage>(DialogResult.Cancel);
                Click(f, "OpenConfigurationClick");   // cancelled before its file dialog
            });
        }

        [Fact]
        public void Closing_asks_for_each_change_and_saves_undocumented_info()
        {
            string path = TempFile("u.js2c");
            WithForm(f =>
            {
                // ExecuteCommandClick loads the built-in project, and saving it to path gives the
                // workspace a file name, which the save on exit then uses without a file dialog.
                Click(f, "ExecuteCommandClick");
                Call(f, "SaveConfiguration", path);
                // Two separate changes are made, an undocumented SPN and an external change to the
                // proprietary data, and each brings its own prompt.
                Field<Zaltarix_Undocumented_Data>(f, "undocumentedData").AddSpn();
                Field<Zaltarix_Proprietary_Data_3>(f, "proprietaryData").Modified_External = true;
                List<string> prompts = new List<string>();
                // The second Answer is queued only inside the first, because a tick takes the
                // first modal form it finds; two answers queued up front could both land on the
                // first prompt.
                Answer<FormZaltarixMessage>(m =>
                {
                    prompts.Add(Field<TextBox>(m, "textBox1").Text);
                    Answer<FormZaltarixMessage>(n => { prompts.Add(Field<TextBox>(n, "textBox1").Text); n.DialogResult = DialogResult.Yes; });
                    // No to the first prompt and Yes to the second, which is about undocumented
                    // data, leaves that data saved to path.
                    m.DialogResult = DialogResult.No;
                });
                Click(f, "ExitClick");
                Assert.False(f.Visible);
                Assert.Equal(2, prompts.Count);
                Assert.StartsWith("Undocumented", prompts[1]);
            });
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // The undocumented SPN is written as a child of s4930.
            Assert.NotNull(doc.SelectSingleNode("/s5210/s4930/*"));
        }

        [Fact]
        public void Transmitter_edit_asks_to_save_before_closing()
        {
            WithForm(f =>
            {
                Click(f, "ExecuteCommandClick");
                // Adding SPN 190 to the transmitter is a change in its own right that makes exit
                // ask.
                Field<Zaltarix_SPN_Transmitter>(f, "spnTransmitter").AddSpn(190, 255);
                Answer<FormZaltarixMessage>(DialogResult.Cancel);
                Click(f, "ExitClick");
                Assert.True(f.Visible);
            });
        }

        [Fact]
        public void Builtin_configuration_loads()
        {
            WithForm(f =>
            {
                Click(f, "ExecuteCommandClick");
                Assert.Equal("Engine", Ecus(f).Single().Name);
                // The project label shows the name of the built-in configuration.
                Assert.Contains("<embedded-configuration-name>", Field<Label>(f, "labelProject").Text);
            });
        }

        [Fact]
        public void New_project_starts_without_ecus()
        {
            WithForm(f =>
            {
                Click(f, "ExecuteCommandClick");
                // ResetProject asks first; the Yes answer lets it clear the project.
                Answer<FormZaltarixMessage>(DialogResult.Yes);
                Call(f, "ResetProject");
                WorkspaceConfig w = Workspace(f);
                Assert.Empty(Ecus(f));
                // The root of a new project holds exactly these four children, in this order.
                Assert.Equal(new[] { "s5235", "s5248", "s5275", "s5288" }, w.document.DocumentElement.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
                Assert.NotNull(w.RawDataTransmitterConfiguration.PGN_Tx_Data);
                // No simulated ECU remains at address 0, where the built-in Engine was.
                Assert.Null(Field<Zaltarix_J1939_MultiController>(f, "multiController").Get_SPN_data(0));

                string path = TempFile("new.js2c");   // saved without ECUs, it opens again
                Call(f, "SaveConfiguration", path);
                AnswerFile(path);
                Click(f, "OpenConfigurationClick");
                Assert.Empty(Ecus(f));
                Assert.Equal(path, Workspace(f).FileName);
            });
        }

        [Fact]
        public void Ecu_is_added()
        {
            WithForm(f =>
            {
                EcuConfiguration ecu = AddEcu(f, "Gearbox", 3);
                Assert.Equal("Gearbox", ecu.Name);
                // The added ECU becomes the selection, which enables the editor tabs.
                Assert.Same(ecu, Field<ListBox>(f, "ecuListBox").SelectedItem);
                Assert.True(Field<TabControl>(f, "mainTabControl").Enabled);
                // The multi-controller simulates an ECU at the new source address 3.
                Assert.NotNull(Field<Zaltarix_J1939_MultiController>(f, "multiController").Get_SPN_data(3));
                Assert.Contains("Gearbox", Field<ToolStripComboBox>(f, "comboSpnSettingsEcu").Items.Cast<object>());
                Assert.Contains("Gearbox", Field<ToolStripComboBox>(f, "comboDmSettingsEcu").Items.Cast<object>());
                // The ECU combo of the macro editor inside the macro builder also gets the new
                // name.
                Zaltarix_MacroEditor macros = Field<Zaltarix_MacroEditor>(Field<FormMacroBuilder>(f, "macroBuilder"), "zaltarix_MacroEditorTop1");
                Assert.Contains("Gearbox", Field<ComboBox>(macros, "cb_ECU_name").Items.Cast<object>());
            });
        }

        [Fact]
        public void Ecu_is_edited_and_its_name_kept()
        {
            WithForm(f =>
            {
                Click(f, "OnEditEcuClick");   // no ECU yet: nothing to edit
                // Editing the NAME and sending address claimed also pass when there is no ECU.
                Click(f, "OnEditNetworkMemberClick");
                Click(f, "SendAddressClaimedClick");
                EcuConfiguration ecu = AddEcu(f, "Gearbox", 3);
                string name = new J1939_NetworkMember { ManufacturerCode = 5 }.ToXML_string();
                Answer<FormEditECU>(d => { d.NameECU = "X"; d.NetworkMemberString = name; d.DialogResult = DialogResult.OK; });
                Click(f, "OnEditEcuClick");
                // CaptureCurrentSettings writes the form's state back into the selected ECU;
                // NetworMemberString is read from that ECU below.
                Call(f, "CaptureCurrentSettings");
                Assert.Equal("X", ecu.Name);
                // With hex mode off, DisplayName equals Describe(false).
                Assert.Equal(ecu.Describe(false), ecu.DisplayName);
                J1939_NetworkMember member = new J1939_NetworkMember();
                member.FromXML_string(ecu.NetworMemberString);
                Assert.Equal(5u, member.ManufacturerCode);
            });
        }

        [Fact]
        public void Removing_an_ecu_leaves_the_others_untouched()
        {
            WithForm(f =>
            {
                EcuConfiguration first = AddEcu(f, "A", 1);
                AddEcu(f, "B", 2);
                // Transmission is switched on for the selected ECU, B, which was added last and is
                // the one removed next.
                Field<Zaltarix_SPN_Transmitter>(f, "spnTransmitter").SetTransmitMode(true);
                Answer<FormZaltarixMessage>(DialogResult.Yes);
                Click(f, "OnRemoveEcuClick");
                // A remains, without B's transmit mode and without a simulated ECU at B's address
                // 2.
                Assert.Same(first, Ecus(f).Single());
                Assert.False(first.SPN_Tx_Enable);
                Assert.Null(Field<Zaltarix_J1939_MultiController>(f, "multiController").Get_SPN_data(2));
            });
        }

        [Fact]
        public void Edited_address_moves_the_simulated_ecu()
        {
            WithForm(f =>
            {
                AddEcu(f, "Engine", 0);
                AddEcu(f, "Transmission", 3);
                Field<Zaltarix_SPN_Transmitter>(f, "spnTransmitter").AddSpn(190, 255);
                Zaltarix_J1939_MultiController multi = Field<Zaltarix_J1939_MultiController>(f, "multiController");
                I_SPN_Transmitter held = multi.Get_SPN_Transmitter(3);   // what the macro builder holds
                Answer<FormEditECU>(d => { d.NameECU = "Gearbox TCM"; d.SourceAddress = 5; d.DialogResult = DialogResult.OK; });
                Click(f, "OnEditEcuClick");
                // The info label starts with the new name and the new address.
                Assert.StartsWith("Gearbox TCM (Address: 5 ", Field<Label>(f, "infoLabel").Text);
                Assert.Null(multi.Get_SPN_data(3));
                // The transmitter object that the macro builder holds is moved, not replaced, so
                // references to it keep working under address 5, and its SPN data now reports
                // source address 5.
                Assert.Same(held, multi.Get_SPN_Transmitter(5));
                Assert.Equal(5, multi.Get_SPN_data(5)[0].SourceAddress);
            });
        }

        [Fact]
        public void Removing_one_of_two_ecus_on_an_address_keeps_the_other_simulated()
        {
            WithForm(f =>
            {
                AddEcu(f, "Transmission", 3);
                // Both ECUs share address 3; the simulated ECU there must survive when the
                // selected one is removed.
                AddEcu(f, "Retarder", 3);
                Answer<FormZaltarixMessage>(DialogResult.Yes);
                Click(f, "OnRemoveEcuClick");
                Assert.NotNull(Field<Zaltarix_J1939_MultiController>(f, "multiController").Get_SPN_data(3));
            });
        }

        [Fact]
        public void Copy_settings_boxes_follow_renames_and_removals()
        {
            WithForm(f =>
            {
                AddEcu(f, "Transmission", 3);
                Answer<FormEditECU>(d => { d.NameECU = "Gearbox TCM"; d.DialogResult = DialogResult.OK; });
                Click(f, "OnEditEcuClick");
                ToolStripComboBox[] boxes = { Field<ToolStripComboBox>(f, "comboSpnSettingsEcu"), Field<ToolStripComboBox>(f, "comboDmSettingsEcu") };
                // A rename replaces the last entry of both copy-settings boxes.
                Assert.All(boxes, b => Assert.Equal("Gearbox TCM", b.Items[b.Items.Count - 1]));
                Answer<FormZaltarixMessage>(DialogResult.Yes);
                Click(f, "OnRemoveEcuClick");
                Assert.All(boxes, b => Assert.DoesNotContain("Gearbox TCM", b.Items.Cast<object>()));
            });
        }

        [Fact]
        public void Switching_ecus_keeps_each_ecus_editor_state()
        {
            WithForm(f =>
            {
                EcuConfiguration a = AddEcu(f, "A", 1), b = AddEcu(f, "B", 2);
                ListBox list = Field<ListBox>(f, "ecuListBox");
                Zaltarix_SPN_Transmitter spn = Field<Zaltarix_SPN_Transmitter>(f, "spnTransmitter");
                list.SelectedIndex = 0;
                spn.SetTransmitMode(true);
                // Switching the selection stores the editor's transmit mode in the ECU being left
                // and loads the mode of the one being entered: A keeps true, B shows false, and
                // going back to A shows true again.
                list.SelectedIndex = 1;
                Assert.True(a.SPN_Tx_Enable);
                Assert.False(spn.SPN_TransmitEnable);
                list.SelectedIndex = 0;
                Assert.True(spn.SPN_TransmitEnable);
            });
        }

        [Fact]
        public void Moving_an_ecu_reorders_the_list()
        {
            WithForm(f =>
            {
                EcuConfiguration a = AddEcu(f, "A", 1), b = AddEcu(f, "B", 2);
                // With B selected, moving up swaps it with A; moving down then restores the order,
                // so the selection follows the moved ECU.
                Field<ListBox>(f, "ecuListBox").SelectedIndex = 1;
                Click(f, "OnMoveUpClick");
                Assert.Equal(new[] { b, a }, Ecus(f));
                Click(f, "OnMoveDownClick");
                Assert.Equal(new[] { a, b }, Ecus(f));
            });
        }

        [Fact]
        public void Network_member_name_is_edited_with_the_manufacturer_list()
        {
            WithForm(f =>
            {
                // Address 0xF9 appears as F9 in the info label.
                AddEcu(f, "Engine", 0xF9);
                string maker = null;
                uint code = 0;
                Answer<FormNAME>(d =>
                {
                    // The first manufacturer with a non-zero code is used, so the label shows a
                    // real maker name.
                    Manufacturer m = d.Manufacturers.First(x => x.Code > 0);
                    maker = m.Name;
                    code = m.Code;
                    d.NetworkMemberString = new J1939_NetworkMember { ManufacturerCode = m.Code }.ToXML_string();
                    d.DialogResult = DialogResult.OK;
                });
                Click(f, "OnEditNetworkMemberClick");
                // The info label shows the ECU name, its address in hex in brackets, a space and
                // the manufacturer's name.
                Assert.Equal("Engine(F9) " + maker, Field<Label>(f, "infoLabel").Text);
                uint shown = 0;   // the dialog opened again shows the new NAME
                Answer<FormNAME>(d => { J1939_NetworkMember n = new J1939_NetworkMember(); n.FromXML_string(d.NetworkMemberString); shown = n.ManufacturerCode; d.DialogResult = DialogResult.Cancel; });
                Click(f, "OnEditNetworkMemberClick");
                Assert.Equal(code, shown);
                EcuConfiguration next = AddEcu(f, "Gearbox", 3);   // given no NAME
                Call(f, "CaptureCurrentSettings");
                // An ECU added without a NAME stores the string of a default network member.
                Assert.Equal(new J1939_NetworkMember().ToXML_string(), next.NetworMemberString);
            });
        }

        [Fact]
        public void Address_claimed_goes_to_global()
        {
            WithForm(f =>
            {
                J1939_NetworkMember name = new J1939_NetworkMember { IdentityNumber = 77, ManufacturerCode = 11 };
                // The NAME reaches the ECU through the edit dialog; the same value is expected in
                // the data of the claim frame.
                Answer<FormEditECU>(d => { d.NameECU = "Engine"; d.SourceAddress = 0x21; d.NetworkMemberString = name.ToXML_string(); d.DialogResult = DialogResult.OK; });
                Click(f, "OnAddEcuClick");
                List<ZaltarixMessageCAN_Base> frames = new List<ZaltarixMessageCAN_Base>();
                // Frames are watched on the first virtual adapter.
                Field<ZaltarixAdaptersComponent>(f, "adaptersComponent").VirtualAdapters[0].ReceivedMessage += m => frames.Add(m);
                Click(f, "SendAddressClaimedClick");
                // Bits 8 to 25 of the 29-bit ID hold PDU specific, PDU format and the data page
                // bits. 0xEEFF is the address-claimed PGN 0xEE00 sent to the global address 0xFF,
                // the low byte is the source 0x21, and the data is the NAME in BitConverter's byte
                // order. WaitFor lets the frame arrive through the message loop.
                WaitFor(() => frames.Any(m => ((m.ID >> 8) & 0x3FFFF) == 0xEEFF && (m.ID & 0xFF) == 0x21 && m.DataCAN.SequenceEqual(BitConverter.GetBytes(name.NAME))));
            });
        }

        [Fact]
        public void Spns_and_dtcs_are_selected_for_all_ecus()
        {
            WithForm(f =>
            {
                AddEcu(f, "A", 1);
                ToolStripMenuItem spn = Field<ToolStripMenuItem>(f, "menuItemToggleAllSpn"), dtc = Field<ToolStripMenuItem>(f, "menuItemToggleAllDtc");
                // Each handler flips the check of its menu item, so a second click on the SPN item
                // clears it again.
                Click(f, "OnToggleAllSpnClick");
                Click(f, "OnToggleAllDtcClick");
                Assert.True(spn.Checked && dtc.Checked);
                Click(f, "OnToggleAllSpnClick");
                Assert.False(spn.Checked);
            });
        }

        [Fact]
        public void Spn_and_dm_transmission_switch_for_all_ecus()
        {
            WithForm(f =>
            {
                EcuConfiguration a = AddEcu(f, "A", 1), b = AddEcu(f, "B", 2);
                // These handlers act on every ECU, not only on the selected one.
                Click(f, "OnEnableSpnTxClick");
                Click(f, "OnEnableDmTxClick");
                Assert.True(a.SPN_Tx_Enable && b.SPN_Tx_Enable && a.DM_Tx_Enable && b.DM_Tx_Enable);
                Click(f, "OnDisableSpnTxClick");
                Click(f, "OnDisableDmTxClick");
                Assert.False(a.SPN_Tx_Enable || b.SPN_Tx_Enable || a.DM_Tx_Enable || b.DM_Tx_Enable);
            });
        }

        [Fact]
        public void One_ecus_settings_are_copied_to_all()
        {
            WithForm(f =>
            {
                // Engine comes from the built-in project, and B is added as the second ECU.
                Click(f, "ExecuteCommandClick");
                EcuConfiguration engine = Ecus(f)[0], other = AddEcu(f, "B", 2);
                // The settings strings are built from the live transmitters with one visible flag
                // turned off, so they differ from the defaults.
                engine.Settings_SPN = new DordeRelettings_SPN(Field<Zaltarix_SPN_Transmitter>(f, "spnTransmitter")) { StatusBarVisible = false }.ToXML_string();
                engine.Settings_DM = new DordeRelettings_DM(Field<Zaltarix_DM_Transmitter>(f, "dmTransmitter")) { GroupsPanelVisible = false }.ToXML_string();
                // The load handlers copy Engine's settings strings to the other ECU and apply them
                // to the transmitter shown, whose status bar is now hidden.
                Click(f, "OnLoadSpnSettingsClick");
                Click(f, "OnLoadDmSettingsClick");
                Assert.Equal(engine.Settings_SPN, other.Settings_SPN);
                Assert.Equal(engine.Settings_DM, other.Settings_DM);
                Assert.False(Field<Zaltarix_SPN_Transmitter>(f, "spnTransmitter").UserSettings.StatusBarVisible);
            });
        }

        [Fact]
        public void Hexadecimal_display_renames_every_ecu()
        {
            WithForm(f =>
            {
                // 26 is 0x1A, so the hex and decimal descriptions differ.
                EcuConfiguration ecu = AddEcu(f, "A", 26);
                Assert.Equal(ecu.DisplayName, Field<ListBox>(f, "ecuListBox").GetItemText(ecu));
                // Turning on hex mode renames every ECU and sets hex mode for both its SPN and DM
                // views; the list box then shows the new DisplayName.
                Field<CheckBox>(f, "checkBoxHexMode").Checked = true;
                Assert.Equal(ecu.Describe(true), ecu.DisplayName);
                Assert.Equal(ecu.DisplayName, Field<ListBox>(f, "ecuListBox").GetItemText(ecu));
                Assert.True(ecu.HexaMode_SPN && ecu.HexaMode_DM);
            });
        }

        [Fact]
        public void Adapters_are_locked_and_the_baud_rate_is_shared()
        {
            WithForm(f =>
            {
                ComboBox a = Field<ComboBox>(f, "comboSourceAddressA"), b = Field<ComboBox>(f, "comboSourceAddressB");
                Assert.False(a.Enabled || b.Enabled);
                // what choosing does, behind the refused licence
                ZaltarixAdapterCAN_Base chosen = (ZaltarixAdapterCAN_Base)a.Items[1];
                a.SelectedItem = chosen;
                // An adapter picked in box A is removed from box B, so one adapter cannot serve
                // both channels, and its name is stored as Adapter1.
                Assert.DoesNotContain(chosen, b.Items.Cast<object>());
                Assert.Equal(chosen.Name, Workspace(f).Adapter1);
                // Going back to index 0 returns the adapter to box B.
                a.SelectedIndex = 0;
                Assert.Contains(chosen, b.Items.Cast<object>());

                // Baud rate index 3 on the first channel is mirrored to the second channel, both
                // workspace values match, and the adapters component takes the rate as an integer.
                Field<ComboBox>(f, "comboBaudRate1").SelectedIndex = 3;
                ComboBox other = Field<ComboBox>(f, "comboBaudRate2");
                Assert.Equal(3, other.SelectedIndex);
                Assert.Equal(other.SelectedItem.ToString(), Workspace(f).Baud1);
                Assert.Equal(Workspace(f).Baud1, Workspace(f).Baud2);
                Assert.Equal(int.Parse(Workspace(f).Baud1), Field<ZaltarixAdaptersComponent>(f, "adaptersComponent").Bauds);
            });
        }

        [Fact]
        public void Licence_request_file_holds_the_fields_and_their_checksum()
        {
            string path = TempFile("request.txt");
            string build = null, machine = null;
            WithForm(f =>
            {
                // The build text and the machine code are read from the form, so the expected
                // request can be built after the form has closed.
                build = Field<string>(f, "licenseInfoText");
                machine = Field<CryptoLicense>(f, "license").GetLocalMachineCodeAsString();
                Answer<FormLicenseRequest>(d =>
                {
                    Field<TextBox>(d, "textBoxEmail").Text = "a@b.c";
                    Field<TextBox>(d, "textBoxName").Text = "Ann";
                    // The send button opens a save dialog, so its answer is queued before the
                    // click; the request dialog is then cancelled.
                    AnswerFile(path);
                    Click(d, "buttonSendLR_Click");
                    d.DialogResult = DialogResult.Cancel;
                });
                Click(f, "OnLicenseRequestClick");
            });
            DateTime now = DateTime.Now;
            // The expected request is a fixed tag, email, name, seven empty fields, NOT_LIC, the
            // build text, today's date as year/month/day without padding and the machine code, all
            // joined with D; D and the checksum of that text are appended before encryption.
            string p = string.Join(D, "ZALTARIX", "a@b.c", "Ann", "", "", "", "", "", "", "", "NOT_LIC", build, now.Year + "/" + now.Month + "/" + now.Day, machine);
            byte[] bytes = File.ReadAllBytes(path);
            // 0xEF would begin a UTF-8 byte order mark, so the file must start without one.
            Assert.NotEqual(0xEF, bytes[0]);
            // The file holds the encrypted line followed by one line break, read as UTF-8.
            Assert.Equal(StringCrypting.EncryptString(p + D + Checksum.GetChecksum(0, p)) + Environment.NewLine, Encoding.UTF8.GetString(bytes));
        }

        [Fact]
        public void Licence_file_is_refused()
        {
            string path = TempFile("licence.xml");
            // A file with no valid licence in it is offered through the open menu.
            File.WriteAllText(path, "CODE\n");
            WithForm(f =>
            {
                string status = null;
                AnswerFile(path);
                Answer<FormShowLicense>(d =>
                {
                    // The licence dialog opens in Activation mode, and its status box shows
                    // InValid.
                    Assert.Equal(LicenseShowMode.Activation, d.Mode);
                    status = Field<TextBox>(d, "textBoxStatus").Text;
                    d.DialogResult = DialogResult.OK;
                });
                Click(f, "OpenFileMenuClick");
                Assert.Equal(LicenseStatus.InValid.ToString(), status);
                // The refused file leaves the status other than Valid and the adapter boxes
                // locked.
                Assert.NotEqual(LicenseStatus.Valid, Field<LicenseStatus>(f, "licenseStatus"));
                Assert.False(Field<ComboBox>(f, "comboSourceAddressA").Enabled);
            });
        }

        [Fact]
        public void Licence_is_shown_and_exported()
        {
            string path = TempFile("export.lic");
            string build = null;
            WithForm(f =>
            {
                build = Field<string>(f, "licenseInfoText");
                // Showing the licence opens the dialog in Display mode.
                Answer<FormShowLicense>(d => { Assert.Equal(LicenseShowMode.Display, d.Mode); d.Close(); });
                Click(f, "ShowLicenseClick");
                // Export asks for confirmation first and then for a file name.
                Answer<FormZaltarixMessage>(DialogResult.Yes);
                AnswerFile(path);
                Click(f, "ExportLicenseClick");
            });
            DateTime now = DateTime.Now;
            // The export line joins a fixed title, an empty Guid, an empty field, the build text,
            // today's date and another empty field with D, then appends D and the checksum before
            // encryption.
            string s = string.Join(D, "LanveNix Activation", Guid.Empty, "", build, now.Year + "/" + now.Month + "/" + now.Day, "");
            Assert.Equal(new[] { StringCrypting.EncryptString(s + D + Checksum.GetChecksum(0, s)) }, File.ReadAllLines(path));
        }

        [Fact]
        public void Dbc_import_adds_proprietary_pgns_and_names_the_ecus()
        {
            string path = TempFile("net.dbc");
            File.WriteAllText(path, Dbc);
            WithForm(f =>
            {
                XmlDocument project = new XmlDocument();
                project.LoadXml(DefaultProject());
                // With s5143 emptied, the ECU list comes from the two s5114 entries placed in
                // s5091, A at 1 and B at 2.
                project.DocumentElement["s5143"].RemoveAll();
                project.DocumentElement["s5091"].InnerXml = "<s5114 NAME=\"A\" SA=\"1\"/><s5114 NAME=\"B\" SA=\"2\"/>";
                Open(f, project.OuterXml);
                Assert.Equal(new[] { "A:1", "B:2" }, Ecus(f).Select(e => e.Name + ":" + e.SourceAddress));
                AnswerFile(path);
                Answer<FormNodesDBC>(DialogResult.OK);
                Click(f, "ImportDbcClick");
                // The import replaces the ECUs with the DBC nodes: Engine at 33 from its BA_
                // attribute, and a nameless node at 254, the source address in EEC1's ID.
                Assert.Equal(new[] { "Engine:33", ":254" }, Ecus(f).Select(e => e.Name + ":" + e.SourceAddress));
                Assert.Equal(2, Field<ListBox>(f, "ecuListBox").Items.Count);
                Zaltarix_Proprietary_Data_3 proprietary = Field<Zaltarix_Proprietary_Data_3>(f, "proprietaryData");
                // Only PropB, PGN 65298, enters the proprietary data; its grid shows the PGN as
                // 0xFF12 and shows the signal Level in the SPN grid.
                Assert.Contains("65298", proprietary.GetProprietaryNode().OuterXml);
                Assert.Equal("0xFF12", Field<DataGridView>(proprietary, "dataGridViewPGN")[0, 0].Value);
                Assert.Equal("Level", Field<DataGridView>(proprietary, "dataGridViewSPN")[1, 0].Value);
            });
        }

        [Fact]
        public void Player_refuses_a_file_that_is_not_xml_and_keeps_its_records()
        {
            string path = TempFile("notes.txt");
            File.WriteAllText(path, "not a trace");
            WithForm(f =>
            {
                Zaltarix_PGN_Player_Virtual player = Field<Zaltarix_PGN_Player_Virtual>(f, "pgnPlayer");
                // One outgoing record is added first, so the test can check that a refused load
                // keeps it.
                player.Add_TraceItem_Out(0x0CF00400, 61444, 0, null, new byte[8], 0);
                Field<TabControl>(f, "innerTabs").SelectedTab = Field<TabPage>(f, "tabTracer");
                AnswerFile(path);
                // After the file dialog, the refusal appears in Mono's internal MessageBoxForm,
                // which is answered OK by its type name.
                Answer<Form>(m => m.DialogResult = DialogResult.OK, "MessageBoxForm");
                player.topPanel.Controls.OfType<Button>().First(b => b.Text == "Load").PerformClick();
                // The status label shows the wrong-data message, and the one record is still
                // there.
                Assert.Equal(DordeRelettings.WrongControlDataMessage, player.statusLabel.Text);
                Assert.Equal(1, player.TraceRecordItem_Collection_Out.Count);
            });
        }

        [Fact]
        public void Macro_builder_closes_to_hidden()
        {
            WithForm(f =>
            {
                Click(f, "ShowMacroWindowMenuClick");
                FormMacroBuilder builder = Field<FormMacroBuilder>(f, "macroBuilder");
                Assert.True(builder.Visible);
                builder.Close();
                // A user close only hides the builder; the form is neither visible nor disposed.
                Assert.False(builder.Visible || builder.IsDisposed);
                FormClosingEventArgs exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
                // A close caused by application exit is not cancelled, so the builder does not
                // keep the program from ending.
                Call(builder, "FormMacroBuilder_FormClosing", null, exit);
                Assert.False(exit.Cancel);
            });
        }

        [Fact]
        public void Macros_built_in_a_project_without_macros_reach_buttons_and_gauges()
        {
            WithForm(f =>
            {
                Open(f, DefaultProject());
                Zaltarix_MacroEditor editor = Field<Zaltarix_MacroEditor>(Field<FormMacroBuilder>(f, "macroBuilder"), "zaltarix_MacroEditorTop1");
                Call(editor, "NewMacro_Click", null, EventArgs.Empty);   // the builder's buttons, hidden without a licence
                Field<TextBox>(editor, "textBox2").Text = "Blink";
                Call(editor, "RenameMacro_Click", null, EventArgs.Empty);
                object[] offered = null;
                // The macro button dialog is an internal form named MacroButtonForm; the answer
                // records the macro names that its combo offers and then cancels.
                Answer<Form>(d => { offered = Field<ComboBox>(d, "macro").Items.Cast<object>().ToArray(); d.DialogResult = DialogResult.Cancel; }, "MacroButtonForm");
                Call(Field<Zaltarix_MacroButtonsEditor>(f, "macroButtonsEditor"), "EditButton", -1);
                Assert.Contains("Blink", offered);
                // The renamed macro reaches both the button dialog and the gauges editor, although
                // the opened project held no macros.
                Assert.Contains(Field<Zaltarix_GaugesEditor>(f, "gaugesEditor").Macros.MacroList, m => m.Name == "Blink");
            });
        }

        [Fact]
        public void Gauge_and_macro_button_windows_follow_the_window_commands()
        {
            WithForm(f =>
            {
                Open(f, ProjectWithWindows());
                // ProjectWithWindows yields exactly one gauge window and one macro button window,
                // both shown.
                Form gauge = Field<Zaltarix_GaugesEditor>(f, "gaugesEditor").windows.Single();
                Form button = Field<Zaltarix_MacroButtonsEditor>(f, "macroButtonsEditor").windows.Single();
                Click(f, "AllGaugesTopMostClick");
                Click(f, "AllMacroWindowsTopMostClick");
                Assert.True(gauge.TopMost && button.TopMost);
                Click(f, "AllGaugesNormalClick");
                Click(f, "AllMacroWindowsNormalClick");
                Assert.False(gauge.TopMost || button.TopMost);
                Click(f, "HideAllGaugesClick");
                Click(f, "HideAllMacroWindowsClick");
                Assert.False(gauge.Visible || button.Visible);
                Click(f, "ShowAllGaugesClick");
                Click(f, "ShowAllMacroWindowsClick");
                Assert.True(gauge.Visible && button.Visible);
            });
        }

        [Fact]
        public void Transmitter_tabs_move_with_their_settings()
        {
            WithForm(f =>
            {
                TabControl tabs = Field<TabControl>(f, "innerTabs");
                TabPage first = tabs.TabPages[0], second = tabs.TabPages[1];
                // The Tag of each tab page holds its index into Simulations; two settings objects
                // are added so the tags have entries to point at.
                first.Tag = 0;
                second.Tag = 1;
                TransmitterSettings a = new TransmitterSettings(), b = new TransmitterSettings();
                Workspace(f).Simulations.AddRange(new[] { a, b });
                tabs.SelectedIndex = 0;
                // Moving the first tab right swaps both the tab pages and the settings, and the
                // moved page stays selected.
                Click(f, "MoveTabRightClick");
                Assert.Equal(new[] { b, a }, Workspace(f).Simulations);
                Assert.Equal(new[] { second, first }, tabs.TabPages.Cast<TabPage>().Take(2));
                Assert.Same(first, tabs.SelectedTab);
                Click(f, "MoveTabLeftClick");
                Assert.Equal(new[] { a, b }, Workspace(f).Simulations);
                Assert.Equal(new[] { first, second }, tabs.TabPages.Cast<TabPage>().Take(2));
            });
        }

        [Fact]
        public void Description_requests_go_to_the_controllers()
        {
            WithForm(f =>
            {
                PGN_DescriptionEventArgs e = new PGN_DescriptionEventArgs { PGN_Number = 61444 };
                Call(f, "RequestPgnDescription", e);
                // The handlers fill the labels from the controllers, so 61444 and 190 give
                // non-empty texts.
                Assert.NotEqual("", e.PGN_Label);
                SPN_DescriptionEventArgs s = new SPN_DescriptionEventArgs { SPN_Number = 190 };
                Call(f, "RequestSpnDescription", s);
                Assert.NotEqual("", s.SPN_Name);
            });
        }

        [Fact]
        public void Relays_cross_to_the_other_virtual_adapter()
        {
            WithForm(f =>
            {
                List<int> lengths = new List<int>();
                Field<ZaltarixAdaptersComponent>(f, "adaptersComponent").VirtualAdapters[1].ReceivedMessage += m => lengths.Add(m.Length);
                // A frame passed to RelayToAdapterOne arrives on the virtual adapter at index 1
                // with its 8 data bytes; WaitFor pumps messages until it does.
                Call(f, "RelayToAdapterOne", new CAN_MessageEventArgs { ID = 0x18FEF100, Data = new byte[8] });
                WaitFor(() => lengths.Contains(8));
            });
        }

        [Fact]
        public void Transmit_mode_events_and_graph_windows()
        {
            WithForm(f =>
            {
                Click(f, "ExecuteCommandClick");
                // A transmit mode event with source type 1 for address 0 switches on SPN
                // transmission of the built-in Engine.
                Call(f, "OnTransmitModeChanged", new TransmittModeChangesEventArgs { SourceType = 1, SourceAddress = 0, TranmsittMode = true });
                Assert.True(Ecus(f)[0].SPN_Tx_Enable);
                Call(f, "OnTracerShowGraph", Field<Zaltarix_PGN_Tracer_Virtual>(f, "pgnTracer"), EventArgs.Empty);
                Call(f, "OnPlayerShowGraph", Field<Zaltarix_PGN_Player_Virtual>(f, "pgnPlayer"), EventArgs.Empty);
                // Each graph handler opens one FormZaltarixGraph; both are closed so they do not
                // outlive the form.
                FormZaltarixGraph[] graphs = Application.OpenForms.OfType<FormZaltarixGraph>().ToArray();
                Assert.Equal(2, graphs.Length);
                foreach (FormZaltarixGraph g in graphs) g.Close();
            });
        }
        #endregion

        #region Project file
        [Fact]
        public void Saved_workspace_reads_back_equal()
        {
            string path = TempFile("w.js2c");
            WithForm(f =>
            {
                Open(f, ProjectWithWindows());
                WorkspaceConfig w = Workspace(f);
                w.Name = "Bench";
                w.Adapter1 = "K1";
                w.Baud2 = "500";
                w.StartGauges = false;
                // -16776961 is 0xFF0000FF as a signed ARGB value, and it must come back unchanged.
                AddEcu(f, "Gearbox", 3).TopColor = System.Drawing.Color.FromArgb(-16776961);
                Call(f, "SaveConfiguration", path);

                // The reader gets the same listener, tracer and player objects plus the raw data
                // transmitter; without a raw data store, SaveToXmlNode throws, as the load-rules
                // test shows.
                WorkspaceConfig back = new WorkspaceConfig(w.SpnRx, w.DmRx, w.PGN_Tracer, w.PGN_Player);
                back.SetRawDataTransmitter("", Field<Zaltarix_RawData_Transmitter>(f, "rawDataTransmitter"));
                // LoadFromFile returns 0 for the saved file.
                Assert.Equal(0, (int)back.LoadFromFile(path));
                // Values set on the workspace come back, and the ECU list keeps the built-in
                // Engine followed by the added Gearbox.
                Assert.Equal(("Bench", "K1", "500", false, w.SourceAddress), (back.Name, back.Adapter1, back.Baud2, back.StartGauges, back.SourceAddress));
                Assert.Equal(new[] { "Engine:0", "Gearbox:3" }, back.Multi_ECU_configurations.Select(e => e.Name + ":" + e.SourceAddress));
                Assert.Equal(-16776961, back.Multi_ECU_configurations[1].TopColor.ToArgb());
                Assert.Equal(w.Multi_ECU_configurations[1].SPN_Collection_Out_string, back.Multi_ECU_configurations[1].SPN_Collection_Out_string);
                XmlDocument doc = new XmlDocument();
                // Macros, macro buttons and gauges are compared as XML text, each serialised into
                // a new document.
                Assert.Equal(Field<FormMacroBuilder>(f, "macroBuilder").Macros.ToXmlNode(doc).OuterXml, back.XmlNode_Macros.OuterXml);
                Assert.Equal(Field<Zaltarix_MacroButtonsEditor>(f, "macroButtonsEditor").ToXmlNode(doc).OuterXml, back.XmlNode_MacroButtons.OuterXml);
                Assert.Equal(Field<Zaltarix_GaugesEditor>(f, "gaugesEditor").ToXmlNode(doc).OuterXml, back.XmlNode_Gauges.OuterXml);
                Assert.Contains("Speed", back.XmlNode_Gauges.OuterXml);
                Assert.Contains("Go", back.XmlNode_MacroButtons.OuterXml);
            });
        }

        [Fact]
        public void Proprietary_and_undocumented_data_are_saved()
        {
            string path = TempFile("p.js2c");
            WithForm(f =>
            {
                // The values match those of the DBC's PropB message: 65298, 33, 6, 8, 100 and the
                // name.
                Field<Zaltarix_Proprietary_Data_3>(f, "proprietaryData").AddPGN(65298, 33, 6, 8, 100, "PropB");
                Zaltarix_Undocumented_Data undocumented = Field<Zaltarix_Undocumented_Data>(f, "undocumentedData");
                // AddSpn takes the SPN number from the newSpn control.
                Field<NumericUpDown>(undocumented, "newSpn").Value = 520001;
                undocumented.AddSpn();
                Call(f, "SaveConfiguration", path);
            });
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // Proprietary PGNs are saved under s4897 and undocumented SPNs under s4930.
            Assert.Contains("65298", doc.DocumentElement["s4897"].InnerXml);
            Assert.Contains("520001", doc.DocumentElement["s4930"].InnerXml);
        }

        [Fact]
        public void Workspace_load_rules()
        {
            WorkspaceConfig w = new WorkspaceConfig(new Zaltarix_SPN_Listener(), new Zaltarix_DM_Listener(), new Zaltarix_PGN_Tracer_Virtual(), new Zaltarix_PGN_Player_Virtual());
            string name = w.FileName;
            string path = TempFile("r.js2c");
            // A missing file gives FileNotExists; a file with another root gives NotValidData and
            // keeps the previous file name.
            Assert.Equal(Zaltarix.SAE_J1939.SAE_Items.LoadResultEnum.FileNotExists, w.LoadFromFile(path));
            File.WriteAllText(path, "<other/>");
            Assert.Equal(Zaltarix.SAE_J1939.SAE_Items.LoadResultEnum.NotValidData, w.LoadFromFile(path));
            Assert.Equal(name, w.FileName);

            // SourceAddress, set before this minimal file is loaded, still reads 7 afterwards.
            w.SourceAddress = 7;
            File.WriteAllText(path, "<s5210 s4207=\"300\" s4762=\"true\" s4812=\"s4\"><s4930/></s5210>");
            Assert.Equal(0, (int)w.LoadFromFile(path));
            Assert.Equal(7, w.SourceAddress);
            // After this load NetworkVisible is false and SimulationVisible is true; with no
            // proprietary data Proprietary is null, yet the document gains an s4897 element.
            Assert.False(w.NetworkVisible);
            Assert.True(w.SimulationVisible);
            Assert.Null(w.Proprietary);
            Assert.NotNull(w.document.DocumentElement["s4897"]);
            Assert.Throws<NullReferenceException>(() => w.SaveToXmlNode(w.document.DocumentElement));   // no raw data store

            // Loading the same file twice and then reloading from the document must not pile up
            // entries: one simulation and one ECU remain.
            File.WriteAllText(path, "<s5210><s5091><s5114 NAME=\"A\" SA=\"1\"/></s5091><s5143><s5178/></s5143></s5210>");
            w.LoadFromFile(path);
            w.LoadFromFile(path);
            w.ReloadFromDocument();
            Assert.Equal((1, 1), (w.Simulations.Count, w.Multi_ECU_configurations.Count));
        }

        [Fact]
        public void Ecu_configuration_round_trips_and_orders_by_address()
        {
            EcuConfiguration ecu = new EcuConfiguration
            {
                Name = "Engine", SourceAddress = 0, DM2_Support = true, SPN_Tx_Visible = false, ExpandedNodes_DM = "PGN:1",
                NetworMemberString = new J1939_NetworkMember { IdentityNumber = 9 }.ToXML_string(), Settings_SPN = "<S a=\"1\" />"
            };
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("s5178"));
            // SaveToXml writes the ECU into the node, and LoadFromXml reads it back into a new
            // object; Settings_DM, never set, comes back as an empty string.
            ecu.SaveToXml(node);
            EcuConfiguration back = new EcuConfiguration();
            back.LoadFromXml(node);
            Assert.Equal((ecu.Name, ecu.DM2_Support, ecu.SPN_Tx_Visible, ecu.ExpandedNodes_DM, ecu.TopColor.ToArgb(), ecu.NetworMemberString, ecu.Settings_SPN, ""),
                (back.Name, back.DM2_Support, back.SPN_Tx_Visible, back.ExpandedNodes_DM, back.TopColor.ToArgb(), back.NetworMemberString, back.Settings_SPN, back.Settings_DM));
            // The default TopColor is stored as the ARGB integer -6943 in attribute s4441.
            Assert.Equal(-6943, int.Parse(node.Attributes["s4441"].Value));
            // Describe(false) joins the texts s4433 and s4436 with the decimal address and the
            // name.
            Assert.Equal("s4433" + "0" + "s4436" + "Engine", ecu.Describe(false));
            // CompareTo orders ECUs by source address, so 2 sorts after 1.
            Assert.True(new EcuConfiguration { SourceAddress = 2 }.CompareTo(new EcuConfiguration { SourceAddress = 1 }) > 0);
            // A settings string carrying an XML declaration makes SaveToXml throw.
            ecu.Settings_DM = "<?xml version=\"1.0\"?><S/>";
            Assert.ThrowsAny<Exception>(() => ecu.SaveToXml(doc.CreateElement("x")));
        }

        [Fact]
        public void Transmitter_settings_flags_and_description()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("s5114"));
            new TransmitterSettings { NetworkName = "Engine", SourceAddress = 26, SPN_Tx_Visible = false }.SaveToXml(node);
            // The flags are written as 1 and 0.
            Assert.Equal(("1", "0"), (node.Attributes["VISIBLE"].Value, node.Attributes["SPN_TX_VISIBLE"].Value));
            // A VISIBLE of "true" loads as false, while DM_Tx_Visible, left at its default when
            // saved, loads as true.
            node.Attributes["VISIBLE"].Value = "true";
            TransmitterSettings back = new TransmitterSettings();
            back.LoadFromXml(node);
            Assert.False(back.Visible || back.SPN_Tx_Visible);
            Assert.True(back.DM_Tx_Visible);
            // Description is "SA:", the network name, the address in hex (26 is 0x1A) and a
            // trailing space.
            Assert.Equal("SA:Engine 0x1A ", back.Description);
        }
        #endregion

        #region DBC
        [Fact]
        public void Dbc_lines_are_read()
        {
            // A BA_DEF_ line gives object type, value type and name, plus the default and value
            // fields as split text, with the value keeping its semicolon; without an object type,
            // the type is NONE.
            CAN_DbcAttrDef def = CAN_DbcAttrDef.FromString("BA_DEF_ BO_ \"NetMsgCycleTime\" INT 0 0;");
            Assert.Equal((CAN_DbcObjectTypeEnum.BO, CAN_DbcValueTypeEnum.INT, "NetMsgCycleTime", "0", "0;"), (def.ObjectType, def.ValueType, def.Name, def.AttrDefault, def.AttrValue));
            def = CAN_DbcAttrDef.FromString("BA_DEF_  \"BusType\" STRING;");
            Assert.Equal((CAN_DbcObjectTypeEnum.NONE, CAN_DbcValueTypeEnum.STRING, "BusType"), (def.ObjectType, def.ValueType, def.Name));
            // For an ENUM, AttrDefault keeps the whole value list including the semicolon, and
            // AttrValue is empty.
            def = CAN_DbcAttrDef.FromString("BA_DEF_ SG_ \"GenSigSendType\" ENUM \"Binary\",\"Cycle Time\",\"On Change\";");
            Assert.Equal((CAN_DbcValueTypeEnum.ENUM, "\"Binary\",\"Cycle Time\",\"On Change\";", ""), (def.ValueType, def.AttrDefault, def.AttrValue));
            // A BA_ line on a signal gives the message ID and the signal name as text; a string
            // value keeps its quotes.
            CAN_DbcAttrValue value = CAN_DbcAttrValue.FromString("BA_ \"GenSigStartValue\" SG_ 2147483786 Mux_Idx 65535;");
            Assert.Equal((CAN_DbcObjectTypeEnum.SG, "2147483786", "Mux_Idx", "65535"), (value.ObjectType, value.MessageID, value.SignalName, value.AttrValue));
            Assert.Equal("\"CAN\"", CAN_DbcAttrValue.FromString("BA_ \"BusType\" \"CAN\";").AttrValue);

            // Each tuple holds raw ID, PGN, source address and priority. 2364473377 is 0x8CEF0021;
            // without bit 31, its PDU format 0xEF is below 240, so the low PGN byte is a
            // destination and is dropped, giving 61184 (0xEF00) from source 33 at priority 3.
            foreach (var m in new[] { (2364540158u, 61444, 254, 3), (2566853153u, 65298, 33, 6), (2364473377u, 61184, 33, 3) })
            {
                CAN_DbcMsg msg = CAN_DbcMsg.FromString("BO_ " + m.Item1 + " EEC1 : 8 Engine");
                Assert.Equal((m.Item2, m.Item3, (byte)m.Item4, "EEC1", 8, m.Item1.ToString()), (msg.PGN, msg.SourceAddress, msg.Priority, msg.Name, msg.Size, msg.ID_raw.ToString()));
            }
            // A BO_ line without its ID and name fields throws.
            Assert.ThrowsAny<Exception>(() => CAN_DbcMsg.FromString("BO_ x"));

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE is set while the signal line is parsed, so factor 0.125 and max 8031.875 must
            // be read with the invariant decimal point; the culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // In 24|16@1+, the start bit is 24 and the size 16; the bracket pair gives min 0
                // and max 8031.875.
                CAN_DbcSignal sig = CAN_DbcSignal.FromString(" SG_ EngineSpeed : 24|16@1+ (0.125,0) [0|8031.875] \"rpm\" X");
                Assert.Equal(("EngineSpeed", 24, 16, 0.125, 0.0, 0.0, 8031.875), (sig.Name, sig.StartBit, sig.Size, sig.Factor, sig.Offset, sig.Min, sig.Max));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            // A multiplexor marker M between the name and the colon is accepted, and the name
            // stays Mux.
            CAN_DbcSignal mux = CAN_DbcSignal.FromString("SG_ Mux M : 0|8@1+ (1,0) [0|255] \"\" X");
            Assert.Equal(("Mux", 0, 8, 255.0), (mux.Name, mux.StartBit, mux.Size, mux.Max));
        }

        [Fact]
        public void Dbc_file_gives_messages_signals_and_nodes()
        {
            string path = TempFile("n.dbc");
            File.WriteAllText(path, Dbc);
            CAN_Dbc dbc = null, none = null;
            OnSta(() =>
            {
                // LoadMessages shows the node dialog, listing both nodes, before it returns.
                Answer<FormNodesDBC>(d => { Assert.Equal(2, d.NodesDBC.Count); d.DialogResult = DialogResult.OK; });
                dbc = CAN_Dbc.LoadMessages(path);
                Answer<FormNodesDBC>(DialogResult.OK);
                none = CAN_Dbc.LoadMessages(path + ".missing");
            });
            // Messages come back as EEC1 then PropB, the reverse of their order in the file.
            Assert.Equal(new[] { "EEC1", "PropB" }, dbc.Messages.Select(m => m.Name));
            // The BA_ SPN attribute gives EngineSpeed its SPN 190, and GenMsgCycleTime gives PropB
            // its cycle time of 100.
            Assert.Equal(190, dbc.Messages[0].Signals.Single().SPN);
            Assert.Equal(100, dbc.Messages[1].CycleTime);
            // The nodes are Engine at 33 and a nameless node at 254, the source address in EEC1's
            // ID.
            Assert.Equal(new[] { "33 Engine", "254 " }, dbc.Nodes.Select(n => n.SourceAddress + " " + n.Name));
            // A missing file yields empty message and node lists instead of an exception.
            Assert.Empty(none.Messages);
            Assert.Empty(none.Nodes);
        }
        #endregion

        [Fact]
        public void Trace_generator_behaviours_turn_into_labels_and_back()
        {
            // Every behaviour's display string must parse back to the same value, and unknown text
            // gives NotSet.
            foreach (TraceGenBehaviour b in Enum.GetValues(typeof(TraceGenBehaviour)))
                Assert.Equal(b, TraceGenBehaviourExtensions.ParseTraceGenBehaviour(b.ToDisplayString()));
            Assert.Equal(TraceGenBehaviour.NotSet, TraceGenBehaviourExtensions.ParseTraceGenBehaviour("triangle line"));
        }

        #region Licence files and dialogs
        [Fact]
        public void Checksum_and_encryption_of_the_licence_files()
        {
            // 0xCBF43926 is the standard CRC-32 check value for "123456789"; the second assert
            // shows that the first argument lets a checksum continue over a further chunk.
            Assert.Equal(0xCBF43926u, Checksum.GetChecksum(0, "123456789"));
            Assert.Equal(Checksum.GetChecksum(0, "abcdef"), Checksum.GetChecksum(Checksum.GetChecksum(0, "abc"), "def"));
            // Joining with D and splitting on LR.Delimiter keeps the trailing empty field.
            Assert.Equal(new[] { "a", "b", "" }, string.Join(D, "a", "b", "").Split(LR.Delimiter, StringSplitOptions.None));
            string c = StringCrypting.EncryptString("ZALTARIX" + D + "x");
            // Encryption is deterministic: the same input gives the same text, a different input
            // gives a different text, and the result is valid Base64 that does not contain the
            // plain tag.
            Assert.Equal(c, StringCrypting.EncryptString("ZALTARIX" + D + "x"));
            Assert.NotEqual(c, StringCrypting.EncryptString("ZALTARIX" + D + "y"));
            Assert.NotEmpty(Convert.FromBase64String(c));
            Assert.DoesNotContain("ZALTARIX", c);
        }

        [Fact]
        public void Licence_request_save_overwrites_the_file()
        {
            string path = TempFile("r.txt");
            OnSta(() =>
            {
                FormLicenseRequest request = new FormLicenseRequest("rq", "b");
                // The second save, with another name, replaces the file rather than appending to
                // it, so one line remains.
                Call(request, "SaveLicenseRequest", path);
                Field<TextBox>(request, "textBoxName").Text = "second";
                Call(request, "SaveLicenseRequest", path);
                request.Dispose();
            });
            Assert.Single(File.ReadAllLines(path));
        }

        [Fact]
        public void Message_box_buttons_follow_the_mode()
        {
            OnSta(() =>
            {
                Func<FormZaltarixMessage, string, Button> button = (m, n) => Field<Button>(m, n);
                FormZaltarixMessage yes = new FormZaltarixMessage("t", "c", MessageEnum.Yes);
                // In Yes mode, buttons 2 and 3 are hidden and button 1 moves to Left 186; the
                // first argument is the message text and the second the window caption.
                Assert.Equal((false, false, 186, "t", "c"), (button(yes, "button2").Visible, button(yes, "button3").Visible, button(yes, "button1").Left, Field<TextBox>(yes, "textBox1").Text, yes.Text));
                FormZaltarixMessage yesNo = new FormZaltarixMessage("t", "c", MessageEnum.YesNo);
                // YesNo mode is checked after Show: button 3 is visible and button 2 is not.
                yesNo.Show();
                Assert.False(button(yesNo, "button2").Visible);
                Assert.True(button(yesNo, "button3").Visible);
                yesNo.Close();
                // default(MessageEnum) shows all three buttons.
                FormZaltarixMessage all = new FormZaltarixMessage("t", "c", default(MessageEnum));
                all.Show();
                Assert.True(button(all, "button2").Visible && button(all, "button3").Visible);
                // Escape in the key preview sets the result to Cancel.
                Call(all, "FormZaltarixMessage_PreviewKeyDown", null, new PreviewKeyDownEventArgs(Keys.Escape));
                Assert.Equal(DialogResult.Cancel, all.DialogResult);
            });
        }

        [Fact]
        public void Message_box_and_name_dialog_are_released_when_closed()
        {
            OnSta(() =>
            {
                FormZaltarixMessage box = null;
                Answer<FormZaltarixMessage>(m => { box = m; m.DialogResult = DialogResult.No; });
                // The static Show returns the answered result and disposes the box before
                // returning.
                Assert.Equal(DialogResult.No, FormZaltarixMessage.Show("t", "c", MessageEnum.YesNo));
                Assert.True(box.IsDisposed);

                string name = new J1939_NetworkMember { IdentityNumber = 5 }.ToXML_string();
                FormNAME dialog = null;
                Answer<FormNAME>(d => { dialog = d; d.NetworkMemberString = name; d.DialogResult = DialogResult.OK; });
                FormEditECU edit = new FormEditECU { Manufacturers = new List<Manufacturer>() };
                // The NAME button opens FormNAME, copies its NetworkMemberString on OK and
                // disposes the dialog.
                Click(edit, "buttonEditNAME_Click");
                Assert.Equal(name, edit.NetworkMemberString);
                Assert.True(dialog.IsDisposed);
                edit.Dispose();
            });
        }

        [Fact]
        public void Multi_ecu_dialog_lists_the_units_assigned_again()
        {
            OnSta(() =>
            {
                FormMultiECUs form = new FormMultiECUs();
                List<TransmitterSettings> units = new List<TransmitterSettings> { new TransmitterSettings { NetworkName = "A", SourceAddress = 1 } };
                // Assigning EcuConfigs again rebuilds the list from the whole collection, so A is
                // not listed twice.
                form.EcuConfigs = units;
                units.Add(new TransmitterSettings { NetworkName = "B", SourceAddress = 2 });
                form.EcuConfigs = units;
                // The list items are EcuConfiguration objects whose Name combines the network
                // name, the address and empty brackets.
                Assert.Equal(new[] { "A 01 ()", "B 02 ()" }, Field<ListBox>(form, "cb_Configs").Items.Cast<EcuConfiguration>().Select(e => e.Name));
                form.Dispose();
            });
        }

        [Fact]
        public void Name_dialog_round_trips_and_rejects_out_of_range_fields()
        {
            OnSta(() =>
            {
                string xml = new J1939_NetworkMember { IdentityNumber = 77, Function = 3, IndustryGroup = 2, ArbitraryAddressCapable = true }.ToXML_string();
                Assert.Equal(xml, new FormNAME { NetworkMemberString = xml }.NetworkMemberString);
                // IndustryGroup has 3 bits (0 to 7) and ManufacturerCode has 11 bits (0 to 2047),
                // so 8 and 2048 are rejected with an ArgumentException.
                Assert.ThrowsAny<ArgumentException>(() => new FormNAME { NetworkMember = new J1939_NetworkMember { IndustryGroup = 8 } });
                Assert.ThrowsAny<ArgumentException>(() => new FormNAME { NetworkMember = new J1939_NetworkMember { ManufacturerCode = 2048 } });
            });
        }

        [Fact]
        public void Splash_closed_before_it_shows_closes_on_show()
        {
            FormSplash splash = null;
            OnSta(() => splash = new FormSplash());
            // The splash is told to close before it is shown; ShowDialog on a new STA thread must
            // then return on its own within 20 seconds.
            splash.CloseCurrentSplash();
            Thread t = new Thread(() => splash.ShowDialog());
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            Assert.True(t.Join(20000));
        }
        #endregion
    }
}
