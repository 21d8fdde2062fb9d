using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using App.Grid;
using Zaltarix.SAE_J1939.SAE_Items;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    public partial class Zaltarix_MacroEditor
    {
        #region Members the hosts call

        /// <summary>
        /// Takes the ECU chosen in cb_ECU_name and lists its outgoing PGNs and SPNs; with no ECU
        /// chosen both lists are emptied.
        /// </summary>
        void ECU_name_SelectionChangeCommitted()
        {
            cb_PGN_name_Out.Items.Clear();
            cb_SPN_name_Out.Items.Clear();
            if (cb_ECU_name.SelectedIndex < 0 || cb_ECU_name.SelectedIndex >= ecus.Count)
            {
                selectedEcu = null;
                return;
            }
            selectedEcu = ecus[cb_ECU_name.SelectedIndex];
            for (int i = 0; i < selectedEcu.PGN_Collection_Out.Count; i++)
            {
                if (selectedEcu.PGN_Collection_Out[i] is SAE_Item_PGN_Full pgn)
                    cb_PGN_name_Out.Items.Add(pgn);
            }
            for (int i = 0; i < selectedEcu.SPN_Collection_Out.Count; i++)
            {
                if (selectedEcu.SPN_Collection_Out[i] is SAE_Item_SPN_Full spn)
                    cb_SPN_name_Out.Items.Add(spn);
            }
        }

        /// <summary>
        /// One row per step, in order: enable, ECU name, kind, SPN or PGN number, value. Comment
        /// steps are silver, the others white; no row is highlighted afterwards.
        /// </summary>
        internal void BuildMacroView(Macro macro)
        {
            dgv_macroItems.Rows.Clear();
            selectedRow_index = -1;
            for (int i = 0; i < macro.Items.Count; i++)
            {
                MacroItem item = macro.Items[i];
                string number = "";
                if (item is SpnMacroItem spnItem)
                    number = spnItem.SPN_Number.ToString();
                else if (item is PgnMacroItem2 pgnItem)
                    number = pgnItem.PGN_Number.ToString();
                int row = dgv_macroItems.Rows.Add(new object[] { item.Enable, item.ECU_Name, item.MacroEvent.ToString(), number, item.MacroEventValue?.ToString() });
                SetMacroEventStyle(row, item.MacroEvent == MacroEventKind.Comment ? defaultCellStyle : commandCellStyle);
            }
        }

        public void ClearECUs()
        {
            ecus.Clear();
            cb_ECU_name.Items.Clear();
            cb_PGN_name_Out.Items.Clear();
            cb_SPN_name_Out.Items.Clear();
            selectedEcu = null;
        }

        /// <summary>
        /// Empties the macro set in place, since the buttons and gauges editors hold the same
        /// instance, and starts again with one new working macro.
        /// </summary>
        public void ClearAll()
        {
            Macros.Clear();
            tempMacro = new Macro();
            Macros.MacroList.Add(tempMacro);
            InitializeMacroCollection();
            dgv_macroItems.Rows.Clear();
            selectedRow_index = -1;
        }

        /// <summary>
        /// A set that loads becomes the current file and raises MacroSetWasLoaded; otherwise the
        /// list is kept and nothing is raised.
        /// </summary>
        public LoadResultEnum LoadMacroSet(string file)
        {
            LoadResultEnum result = Macros.LoadFromXML(file);
            if (result == LoadResultEnum.OK)
            {
                MacroSetFile = file;
                ShowLoadedMacros();
                MacroSetWasLoaded?.Invoke(this, EventArgs.Empty);
            }
            return result;
        }

        public void LoadMacroSet(XmlNode root)
        {
            Macros.FromXML(root);
            ShowLoadedMacros();
            MacroSetWasLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Save(string file)
        {
            Macros.SaveToXML(file);
            MacroSetFile = file;
        }

        /// <summary>
        /// The first macro of that name becomes the working one; an unknown name changes nothing.
        /// </summary>
        public void EditMacro(EditMacro_EventArgs e)
        {
            Macro macro = Macros.MacroList.FirstOrDefault(m => m.Name == e.MacroName);
            if (macro != null)
                tempMacro = macro;
        }

        public void DisplayCurrentMacro()
        {
            SelectMacroRow();
            BuildMacroView(tempMacro);
            ToggleSelectedMacroEvent(0);
        }

        /// <summary>
        /// The refresh of Design_ShowBitrates: sorted, listed, every step linked to its ECU and
        /// items, the first macro shown. An empty set starts again with one new working macro.
        /// </summary>
        private void ShowLoadedMacros()
        {
            Macros.OrderCollection();
            if (Macros.MacroList.Count > 0)
            {
                InitializeMacroCollection();
                tempMacro = Macros.MacroList[0];
                UpdateDataGridViewItems();
                BuildMacroView(tempMacro);
                ToggleSelectedMacroEvent(0);
            }
            else
            {
                ClearAll();
            }
        }

        #endregion

        #region UI commands

        private void SelectMacroRow()
        {
            foreach (DataGridViewRow row in dgv_macroCollection.Rows)
                row.Selected = row.Tag == tempMacro;
            textBox2.Text = tempMacro.Name;
        }

        private void dgv_macroCollection_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || !(dgv_macroCollection.Rows[e.RowIndex].Tag is Macro macro))
                return;
            tempMacro = macro;
            textBox2.Text = macro.Name;
            BuildMacroView(macro);
        }

        private void NewMacro_Click(object sender, EventArgs e)
        {
            tempMacro = new Macro();
            Macros.MacroList.Add(tempMacro);
            InitializeMacroCollection();
            DisplayCurrentMacro();
        }

        private void RenameMacro_Click(object sender, EventArgs e)
        {
            tempMacro.Name = textBox2.Text;
            InitializeMacroCollection();
            SelectMacroRow();
        }

        private void DeleteMacro_Click(object sender, EventArgs e)
        {
            Macros.MacroList.Remove(tempMacro);
            if (Macros.MacroList.Count == 0)
            {
                ClearAll();
                return;
            }
            tempMacro = Macros.MacroList[0];
            InitializeMacroCollection();
            DisplayCurrentMacro();
        }

        private void dgv_macroItems_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            ToggleSelectedMacroEvent(e.RowIndex);
            checkBox1.Checked = tempMacro.Items[e.RowIndex].Enable;
        }

        /// <summary>
        /// The value a new step of this kind takes from the inputs, as text.
        /// </summary>
        private string StepValue(MacroEventKind kind)
        {
            switch (kind)
            {
                case MacroEventKind.TimeInterval:
                    return numericUpDown1.Value.ToString();
                case MacroEventKind.SelectItems_ECU:
                case MacroEventKind.Transmit_ECU:
                case MacroEventKind.Transmit_PGN:
                case MacroEventKind.Transmit_SPN:
                    return radioButton1.Checked ? "True" : "False";
                case MacroEventKind.SetPGNBytes:
                    return string.Join(";", dgvMessagePattern.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value?.ToString()));
                case MacroEventKind.SendPGN:
                    return null;
                default:
                    return textBox1.Text;
            }
        }

        /// <summary>
        /// Adds a step of the kind after the selected row (at the end with none selected), for the
        /// chosen ECU and, for SPN and PGN kinds, the chosen SPN or PGN.
        /// </summary>
        private void AddStep(MacroEventKind kind)
        {
            if (selectedEcu == null)
                return;
            MacroItem item;
            switch (kind)
            {
                case MacroEventKind.Transmit_SPN:
                case MacroEventKind.SetValue_SPN:
                case MacroEventKind.SetValueAndTransmit_SPN:
                    if (!(cb_SPN_name_Out.SelectedItem is SAE_Item_SPN_Full spn))
                        return;
                    item = new SpnMacroItem() { SPN_Number = spn.SPN_Number, SPN_Full = spn };
                    break;
                case MacroEventKind.Transmit_PGN:
                case MacroEventKind.SendPGN:
                case MacroEventKind.SetPGNBytes:
                    if (!(cb_PGN_name_Out.SelectedItem is SAE_Item_PGN_Full pgn))
                        return;
                    PgnMacroItem2 pgnItem = kind == MacroEventKind.SetPGNBytes ? new PgnMacroItem() : new PgnMacroItem2();
                    pgnItem.PGN_Number = pgn.PGN_Number;
                    pgnItem.PGN_Full = pgn;
                    item = pgnItem;
                    break;
                default:
                    item = new MacroItem();
                    break;
            }
            item.Enable = true;
            item.ECU_SA = selectedEcu.source_address;
            item.ECU_Name = cb_ECU_name.Text;
            item.ECU = selectedEcu;
            item.MacroEvent = kind;
            item.MacroEventValue = StepValue(kind);

            int index = selectedRow_index < 0 ? tempMacro.Items.Count : selectedRow_index + 1;
            tempMacro.Items.Insert(index, item);
            BuildMacroView(tempMacro);
            ToggleSelectedMacroEvent(index);
        }

        private void RemoveStep_Click(object sender, EventArgs e)
        {
            int index = selectedRow_index;
            if (index < 0 || index >= tempMacro.Items.Count)
                return;
            tempMacro.Items.RemoveAt(index);
            BuildMacroView(tempMacro);
            ToggleSelectedMacroEvent(Math.Min(index, tempMacro.Items.Count - 1));
        }

        private void MoveStep(int offset)
        {
            int index = selectedRow_index;
            int target = index + offset;
            if (index < 0 || target < 0 || target >= tempMacro.Items.Count)
                return;
            MacroItem item = tempMacro.Items[index];
            tempMacro.Items.RemoveAt(index);
            tempMacro.Items.Insert(target, item);
            BuildMacroView(tempMacro);
            ToggleSelectedMacroEvent(target);
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (selectedRow_index < 0 || selectedRow_index >= tempMacro.Items.Count)
                return;
            tempMacro.Items[selectedRow_index].Enable = checkBox1.Checked;
            dgv_macroItems[0, selectedRow_index].Value = checkBox1.Checked;
        }

        private void OutItem_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is SAE_Item_SPN_Full spn)
                e.Value = spn.SPN_Number + " " + spn.SpnName;
            else if (e.ListItem is SAE_Item_PGN_Full pgn)
                e.Value = pgn.PGN_Number + " " + pgn.Description?.PGN_Label;
        }

        #endregion

        private Button StepButton(MacroEventKind kind)
        {
            Button button = new Button() { Text = kind.ToString(), Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            button.Click += (sender, e) => AddStep(kind);
            return button;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.dgv_macroCollection = new DataGridView();
            this.column7 = new DataGridViewTextBoxColumn();
            this.textBox2 = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button14 = new Button();
            this.label1 = new Label();
            this.cb_ECU_name = new ComboBox();
            this.label2 = new Label();
            this.cb_PGN_name_Out = new ComboBox();
            this.label3 = new Label();
            this.cb_SPN_name_Out = new ComboBox();
            this.label4 = new Label();
            this.textBox1 = new TextBox();
            this.label5 = new Label();
            this.numericUpDown1 = new NumericUpDown();
            this.panel1 = new Panel();
            this.radioButton1 = new RadioButton();
            this.radioButton2 = new RadioButton();
            this.dgvMessagePattern = new DataGridView();
            this.colPatternByte0 = new DataGridViewTextBoxColumn();
            this.colPatternByte1 = new DataGridViewTextBoxColumn();
            this.colPatternByte2 = new DataGridViewTextBoxColumn();
            this.colPatternByte3 = new DataGridViewTextBoxColumn();
            this.colPatternByte4 = new DataGridViewTextBoxColumn();
            this.colPatternByte5 = new DataGridViewTextBoxColumn();
            this.colPatternByte6 = new DataGridViewTextBoxColumn();
            this.colPatternByte7 = new DataGridViewTextBoxColumn();
            this.dgv_macroItems = new DataGridView();
            this.checkBoxColumn1 = new DataGridViewCheckBoxColumn();
            this.column9 = new DataGridViewTextBoxColumn();
            this.column10 = new DataGridViewTextBoxColumn();
            this.column11 = new DataGridViewTextBoxColumn();
            this.column12 = new DataGridViewTextBoxColumn();
            this.checkBox1 = new CheckBox();
            this.button15 = new Button();
            this.button16 = new Button();
            this.button17 = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_macroCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMessagePattern)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_macroItems)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1: the whole editor, shown only with a valid licence
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2: the macros of the set
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowCount = 5;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            for (int i = 0; i < 4; i++)
                this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel2.Controls.Add(this.dgv_macroCollection, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.textBox2, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.button14, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.button1, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.button2, 0, 4);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.dgv_macroCollection.AllowUserToAddRows = false;
            this.dgv_macroCollection.AllowUserToDeleteRows = false;
            this.dgv_macroCollection.ReadOnly = true;
            this.dgv_macroCollection.RowHeadersVisible = false;
            this.dgv_macroCollection.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgv_macroCollection.Columns.Add(this.column7);
            this.dgv_macroCollection.Dock = DockStyle.Fill;
            this.dgv_macroCollection.Name = "dgv_macroCollection";
            this.dgv_macroCollection.CellClick += new DataGridViewCellEventHandler(this.dgv_macroCollection_CellClick);
            this.column7.HeaderText = "Macro";
            this.column7.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.textBox2.Dock = DockStyle.Fill;
            this.button14.Text = "Rename";
            this.button14.Dock = DockStyle.Fill;
            this.button14.Click += new EventHandler(this.RenameMacro_Click);
            this.button1.Text = "New macro";
            this.button1.Dock = DockStyle.Fill;
            this.button1.Click += new EventHandler(this.NewMacro_Click);
            this.button2.Text = "Delete macro";
            this.button2.Dock = DockStyle.Fill;
            this.button2.Click += new EventHandler(this.DeleteMacro_Click);
            // 
            // tableLayoutPanel3: step inputs, step kinds, the steps of the working macro
            // 
            this.tableLayoutPanel3.ColumnCount = 4;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowCount = 7;
            for (int i = 0; i < 6; i++)
                this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.cb_ECU_name, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.label5, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.numericUpDown1, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.cb_PGN_name_Out, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.label4, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.textBox1, 3, 1);
            this.tableLayoutPanel3.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.cb_SPN_name_Out, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.panel1, 3, 2);
            this.tableLayoutPanel3.Controls.Add(this.dgvMessagePattern, 0, 3);
            this.tableLayoutPanel3.SetColumnSpan(this.dgvMessagePattern, 4);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 4);
            this.tableLayoutPanel3.SetColumnSpan(this.tableLayoutPanel4, 4);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel5, 0, 5);
            this.tableLayoutPanel3.SetColumnSpan(this.tableLayoutPanel5, 4);
            this.tableLayoutPanel3.Controls.Add(this.dgv_macroItems, 0, 6);
            this.tableLayoutPanel3.SetColumnSpan(this.dgv_macroItems, 4);
            this.label1.Text = "ECU";
            this.label1.Anchor = AnchorStyles.Left;
            this.cb_ECU_name.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_ECU_name.Dock = DockStyle.Fill;
            this.cb_ECU_name.Name = "cb_ECU_name";
            this.cb_ECU_name.SelectionChangeCommitted += (sender, e) => this.ECU_name_SelectionChangeCommitted();
            this.label2.Text = "PGN";
            this.label2.Anchor = AnchorStyles.Left;
            this.cb_PGN_name_Out.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_PGN_name_Out.Dock = DockStyle.Fill;
            this.cb_PGN_name_Out.FormattingEnabled = true;
            this.cb_PGN_name_Out.Format += new ListControlConvertEventHandler(this.OutItem_Format);
            this.label3.Text = "SPN";
            this.label3.Anchor = AnchorStyles.Left;
            this.cb_SPN_name_Out.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_SPN_name_Out.Dock = DockStyle.Fill;
            this.cb_SPN_name_Out.FormattingEnabled = true;
            this.cb_SPN_name_Out.Format += new ListControlConvertEventHandler(this.OutItem_Format);
            this.label5.Text = "Interval ms";
            this.label5.Anchor = AnchorStyles.Left;
            this.numericUpDown1.Maximum = 3600000;
            this.numericUpDown1.Value = 100;
            this.numericUpDown1.Dock = DockStyle.Fill;
            this.label4.Text = "Value / text";
            this.label4.Anchor = AnchorStyles.Left;
            this.textBox1.Dock = DockStyle.Fill;
            this.panel1.Height = 24;
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Controls.Add(this.radioButton1);
            this.panel1.Controls.Add(this.radioButton2);
            this.radioButton1.Text = "True";
            this.radioButton1.Checked = true;
            this.radioButton1.AutoSize = true;
            this.radioButton1.Size = new Size(47, 17);
            this.radioButton1.Location = new Point(0, 2);
            this.radioButton2.Text = "False";
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new Point(70, 2);
            // 
            // dgvMessagePattern: the bytes of a SetPGNBytes step, row 0
            // 
            this.dgvMessagePattern.AllowUserToAddRows = false;
            this.dgvMessagePattern.AllowUserToDeleteRows = false;
            this.dgvMessagePattern.RowHeadersVisible = false;
            this.dgvMessagePattern.Height = 48;
            this.dgvMessagePattern.Dock = DockStyle.Fill;
            this.dgvMessagePattern.Columns.AddRange(new DataGridViewColumn[] { this.colPatternByte0, this.colPatternByte1, this.colPatternByte2, this.colPatternByte3, this.colPatternByte4, this.colPatternByte5, this.colPatternByte6, this.colPatternByte7 });
            DataGridViewTextBoxColumn[] byteColumns = { this.colPatternByte0, this.colPatternByte1, this.colPatternByte2, this.colPatternByte3, this.colPatternByte4, this.colPatternByte5, this.colPatternByte6, this.colPatternByte7 };
            for (int i = 0; i < byteColumns.Length; i++)
            {
                byteColumns[i].HeaderText = "Byte " + i;
                byteColumns[i].Name = "colPatternByte" + i;
                byteColumns[i].Width = 50;
            }
            // 
            // tableLayoutPanel4: one button per step kind
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.ColumnCount = 5;
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            MacroEventKind[] kinds = { MacroEventKind.Comment, MacroEventKind.TimeInterval, MacroEventKind.SelectItems_ECU, MacroEventKind.Transmit_ECU, MacroEventKind.Transmit_PGN,
                MacroEventKind.Transmit_SPN, MacroEventKind.SetValue_SPN, MacroEventKind.SetValueAndTransmit_SPN, MacroEventKind.SetPGNBytes, MacroEventKind.SendPGN };
            for (int i = 0; i < kinds.Length; i++)
            {
                this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                this.tableLayoutPanel4.Controls.Add(StepButton(kinds[i]), i % 5, i / 5);
            }
            // 
            // tableLayoutPanel5: commands on the selected step
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.ColumnCount = 4;
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.Dock = DockStyle.Fill;
            this.tableLayoutPanel5.Controls.Add(this.button15, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.button16, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.button17, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.checkBox1, 3, 0);
            this.button15.Text = "Remove step";
            this.button15.AutoSize = true;
            this.button15.Click += new EventHandler(this.RemoveStep_Click);
            this.button16.Text = "Up";
            this.button16.Click += (sender, e) => MoveStep(-1);
            this.button17.Text = "Down";
            this.button17.Click += (sender, e) => MoveStep(1);
            this.checkBox1.Text = "Step enabled";
            this.checkBox1.AutoSize = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            // 
            // dgv_macroItems: row i = tempMacro.Items[i]
            // 
            this.dgv_macroItems.AllowUserToAddRows = false;
            this.dgv_macroItems.AllowUserToDeleteRows = false;
            this.dgv_macroItems.ReadOnly = true;
            this.dgv_macroItems.RowHeadersVisible = false;
            this.dgv_macroItems.Columns.AddRange(new DataGridViewColumn[] { this.checkBoxColumn1, this.column9, this.column10, this.column11, this.column12 });
            this.dgv_macroItems.Dock = DockStyle.Fill;
            this.dgv_macroItems.Name = "dgv_macroItems";
            this.dgv_macroItems.CellClick += new DataGridViewCellEventHandler(this.dgv_macroItems_CellClick);
            this.checkBoxColumn1.HeaderText = "On";
            this.checkBoxColumn1.Width = 40;
            this.column9.HeaderText = "ECU";
            this.column10.HeaderText = "Step";
            this.column10.Width = 160;
            this.column11.HeaderText = "SPN / PGN";
            this.column12.HeaderText = "Value";
            this.column12.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // 
            // Zaltarix_MacroEditor
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "Zaltarix_MacroEditor";
            this.Size = new Size(760, 722);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_macroCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMessagePattern)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_macroItems)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
