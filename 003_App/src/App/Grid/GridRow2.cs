/*
 * Represents one grid row whose cell values are held in a GridTreeNode stored as its header cell
 * tag. The row reports visibility changes, its index and cell selection to the owning
 * GridRowCollection, so GridRows must be set before IsVisible is assigned or RowIndex or
 * SetCellSelected is used.
 */
namespace App.Grid
{
    internal class GridRow2
    {
        private GridRowCollection gridRows;
        private object headerCellTag;
        private bool isVisible;

        public GridRowCollection GridRows
        {
            get => 
                this.gridRows;
            set => 
                this.gridRows = value;
        }

        public object HeaderCellTag
        {
            get => 
                this.headerCellTag;
            set => 
                this.headerCellTag = value;
        }

        public bool IsVisible
        {
            get => 
                this.isVisible;
            set
            {
                this.isVisible = value;
                // The field is set first because UpdateRowVisibility reads row.IsVisible back to
                // push it into the host grid.
                this.GridRows.UpdateRowVisibility(this);
            }
        }

        /// <summary>
        /// This is a linear search through the collection's list, so it gives -1 when the row is
        /// not in it.
        /// </summary>
        public int RowIndex =>
            this.GridRows.IndexOfRow(this);

        /// <summary>
        /// Cells map to the tag node's Values. Without a GridTreeNode tag, or for a column past the
        /// end, reads return null and writes are dropped.
        /// </summary>
        public object this[int column]
        {
            get
            {
                GridTreeNode headerCellTag = this.HeaderCellTag as GridTreeNode;
                if ((headerCellTag == null) || (column >= headerCellTag.Values.Length))
                {
                    return null;
                }
                return headerCellTag.Values[column];
            }
            set
            {
                GridTreeNode headerCellTag = this.HeaderCellTag as GridTreeNode;
                if ((headerCellTag != null) && (column < headerCellTag.Values.Length))
                {
                    // The value is stored as text because Values is a string array.
                    headerCellTag.Values[column] = value.ToString();
                }
            }
        }

        public void SetCellSelected(int column, bool selected)
        {
            this.GridRows.SelectCell(this, column, selected);
        }
    }
}
