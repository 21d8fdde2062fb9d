namespace LanveNix {
    partial class FormZaltarixGraph {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormZaltarixGraph));
            this.zaltarix_Graph1 = new Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_Graph();
            this.SuspendLayout();
            // 
            // zaltarix_Graph1
            // 
            this.zaltarix_Graph1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zaltarix_Graph1.GroupRulesString = "";
            this.zaltarix_Graph1.J1939_Controller = null;
            this.zaltarix_Graph1.Location = new System.Drawing.Point(0, 0);
            this.zaltarix_Graph1.Name = "zaltarix_Graph1";
            this.zaltarix_Graph1.SelectedGroupRule = "";
            this.zaltarix_Graph1.Size = new System.Drawing.Size(979, 627);
            this.zaltarix_Graph1.TabIndex = 0;
            this.zaltarix_Graph1.TaskIsRunning = false;
            // 
            // FormZaltarixGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(979, 627);
            this.Controls.Add(this.zaltarix_Graph1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormZaltarixGraph";
            this.Text = "Graph";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.form1_FormClosing);
            this.ResumeLayout(false);
        }

        #endregion

        private Zaltarix.SAE_J1939_Controls.DordeRel.Zaltarix_Graph zaltarix_Graph1;
    }
}
