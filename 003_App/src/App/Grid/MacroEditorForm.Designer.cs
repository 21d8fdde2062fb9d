namespace App.Grid
{
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class MacroEditorForm
    {
        /// <summary>
        /// Gauge settings, value-mode boxes and OK sit outside buttonLayout, settingsLayout and
        /// backPanel, which SetEditMode enables only in states mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainLayout = new TableLayoutPanel();
            this.colorLayout = new TableLayoutPanel();
            this.stateLayout = new TableLayoutPanel();
            this.conditionLayout = new TableLayoutPanel();
            this.buttonLayout = new TableLayoutPanel();
            this.settingsLayout = new TableLayoutPanel();
            this.bottomLayout = new TableLayoutPanel();
            this.valuePanel = new Panel();
            this.backPanel = new Panel();
            this.nameLabel = new Label();
            this.macroNameBox = new TextBox();
            this.defaultTextLabel = new Label();
            this.defaultTextBox = new TextBox();
            this.defaultForeColorLabel = new Label();
            this.defaultForeColorButton = new Button();
            this.defaultBackColorButton = new Button();
            this.headerLabel = new Label();
            this.headerForeColorButton = new Button();
            this.headerBackColorButton = new Button();
            this.defaultFontLabel = new Label();
            this.defaultFontSizeBox = new NumericUpDown();
            this.hideLabel = new Label();
            this.hideCheckBox = new CheckBox();
            this.modeLabel = new Label();
            this.defaultRadioButton = new RadioButton();
            this.fullModeRadio = new RadioButton();
            this.spnLabel = new Label();
            this.minValueUpDown = new NumericUpDown();
            this.spnSourceLabel = new Label();
            this.maxValueUpDown = new NumericUpDown();
            this.stateLabel = new Label();
            this.macroGrid = new DataGridView();
            this.stateTextColumn = new DataGridViewTextBoxColumn();
            this.stateForeColorColumn = new DataGridViewTextBoxColumn();
            this.stateBackColorColumn = new DataGridViewTextBoxColumn();
            this.stateFontSizeColumn = new DataGridViewTextBoxColumn();
            this.macroColumn = new DataGridViewComboBoxColumn();
            this.saveButton = new Button();
            this.removeStateButton = new Button();
            this.editStateButton = new Button();
            this.cancelButton = new Button();
            this.conditionLabel = new Label();
            this.stateRadio = new RadioButton();
            this.conditionRadio = new RadioButton();
            this.conditionGrid = new DataGridView();
            this.conditionNumberColumn = new DataGridViewTextBoxColumn();
            this.conditionSaColumn = new DataGridViewTextBoxColumn();
            this.conditionNameColumn = new DataGridViewTextBoxColumn();
            this.conditionTextColumn = new DataGridViewTextBoxColumn();
            this.conditionValueColumn = new DataGridViewTextBoxColumn();
            this.conditionEditColumn = new DataGridViewButtonColumn();
            this.conditionEnabledColumn = new DataGridViewCheckBoxColumn();
            this.pgnLabel = new Label();
            this.pgnNumberBox = new NumericUpDown();
            this.valueLabel = new Label();
            this.stateNumberBox = new NumericUpDown();
            this.previewLabel = new Label();
            this.priorityBox = new NumericUpDown();
            this.fontSizeLabel = new Label();
            this.fontSizeBox = new NumericUpDown();
            this.colorLabel = new Label();
            this.nameBox = new TextBox();
            this.macroLabel = new Label();
            this.conditionTextBox = new TextBox();
            this.conditionAddButton = new Button();
            this.editButton = new Button();
            this.conditionEditButton = new Button();
            this.moveUpButton = new Button();
            this.deleteButton = new Button();
            this.stateApplyButton = new Button();
            this.macroSaveButton = new Button();
            this.colorDialog = new ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.defaultFontSizeBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minValueUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxValueUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.macroGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pgnNumberBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stateNumberBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.priorityBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontSizeBox)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.colorLayout.SuspendLayout();
            this.stateLayout.SuspendLayout();
            this.conditionLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout: gauge settings, states, conditions, OK
            // 
            this.mainLayout.ColumnCount = 1;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.RowCount = 4;
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 60F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.mainLayout.Controls.Add(this.colorLayout, 0, 0);
            this.mainLayout.Controls.Add(this.stateLayout, 0, 1);
            this.mainLayout.Controls.Add(this.conditionLayout, 0, 2);
            this.mainLayout.Controls.Add(this.bottomLayout, 0, 3);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Name = "mainLayout";
            // 
            // colorLayout: the gauge's own settings
            // 
            this.colorLayout.AutoSize = true;
            this.colorLayout.ColumnCount = 6;
            for (int i = 0; i < 6; i++)
                this.colorLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            this.colorLayout.RowCount = 4;
            this.colorLayout.Dock = DockStyle.Fill;
            this.colorLayout.Name = "colorLayout";
            this.colorLayout.Controls.Add(this.nameLabel, 0, 0);
            this.colorLayout.Controls.Add(this.macroNameBox, 1, 0);
            this.colorLayout.Controls.Add(this.defaultTextLabel, 2, 0);
            this.colorLayout.Controls.Add(this.defaultTextBox, 3, 0);
            this.colorLayout.Controls.Add(this.modeLabel, 4, 0);
            this.colorLayout.Controls.Add(this.valuePanel, 5, 0);
            this.colorLayout.Controls.Add(this.defaultForeColorLabel, 0, 1);
            this.colorLayout.Controls.Add(this.defaultForeColorButton, 1, 1);
            this.colorLayout.Controls.Add(this.defaultBackColorButton, 2, 1);
            this.colorLayout.Controls.Add(this.headerLabel, 3, 1);
            this.colorLayout.Controls.Add(this.headerForeColorButton, 4, 1);
            this.colorLayout.Controls.Add(this.headerBackColorButton, 5, 1);
            this.colorLayout.Controls.Add(this.defaultFontLabel, 0, 2);
            this.colorLayout.Controls.Add(this.defaultFontSizeBox, 1, 2);
            this.colorLayout.Controls.Add(this.hideLabel, 2, 2);
            this.colorLayout.Controls.Add(this.hideCheckBox, 3, 2);
            this.colorLayout.Controls.Add(this.spnLabel, 0, 3);
            this.colorLayout.Controls.Add(this.minValueUpDown, 1, 3);
            this.colorLayout.Controls.Add(this.spnSourceLabel, 2, 3);
            this.colorLayout.Controls.Add(this.maxValueUpDown, 3, 3);
            this.nameLabel.Text = "Name";
            this.nameLabel.Anchor = AnchorStyles.Left;
            this.nameLabel.MinimumSize = new Size(36, 0);
            this.macroNameBox.Dock = DockStyle.Fill;
            this.macroNameBox.Name = "macroNameBox";
            this.defaultTextLabel.Text = "Default text";
            this.defaultTextLabel.Anchor = AnchorStyles.Left;
            this.defaultTextLabel.MinimumSize = new Size(68, 0);
            this.defaultTextBox.Dock = DockStyle.Fill;
            this.defaultTextBox.Name = "defaultTextBox";
            this.modeLabel.Text = "Mode";
            this.modeLabel.Anchor = AnchorStyles.Left;
            this.modeLabel.MinimumSize = new Size(33, 0);
            // 
            // valuePanel: the two mode radio buttons share this container
            // 
            this.valuePanel.Dock = DockStyle.Fill;
            this.valuePanel.Height = 24;
            this.valuePanel.Controls.Add(this.defaultRadioButton);
            this.valuePanel.Controls.Add(this.fullModeRadio);
            this.defaultRadioButton.Text = "Value";
            this.defaultRadioButton.Location = new Point(0, 2);
            this.defaultRadioButton.AutoSize = true;
            this.defaultRadioButton.Size = new Size(52, 17);
            this.defaultRadioButton.Name = "defaultRadioButton";
            this.fullModeRadio.Text = "States";
            this.fullModeRadio.Location = new Point(60, 2);
            this.fullModeRadio.AutoSize = true;
            this.fullModeRadio.Name = "fullModeRadio";
            this.defaultForeColorLabel.Text = "Default colours";
            this.defaultForeColorLabel.Anchor = AnchorStyles.Left;
            this.defaultForeColorLabel.MinimumSize = new Size(87, 0);
            this.defaultForeColorButton.Text = "Text";
            this.defaultForeColorButton.Dock = DockStyle.Fill;
            this.defaultForeColorButton.Name = "defaultForeColorButton";
            this.defaultBackColorButton.Text = "Back";
            this.defaultBackColorButton.Dock = DockStyle.Fill;
            this.defaultBackColorButton.Name = "defaultBackColorButton";
            this.headerLabel.Text = "Header colours";
            this.headerLabel.Anchor = AnchorStyles.Left;
            this.headerLabel.MinimumSize = new Size(88, 0);
            this.headerForeColorButton.Text = "Text";
            this.headerForeColorButton.Dock = DockStyle.Fill;
            this.headerForeColorButton.Name = "headerForeColorButton";
            this.headerBackColorButton.Text = "Back";
            this.headerBackColorButton.Dock = DockStyle.Fill;
            this.headerBackColorButton.Name = "headerBackColorButton";
            this.defaultFontLabel.Text = "Default font size";
            this.defaultFontLabel.Anchor = AnchorStyles.Left;
            this.defaultFontLabel.MinimumSize = new Size(93, 0);
            this.defaultFontSizeBox.Minimum = 1;
            this.defaultFontSizeBox.Maximum = 100;
            this.defaultFontSizeBox.Value = 11;
            this.defaultFontSizeBox.Dock = DockStyle.Fill;
            this.defaultFontSizeBox.Name = "defaultFontSizeBox";
            this.hideLabel.Text = "Hide";
            this.hideLabel.Anchor = AnchorStyles.Left;
            this.hideCheckBox.Name = "hideCheckBox";
            this.spnLabel.Text = "SPN";
            this.spnLabel.Anchor = AnchorStyles.Left;
            this.minValueUpDown.Maximum = 524287;
            this.minValueUpDown.Dock = DockStyle.Fill;
            this.minValueUpDown.Name = "minValueUpDown";
            this.spnSourceLabel.Text = "SA";
            this.spnSourceLabel.Anchor = AnchorStyles.Left;
            this.maxValueUpDown.Maximum = 255;
            this.maxValueUpDown.Dock = DockStyle.Fill;
            this.maxValueUpDown.Name = "maxValueUpDown";
            // 
            // stateLayout: the states grid and its buttons
            // 
            this.stateLayout.ColumnCount = 1;
            this.stateLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.stateLayout.RowCount = 3;
            this.stateLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.stateLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.stateLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.stateLayout.Controls.Add(this.stateLabel, 0, 0);
            this.stateLayout.Controls.Add(this.macroGrid, 0, 1);
            this.stateLayout.Controls.Add(this.buttonLayout, 0, 2);
            this.stateLayout.Dock = DockStyle.Fill;
            this.stateLayout.Name = "stateLayout";
            this.stateLabel.Text = "States (the first met is shown)";
            this.stateLabel.AutoSize = true;
            // 
            // macroGrid: one row per state, Tag = StateCondition
            // 
            this.macroGrid.AllowUserToAddRows = false;
            this.macroGrid.AllowUserToDeleteRows = false;
            this.macroGrid.Columns.AddRange(new DataGridViewColumn[] { this.stateTextColumn, this.stateForeColorColumn, this.stateBackColorColumn, this.stateFontSizeColumn, this.macroColumn });
            this.macroGrid.Dock = DockStyle.Fill;
            this.macroGrid.Name = "macroGrid";
            this.stateTextColumn.HeaderText = "Text";
            this.stateTextColumn.Name = "stateTextColumn";
            this.stateForeColorColumn.HeaderText = "Text colour";
            this.stateForeColorColumn.Name = "stateForeColorColumn";
            this.stateForeColorColumn.ReadOnly = true;
            this.stateBackColorColumn.HeaderText = "Back colour";
            this.stateBackColorColumn.Name = "stateBackColorColumn";
            this.stateBackColorColumn.ReadOnly = true;
            this.stateFontSizeColumn.HeaderText = "Font size";
            this.stateFontSizeColumn.Name = "stateFontSizeColumn";
            this.macroColumn.HeaderText = "Macro";
            this.macroColumn.Name = "macroColumn";
            this.macroColumn.Width = 160;
            // 
            // buttonLayout: state and condition commands
            // 
            this.buttonLayout.AutoSize = true;
            this.buttonLayout.ColumnCount = 10;
            this.buttonLayout.RowCount = 1;
            this.buttonLayout.Dock = DockStyle.Fill;
            this.buttonLayout.Name = "buttonLayout";
            this.buttonLayout.Controls.Add(this.saveButton, 0, 0);
            this.buttonLayout.Controls.Add(this.removeStateButton, 1, 0);
            this.buttonLayout.Controls.Add(this.editStateButton, 2, 0);
            this.buttonLayout.Controls.Add(this.cancelButton, 3, 0);
            this.buttonLayout.Controls.Add(this.conditionAddButton, 4, 0);
            this.buttonLayout.Controls.Add(this.editButton, 5, 0);
            this.buttonLayout.Controls.Add(this.conditionEditButton, 6, 0);
            this.buttonLayout.Controls.Add(this.moveUpButton, 7, 0);
            this.buttonLayout.Controls.Add(this.deleteButton, 8, 0);
            this.buttonLayout.Controls.Add(this.stateApplyButton, 9, 0);
            this.saveButton.Text = "Add state";
            this.saveButton.AutoSize = true;
            this.saveButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.saveButton.Name = "saveButton";
            this.removeStateButton.Text = "Remove state";
            this.removeStateButton.AutoSize = true;
            this.removeStateButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.removeStateButton.Name = "removeStateButton";
            this.editStateButton.Text = "Clear states";
            this.editStateButton.AutoSize = true;
            this.editStateButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.editStateButton.Name = "editStateButton";
            this.cancelButton.Text = "Reset";
            this.cancelButton.AutoSize = true;
            this.cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.cancelButton.Name = "cancelButton";
            this.conditionAddButton.Text = "Add SPN value";
            this.conditionAddButton.AutoSize = true;
            this.conditionAddButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.conditionAddButton.Name = "conditionAddButton";
            this.editButton.Text = "Add PGN active";
            this.editButton.AutoSize = true;
            this.editButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.editButton.Name = "editButton";
            this.conditionEditButton.Text = "Add SPN available";
            this.conditionEditButton.AutoSize = true;
            this.conditionEditButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.conditionEditButton.Name = "conditionEditButton";
            this.moveUpButton.Text = "Move up";
            this.moveUpButton.AutoSize = true;
            this.moveUpButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.moveUpButton.Name = "moveUpButton";
            this.deleteButton.Text = "Remove condition";
            this.deleteButton.AutoSize = true;
            this.deleteButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.deleteButton.Name = "deleteButton";
            this.stateApplyButton.Text = "Clear conditions";
            this.stateApplyButton.AutoSize = true;
            this.stateApplyButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.stateApplyButton.Name = "stateApplyButton";
            // 
            // conditionLayout: chaining, the conditions of the current state, new-condition inputs
            // 
            this.conditionLayout.ColumnCount = 1;
            this.conditionLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.conditionLayout.RowCount = 3;
            this.conditionLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.conditionLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.conditionLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.conditionLayout.Controls.Add(this.backPanel, 0, 0);
            this.conditionLayout.Controls.Add(this.conditionGrid, 0, 1);
            this.conditionLayout.Controls.Add(this.settingsLayout, 0, 2);
            this.conditionLayout.Dock = DockStyle.Fill;
            this.conditionLayout.Name = "conditionLayout";
            // 
            // backPanel: the AND/OR chaining of the current state
            // 
            this.backPanel.Dock = DockStyle.Fill;
            this.backPanel.Height = 24;
            this.backPanel.Controls.Add(this.conditionLabel);
            this.backPanel.Controls.Add(this.stateRadio);
            this.backPanel.Controls.Add(this.conditionRadio);
            this.conditionLabel.Text = "Conditions, chained by";
            this.conditionLabel.Location = new Point(0, 5);
            this.conditionLabel.AutoSize = true;
            this.stateRadio.Text = "AND";
            this.stateRadio.Location = new Point(140, 2);
            this.stateRadio.AutoSize = true;
            this.stateRadio.Size = new Size(46, 17);
            this.stateRadio.Name = "stateRadio";
            this.conditionRadio.Text = "OR";
            this.conditionRadio.Location = new Point(200, 2);
            this.conditionRadio.AutoSize = true;
            this.conditionRadio.Name = "conditionRadio";
            // 
            // conditionGrid: row i = Conditions[i] of the current state
            // 
            this.conditionGrid.AllowUserToAddRows = false;
            this.conditionGrid.AllowUserToDeleteRows = false;
            this.conditionGrid.Columns.AddRange(new DataGridViewColumn[] { this.conditionNumberColumn, this.conditionSaColumn, this.conditionNameColumn, this.conditionTextColumn, this.conditionValueColumn, this.conditionEditColumn, this.conditionEnabledColumn });
            this.conditionGrid.Dock = DockStyle.Fill;
            this.conditionGrid.Name = "conditionGrid";
            this.conditionNumberColumn.HeaderText = "Number";
            this.conditionNumberColumn.Name = "conditionNumberColumn";
            this.conditionNumberColumn.ReadOnly = true;
            this.conditionSaColumn.HeaderText = "SA";
            this.conditionSaColumn.Name = "conditionSaColumn";
            this.conditionNameColumn.HeaderText = "Name";
            this.conditionNameColumn.Name = "conditionNameColumn";
            this.conditionNameColumn.ReadOnly = true;
            this.conditionNameColumn.Width = 180;
            this.conditionTextColumn.HeaderText = "Type";
            this.conditionTextColumn.Name = "conditionTextColumn";
            this.conditionTextColumn.ReadOnly = true;
            this.conditionValueColumn.HeaderText = "Condition";
            this.conditionValueColumn.Name = "conditionValueColumn";
            this.conditionValueColumn.ReadOnly = true;
            this.conditionEditColumn.HeaderText = "";
            this.conditionEditColumn.Name = "conditionEditColumn";
            this.conditionEnabledColumn.HeaderText = "Enabled";
            this.conditionEnabledColumn.Name = "conditionEnabledColumn";
            // 
            // settingsLayout: inputs of a new condition
            // 
            this.settingsLayout.AutoSize = true;
            this.settingsLayout.ColumnCount = 6;
            for (int i = 0; i < 6; i++)
                this.settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            this.settingsLayout.RowCount = 2;
            this.settingsLayout.Dock = DockStyle.Fill;
            this.settingsLayout.Name = "settingsLayout";
            this.settingsLayout.Controls.Add(this.pgnLabel, 0, 0);
            this.settingsLayout.Controls.Add(this.pgnNumberBox, 1, 0);
            this.settingsLayout.Controls.Add(this.previewLabel, 2, 0);
            this.settingsLayout.Controls.Add(this.priorityBox, 3, 0);
            this.settingsLayout.Controls.Add(this.colorLabel, 4, 0);
            this.settingsLayout.Controls.Add(this.nameBox, 5, 0);
            this.settingsLayout.Controls.Add(this.valueLabel, 0, 1);
            this.settingsLayout.Controls.Add(this.stateNumberBox, 1, 1);
            this.settingsLayout.Controls.Add(this.fontSizeLabel, 2, 1);
            this.settingsLayout.Controls.Add(this.fontSizeBox, 3, 1);
            this.settingsLayout.Controls.Add(this.macroLabel, 4, 1);
            this.settingsLayout.Controls.Add(this.conditionTextBox, 5, 1);
            this.pgnLabel.Text = "SPN";
            this.pgnLabel.Anchor = AnchorStyles.Left;
            this.pgnNumberBox.Maximum = 524287;
            this.pgnNumberBox.Dock = DockStyle.Fill;
            this.pgnNumberBox.Name = "pgnNumberBox";
            this.previewLabel.Text = "SA of SPN value";
            this.previewLabel.Anchor = AnchorStyles.Left;
            this.previewLabel.MinimumSize = new Size(91, 0);
            this.priorityBox.Maximum = 255;
            this.priorityBox.Dock = DockStyle.Fill;
            this.priorityBox.Name = "priorityBox";
            this.colorLabel.Text = "From";
            this.colorLabel.Anchor = AnchorStyles.Left;
            this.nameBox.Dock = DockStyle.Fill;
            this.nameBox.Name = "nameBox";
            this.valueLabel.Text = "PGN";
            this.valueLabel.Anchor = AnchorStyles.Left;
            this.stateNumberBox.Maximum = 262143;
            this.stateNumberBox.Dock = DockStyle.Fill;
            this.stateNumberBox.Name = "stateNumberBox";
            this.fontSizeLabel.Text = "SA of PGN / SPN available";
            this.fontSizeLabel.Anchor = AnchorStyles.Left;
            this.fontSizeLabel.MinimumSize = new Size(145, 0);
            this.fontSizeBox.Maximum = 255;
            this.fontSizeBox.Dock = DockStyle.Fill;
            this.fontSizeBox.Name = "fontSizeBox";
            this.macroLabel.Text = "To";
            this.macroLabel.Anchor = AnchorStyles.Left;
            this.conditionTextBox.Dock = DockStyle.Fill;
            this.conditionTextBox.Name = "conditionTextBox";
            // 
            // bottomLayout: OK
            // 
            this.bottomLayout.AutoSize = true;
            this.bottomLayout.ColumnCount = 1;
            this.bottomLayout.Dock = DockStyle.Fill;
            this.bottomLayout.Controls.Add(this.macroSaveButton, 0, 0);
            this.macroSaveButton.Text = "OK";
            this.macroSaveButton.Anchor = AnchorStyles.Right;
            this.macroSaveButton.DialogResult = DialogResult.OK;
            this.macroSaveButton.Name = "macroSaveButton";
            // 
            // events
            // 
            this.macroNameBox.TextChanged += new System.EventHandler(this.OnStateNameChanged);
            this.defaultTextBox.TextChanged += new System.EventHandler(this.OnDefaultTextChanged);
            this.defaultForeColorButton.Click += new System.EventHandler(this.OnDefaultForeColorClick);
            this.defaultForeColorButton.BackColorChanged += new System.EventHandler(this.OnUpdateReadableForeColor);
            this.defaultBackColorButton.Click += new System.EventHandler(this.OnDefaultBackColorClick);
            this.defaultBackColorButton.BackColorChanged += new System.EventHandler(this.OnUpdateReadableForeColor);
            this.headerForeColorButton.Click += new System.EventHandler(this.OnHeaderForeColorClick);
            this.headerForeColorButton.BackColorChanged += new System.EventHandler(this.OnUpdateReadableForeColor);
            this.headerBackColorButton.Click += new System.EventHandler(this.OnHeaderBackColorClick);
            this.headerBackColorButton.BackColorChanged += new System.EventHandler(this.OnUpdateReadableForeColor);
            this.defaultFontSizeBox.ValueChanged += new System.EventHandler(this.OnDefaultFontSizeChanged);
            this.minValueUpDown.ValueChanged += new System.EventHandler(this.OnSpnNumberChanged);
            this.maxValueUpDown.ValueChanged += new System.EventHandler(this.OnSpnSaChanged);
            this.hideCheckBox.CheckedChanged += new System.EventHandler(this.OnHideChanged);
            this.defaultRadioButton.Click += new System.EventHandler(this.OnToggleEditModeClick);
            this.fullModeRadio.Click += new System.EventHandler(this.OnToggleEditModeClick);
            this.fullModeRadio.CheckedChanged += new System.EventHandler(this.OnEditModeCheckedChanged);
            this.macroGrid.CellClick += new DataGridViewCellEventHandler(this.OnStateCellClick);
            this.macroGrid.CellEndEdit += new DataGridViewCellEventHandler(this.OnStateGridCellChanged);
            this.macroGrid.RowEnter += new DataGridViewCellEventHandler(this.OnStateRowSelected);
            this.macroGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnCurrentCellDirtyChanged2);
            this.macroGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.OnEditingControlShowing);
            this.conditionGrid.CellValueChanged += new DataGridViewCellEventHandler(this.OnConditionCellEdited);
            this.conditionGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnCurrentCellDirtyChanged);
            this.conditionGrid.RowHeaderMouseClick += (sender, e) => this.OnConditionRowHeaderClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
            this.conditionGrid.CellClick += new DataGridViewCellEventHandler(this.OnConditionRowHeaderClick);
            this.conditionGrid.CellContentClick += new DataGridViewCellEventHandler(this.OnConditionCellClick);
            this.saveButton.Click += new System.EventHandler(this.OnAddStateClick);
            this.removeStateButton.Click += new System.EventHandler(this.OnRemoveStateClick);
            this.editStateButton.Click += new System.EventHandler(this.OnClearStatesClick);
            this.cancelButton.Click += new System.EventHandler(this.OnResetClick);
            this.conditionAddButton.Click += new System.EventHandler(this.OnAddSpnConditionClick);
            this.editButton.Click += new System.EventHandler(this.OnAddPgnConditionClick);
            this.conditionEditButton.Click += new System.EventHandler(this.OnAddSpnOnlyConditionClick);
            this.moveUpButton.Click += new System.EventHandler(this.OnMoveConditionUpClick);
            this.deleteButton.Click += new System.EventHandler(this.OnRemoveConditionClick);
            this.stateApplyButton.Click += new System.EventHandler(this.OnClearConditionsClick);
            this.macroSaveButton.Click += new System.EventHandler(this.OnCreateOutputClick);
            // 
            // MacroEditorForm
            // 
            this.AcceptButton = this.macroSaveButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(960, 680);
            this.Controls.Add(this.mainLayout);
            this.Name = "MacroEditorForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gauge";
            ((System.ComponentModel.ISupportInitialize)(this.defaultFontSizeBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minValueUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxValueUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.macroGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pgnNumberBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stateNumberBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.priorityBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontSizeBox)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.colorLayout.ResumeLayout(false);
            this.colorLayout.PerformLayout();
            this.stateLayout.ResumeLayout(false);
            this.stateLayout.PerformLayout();
            this.conditionLayout.ResumeLayout(false);
            this.conditionLayout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
