/*
 * Wraps one grid row whose cell values live in a GridTreeNode kept as HeaderCellTag, and pushes
 * visibility and cell selection to the owning RowTable by Index. GridRows_Static must be assigned
 * before setting Visible or calling SetCellSelected, since both dereference it.
 */
using System;
namespace App.Grid
{
  class GridRow
  {
    RowTable rowTable;
    int ordinal;
    int index;
    object headerCellTag;
    bool visible;
    public GridRow(int ordinal)
    {
      Ordinal = ordinal;
    }
    public RowTable GridRows_Static
    {
      get
      {
        return rowTable;
      }
      set
      {
        rowTable = value;
      }
    }
    public int Ordinal
    {
      get
      {
        return ordinal;
      }
      set
      {
        ordinal = value;
      }
    }
    public int Index
    {
      get
      {
        return index;
      }
      set
      {
        index = value;
      }
    }
    public object HeaderCellTag
    {
      get
      {
        return headerCellTag;
      }
      set
      {
        headerCellTag = value;
      }
    }
    public bool Visible
    {
      get
      {
        return visible;
      }
      // The local flag is stored first; RowTable then skips the change if it has no Grid or Index
      // is past the grid's RowCount.
      set
      {
        visible = value;
        GridRows_Static.SetRowVisible(Index, value);
      }
    }
    public void SetCellSelected(
      int column,
      bool selected)
    {
      GridRows_Static.SetCellSelected(Index, column, selected);
    }
    public object this[int column]
    {
      get
      {
        // Reads out of range give null: with three Values, column 3 returns null, as does a tag
        // that is not a GridTreeNode.
        GridTreeNode node = HeaderCellTag as GridTreeNode;
        return node != null && column < node.Values.Length ? node.Values[column] : (object) null;
      }
      set
      {
        GridTreeNode node = HeaderCellTag as GridTreeNode;
        if (node == null || column >= node.Values.Length)
          return;
        // Values holds strings, so the value is stored through ToString.
        node.Values[column] = value.ToString();
      }
    }
  }
}
