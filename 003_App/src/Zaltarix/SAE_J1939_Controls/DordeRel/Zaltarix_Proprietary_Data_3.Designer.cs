using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Grid;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    public partial class Zaltarix_Proprietary_Data_3
    {
        private IContainer components;
        /// <summary>
        /// Start byte, start bit and length (bits) of the current SPN, each a caption and an entry;
        /// enabled outside length mode.
        /// </summary>
        private Label labelStartByte;
        private NumericUpDown numericUpDownStartByte;
        private Label labelStartBit;
        private NumericUpDown numericUpDownStartBit;
        private Label labelLength;
        private NumericUpDown numericUpDownLength;
        /// <summary>
        /// Length in bytes, used in length mode.
        /// </summary>
        private NumericUpDown numericUpDownSPN_Length;
        /// <summary>
        /// Length mode: the SPN is given as whole bytes.
        /// </summary>
        private CheckBox checkBoxUseSPN_Length;
        /// <summary>
        /// A change of the current SPN's layout waits to be applied.
        /// </summary>
        private bool changesPending;
        /// <summary>
        /// Raised while the grids are filled by code, so their selection handlers do nothing.
        /// </summary>
        private bool fillingGrids;
        private Spn currentSpn;
        private ProprietaryDataEntry currentEntry;
        private PgnDefinition currentPgn;
        /// <summary>
        /// PGNs of the current entry (row Tag the PgnDefinition), SPNs of the current PGN (Tag the
        /// Spn) and the entries' source addresses (Tag the entry).
        /// </summary>
        private DataGridView dataGridViewPGN;
        private DataGridView dataGridViewSPN;
        private DataGridView dataGridViewPROP_SA;
        /// <summary>
        /// Number of a new SPN, and source address of a new entry.
        /// </summary>
        private NumericUpDown numericUpDownNewSPN;
        private NumericUpDown numericUpDownNewSA;
        private Button btnAddNewProprietaryData;
        private Button btnCopyCurrent;
        private Button btnSetAvailableSA;
        private Button btnAddSpn;
        private Button btnApply;
        private TableLayoutPanel layout;

        private void InitializeComponent()
        {
            this.components = new Container();
            this.labelStartByte = new Label { Text = "Start byte", AutoSize = true };
            this.numericUpDownStartByte = new NumericUpDown { Maximum = 1784, Width = 60 };
            this.labelStartBit = new Label { Text = "Start bit", AutoSize = true };
            this.numericUpDownStartBit = new NumericUpDown { Maximum = 7, Width = 60 };
            this.labelLength = new Label { Text = "Length (bits)", AutoSize = true };
            this.numericUpDownLength = new NumericUpDown { Minimum = 1, Maximum = 64, Value = 8, Width = 60 };
            this.numericUpDownSPN_Length = new NumericUpDown { Minimum = 1, Maximum = 255, Value = 1, Width = 60, Enabled = false };
            this.checkBoxUseSPN_Length = new CheckBox { Text = "Length in bytes", AutoSize = true };
            this.dataGridViewPGN = NewGrid(true, "PGN");
            this.dataGridViewSPN = NewGrid(true, "SPN", "Name");
            this.dataGridViewPROP_SA = NewGrid(false, "SA");
            this.numericUpDownNewSPN = new NumericUpDown { Minimum = 100, Maximum = 524287, Value = 101, Width = 80 };
            this.numericUpDownNewSA = new NumericUpDown { Maximum = 253, Width = 60 };
            this.btnAddNewProprietaryData = new Button { Text = "Add SA", AutoSize = true };
            this.btnCopyCurrent = new Button { Text = "Copy", AutoSize = true };
            this.btnSetAvailableSA = new Button { Text = "PGN to SA", AutoSize = true };
            this.btnAddSpn = new Button { Text = "Add SPN", AutoSize = true };
            this.btnApply = new Button { Text = "Apply", AutoSize = true };
            this.layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2 };

            this.checkBoxUseSPN_Length.CheckedChanged += this.checkBoxUseSPN_Length_CheckedChanged;
            this.numericUpDownSPN_Length.ValueChanged += this.numericUpDownSPN_Length_ValueChanged;
            this.numericUpDownStartByte.ValueChanged += this.OnLayoutChanged;
            this.numericUpDownStartBit.ValueChanged += this.OnLayoutChanged;
            this.numericUpDownLength.ValueChanged += this.OnLayoutChanged;
            this.dataGridViewPROP_SA.RowEnter += this.dataGridViewPROP_SA_SelectionChanged;
            this.dataGridViewPROP_SA.CellValueChanged += this.OnSaCellValueChanged;
            this.dataGridViewPGN.RowEnter += this.dataGridViewPGN_SelectionChanged;
            this.dataGridViewPGN.RowEnter += this.OnPgnRowEnter;
            this.dataGridViewSPN.RowEnter += this.OnSpnRowEnter;
            this.btnAddNewProprietaryData.Click += this.btnAddNewProprietaryData_Click;
            this.btnCopyCurrent.Click += this.btnCopyCurrent_Click;
            this.btnSetAvailableSA.Click += this.btnSetAvailableSA_Click;
            this.btnAddSpn.Click += (s, e) => this.AddSpnToCurrentPgn();
            this.btnApply.Click += (s, e) =>
            {
                this.SetChanges();
                this.DataChanged?.Invoke(this, System.EventArgs.Empty);
            };

            for (int i = 0; i < 3; i++)
            {
                this.layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3F));
            }
            this.layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.layout.Controls.Add(this.dataGridViewPROP_SA, 0, 0);
            this.layout.Controls.Add(this.dataGridViewPGN, 1, 0);
            this.layout.Controls.Add(this.dataGridViewSPN, 2, 0);
            this.layout.Controls.Add(Row(this.numericUpDownNewSA, this.btnAddNewProprietaryData, this.btnCopyCurrent, this.btnApply), 0, 1);
            this.layout.Controls.Add(Row(this.btnSetAvailableSA), 1, 1);
            this.layout.Controls.Add(Row(this.labelStartByte, this.numericUpDownStartByte, this.labelStartBit, this.numericUpDownStartBit,
                this.labelLength, this.numericUpDownLength, this.checkBoxUseSPN_Length, this.numericUpDownSPN_Length,
                this.numericUpDownNewSPN, this.btnAddSpn), 2, 1);
            this.Controls.Add(this.layout);
            this.Name = nameof(Zaltarix_Proprietary_Data_3);
            this.Size = new Size(700, 450);
        }

        private static DataGridView NewGrid(bool readOnly, params string[] columns)
        {
            DataGridView grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                ReadOnly = readOnly,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false
            };
            foreach (string column in columns)
            {
                grid.Columns.Add(column, column);
            }
            return grid;
        }

        private static FlowLayoutPanel Row(params Control[] controls)
        {
            FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            row.Controls.AddRange(controls);
            return row;
        }
    }
}
