/*
 * Edits one gauge's display definition. Setting GaugeXml parses the XML through
 * DisplayItem.FromXmlString and fills the header, default and mode controls. It then adds each
 * state to stateGrid with its colours, font size and macro name. The Macros setter fills the macro
 * combo column that AddStateRow checks names against, so Macros has to be assigned before
 * GaugeXml. State and condition rows keep their model object in the row Tag, so colour and macro
 * edits change those objects in place. Empty SPN or PGN names are requested from subscribers of
 * the two description events, with a string table entry as the fallback.
 */
namespace App.Grid
{
    using Zaltarix.SAE_J1939_Controls.DordeRel;
    using Zaltarix.SAE_J1939;
    using SAE_Declaration = Zaltarix.SAE_J1939.SAE_Declaration;
    using Zaltarix.SAE_J1939_Controls;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class MacroEditorForm : Form
    {
        private const string NoMacroText = "No macro";
        /// <summary>
        /// Assigned only through the Macros property; may stay null, which FillMacroList tolerates
        /// by adding only the fixed first combo item.
        /// </summary>
        private SetOfMacros macros;
        /// <summary>
        /// The state most recently passed to AddStateRow; after LoadMacro it is the last state in
        /// displayItem.States.
        /// </summary>
        private StateCondition currentState;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel stateLayout;
        private System.Windows.Forms.TableLayoutPanel conditionLayout;
        private System.Windows.Forms.Button addStateButton;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Button addPgnConditionButton;
        private System.Windows.Forms.DataGridView stateGrid;
        private System.Windows.Forms.Label stateLabel;
        private System.Windows.Forms.TableLayoutPanel buttonLayout;
        private System.Windows.Forms.Button removeConditionButton;
        private System.Windows.Forms.Button moveUpButton;
        private System.Windows.Forms.Button moveDownButton;
        private System.Windows.Forms.DataGridView conditionGrid;
        private System.Windows.Forms.Panel previewPanel;
        private System.Windows.Forms.TableLayoutPanel newConditionLayout;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.NumericUpDown availableSaBox;
        private System.Windows.Forms.Button clearStatesButton;
        private System.Windows.Forms.NumericUpDown pgnNumberBox;
        private System.Windows.Forms.NumericUpDown spnNumberBox;
        private System.Windows.Forms.TextBox fromBox;
        private System.Windows.Forms.Button removeStateButton;
        private System.Windows.Forms.NumericUpDown spnSaBox;
        private System.Windows.Forms.Label defaultTextLabel;
        private System.Windows.Forms.TableLayoutPanel gaugeLayout;
        private System.Windows.Forms.NumericUpDown spnNumberUpDown;
        private System.Windows.Forms.NumericUpDown spnSaUpDown;
        private System.Windows.Forms.Label spnSourceLabel;
        private System.Windows.Forms.Label availableSaLabel;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.Label fromLabel;
        private System.Windows.Forms.TextBox gaugeNameBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateTextColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateForeColorColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateBackColorColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateFontSizeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateSampleColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn stateLabelColumn;
        private System.Windows.Forms.Button defaultForeColorButton;
        private System.Windows.Forms.CheckBox hideCheckBox;
        private System.Windows.Forms.Button addSpnConditionButton;
        private System.Windows.Forms.Button addSpnAvailableButton;
        private System.Windows.Forms.Button headerBackColorButton;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.TableLayoutPanel conditionButtonLayout;
        private System.Windows.Forms.Button headerForeColorButton;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.Button defaultBackColorButton;
        private System.Windows.Forms.Label pgnNumberLabel;
        private System.Windows.Forms.Label hideLabel;
        private System.Windows.Forms.NumericUpDown defaultFontSizeBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionNumberColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionSourceColumn;
        private System.Windows.Forms.TableLayoutPanel bottomLayout;
        private System.Windows.Forms.Label toLabel;
        private System.Windows.Forms.TextBox defaultTextBox;
        private System.Windows.Forms.Label defaultForeColorLabel;
        private System.Windows.Forms.Label defaultFontLabel;
        private System.Windows.Forms.Button clearConditionsButton;
        private System.Windows.Forms.Label conditionLabel;
        private System.Windows.Forms.TextBox toBox;
        private System.Windows.Forms.Label spnLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionNameColumn;
        private System.Windows.Forms.RadioButton fullModeRadio;
        private System.Windows.Forms.RadioButton valueModeRadio;
        private System.Windows.Forms.Label modeLabel;
        private System.Windows.Forms.TableLayoutPanel stateEditLayout;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Panel modePanel;
        private System.Windows.Forms.TableLayoutPanel previewLayout;
        private System.Windows.Forms.Panel chainingPanel;
        private System.Windows.Forms.Label spnSaLabel;
        private System.Windows.Forms.RadioButton orRadio;
        private System.Windows.Forms.RadioButton andRadio;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionSaColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionPgnColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionTextColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionStatusColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionLabelColumn;
        private System.Windows.Forms.DataGridViewButtonColumn conditionEditColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn conditionEnabledColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionValueColumn;
        private System.Windows.Forms.DataGridViewButtonColumn stateDeleteColumn;
        private System.Windows.Forms.DataGridViewButtonColumn stateEditColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionCodeColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn macroColumn;
        private System.Windows.Forms.Label spnNumberLabel;
        private System.Windows.Forms.Button okButton;
        /// <summary>
        /// Replaced on every LoadMacro; the StateCondition objects tagged on stateGrid rows belong
        /// to its States list, so grid edits change this object.
        /// </summary>
        private DisplayItem displayItem = new DisplayItem();
        /// <summary>
        /// Holds the string exactly as last assigned; the getter does not rebuild it from the
        /// edited controls.
        /// </summary>
        private string gaugeXml = "";
        private int selectedConditionIndex = -1;
        private DataGridViewCellStyle highlightStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle plainStyle = new DataGridViewCellStyle();

        public MacroEditorForm()
        {
            InitializeComponent();
            // Shared style objects, so every cell given one of them shows the same background; the
            // colours are set once here.
            highlightStyle.BackColor = Color.Yellow;
            plainStyle.BackColor = Color.White;
        }

        internal SetOfMacros Macros
        {
            get => macros;
            set
            {
                // Each assignment appends names to macroColumn.Items without removing the items
                // already there.
                macros = value;
                FillMacroList();
            }
        }

        /// <summary>
        /// An event to send To macro Editor.
        /// The SPN_DescriptionEventArgs arg gives a SPN number on input. 
        /// If the event is handled, a string description  of the SPN could send on output.
        /// </summary>
        public event SAE_Declaration.SPN_DescriptionEventHandler SpnDescriptionRequested;

        public event SAE_Declaration.PGN_DescriptionEventHandler PgnDescriptionRequested;

        public string GaugeXml
        {
            get => gaugeXml;
            // Assigning reloads the whole form at once, so Macros must already be set for the
            // parser and the macro combo check.
            set { gaugeXml = value; LoadMacro(value); }
        }

        /// <summary>
        /// Fire event SPN_Description if any subscribers.
        /// </summary>
        private SAE_Declaration.SPN_DescriptionEventArgs RaiseSpnDescription(uint spnNumber)
        {
            // Returns null when nobody is subscribed, and callers turn that into a fallback name
            // with ?. and ??. Otherwise the same args object goes to the handlers and is returned,
            // so the caller reads whatever SPN_Name a handler wrote; with several handlers, the
            // last write wins.
            if (SpnDescriptionRequested != null)
            {
                var args = new SAE_Declaration.SPN_DescriptionEventArgs()
                {
                    SPN_Number = spnNumber
                };
                SpnDescriptionRequested(args);
                return args;
            }
            else
                return null;
        }

        /// <summary>
        /// Fire event PGN_Description if any subscribers.
        /// </summary>
        private SAE_Declaration.PGN_DescriptionEventArgs RaisePgnDescription(uint pgnNumber)
        {
            // Same pattern as RaiseSpnDescription, for a PGN number; callers read PGN_Label from
            // the returned object.
            if (PgnDescriptionRequested != null)
            {
                var args = new SAE_Declaration.PGN_DescriptionEventArgs()
                {
                    PGN_Number = pgnNumber
                };
                PgnDescriptionRequested(args);
                return args;
            }
            else
                return null;
        }

        private void FillMacroList()
        {
            // Always the first combo item, even with no macros. AddStateRow also assigns this
            // entry to a state whose macro name is not in the list.
            _ = macroColumn.Items.Add(StringTable.Get(16618 ));
            // SetsOfMacros may empty
            if (macros != null)
            {
                // Called before the loop, so names are added in whatever order the collection has
                // after this call.
                macros.OrderCollection();
                for (int i = 0; i < Macros.MacroList.Count; i++)
                {
                    _ = macroColumn.Items.Add(Macros.MacroList[i].Name);
                }
            }
        }

        private void AddStateRow(StateCondition state)
        {
            // Column 0 gets the state text. Columns 1 and 2 are colour swatches, column 3 is the
            // font size and column 4 is the macro combo; later code addresses them by these
            // indexes.
            int rowIndex = stateGrid.Rows.Add(new Object[] {state.StateText });
            stateGrid[1, rowIndex].Value = StringTable.Get(16635);
            // The swatch shows the state colour as its background, with text coloured by
            // GetReadableForeColor so the fixed label stays legible on any chosen colour.
            stateGrid[1, rowIndex].Style.BackColor = state.ForeColor;
            stateGrid[1, rowIndex].Style.ForeColor = Zaltarix_Graph.GetReadableForeColor(stateGrid[1, rowIndex].Style.BackColor);
            stateGrid[2, rowIndex].Value = StringTable.Get(16635);
            stateGrid[2, rowIndex].Style.BackColor = state.BackColor;
            stateGrid[2, rowIndex].Style.ForeColor = Zaltarix_Graph.GetReadableForeColor(stateGrid[2, rowIndex].Style.BackColor);
            // The row keeps a reference to the state itself, so OnStateCellClick can write new
            // colours straight into it.
            stateGrid.Rows[rowIndex].Tag = state;
            stateGrid[3, rowIndex].Value = state.FontSize;
            stateGrid.Rows[rowIndex].Selected = true;
            clearStatesButton.Enabled = true;
            removeStateButton.Enabled = true;
            clearConditionsButton.Enabled = true;
            bool found = false;
            // Exact, case-sensitive comparison against every item's text; a null MacroName never
            // matches and falls to the else branch.
            for (int i = 0; i < macroColumn.Items.Count; i++)
            {
                if (macroColumn.Items[i].ToString() == state.MacroName)
                {
                    found = true;
                    break;
                }
            }
            if (found)
                stateGrid[4, rowIndex].Value = state.MacroName;
            else
            {
                // The fallback is written into the state object, not only the cell. A combo cell
                // value that is not among the column's items would raise the grid's DataError
                // event.
                state.MacroName = StringTable.Get(16618 );
                stateGrid[4, rowIndex].Value = state.MacroName;
            }
            currentState = state;
            // Each added state becomes current and has its conditions shown, so while loading,
            // every state is shown in turn and the last one stays visible.
            ShowStateConditions(state);
        }

        private void LoadMacro(string xml)
        {
            // Macros is passed to the parser and also fills the combo list used by AddStateRow, so
            // assign Macros before GaugeXml.
            displayItem = DisplayItem.FromXmlString(xml, Macros);
            gaugeNameBox.Text = displayItem.Name;
            defaultTextBox.Text = displayItem.DefaultText;
            defaultBackColorButton.BackColor = displayItem.DefaultBackColor;
            defaultForeColorButton.BackColor = displayItem.DefaultForeColor;
            // The cast truncates, for example 10.7 becomes 10. NumericUpDown.Value throws
            // ArgumentOutOfRangeException for values outside Minimum..Maximum, as can the two SPN
            // assignments below.
            defaultFontSizeBox.Value = (int)displayItem.DefaultFontSize;
            spnNumberUpDown.Value = (decimal)displayItem.SPN_Number;
            spnSaUpDown.Value = (decimal)displayItem.SPN_SA;
            headerForeColorButton.BackColor = displayItem.HeaderForeColor;
            headerBackColorButton.BackColor = displayItem.HeaderBackColor;
            for (int i = 0; i < displayItem.States.Count; i++)
            {
                AddStateRow(displayItem.States[i]);
            }
            // With zero states AddStateRow never runs, so the buttons are disabled here; otherwise
            // this repeats what AddStateRow already set.
            clearStatesButton.Enabled = displayItem.States.Count > 0;
            removeStateButton.Enabled = displayItem.States.Count > 0;

            if (displayItem.ShowValueOnly == true )
                valueModeRadio.Checked = true;
            else
                fullModeRadio.Checked = true;

            hideCheckBox.Checked = displayItem.Hide;
            // Receives true for full mode and false for value-only mode, the opposite of
            // ShowValueOnly.
            SetEditMode(!(displayItem.ShowValueOnly));
        }

        private void OnStateCellClick(object sender, DataGridViewCellEventArgs e)
        {
            int column = e.ColumnIndex;
            // Only the two colour columns react to a click; the other columns and the header
            // row (row index -1) are ignored.
            if (e.RowIndex < 0) return;
            // Column 1 edits the state's fore colour and column 2 its back colour. The dialog
            // opens with whatever colour it last returned, not the cell's colour. Cancelling
            // changes nothing.
            switch (column)
            {
                case 1:
                    if (colorDialog.ShowDialog() == DialogResult.OK)
                    {
                        // This row may not be it selected. No data, return
                        if (stateGrid.Rows[e.RowIndex].Tag is StateCondition state)
                        {
                            state.ForeColor = colorDialog.Color;
                            // The swatch cell mirrors the new model colour, and its text colour is
                            // recomputed so the label stays readable.
                            stateGrid[1, e.RowIndex].Style.BackColor = colorDialog.Color;
                            stateGrid[1, e.RowIndex].Style.ForeColor = Zaltarix_Graph.GetReadableForeColor(stateGrid[1, e.RowIndex].Style.BackColor);
                            stateGrid.InvalidateCell(1, e.RowIndex);
                            // Moves the selection to the state text cell of the same row after the
                            // colour change.
                            stateGrid.Rows[e.RowIndex].Cells[0].Selected = true;
                        }
                    }
                    break;
                case 2:
                    if (colorDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (stateGrid.Rows[e.RowIndex].Tag is StateCondition state)
                        {
                            state.BackColor = colorDialog.Color;
                            stateGrid[2, e.RowIndex].Style.BackColor = colorDialog.Color;
                            stateGrid[2, e.RowIndex].Style.ForeColor = Zaltarix_Graph.GetReadableForeColor(stateGrid[2, e.RowIndex].Style.BackColor);
                            stateGrid.InvalidateCell(2, e.RowIndex);
                            stateGrid.Rows[e.RowIndex].Cells[0].Selected = true;
                        }
                    }
                    break;
            }
        }

        private void AddConditionRow(GaugeCondition condition)
        {
            // Stays -1 for any condition that is not one of the three handled types; no row is
            // added for it and no Tag is set.
            int rowIndex = -1;
            // The type checks run in this order, so an object that matches more than one type
            // takes the first matching branch.
            if (condition is SpnCondition spn)
            {
                // Only an empty name triggers the lookup; a null name is kept as it is. If there
                // is no subscriber or the handler leaves the name null, the string table entry is
                // stored in the condition.
                if (spn.SPN_Name == "")
                    spn.SPN_Name = RaiseSpnDescription(spn.SPN_Number)?.SPN_Name ?? StringTable.Get(14678 );
                // Cells in column order: number, source address, name, condition text, condition
                // description, fixed button caption and the enabled check box. The other two
                // branches use the same layout.
                rowIndex = conditionGrid.Rows.Add(new object[] { spn.SPN_Number, spn.Condition_SA, spn.SPN_Name
                    , spn.Condition.ToString(), spn.DescribeCondition()
                    , StringTable.Get(16654 )
                    , spn.Enable});
            }
            else if (condition is SpnAvailableCondition spnAvailable)
            {
                if (spnAvailable.SPN_Name == "")
                    spnAvailable.SPN_Name = RaiseSpnDescription(spnAvailable.SPN_Number)?.SPN_Name ?? StringTable.Get(14678 );
                rowIndex = conditionGrid.Rows.Add(new object[] { spnAvailable.SPN_Number, spnAvailable.Condition_SA, spnAvailable.SPN_Name
                    , spnAvailable.Condition.ToString(), spnAvailable.DescribeCondition()
                    , StringTable.Get(16654 )
                    , spnAvailable.Enable});
            }
            else if (condition is PgnCondition pgn)
            {
                // PGN conditions use PGN_Label and the PGN description event, in place of
                // SPN_Name.
                if (pgn.PGN_Label == "")
                    pgn.PGN_Label = RaisePgnDescription(pgn.PGN_Number)?.PGN_Label ?? StringTable.Get(14678 );
                rowIndex = conditionGrid.Rows.Add(new object[] { pgn.PGN_Number, pgn.Condition_SA, pgn.PGN_Label
                    , pgn.Condition.ToString(), pgn.DescribeCondition()
                    , StringTable.Get(16654 )
                    , pgn.Enable});
            }

            // Links the row to its condition object, so later code can reach the model from a row.
            if (rowIndex > -1)
                conditionGrid.Rows[rowIndex].Tag = condition;
        }
    }
}
