using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Grid;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    public partial class Zaltarix_Proprietary_Data_3
    {
        private IContainer cb227a44f0f9d5a908cfdf317333010d4;
        /// <summary>
        /// Start byte, start bit and length (bits) of the current SPN, each a caption and an entry;
        /// enabled outside length mode.
        /// </summary>
        private Label c09b8379d5c75a31635adc20fc167f159;
        private NumericUpDown cde6f95eb1a747f6030dfd07e168dfdec;
        private Label cd5f0d16df6ff0fe2033e8bae4b954611;
        private NumericUpDown cc324c1052f73368167d19c167e14afa3;
        private Label c9b116b448eb06293fc206e6b4b6d707c;
        private NumericUpDown cbeee0fbf5e8fcf2eedbeec6085a42eac;
        /// <summary>
        /// Length in bytes, used in length mode.
        /// </summary>
        private NumericUpDown c2afb7a26bef21d1b75691f08ee377123;
        /// <summary>
        /// Length mode: the SPN is given as whole bytes.
        /// </summary>
        private CheckBox cdb095c725eb565969f10e48da544b27e;
        /// <summary>
        /// A change of the current SPN's layout waits to be applied.
        /// </summary>
        private bool ce56e89f596e6220bf676a72cee506d71;
        /// <summary>
        /// Raised while the grids are filled by code, so their selection handlers do nothing.
        /// </summary>
        private bool cf0d6e5f09d4f0cb69aecf7310c61da35;
        private Spn c724dff34b5bb0b53964657ee310d6697;
        private ProprietaryDataEntry cf6e707454c8942a3323cb6b6cee5f4eb;
        private PgnDefinition cc8f6c417743a083c9ba11e345dc96578;
        /// <summary>
        /// PGNs of the current entry (row Tag the PgnDefinition), SPNs of the current PGN (Tag the
        /// Spn) and the entries' source addresses (Tag the entry).
        /// </summary>
        private DataGridView cd918a1c4c27760848c9b6f091cb73d8e;
        private DataGridView cebc8c151f7b6d6dc89987ae0b4b1fd53;
        private DataGridView cf0fcb1272a3f3ececc3a361083a8f9bf;
        /// <summary>
        /// Number of a new SPN, and source address of a new entry.
        /// </summary>
        private NumericUpDown c778b1a81402cf0cef77635dacf89e855;
        private NumericUpDown c5e9ed8af68b392c85e4f28472b654a3b;
        private Button btnAddNewProprietaryData;
        private Button btnCopyCurrent;
        private Button btnSetAvailableSA;
        private Button btnAddSpn;
        private Button btnApply;
        private TableLayoutPanel layout;

        private void InitializeComponent()
        {
            this.cb227a44f0f9d5a908cfdf317333010d4 = new Container();
            this.c09b8379d5c75a31635adc20fc167f159 = new Label { Text = "Start byte", AutoSize = true };
            this.cde6f95eb1a747f6030dfd07e168dfdec = new NumericUpDown { Maximum = 1784, Width = 60 };
            this.cd5f0d16df6ff0fe2033e8bae4b954611 = new Label { Text = "Start bit", AutoSize = true };
            this.cc324c1052f73368167d19c167e14afa3 = new NumericUpDown { Maximum = 7, Width = 60 };
            this.c9b116b448eb06293fc206e6b4b6d707c = new Label { Text = "Length (bits)", AutoSize = true };
            this.cbeee0fbf5e8fcf2eedbeec6085a42eac = new NumericUpDown { Minimum = 1, Maximum = 64, Value = 8, Width = 60 };
            this.c2afb7a26bef21d1b75691f08ee377123 = new NumericUpDown { Minimum = 1, Maximum = 255, Value = 1, Width = 60, Enabled = false };
            this.cdb095c725eb565969f10e48da544b27e = new CheckBox { Text = "Length in bytes", AutoSize = true };
            this.cd918a1c4c27760848c9b6f091cb73d8e = NewGrid(true, "PGN");
            this.cebc8c151f7b6d6dc89987ae0b4b1fd53 = NewGrid(true, "SPN", "Name");
            this.cf0fcb1272a3f3ececc3a361083a8f9bf = NewGrid(false, "SA");
            this.c778b1a81402cf0cef77635dacf89e855 = new NumericUpDown { Minimum = 100, Maximum = 524287, Value = 101, Width = 80 };
            this.c5e9ed8af68b392c85e4f28472b654a3b = new NumericUpDown { Maximum = 253, Width = 60 };
            this.btnAddNewProprietaryData = new Button { Text = "Add SA", AutoSize = true };
            this.btnCopyCurrent = new Button { Text = "Copy", AutoSize = true };
            this.btnSetAvailableSA = new Button { Text = "PGN to SA", AutoSize = true };
            this.btnAddSpn = new Button { Text = "Add SPN", AutoSize = true };
            this.btnApply = new Button { Text = "Apply", AutoSize = true };
            this.layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2 };

            this.cdb095c725eb565969f10e48da544b27e.CheckedChanged += this.checkBoxUseSPN_Length_CheckedChanged;
            this.c2afb7a26bef21d1b75691f08ee377123.ValueChanged += this.numericUpDownSPN_Length_ValueChanged;
            this.cde6f95eb1a747f6030dfd07e168dfdec.ValueChanged += this.OnLayoutChanged;
            this.cc324c1052f73368167d19c167e14afa3.ValueChanged += this.OnLayoutChanged;
            this.cbeee0fbf5e8fcf2eedbeec6085a42eac.ValueChanged += this.OnLayoutChanged;
            this.cf0fcb1272a3f3ececc3a361083a8f9bf.RowEnter += this.dataGridViewPROP_SA_SelectionChanged;
            this.cf0fcb1272a3f3ececc3a361083a8f9bf.CellValueChanged += this.OnSaCellValueChanged;
            this.cd918a1c4c27760848c9b6f091cb73d8e.RowEnter += this.dataGridViewPGN_SelectionChanged;
            this.cd918a1c4c27760848c9b6f091cb73d8e.RowEnter += this.OnPgnRowEnter;
            this.cebc8c151f7b6d6dc89987ae0b4b1fd53.RowEnter += this.OnSpnRowEnter;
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
            this.layout.Controls.Add(this.cf0fcb1272a3f3ececc3a361083a8f9bf, 0, 0);
            this.layout.Controls.Add(this.cd918a1c4c27760848c9b6f091cb73d8e, 1, 0);
            this.layout.Controls.Add(this.cebc8c151f7b6d6dc89987ae0b4b1fd53, 2, 0);
            this.layout.Controls.Add(Row(this.c5e9ed8af68b392c85e4f28472b654a3b, this.btnAddNewProprietaryData, this.btnCopyCurrent, this.btnApply), 0, 1);
            this.layout.Controls.Add(Row(this.btnSetAvailableSA), 1, 1);
            this.layout.Controls.Add(Row(this.c09b8379d5c75a31635adc20fc167f159, this.cde6f95eb1a747f6030dfd07e168dfdec, this.cd5f0d16df6ff0fe2033e8bae4b954611, this.cc324c1052f73368167d19c167e14afa3,
                this.c9b116b448eb06293fc206e6b4b6d707c, this.cbeee0fbf5e8fcf2eedbeec6085a42eac, this.cdb095c725eb565969f10e48da544b27e, this.c2afb7a26bef21d1b75691f08ee377123,
                this.c778b1a81402cf0cef77635dacf89e855, this.btnAddSpn), 2, 1);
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
