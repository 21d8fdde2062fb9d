/*
 * Holds the grid's row objects in a list. When a DataGridHost is attached through Grid, it passes
 * row visibility and cell selection on to the host row at the same index. AddRow and InsertRow
 * either create GridRow2 objects, with their own GridTreeNode of values when strings are given, or
 * link an existing row. Each of these rows points back to this collection. The indexers return
 * null, or ignore writes, for row indexes at or past RowCount, so callers may probe beyond the
 * end.
 */
namespace App.Grid
{
    using System;
    using System.Collections.Generic;

    internal class GridRowCollection
    {
        private DataGridHost grid;
        private List<GridRow2> rows;

        public GridRowCollection()
        {
            // This sets capacity only: the list starts empty with room reserved for 100000 rows.
            this.rows = new List<GridRow2>(100000);
        }

        public GridRowCollection(int rowCount)
        {
            this.rows = new List<GridRow2>(rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                // Rows made here are linked back to this collection, as AddRow links them, so
                // their IsVisible, RowIndex and SetCellSelected can use it.
                this.rows.Add(new GridRow2 { GridRows = this });
            }
        }

        public DataGridHost Grid
        {
            get => 
                this.grid;
            set => 
                this.grid = value;
        }

        public int RowCount =>
            this.rows.Count;

        /// <summary>
        /// Cells are addressed by column, then row. The row check here and the column check in
        /// GridRow2 make out-of-range reads return null; for example, this[2, 5] with three rows
        /// returns null.
        /// </summary>
        public object this[int column, int row]
        {
            get
            {
                if (row >= this.RowCount)
                {
                    return null;
                }
                return this.rows[row][column];
            }
            set
            {
                if (row < this.RowCount)
                {
                    this.rows[row][column] = value;
                }
            }
        }

        /// <summary>
        /// Replacing a row through this setter does not set the new row's GridRows, as
        /// AddRow(GridRow2) does.
        /// </summary>
        public GridRow2 this[int index]
        {
            get
            {
                if (index >= this.RowCount)
                {
                    return null;
                }
                return this.rows[index];
            }
            set
            {
                if (index < this.RowCount)
                {
                    this.rows[index] = value;
                }
            }
        }

        /// <summary>
        /// The row's position in this list is used as the host row index, so both must keep the
        /// same order. Nothing happens without a host, and indexes at or past the host's RowCount
        /// are skipped.
        /// </summary>
        public void UpdateRowVisibility(GridRow2 row)
        {
            int index = this.rows.IndexOf(row);
            if (this.Grid != null)
            {
                if (index >= this.Grid.RowCount)
                {
                    return;
                }
                this.Grid.Rows[index].Visible = row.IsVisible;
            }
        }

        /// <summary>
        /// The row is created with no tag, so its cells read as null and ignore writes until a
        /// GridTreeNode is assigned to HeaderCellTag.
        /// </summary>
        public void InsertRow(int index)
        {
            GridRow2 item = new GridRow2 {
                GridRows = this
            };
            this.rows.Insert(index, item);
        }

        /// <summary>
        /// Values are copied into a new node sized to the array, so the row keeps no reference to
        /// the caller's array.
        /// </summary>
        public void InsertRow(int index, params string[] values)
        {
            GridRow2 item = new GridRow2 {
                GridRows = this,
                HeaderCellTag = new GridTreeNode { Values = new string[values.Length] }
            };
            for (int i = 0; i < values.Length; i++)
            {
                item[i] = values[i];
            }
            this.rows.Insert(index, item);
        }

        public void AddRow(params string[] values)
        {
            GridRow2 item = new GridRow2 {
                GridRows = this,
                HeaderCellTag = new GridTreeNode { Values = new string[values.Length] }
            };
            for (int i = 0; i < values.Length; i++)
            {
                item[i] = values[i];
            }
            this.rows.Add(item);
        }

        /// <summary>
        /// The row is linked back to this collection after being added, so its IsVisible setter
        /// updates through this collection.
        /// </summary>
        public void AddRow(GridRow2 row)
        {
            this.rows.Add(row);
            row.GridRows = this;
        }

        public int IndexOfRow(GridRow2 row) => 
            this.rows.IndexOf(row);

        public void RemoveRow(GridRow2 row)
        {
            this.rows.Remove(row);
        }

        public void ClearRows()
        {
            this.rows.Clear();
        }

        /// <summary>
        /// This needs Grid attached and a host row at the same position. It sets Selected on the
        /// host cell at that row and the given column.
        /// </summary>
        public void SelectCell(GridRow2 row, int column, bool selected)
        {
            int index = this.rows.IndexOf(row);
            this.Grid.Rows[index].Cells[column].Selected = selected;
        }
    }
}
