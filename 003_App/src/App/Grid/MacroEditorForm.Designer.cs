namespace App.Grid
{
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class MacroEditorForm
    {
        /// <summary>
        /// Gauge settings, value-mode boxes and OK sit outside buttonLayout, newConditionLayout and
        /// chainingPanel, which SetEditMode enables only in states mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainLayout = new TableLayoutPanel();
            this.gaugeLayout = new TableLayoutPanel();
            this.stateLayout = new TableLayoutPanel();
            this.conditionLayout = new TableLayoutPanel();
            this.buttonLayout = new TableLayoutPanel();
            this.newConditionLayout = new TableLayoutPanel();
            this.bottomLayout = new TableLayoutPanel();
            this.modePanel = new Panel();
            this.chainingPanel = new Panel();
            this.nameLabel = new Label();
            this.gaugeNameBox = new TextBox();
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
            this.valueModeRadio = new RadioButton();
            this.fullModeRadio = new RadioButton();
            this.spnLabel = new Label();
            this.spnNumberUpDown = new NumericUpDown();
            this.spnSourceLabel = new Label();
            this.spnSaUpDown = new NumericUpDown();
            this.stateLabel = new Label();
            this.stateGrid = new DataGridView();
            this.stateTextColumn = new DataGridViewTextBoxColumn();
            this.stateForeColorColumn = new DataGridViewTextBoxColumn();
            this.stateBackColorColumn = new DataGridViewTextBoxColumn();
            this.stateFontSizeColumn = new DataGridViewTextBoxColumn();
            this.macroColumn = new DataGridViewComboBoxColumn();
            this.addStateButton = new Button();
            this.removeStateButton = new Button();
            this.clearStatesButton = new Button();
            this.resetButton = new Button();
            this.conditionLabel = new Label();
            this.andRadio = new RadioButton();
            this.orRadio = new RadioButton();
            this.conditionGrid = new DataGridView();
            this.conditionNumberColumn = new DataGridViewTextBoxColumn();
            this.conditionSaColumn = new DataGridViewTextBoxColumn();
            this.conditionNameColumn = new DataGridViewTextBoxColumn();
            this.conditionTextColumn = new DataGridViewTextBoxColumn();
            this.conditionValueColumn = new DataGridViewTextBoxColumn();
            this.conditionEditColumn = new DataGridViewButtonColumn();
            this.conditionEnabledColumn = new DataGridViewCheckBoxColumn();
            this.spnNumberLabel = new Label();
            this.spnNumberBox = new NumericUpDown();
            this.pgnNumberLabel = new Label();
            this.pgnNumberBox = new NumericUpDown();
            this.spnSaLabel = new Label();
            this.spnSaBox = new NumericUpDown();
            this.availableSaLabel = new Label();
            this.availableSaBox = new NumericUpDown();
            this.fromLabel = new Label();
            this.fromBox = new TextBox();
            this.toLabel = new Label();
            this.toBox = new TextBox();
            this.addSpnConditionButton = new Button();
            this.addPgnConditionButton = new Button();
            this.addSpnAvailableButton = new Button();
            this.moveUpButton = new Button();
            this.removeConditionButton = new Button();
            this.clearConditionsButton = new Button();
            this.okButton = new Button();
            this.colorDialog = new ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.defaultFontSizeBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnNumberUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSaUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stateGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnNumberBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pgnNumberBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSaBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.availableSaBox)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.gaugeLayout.SuspendLayout();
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
            this.mainLayout.Controls.Add(this.gaugeLayout, 0, 0);
            this.mainLayout.Controls.Add(this.stateLayout, 0, 1);
            this.mainLayout.Controls.Add(this.conditionLayout, 0, 2);
            this.mainLayout.Controls.Add(this.bottomLayout, 0, 3);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Name = "mainLayout";
            // 
            // gaugeLayout: the gauge's own settings
            // 
            this.gaugeLayout.AutoSize = true;
            this.gaugeLayout.ColumnCount = 6;
            for (int i = 0; i < 6; i++)
                this.gaugeLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            this.gaugeLayout.RowCount = 4;
            this.gaugeLayout.Dock = DockStyle.Fill;
            this.gaugeLayout.Name = "gaugeLayout";
            this.gaugeLayout.Controls.Add(this.nameLabel, 0, 0);
            this.gaugeLayout.Controls.Add(this.gaugeNameBox, 1, 0);
            this.gaugeLayout.Controls.Add(this.defaultTextLabel, 2, 0);
            this.gaugeLayout.Controls.Add(this.defaultTextBox, 3, 0);
            this.gaugeLayout.Controls.Add(this.modeLabel, 4, 0);
            this.gaugeLayout.Controls.Add(this.modePanel, 5, 0);
            this.gaugeLayout.Controls.Add(this.defaultForeColorLabel, 0, 1);
            this.gaugeLayout.Controls.Add(this.defaultForeColorButton, 1, 1);
            this.gaugeLayout.Controls.Add(this.defaultBackColorButton, 2, 1);
            this.gaugeLayout.Controls.Add(this.headerLabel, 3, 1);
            this.gaugeLayout.Controls.Add(this.headerForeColorButton, 4, 1);
            this.gaugeLayout.Controls.Add(this.headerBackColorButton, 5, 1);
            this.gaugeLayout.Controls.Add(this.defaultFontLabel, 0, 2);
            this.gaugeLayout.Controls.Add(this.defaultFontSizeBox, 1, 2);
            this.gaugeLayout.Controls.Add(this.hideLabel, 2, 2);
            this.gaugeLayout.Controls.Add(this.hideCheckBox, 3, 2);
            this.gaugeLayout.Controls.Add(this.spnLabel, 0, 3);
            this.gaugeLayout.Controls.Add(this.spnNumberUpDown, 1, 3);
            this.gaugeLayout.Controls.Add(this.spnSourceLabel, 2, 3);
            this.gaugeLayout.Controls.Add(this.spnSaUpDown, 3, 3);
            this.nameLabel.Text = "Name";
            this.nameLabel.Anchor = AnchorStyles.Left;
            this.nameLabel.MinimumSize = new Size(36, 0);
            this.gaugeNameBox.Dock = DockStyle.Fill;
            this.gaugeNameBox.Name = "gaugeNameBox";
            this.defaultTextLabel.Text = "Default text";
            this.defaultTextLabel.Anchor = AnchorStyles.Left;
            this.defaultTextLabel.MinimumSize = new Size(68, 0);
            this.defaultTextBox.Dock = DockStyle.Fill;
            this.defaultTextBox.Name = "defaultTextBox";
            this.modeLabel.Text = "Mode";
            this.modeLabel.Anchor = AnchorStyles.Left;
            this.modeLabel.MinimumSize = new Size(33, 0);
            // 
            // modePanel: the two mode radio buttons share this container
            // 
            this.modePanel.Dock = DockStyle.Fill;
            this.modePanel.Height = 24;
            this.modePanel.Controls.Add(this.valueModeRadio);
            this.modePanel.Controls.Add(this.fullModeRadio);
            this.valueModeRadio.Text = "Value";
            this.valueModeRadio.Location = new Point(0, 2);
            this.valueModeRadio.AutoSize = true;
            this.valueModeRadio.Size = new Size(52, 17);
            this.valueModeRadio.Name = "valueModeRadio";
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
            this.spnNumberUpDown.Maximum = 524287;
            this.spnNumberUpDown.Dock = DockStyle.Fill;
            this.spnNumberUpDown.Name = "spnNumberUpDown";
            this.spnSourceLabel.Text = "SA";
            this.spnSourceLabel.Anchor = AnchorStyles.Left;
            this.spnSaUpDown.Maximum = 255;
            this.spnSaUpDown.Dock = DockStyle.Fill;
            this.spnSaUpDown.Name = "spnSaUpDown";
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
            this.stateLayout.Controls.Add(this.stateGrid, 0, 1);
            this.stateLayout.Controls.Add(this.buttonLayout, 0, 2);
            this.stateLayout.Dock = DockStyle.Fill;
            this.stateLayout.Name = "stateLayout";
            this.stateLabel.Text = "States (the first met is shown)";
            this.stateLabel.AutoSize = true;
            // 
            // stateGrid: one row per state, Tag = StateCondition
            // 
            this.stateGrid.AllowUserToAddRows = false;
            this.stateGrid.AllowUserToDeleteRows = false;
            this.stateGrid.Columns.AddRange(new DataGridViewColumn[] { this.stateTextColumn, this.stateForeColorColumn, this.stateBackColorColumn, this.stateFontSizeColumn, this.macroColumn });
            this.stateGrid.Dock = DockStyle.Fill;
            this.stateGrid.Name = "stateGrid";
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
            this.buttonLayout.Controls.Add(this.addStateButton, 0, 0);
            this.buttonLayout.Controls.Add(this.removeStateButton, 1, 0);
            this.buttonLayout.Controls.Add(this.clearStatesButton, 2, 0);
            this.buttonLayout.Controls.Add(this.resetButton, 3, 0);
            this.buttonLayout.Controls.Add(this.addSpnConditionButton, 4, 0);
            this.buttonLayout.Controls.Add(this.addPgnConditionButton, 5, 0);
            this.buttonLayout.Controls.Add(this.addSpnAvailableButton, 6, 0);
            this.buttonLayout.Controls.Add(this.moveUpButton, 7, 0);
            this.buttonLayout.Controls.Add(this.removeConditionButton, 8, 0);
            this.buttonLayout.Controls.Add(this.clearConditionsButton, 9, 0);
            this.addStateButton.Text = "Add state";
            this.addStateButton.AutoSize = true;
            this.addStateButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.addStateButton.Name = "addStateButton";
            this.removeStateButton.Text = "Remove state";
            this.removeStateButton.AutoSize = true;
            this.removeStateButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.removeStateButton.Name = "removeStateButton";
            this.clearStatesButton.Text = "Clear states";
            this.clearStatesButton.AutoSize = true;
            this.clearStatesButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.clearStatesButton.Name = "clearStatesButton";
            this.resetButton.Text = "Reset";
            this.resetButton.AutoSize = true;
            this.resetButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.resetButton.Name = "resetButton";
            this.addSpnConditionButton.Text = "Add SPN value";
            this.addSpnConditionButton.AutoSize = true;
            this.addSpnConditionButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.addSpnConditionButton.Name = "addSpnConditionButton";
            this.addPgnConditionButton.Text = "Add PGN active";
            this.addPgnConditionButton.AutoSize = true;
            this.addPgnConditionButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.addPgnConditionButton.Name = "addPgnConditionButton";
            this.addSpnAvailableButton.Text = "Add SPN available";
            this.addSpnAvailableButton.AutoSize = true;
            this.addSpnAvailableButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.addSpnAvailableButton.Name = "addSpnAvailableButton";
            this.moveUpButton.Text = "Move up";
            this.moveUpButton.AutoSize = true;
            this.moveUpButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.moveUpButton.Name = "moveUpButton";
            this.removeConditionButton.Text = "Remove condition";
            this.removeConditionButton.AutoSize = true;
            this.removeConditionButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.removeConditionButton.Name = "removeConditionButton";
            this.clearConditionsButton.Text = "Clear conditions";
            this.clearConditionsButton.AutoSize = true;
            this.clearConditionsButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.clearConditionsButton.Name = "clearConditionsButton";
            // 
            // conditionLayout: chaining, the conditions of the current state, new-condition inputs
            // 
            this.conditionLayout.ColumnCount = 1;
            this.conditionLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.conditionLayout.RowCount = 3;
            this.conditionLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.conditionLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.conditionLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.conditionLayout.Controls.Add(this.chainingPanel, 0, 0);
            this.conditionLayout.Controls.Add(this.conditionGrid, 0, 1);
            this.conditionLayout.Controls.Add(this.newConditionLayout, 0, 2);
            this.conditionLayout.Dock = DockStyle.Fill;
            this.conditionLayout.Name = "conditionLayout";
            // 
            // chainingPanel: the AND/OR chaining of the current state
            // 
            this.chainingPanel.Dock = DockStyle.Fill;
            this.chainingPanel.Height = 24;
            this.chainingPanel.Controls.Add(this.conditionLabel);
            this.chainingPanel.Controls.Add(this.andRadio);
            this.chainingPanel.Controls.Add(this.orRadio);
            this.conditionLabel.Text = "Conditions, chained by";
            this.conditionLabel.Location = new Point(0, 5);
            this.conditionLabel.AutoSize = true;
            this.andRadio.Text = "AND";
            this.andRadio.Location = new Point(140, 2);
            this.andRadio.AutoSize = true;
            this.andRadio.Size = new Size(46, 17);
            this.andRadio.Name = "andRadio";
            this.orRadio.Text = "OR";
            this.orRadio.Location = new Point(200, 2);
            this.orRadio.AutoSize = true;
            this.orRadio.Name = "orRadio";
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
            // newConditionLayout: inputs of a new condition
            // 
            this.newConditionLayout.AutoSize = true;
            this.newConditionLayout.ColumnCount = 6;
            for (int i = 0; i < 6; i++)
                this.newConditionLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            this.newConditionLayout.RowCount = 2;
            this.newConditionLayout.Dock = DockStyle.Fill;
            this.newConditionLayout.Name = "newConditionLayout";
            this.newConditionLayout.Controls.Add(this.spnNumberLabel, 0, 0);
            this.newConditionLayout.Controls.Add(this.spnNumberBox, 1, 0);
            this.newConditionLayout.Controls.Add(this.spnSaLabel, 2, 0);
            this.newConditionLayout.Controls.Add(this.spnSaBox, 3, 0);
            this.newConditionLayout.Controls.Add(this.fromLabel, 4, 0);
            this.newConditionLayout.Controls.Add(this.fromBox, 5, 0);
            this.newConditionLayout.Controls.Add(this.pgnNumberLabel, 0, 1);
            this.newConditionLayout.Controls.Add(this.pgnNumberBox, 1, 1);
            this.newConditionLayout.Controls.Add(this.availableSaLabel, 2, 1);
            this.newConditionLayout.Controls.Add(this.availableSaBox, 3, 1);
            this.newConditionLayout.Controls.Add(this.toLabel, 4, 1);
            this.newConditionLayout.Controls.Add(this.toBox, 5, 1);
            this.spnNumberLabel.Text = "SPN";
            this.spnNumberLabel.Anchor = AnchorStyles.Left;
            this.spnNumberBox.Maximum = 524287;
            this.spnNumberBox.Dock = DockStyle.Fill;
            this.spnNumberBox.Name = "spnNumberBox";
            this.spnSaLabel.Text = "SA of SPN value";
            this.spnSaLabel.Anchor = AnchorStyles.Left;
            this.spnSaLabel.MinimumSize = new Size(91, 0);
            this.spnSaBox.Maximum = 255;
            this.spnSaBox.Dock = DockStyle.Fill;
            this.spnSaBox.Name = "spnSaBox";
            this.fromLabel.Text = "From";
            this.fromLabel.Anchor = AnchorStyles.Left;
            this.fromBox.Dock = DockStyle.Fill;
            this.fromBox.Name = "fromBox";
            this.pgnNumberLabel.Text = "PGN";
            this.pgnNumberLabel.Anchor = AnchorStyles.Left;
            this.pgnNumberBox.Maximum = 262143;
            this.pgnNumberBox.Dock = DockStyle.Fill;
            this.pgnNumberBox.Name = "pgnNumberBox";
            this.availableSaLabel.Text = "SA of PGN / SPN available";
            this.availableSaLabel.Anchor = AnchorStyles.Left;
            this.availableSaLabel.MinimumSize = new Size(145, 0);
            this.availableSaBox.Maximum = 255;
            this.availableSaBox.Dock = DockStyle.Fill;
            this.availableSaBox.Name = "availableSaBox";
            this.toLabel.Text = "To";
            this.toLabel.Anchor = AnchorStyles.Left;
            this.toBox.Dock = DockStyle.Fill;
            this.toBox.Name = "toBox";
            // 
            // bottomLayout: OK
            // 
            this.bottomLayout.AutoSize = true;
            this.bottomLayout.ColumnCount = 1;
            this.bottomLayout.Dock = DockStyle.Fill;
            this.bottomLayout.Controls.Add(this.okButton, 0, 0);
            this.okButton.Text = "OK";
            this.okButton.Anchor = AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Name = "okButton";
            // 
            // events
            // 
            this.gaugeNameBox.TextChanged += new System.EventHandler(this.OnGaugeNameChanged);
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
            this.spnNumberUpDown.ValueChanged += new System.EventHandler(this.OnSpnNumberChanged);
            this.spnSaUpDown.ValueChanged += new System.EventHandler(this.OnSpnSaChanged);
            this.hideCheckBox.CheckedChanged += new System.EventHandler(this.OnHideChanged);
            this.valueModeRadio.Click += new System.EventHandler(this.OnToggleEditModeClick);
            this.fullModeRadio.Click += new System.EventHandler(this.OnToggleEditModeClick);
            this.fullModeRadio.CheckedChanged += new System.EventHandler(this.OnEditModeCheckedChanged);
            this.stateGrid.CellClick += new DataGridViewCellEventHandler(this.OnStateCellClick);
            this.stateGrid.CellEndEdit += new DataGridViewCellEventHandler(this.OnStateGridCellChanged);
            this.stateGrid.RowEnter += new DataGridViewCellEventHandler(this.OnStateRowSelected);
            this.stateGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnStateCellDirtyChanged);
            this.stateGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.OnEditingControlShowing);
            this.conditionGrid.CellValueChanged += new DataGridViewCellEventHandler(this.OnConditionCellEdited);
            this.conditionGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnCurrentCellDirtyChanged);
            this.conditionGrid.RowHeaderMouseClick += (sender, e) => this.OnConditionRowHeaderClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
            this.conditionGrid.CellClick += new DataGridViewCellEventHandler(this.OnConditionRowHeaderClick);
            this.conditionGrid.CellContentClick += new DataGridViewCellEventHandler(this.OnConditionCellClick);
            this.addStateButton.Click += new System.EventHandler(this.OnAddStateClick);
            this.removeStateButton.Click += new System.EventHandler(this.OnRemoveStateClick);
            this.clearStatesButton.Click += new System.EventHandler(this.OnClearStatesClick);
            this.resetButton.Click += new System.EventHandler(this.OnResetClick);
            this.addSpnConditionButton.Click += new System.EventHandler(this.OnAddSpnConditionClick);
            this.addPgnConditionButton.Click += new System.EventHandler(this.OnAddPgnConditionClick);
            this.addSpnAvailableButton.Click += new System.EventHandler(this.OnAddSpnOnlyConditionClick);
            this.moveUpButton.Click += new System.EventHandler(this.OnMoveConditionUpClick);
            this.removeConditionButton.Click += new System.EventHandler(this.OnRemoveConditionClick);
            this.clearConditionsButton.Click += new System.EventHandler(this.OnClearConditionsClick);
            this.okButton.Click += new System.EventHandler(this.OnCreateOutputClick);
            // 
            // MacroEditorForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(960, 680);
            this.Controls.Add(this.mainLayout);
            this.Name = "MacroEditorForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Gauge";
            ((System.ComponentModel.ISupportInitialize)(this.defaultFontSizeBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnNumberUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSaUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stateGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnNumberBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pgnNumberBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnSaBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.availableSaBox)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.gaugeLayout.ResumeLayout(false);
            this.gaugeLayout.PerformLayout();
            this.stateLayout.ResumeLayout(false);
            this.stateLayout.PerformLayout();
            this.conditionLayout.ResumeLayout(false);
            this.conditionLayout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
