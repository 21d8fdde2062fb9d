/*
 * Edits a gauge display item made of states, each holding a list of conditions, through two linked
 * grids. Selecting a state row makes it currentState and refills conditionGrid from its Conditions
 * list. The add, remove, move and clear handlers change that list and the grid together, so row i
 * stays tagged with Conditions[i]. Cell edit handlers parse text back into the tagged objects, and
 * the other handlers copy name, color, font, visibility and SPN settings onto displayItem.
 * SetEditMode switches between a value-only mode and a full mode, and OnCreateOutputClick turns
 * displayItem into XML.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zaltarix.SAE_J1939.SAE_Declaration;
using Zaltarix.SAE_J1939.SAE_Items;
using Zaltarix.SAE_J1939_Controls.DordeRel;

namespace App.Grid
{
    internal partial class MacroEditorForm : Form
    {
        /// <summary>
        /// Rewrites a condition row's cells from the GaugeCondition in its Tag. The columns are
        /// number, source address, name or label, condition type, description and enable, in
        /// columns 0 to 4 and 6; column 5 is not written here. An untagged row is left untouched.
        /// </summary>
        private void RefreshConditionRow(int rowIndex)
        {
            GaugeCondition condition = conditionGrid.Rows[rowIndex].Tag as GaugeCondition;
            if (condition == null)
            {
                return;
            }
            // Resets the row to plainStyle, so a caller that wants the row highlighted must select
            // it again afterwards, as OnMoveConditionUpClick does.
            SetRowStyle(rowIndex, plainStyle);

            SpnCondition spnCondition = condition as SpnCondition;
            if (spnCondition != null)
            {
                conditionGrid[0, rowIndex].Value = spnCondition.SPN_Number;
                conditionGrid[1, rowIndex].Value = spnCondition.Condition_SA;
                conditionGrid[2, rowIndex].Value = spnCondition.SPN_Name;
                conditionGrid[3, rowIndex].Value = spnCondition.Condition.ToString();
                conditionGrid[4, rowIndex].Value = spnCondition.DescribeCondition();
                conditionGrid[6, rowIndex].Value = spnCondition.Enable;
                return;
            }

            PgnCondition pgnCondition = condition as PgnCondition;
            if (pgnCondition != null)
            {
                conditionGrid[0, rowIndex].Value = pgnCondition.PGN_Number;
                conditionGrid[1, rowIndex].Value = pgnCondition.Condition_SA;
                conditionGrid[2, rowIndex].Value = pgnCondition.PGN_Label;
                conditionGrid[3, rowIndex].Value = pgnCondition.Condition.ToString();
                conditionGrid[4, rowIndex].Value = pgnCondition.DescribeCondition();
                conditionGrid[6, rowIndex].Value = pgnCondition.Enable;
            }

            SpnAvailableCondition spnAvailableCondition = condition as SpnAvailableCondition;
            if (spnAvailableCondition != null)
            {
                conditionGrid[0, rowIndex].Value = spnAvailableCondition.SPN_Number;
                conditionGrid[1, rowIndex].Value = spnAvailableCondition.Condition_SA;
                conditionGrid[2, rowIndex].Value = spnAvailableCondition.SPN_Name;
                conditionGrid[3, rowIndex].Value = spnAvailableCondition.Condition.ToString();
                conditionGrid[4, rowIndex].Value = spnAvailableCondition.DescribeCondition();
                conditionGrid[6, rowIndex].Value = spnAvailableCondition.Enable;
            }
        }

        /// <summary>
        /// Refills conditionGrid from the state tagged on a stateGrid row. A row without a
        /// StateCondition tag leaves the grid as it was. Unlike the StateCondition overload, this
        /// one does not set the chaining radio buttons.
        /// </summary>
        private void ShowStateConditions(int rowIndex)
        {
            StateCondition state = stateGrid.Rows[rowIndex].Tag as StateCondition;
            if (state != null)
            {
                conditionGrid.Rows.Clear();
                for (int i = 0; i < state.Conditions.Count; i++)
                {
                    AddConditionRow(state.Conditions[i]);
                }
            }
        }

        private void ShowStateConditions(StateCondition state)
        {
            conditionGrid.Rows.Clear();
            for (int i = 0; i < state.Conditions.Count; i++)
            {
                AddConditionRow(state.Conditions[i]);
            }
            // The radio buttons show how the conditions are chained: andRadio for AND,
            // orRadio otherwise.
            if (state.ChainedByAnd)
            {
                andRadio.Checked = true;
                return;
            }
            orRadio.Checked = true;
        }

        /// <summary>
        /// Adds a new empty state to displayItem and a grid row for it. It does not make the new
        /// state current, so conditions cannot be added to it until its row is selected.
        /// </summary>
        private void AddState()
        {
            StateCondition state = new StateCondition();
            displayItem.States.Add(state);
            AddStateRow(state);
        }

        private void OnAddStateClick(object sender, EventArgs e)
        {
            AddState();
        }

        /// <summary>
        /// Conditions only attach to currentState. With no state selected, the new condition is
        /// dropped and neither the list nor the grid changes.
        /// </summary>
        private void AddCondition(GaugeCondition condition)
        {
            if (currentState != null)
            {
                currentState.Conditions.Add(condition);
                AddConditionRow(condition);
            }
        }

        private void OnAddSpnConditionClick(object sender, EventArgs e)
        {
            // An SPN value condition takes its source address from spnSaBox and its from and to
            // values from the text boxes, parsed as Equals_SPN_Value values.
            SpnCondition condition = new SpnCondition
            {
                Condition_SA = (byte)spnSaBox.Value,
                Enable = true,
                Condition = ConditionType.Equals_SPN_Value,
                ConditionValueFrom = ValueCondition.ParseConditionValue(ConditionType.Equals_SPN_Value, fromBox.Text),
                ConditionValueTo = ValueCondition.ParseConditionValue(ConditionType.Equals_SPN_Value, toBox.Text),
                SPN_Number = (uint)spnNumberBox.Value
            };
            // If no description comes back for the SPN number, the name falls back to StringTable
            // entry 14678 and the unit to an empty string.
            SPN_DescriptionEventArgs description = RaiseSpnDescription(condition.SPN_Number);
            condition.SPN_Name = description?.SPN_Name ?? StringTable.Get(14678);
            condition.SPN_Unit = RaiseSpnDescription(condition.SPN_Number)?.SPN_Unit ?? "";
            AddCondition(condition);
        }

        private void OnAddPgnConditionClick(object sender, EventArgs e)
        {
            // A PGN condition only checks that the PGN is available. Both bounds are set to true,
            // and the source address comes from availableSaBox, not spnSaBox.
            PgnCondition condition = new PgnCondition
            {
                Condition_SA = (byte)availableSaBox.Value,
                Enable = true,
                Condition = ConditionType.PGN_Is_Available,
                ConditionValueFrom = true,
                ConditionValueTo = true,
                PGN_Number = (uint)pgnNumberBox.Value
            };
            PGN_DescriptionEventArgs description = RaisePgnDescription(condition.PGN_Number);
            condition.PGN_Label = description?.PGN_Label ?? StringTable.Get(14678);
            AddCondition(condition);
        }

        private void OnGaugeNameChanged(object sender, EventArgs e)
        {
            displayItem.Name = gaugeNameBox.Text;
        }

        private void ClearConditions()
        {
            if (currentState != null)
            {
                currentState.Conditions.Clear();
                conditionGrid.Rows.Clear();
            }
        }

        private void OnClearConditionsClick(object sender, EventArgs e)
        {
            ClearConditions();
        }

        /// <summary>
        /// fullMode true enables the state and condition grids, the layouts and the chaining panel,
        /// and disables the SPN number and source address up-downs. It also sets ShowValueOnly to
        /// false. fullMode false does the reverse and greys the colored buttons and label to
        /// Silver.
        /// </summary>
        private void SetEditMode(bool fullMode)
        {
            displayItem.ShowValueOnly = !fullMode;
            spnNumberUpDown.Enabled = !fullMode;
            spnSaUpDown.Enabled = !fullMode;
            stateGrid.Enabled = fullMode;
            conditionGrid.Enabled = fullMode;
            buttonLayout.Enabled = fullMode;
            newConditionLayout.Enabled = fullMode;
            addStateButton.Enabled = fullMode;
            resetButton.Enabled = fullMode;
            removeConditionButton.BackColor = fullMode ? Color.LightCoral : Color.Silver;
            clearStatesButton.BackColor = fullMode ? Color.YellowGreen : Color.Silver;
            clearConditionsButton.BackColor = fullMode ? Color.PaleTurquoise : Color.Silver;
            removeStateButton.BackColor = fullMode ? Color.PaleTurquoise : Color.Silver;
            chainingPanel.Enabled = fullMode;
            availableSaLabel.ForeColor = fullMode ? Color.Firebrick : Color.Silver;
        }

        /// <summary>
        /// Only stores the XML text of displayItem in gaugeXml. Later changes to displayItem are
        /// not reflected in it until this runs again.
        /// </summary>
        private void OnCreateOutputClick(object sender, EventArgs e)
        {
            gaugeXml = displayItem.ToXmlString();
        }

        /// <summary>
        /// The four color handlers change both the model and the button's back color only when the
        /// dialog returns OK. Cancel leaves both as they were.
        /// </summary>
        private void OnHeaderForeColorClick(object sender, EventArgs e)
        {
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                displayItem.HeaderForeColor = colorDialog.Color;
                headerForeColorButton.BackColor = colorDialog.Color;
            }
        }

        private void OnHeaderBackColorClick(object sender, EventArgs e)
        {
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                displayItem.HeaderBackColor = colorDialog.Color;
                headerBackColorButton.BackColor = colorDialog.Color;
            }
        }

        private void OnDefaultForeColorClick(object sender, EventArgs e)
        {
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                displayItem.DefaultForeColor = colorDialog.Color;
                defaultForeColorButton.BackColor = colorDialog.Color;
            }
        }

        private void OnDefaultBackColorClick(object sender, EventArgs e)
        {
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                displayItem.DefaultBackColor = colorDialog.Color;
                defaultBackColorButton.BackColor = colorDialog.Color;
            }
        }

        /// <summary>
        /// Edits go to currentState, the state last selected through OnStateRowSelected, and not to
        /// a state looked up from e.RowIndex. Column 0 holds the state text and column 3 the font
        /// size. Other columns are ignored.
        /// </summary>
        private void OnStateGridCellChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (currentState == null)
            {
                return;
            }
            switch (e.ColumnIndex)
            {
                case 0:
                    currentState.StateText = stateGrid[e.ColumnIndex, e.RowIndex].Value.ToString();
                    return;
                case 3:
                    float fontSize = 0f;
                    // Text that does not parse as a float, such as "abc", keeps the previous
                    // FontSize.
                    if (float.TryParse(stateGrid[e.ColumnIndex, e.RowIndex].Value.ToString(), out fontSize))
                    {
                        currentState.FontSize = fontSize;
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Selecting a state row makes its state current and shows its conditions and chaining.
        /// Later condition edits apply to this state.
        /// </summary>
        private void OnStateRowSelected(object sender, DataGridViewCellEventArgs e)
        {
            StateCondition state = stateGrid.Rows[e.RowIndex].Tag as StateCondition;
            if (state != null)
            {
                currentState = state;
                ShowStateConditions(state);
            }
        }

        private void OnHideChanged(object sender, EventArgs e)
        {
            displayItem.Hide = hideCheckBox.Checked;
        }

        private void OnSpnNumberChanged(object sender, EventArgs e)
        {
            displayItem.SPN_Number = (uint)spnNumberUpDown.Value;
        }

        private void OnSpnSaChanged(object sender, EventArgs e)
        {
            displayItem.SPN_SA = (byte)spnSaUpDown.Value;
        }

        /// <summary>
        /// Every cell of the row gets the same style object, so the whole row looks selected or
        /// plain at once.
        /// </summary>
        private void SetRowStyle(int rowIndex, DataGridViewCellStyle style)
        {
            for (int i = 0; i < conditionGrid.Rows[rowIndex].Cells.Count; i++)
            {
                conditionGrid.Rows[rowIndex].Cells[i].Style = style;
            }
        }

        /// <summary>
        /// selectedConditionIndex is -1 when no row is selected. An old index that is now past the
        /// grid end, for example after a clear, is not restyled. A rowIndex at or past RowCount
        /// leaves the old row plain with the index unchanged.
        /// </summary>
        private void SelectConditionRow(int rowIndex)
        {
            if (selectedConditionIndex > -1 && selectedConditionIndex < conditionGrid.RowCount)
            {
                SetRowStyle(selectedConditionIndex, plainStyle);
            }
            if (rowIndex < conditionGrid.RowCount)
            {
                selectedConditionIndex = rowIndex;
                SetRowStyle(selectedConditionIndex, highlightStyle);
            }
        }

        private void OnMoveConditionUpClick(object sender, EventArgs e)
        {
            if (selectedConditionIndex <= 0 || selectedConditionIndex >= conditionGrid.RowCount)
            {
                return;
            }
            // Moving a condition up swaps it with the one above, both in the state's list and in
            // the row tags. This keeps row i tied to Conditions[i]. A selection at index 0, no
            // selection (-1), or one left past the last row after a clear or a state change is
            // rejected above.
            GaugeCondition moved = currentState.Conditions[selectedConditionIndex];
            GaugeCondition previous = currentState.Conditions[selectedConditionIndex - 1];
            // Example: with selectedConditionIndex 2 the list [c0, c1, c2] becomes [c0, c2, c1],
            // row 1 is tagged c2 and row 2 c1, both rows are redrawn, and row 1 becomes the
            // highlighted selection.
            currentState.Conditions.RemoveAt(selectedConditionIndex);
            currentState.Conditions.Insert(selectedConditionIndex - 1, moved);
            conditionGrid.Rows[selectedConditionIndex - 1].Tag = moved;
            conditionGrid.Rows[selectedConditionIndex].Tag = previous;
            RefreshConditionRow(selectedConditionIndex - 1);
            RefreshConditionRow(selectedConditionIndex);
            SelectConditionRow(selectedConditionIndex - 1);
        }

        /// <summary>
        /// A RowIndex of -1 is the column header row, so header clicks select nothing.
        /// </summary>
        private void OnConditionRowHeaderClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                SelectConditionRow(e.RowIndex);
            }
        }

        /// <summary>
        /// The same index is removed from the list and the grid to keep them aligned.
        /// selectedConditionIndex is not changed, so it then points at the row that moved up into
        /// its place, or past the end if the last row was removed.
        /// </summary>
        private void OnRemoveConditionClick(object sender, EventArgs e)
        {
            if (currentState != null && selectedConditionIndex > -1 && selectedConditionIndex < conditionGrid.RowCount)
            {
                currentState.Conditions.RemoveAt(selectedConditionIndex);
                conditionGrid.Rows.RemoveAt(selectedConditionIndex);
            }
        }

        private void OnDefaultTextChanged(object sender, EventArgs e)
        {
            displayItem.DefaultText = defaultTextBox.Text;
        }

        private void OnDefaultFontSizeChanged(object sender, EventArgs e)
        {
            displayItem.DefaultFontSize = (int)defaultFontSizeBox.Value;
        }

        private void OnAddSpnOnlyConditionClick(object sender, EventArgs e)
        {
            SpnAvailableCondition condition = new SpnAvailableCondition
            {
                Condition_SA = (byte)availableSaBox.Value,
                Enable = true,
                Condition = ConditionType.SPN_Is_Available,
                ConditionValueFrom = true,
                ConditionValueTo = true,
                SPN_Number = (uint)spnNumberBox.Value
            };
            condition.SPN_Name = RaiseSpnDescription(condition.SPN_Number)?.SPN_Name ?? StringTable.Get(14678);
            AddCondition(condition);
        }

        /// <summary>
        /// Only rows tagged with a ValueCondition are handled. Column 1 sets the source address,
        /// columns 4 and 5 the from and to values of an SpnCondition, and column 6 the enable flag.
        /// </summary>
        private void OnConditionCellEdited(object sender, DataGridViewCellEventArgs e)
        {
            ValueCondition condition = conditionGrid.Rows[e.RowIndex].Tag as ValueCondition;
            if (condition == null)
            {
                return;
            }
            string cellText;
            switch (e.ColumnIndex)
            {
                case 1:
                    byte sourceAddress = 0;
                    // byte.TryParse limits the source address to 0 to 255. Text such as "300" or
                    // "x" keeps the old value.
                    if (byte.TryParse(conditionGrid[e.ColumnIndex, e.RowIndex].Value.ToString(), out sourceAddress))
                    {
                        condition.Condition_SA = sourceAddress;
                    }
                    return;
                case 4:
                    SpnCondition fromCondition = conditionGrid.Rows[e.RowIndex].Tag as SpnCondition;
                    if (fromCondition == null)
                    {
                        return;
                    }
                    double fromValue = 0d;
                    cellText = conditionGrid[e.ColumnIndex, e.RowIndex].Value.ToString();
                    // The from value and to value branches only change the bound when
                    // SAE_Item_Base.ParseDouble succeeds. Other condition types ignore these
                    // columns.
                    if (SAE_Item_Base.ParseDouble(cellText, out fromValue))
                    {
                        fromCondition.ConditionValueFrom = fromValue;
                    }
                    return;
                case 5:
                    SpnCondition toCondition = conditionGrid.Rows[e.RowIndex].Tag as SpnCondition;
                    if (toCondition == null)
                    {
                        return;
                    }
                    double toValue = 0d;
                    cellText = conditionGrid[e.ColumnIndex, e.RowIndex].Value.ToString();
                    if (SAE_Item_Base.ParseDouble(cellText, out toValue))
                    {
                        toCondition.ConditionValueTo = toValue;
                    }
                    return;
                case 6:
                    // Column 6 is the enable checkbox column, whose value is unboxed to bool.
                    condition.Enable = (bool)conditionGrid[e.ColumnIndex, e.RowIndex].Value;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Committing as soon as the cell turns dirty makes checkbox and combo box changes raise
        /// the value-changed handlers at once, not only when the cell loses focus.
        /// </summary>
        private void OnCurrentCellDirtyChanged(object sender, EventArgs e)
        {
            if ((sender as DataGridView).IsCurrentCellDirty)
            {
                (sender as DataGridView).CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void OnToggleEditModeClick(object sender, EventArgs e)
        {
            // Full mode is on whenever the value mode radio button is not checked.
            SetEditMode(!valueModeRadio.Checked);
            fullModeRadio.Checked = !valueModeRadio.Checked;
        }

        /// <summary>
        /// Keeps the two radio buttons opposite each other. Entering full mode with no states
        /// creates one, so there is a state row to select and fill with conditions.
        /// </summary>
        private void OnEditModeCheckedChanged(object sender, EventArgs e)
        {
            if (fullModeRadio.Checked)
            {
                valueModeRadio.Checked = false;
                if (displayItem.States.Count == 0)
                {
                    AddState();
                }
            }
            else
            {
                valueModeRadio.Checked = true;
            }
        }

        private void ClearStates()
        {
            // The grid rows and the state list are cleared together so they cannot fall out of
            // step, and no state stays current with its conditions shown.
            stateGrid.Rows.Clear();
            displayItem.States.Clear();
            currentState = null;
            conditionGrid.Rows.Clear();
        }

        private void OnClearStatesClick(object sender, EventArgs e)
        {
            ClearStates();
        }

        /// <summary>
        /// Nothing happens when no cell is selected.
        /// </summary>
        private void OnRemoveStateClick(object sender, EventArgs e)
        {
            if (stateGrid.SelectedCells.Count == 0)
            {
                return;
            }
            // Only the row of the first selected cell is removed. An untagged row is left in
            // place. When no other row becomes current, the removed state stops being current and
            // its conditions leave the grid.
            int rowIndex = stateGrid.SelectedCells[0].RowIndex;
            StateCondition state = stateGrid.Rows[rowIndex].Tag as StateCondition;
            if (state != null)
            {
                displayItem.States.Remove(state);
                stateGrid.Rows.RemoveAt(rowIndex);
                if (currentState == state)
                {
                    currentState = null;
                    conditionGrid.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// The sender's text color is derived from its current back color by
        /// Zaltarix_Graph.GetReadableForeColor.
        /// </summary>
        private void OnUpdateReadableForeColor(object sender, EventArgs e)
        {
            (sender as Control).ForeColor = Zaltarix_Graph.GetReadableForeColor((sender as Control).BackColor);
        }

        /// <summary>
        /// The DataGridView reuses its editing control, so the handler is removed before it is
        /// added. This keeps exactly one subscription on the column 4 combo box however often
        /// editing starts.
        /// </summary>
        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (stateGrid.CurrentCell.ColumnIndex == 4 && e.Control is ComboBox)
            {
                ComboBox comboBox = e.Control as ComboBox;
                comboBox.SelectedIndexChanged -= OnMacroNameChanged;
                comboBox.SelectedIndexChanged += OnMacroNameChanged;
            }
        }
    }
}
