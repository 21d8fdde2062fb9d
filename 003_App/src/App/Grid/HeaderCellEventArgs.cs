/*
 * Event data that pairs a header tree node with its row and column index; the constructor fills
 * all three, and each property can still be reassigned afterwards.
 */
using System;

namespace App.Grid
{
    internal class HeaderCellEventArgs : EventArgs
    {
        private GridTreeNode _HeaderNode;
        private int _ColumnIndex;
        private int _RowIndex;

        /// <summary>
        /// The row index comes before the column index here, which is the reverse of the field
        /// order.
        /// </summary>
        public HeaderCellEventArgs(GridTreeNode headerNode, int rowIndex, int columnIndex) : base()
        {
            _HeaderNode = headerNode;
            _ColumnIndex = columnIndex;
            _RowIndex = rowIndex;
        }

        public GridTreeNode HeaderNode { get => _HeaderNode; set => _HeaderNode = value; }
        public int ColumnIndex { get => _ColumnIndex; set => _ColumnIndex = value; }
        public int RowIndex { get => _RowIndex; set => _RowIndex = value; }
    }
}
