/*
 * Shows the nodes from a DBC import in a grid for review. The caller assigns NodesDBC before
 * showing the form, and the grid binds to that list. AutoGenerateColumns is off, so only the three
 * columns set up here appear, each tied by DataPropertyName to SourceAddress, Name or UseNode. The
 * address column is read-only, and rows can be neither added nor deleted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LanveNix
{
    /// <summary>
    /// Review of the nodes a DBC import found: for each source address the user chooses whether
    /// the node is used and what its ECU is called. Edits go straight into the nodes.
    /// </summary>
    public class FormNodesDBC : Form
    {
        private List<CAN_DbcNode> _NodesDBC;

        private DataGridView dataGridViewNodes;
        private DataGridViewTextBoxColumn columnSourceAddress;
        private DataGridViewTextBoxColumn columnName;
        private DataGridViewCheckBoxColumn columnUseNode;
        private Button buttonOK;

        public FormNodesDBC()
        {
            InitializeComponent();
        }

        public List<CAN_DbcNode> NodesDBC
        {
            get { return _NodesDBC; }
            set
            {
                _NodesDBC = value;
                // Binding the grid to the caller's own list is what lets ticking Use or renaming
                // an ECU change the nodes themselves.
                dataGridViewNodes.DataSource = value;
            }
        }

        private void FormNodesDBC_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A cell still being edited is written into its node before the window goes.
            dataGridViewNodes.EndEdit();
        }

        private void InitializeComponent()
        {
            this.dataGridViewNodes = new DataGridView();
            this.columnSourceAddress = new DataGridViewTextBoxColumn();
            this.columnName = new DataGridViewTextBoxColumn();
            this.columnUseNode = new DataGridViewCheckBoxColumn();
            this.buttonOK = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewNodes)).BeginInit();
            this.SuspendLayout();
            // 
            // columnSourceAddress
            // 
            this.columnSourceAddress.DataPropertyName = "SourceAddress";
            this.columnSourceAddress.HeaderText = "Source address";
            this.columnSourceAddress.Name = "columnSourceAddress";
            this.columnSourceAddress.ReadOnly = true;
            // 
            // columnName
            // 
            this.columnName.DataPropertyName = "Name";
            this.columnName.HeaderText = "ECU name";
            this.columnName.Name = "columnName";
            this.columnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // 
            // columnUseNode
            // 
            this.columnUseNode.DataPropertyName = "UseNode";
            this.columnUseNode.HeaderText = "Use";
            this.columnUseNode.Name = "columnUseNode";
            // 
            // dataGridViewNodes
            // 
            this.dataGridViewNodes.AllowUserToAddRows = false;
            this.dataGridViewNodes.AllowUserToDeleteRows = false;
            this.dataGridViewNodes.AutoGenerateColumns = false;
            this.dataGridViewNodes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewNodes.Columns.AddRange(new DataGridViewColumn[] { this.columnSourceAddress, this.columnName, this.columnUseNode });
            this.dataGridViewNodes.Location = new Point(12, 12);
            this.dataGridViewNodes.Name = "dataGridViewNodes";
            this.dataGridViewNodes.RowHeadersVisible = false;
            this.dataGridViewNodes.Size = new Size(400, 230);
            this.dataGridViewNodes.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.BackColor = Color.LightGreen;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Location = new Point(338, 250);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(74, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // FormNodesDBC
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(424, 285);
            this.Controls.Add(this.dataGridViewNodes);
            this.Controls.Add(this.buttonOK);
            this.MinimizeBox = false;
            this.Name = "FormNodesDBC";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DBC nodes";
            this.FormClosing += new FormClosingEventHandler(this.FormNodesDBC_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewNodes)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
