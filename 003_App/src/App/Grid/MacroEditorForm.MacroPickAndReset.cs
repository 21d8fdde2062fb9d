using System;
using System.Windows.Forms;
using System.Linq;

namespace App.Grid
{
    /// <summary>
    /// Окно состояния макроса
    /// </summary>
    partial class MacroEditorForm : Form
    {        
        /// <summary>
        /// Событие - пользователь выбрал макрос из выпадающего списка
        /// </summary>
        private void OnMacroNameChanged(object sender, EventArgs e)
        {
            var comboBox = sender as DataGridViewComboBoxEditingControl;

            currentState.MacroName = comboBox.SelectedItem.ToString();
            // Stays null when no macro list is loaded or no name matches.
            currentState.StateMacro = Macros?.MacroList.FirstOrDefault(MatchesMacroName);
        }

        /// <summary>
        /// Событие - грид переведен в состояние редактирования
        /// </summary>
        private void OnStateCellDirtyChanged(object sender, EventArgs e)
        {
            if (stateGrid.IsCurrentCellDirty)
            {
                // Committing on every dirty change makes a combo box pick take effect at once
                // instead of when the cell loses focus.
                stateGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Событие - пользователь нажал на кнопку на одной из ячеек грида
        /// </summary>
        private void OnConditionCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // The click acts on the selected condition, not on the clicked row, and a selection
            // out of range is ignored.
            if (selectedConditionIndex < 0) return;
            if (selectedConditionIndex >= currentState.Conditions.Count) return;
            // Row header clicks arrive with column index -1.
            if (e.ColumnIndex < 0 || !(((DataGridView)sender).Columns[e.ColumnIndex] is DataGridViewButtonColumn)) return;
            // Header clicks arrive with row index -1.
            if (e.RowIndex < 0) return;
            var condition = currentState.Conditions[selectedConditionIndex] as ValueCondition;
            if (condition is SpnCondition)
            {
                var rangeForm = new Zaltarix.SAE_J1939_Controls.FormEditCondition_Range();
                rangeForm.ConditionValueFrom = condition.ConditionValueFrom.ToString();
                rangeForm.ConditionValueTo = condition.ConditionValueTo.ToString();

                if (rangeForm.ShowDialog() == DialogResult.OK)
                {
                    // The edited bounds are stored as numbers, as IsConditionMet casts them.
                    condition.ConditionValueFrom = ValueCondition.ParseConditionValue(condition.Condition, rangeForm.ConditionValueFrom);
                    condition.ConditionValueTo = ValueCondition.ParseConditionValue(condition.Condition, rangeForm.ConditionValueTo);

                    // The description cell sits one column to the left of the button column, so
                    // the button column cannot be the first.
                    conditionGrid[e.ColumnIndex - 1, e.RowIndex].Value = condition.DescribeCondition();
                }
            }
            else
            {
                var boolForm = new Zaltarix.SAE_J1939_Controls.FormEditCondition_Bool();
                // For non-SPN conditions ConditionValueFrom must hold a boxed bool, or this cast
                // throws.
                boolForm.IsTrue = (bool)condition.ConditionValueFrom;

                if (boolForm.ShowDialog() == DialogResult.OK)
                {
                    condition.ConditionValueFrom = boolForm.IsTrue;
                    conditionGrid[e.ColumnIndex - 1, e.RowIndex].Value = condition.DescribeCondition();
                }
            }
        }

        /// <summary>
        /// Обработка события нажатия на кнопку сброса
        /// </summary>
        private void OnResetClick(object sender, EventArgs e)
        {
            ClearConditions();

            ClearStates();
            valueModeRadio.Checked = true;
            spnNumberUpDown.Value = 0;
            spnSaUpDown.Value = 255;
        }

        /// <summary>
        /// Переопределение метода Dispose, так как в нем происходит освобождение ресурсов диалога
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // если освобождаются управляемые ресурсы 
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
