namespace App.Grid
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Zaltarix.SAE_J1939.SAE_Declaration.Diagnostic;
    using Zaltarix.SAE_J1939.SAE_Items;

    /// <summary>
    /// The grid of the SPN and DTC controls. Its DTC rows carry lamp columns headed MIL, AWL, RSL
    /// and PL, tinted by the lamp states of each row's DTC.
    /// </summary>
    internal class AddressGrid : DataGridHost
    {
        /// <summary>
        /// Text of a value cell that has nothing to show.
        /// </summary>
        public static string EmptyValueText = "-";

        /// <summary>
        /// Re-tints every lamp cell from its DTC's Status_Full with the rule of the lamp editor's
        /// commit: an ON lamp takes the lamp's colour, anything else white.
        /// </summary>
        public void RefreshLampColors()
        {
            foreach (DataGridViewRow row in this.Rows)
            {
                SAE_Item_DTC dtc = ContextOf(row)?.DataReference_1 as SAE_Item_DTC;
                if (dtc == null || dtc.Status_Full == null)
                {
                    continue;
                }
                foreach (DataGridViewColumn column in this.Columns)
                {
                    J1939_DM_OneLampAndFlashStatus status;
                    Color color;
                    switch (column.HeaderText)
                    {
                        case "MIL": status = dtc.Status_Full.StatusMIL; color = LampStatusEditor.MilColor; break;
                        case "AWL": status = dtc.Status_Full.StatusAWL; color = LampStatusEditor.AwlColor; break;
                        case "RSL": status = dtc.Status_Full.StatusRSL; color = LampStatusEditor.RslColor; break;
                        case "PL": status = dtc.Status_Full.StatusPL; color = LampStatusEditor.PlColor; break;
                        default: continue;
                    }
                    if (status.LampStatus != J1939_DM_LampStatusEnum.ON)
                    {
                        color = Color.White;
                    }
                    DataGridViewCell cell = row.Cells[column.Index];
                    cell.Style.BackColor = color;
                    cell.Style.SelectionBackColor = color;
                }
            }
        }
    }

    /// <summary>
    /// A lamp cell of a DTC grid, edited with LampStatusEditor. Its text is the lamp's
    /// J1939_DM_OneLampAndFlashStatus.ToString().
    /// </summary>
    internal class LampStatusCell : DataGridViewTextBoxCell
    {
        public override Type EditType => typeof(LampStatusEditor);

        /// <summary>
        /// Mono's text-box cell puts its own TextBox in as the editing control; the base runs only
        /// when the grid's editing control is a TextBox, so the lamp editor stays.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            if (this.DataGridView.EditingControl is TextBox)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            }
        }

        /// <summary>
        /// The lamp editor keeps its own size, since its buttons do not fit in a cell, and moves
        /// left or up as far as it needs to stay inside the grid.
        /// </summary>
        public override void PositionEditingControl(bool setLocation, bool setSize, Rectangle cellBounds, Rectangle cellClip, DataGridViewCellStyle cellStyle,
            bool singleVerticalBorderAdded, bool singleHorizontalBorderAdded, bool isFirstDisplayedColumn, bool isFirstDisplayedRow)
        {
            Size room = this.DataGridView.ClientSize - this.DataGridView.EditingControl.Size;
            cellBounds.Location = new Point(Math.Max(0, Math.Min(cellBounds.X, room.Width)), Math.Max(0, Math.Min(cellBounds.Y, room.Height)));
            base.PositionEditingControl(setLocation, false, cellBounds, cellClip, cellStyle, singleVerticalBorderAdded, singleHorizontalBorderAdded, isFirstDisplayedColumn, isFirstDisplayedRow);
        }
    }
}
