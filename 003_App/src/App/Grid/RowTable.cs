/*
 * Holds a fixed-length GridRow2 array and relays row visibility and cell selection to a
 * DataGridHost's Rows. The indexers check only row >= Count, returning null or ignoring the write
 * past the end.
 */
namespace App.Grid
{
  class RowTable
  {
    DataGridHost grid;
    GridRow2[] rows;
    int columns;
    public RowTable(int count)
    {
      rows = new GridRow2[count];
    }
    public DataGridHost Grid
    {
      get
      {
        return grid;
      }
      set
      {
        grid = value;
      }
    }
    public int Count
    {
      get
      {
        return rows.Length;
      }
    }
    public int Columns
    {
      get
      {
        return columns;
      }
      set
      {
        columns = value;
      }
    }
    public void SetRowVisible(int row, bool visible)
    {
      if (Grid == null || row >= Grid.RowCount)
        return;
      Grid.Rows[row].Visible = visible;
    }
    /// <summary>
    /// An empty array drops Count to zero, so every later indexer read returns null.
    /// </summary>
    public void Clear()
    {
      rows = new GridRow2[0];
    }
    public void SetCellSelected(
      int row,
      int column,
      bool selected)
    {
      // Nothing is checked here, so Grid must be set and row and column must exist in the grid.
      Grid.Rows[row].Cells[column].Selected = selected;
    }
    /// <summary>
    /// Column comes first: in a two-row table, this[0, 2] returns null.
    /// </summary>
    public object this[int column, int row]
    {
      get
      {
        return row < Count ? rows[row][column] : (object) null;
      }
      set
      {
        if (row >= Count)
          return;
        rows[row][column] = value;
      }
    }
    public GridRow2 this[int row]
    {
      get
      {
        return row < Count ? rows[row] : null;
      }
      set
      {
        if (row >= Count)
          return;
        rows[row] = value;
      }
    }
  }
}
