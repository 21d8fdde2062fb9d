/*
 * Shows one macro editor control in a window that can be hidden and reopened, and relays the
 * editor's state and commands to the caller. The constructor builds and docks the editor and wires
 * both event handlers, so every forwarding member depends on that having run first. Load calls
 * replace the editor's macro set and then return whatever set the editor holds afterwards. When
 * the editor reports a finished load, the form raises its own MacroSetWasLoaded event.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using AssemblyLoading;
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939_Controls;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.DordeRel;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace LanveNix
{
    /// <summary>
    /// Window that wraps one Zaltarix_MacroEditor filling the client area; every public member here
    /// passes straight through to that editor.
    /// </summary>
    public class FormMacroBuilder : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Zaltarix_MacroEditor zaltarix_MacroEditorTop1;

        public FormMacroBuilder()
        {
            InitializeComponent();
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string MacroSetFile
        {
            get
            {
                return this.zaltarix_MacroEditorTop1.MacroSetFile;
            }
        }
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public SetOfMacros Macros
        {
            get
            {
                // Returns null instead of throwing when the editor field is unset, unlike the
                // other forwarding members.
                if (zaltarix_MacroEditorTop1 == null)
                    return null;
                else
                    return zaltarix_MacroEditorTop1.Macros;
            }
        }
        /// <summary>
        /// Raised by forwarding the editor's own load notification, so the sender is the editor and
        /// not this form.
        /// </summary>
        [System.ComponentModel.Category("Zaltarix")]
        public event EventHandler MacroSetWasLoaded;

        public Zaltarix_J1939_MultiController J1939_MultiController
        {
            get
            {
                return this.zaltarix_MacroEditorTop1.J1939_MultiController;
            }
            set
            {
                this.zaltarix_MacroEditorTop1.J1939_MultiController = value;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can add ECUs by name and address.
        /// </summary>
        internal void AddEcu(string name, byte address)
        {
            this.zaltarix_MacroEditorTop1.AddECU(name, address);
        }
        public void SelectECU(int ecu)
        {
            this.zaltarix_MacroEditorTop1.SelectECU(ecu);
        }
        public void Clear()
        {
            // Removes the ECU list first and then clears the rest of the editor's content.
            this.zaltarix_MacroEditorTop1.ClearECUs();
            this.zaltarix_MacroEditorTop1.ClearAll();
        }
        private void FormMacroBuilder_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the user only hides the form, so the instance and its editor keep their
            // ECUs and macros and can be shown again without rebuilding them. Any other close,
            // such as application exit or shutdown, goes ahead.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            this.Hide();
        }
        /// <summary>
        /// The load result is not checked here, so the caller gets the editor's macro set as it
        /// stands after the attempt.
        /// </summary>
        public SetOfMacros LoadMacroSet(string file)
        {
            LoadResultEnum ret = zaltarix_MacroEditorTop1.LoadMacroSet(file);
            return this.zaltarix_MacroEditorTop1.Macros;
        }
        public SetOfMacros LoadMacroSet(XmlNode root)
        {
            // A null root leaves the editor untouched and returns its current macros, which the
            // buttons and gauges editors then share.
            if (root == null)
                return this.zaltarix_MacroEditorTop1.Macros;
            this.zaltarix_MacroEditorTop1.LoadMacroSet(root);
            return this.zaltarix_MacroEditorTop1.Macros;
        }

        private void zaltarix_MacroEditorTop1_MacroSetWasLoaded(object sender, EventArgs e)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            EventHandler h = this.MacroSetWasLoaded;
            if (h == null)
                return;
            h(sender, e);
        }
        public void Save(string file)
        {
            this.zaltarix_MacroEditorTop1.Save(file);
        }
        public void EditMacro(EditMacro_EventArgs e)
        {
            this.zaltarix_MacroEditorTop1.EditMacro(e);
        }
        public void DisplayCurrentMacro()
        {
            this.zaltarix_MacroEditorTop1.DisplayCurrentMacro();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout where the docked editor fills a 760x722 client area, and where both
        /// event subscriptions are made, so neither handler runs before the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMacroBuilder));
            this.zaltarix_MacroEditorTop1 = new Zaltarix_MacroEditor();
            this.SuspendLayout();
            // 
            // zaltarix_MacroEditorTop1
            // 
            this.zaltarix_MacroEditorTop1.Dock = DockStyle.Fill;
            this.zaltarix_MacroEditorTop1.Location = new System.Drawing.Point(0, 0);
            this.zaltarix_MacroEditorTop1.Name = StringTable.Get(6263);
            this.zaltarix_MacroEditorTop1.Size = new System.Drawing.Size(760, 722);
            this.zaltarix_MacroEditorTop1.TabIndex = 0;
            this.zaltarix_MacroEditorTop1.MacroSetWasLoaded += new EventHandler(this.zaltarix_MacroEditorTop1_MacroSetWasLoaded);
            // 
            // FormMacroBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 722);
            this.Controls.Add(this.zaltarix_MacroEditorTop1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.Get(400))));
            this.Name = StringTable.Get(6300);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringTable.Get(6333);
            this.FormClosing += new FormClosingEventHandler(this.FormMacroBuilder_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
