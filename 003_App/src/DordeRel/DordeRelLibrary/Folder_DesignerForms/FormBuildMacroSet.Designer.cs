using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zaltarix.SAE_J1939_Controls.DordeRel;

namespace DordeRel.DordeRelLibrary.Folder_DesignerForms
{
    public class FormBuildMacroSet : Form
    {
        private System.ComponentModel.IContainer components;

        public FormBuildMacroSet()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Zaltarix Component Deklarationen


        Zaltarix_MacroEditor _zaltarix_MacroEditor;

        #endregion
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBuildMacroSet));
            this._zaltarix_MacroEditor = new Zaltarix_MacroEditor();
            this.SuspendLayout();
            // 
            // zaltarix_MacroEditor
            // 
            this._zaltarix_MacroEditor.Dock = DockStyle.Fill;
            this._zaltarix_MacroEditor.Location = new Point(0, 0);
            this._zaltarix_MacroEditor.Name = "zaltarix_MacroEditor";
            this._zaltarix_MacroEditor.Size = new System.Drawing.Size(800, 761);
            this._zaltarix_MacroEditor.TabIndex = 0;
            // 
            // FormBuildMacroSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 761);
            this.Controls.Add(this._zaltarix_MacroEditor);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormBuildMacroSet";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Unibus 32 Bit Macro Manager";
            this.ResumeLayout(false);

        }
    }
}
