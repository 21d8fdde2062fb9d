/*
 * Keeps a tree of FilterContext rows in step with the flat row list of a DataGridHost. Root rows
 * sit in rootRows and children in each row's ChildNodes, both in sort-key order, and InsertRow
 * derives each grid index from that tree, so a row and its descendants always form one contiguous
 * block. RemoveRow takes rows out from the bottom up, and Clear empties tree and grid together so
 * the two never drift apart.
 */
namespace App.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Zaltarix.SAE_J1939.SAE_Items;

    /// <summary>
    /// Base of the row builders of a DataGridHost. A row is inserted among its siblings by sort
    /// key, below the parent's last descendant, so every group keeps its rows together; group
    /// rows show their description in the first cell.
    /// </summary>
    internal abstract class RowBuilderBase
    {
        private readonly List<FilterContext> rootRows = new List<FilterContext>();

        public DataGridHost Grid { get; set; }

        public bool ShowHex { get; set; }

        /// <summary>
        /// Builders that create rows override this; the base builds none.
        /// </summary>
        public virtual FilterContext CreateRow(params object[] args)
        {
            return null;
        }

        public virtual void RefreshHeader(FilterContext row)
        {
        }

        /// <summary>
        /// Removes every row of the grid.
        /// </summary>
        public void Clear()
        {
            // Tree and grid are cleared together because InsertRow computes grid indices from the
            // tree.
            this.rootRows.Clear();
            this.Grid.Rows.Clear();
        }

        /// <summary>
        /// Removes the row with its child rows, and its group rows left without children.
        /// </summary>
        public void RemoveRow(FilterContext row)
        {
            // Iterates a copy, since each recursive call removes the child from this ChildNodes.
            foreach (FilterContext child in row.ChildNodes.Cast<FilterContext>().ToList())
            {
                this.RemoveRow(child);
            }
            // Removing the grid row shifts the indices of all rows below it up by one.
            this.Grid.Rows.Remove(row.ParentRow);
            FilterContext parent = row.ParentNode as FilterContext;
            if (parent == null)
            {
                this.rootRows.Remove(row);
                return;
            }
            parent.ChildNodes.Remove(row);
            // A parent left without children is removed too, and this repeats up to the root.
            if (!parent.HasChildren)
            {
                this.RemoveRow(parent);
            }
        }

        protected FilterContext FindRootRow(SAE_Item_Base item, Func<SAE_Item_Base, FilterContext, bool> match)
        {
            // Returns the first root row the predicate accepts, or null when none does.
            return this.rootRows.FirstOrDefault(row => match(item, row));
        }

        protected FilterContext AddRootGroupRow(object reference, string header, string description, int sort)
        {
            // The description is both the first cell value and DescriptionText.
            FilterContext row = this.InsertRow(null, reference, null, header, sort, new string[] { description });
            row.DescriptionText = description;
            return row;
        }

        protected FilterContext AddRootRow(object reference1, object reference2, string header, int sort, string[] values)
        {
            return this.InsertRow(null, reference1, reference2, header, sort, values);
        }

        protected FilterContext AddChildRow(FilterContext parent, object reference1, object reference2, string header, long sort, string[] values)
        {
            return this.InsertRow(parent, reference1, reference2, header, sort, values);
        }

        private FilterContext InsertRow(FilterContext parent, object reference1, object reference2, string header, long sort, string[] values)
        {
            // For child rows the copy only finds the position; the insert goes into ChildNodes
            // itself.
            IList<FilterContext> siblings = parent == null ? this.rootRows : parent.ChildNodes.Cast<FilterContext>().ToList();
            int position = 0;
            // Skips every sibling with an equal or smaller key, so equal keys keep their arrival
            // order: with keys 1, 3, 3, 7 and sort 3 the position is 3, just before the 7.
            while (position < siblings.Count && siblings[position].SortKey <= sort)
            {
                position++;
            }
            int rowIndex;
            if (position < siblings.Count)
            {
                // Taking that sibling's grid index pushes the sibling and its whole block down.
                rowIndex = siblings[position].ParentRow.Index;
            }
            else if (parent == null)
            {
                // A root row placed last goes to the end of the grid, below every other block.
                rowIndex = this.Grid.Rows.Count;
            }
            else
            {
                // A child placed last goes right after the parent's deepest last descendant, or
                // just below the parent when it has no children yet.
                rowIndex = LastRowIndex(parent) + 1;
            }

            this.Grid.Rows.Insert(rowIndex, 1);
            DataGridViewRow gridRow = this.Grid.Rows[rowIndex];
            FilterContext row = new FilterContext
            {
                DataReference_1 = reference1,
                DataReference_2 = reference2,
                SortKey = sort,
                ParentNode = parent,
                NodeLevel = parent == null ? 0 : parent.NodeLevel + 1,
                ParentRow = gridRow
            };
            // The header cell's Tag links the grid row back to its FilterContext.
            gridRow.HeaderCell.Tag = row;
            row.HeaderText = header;
            row.SetValues(values ?? new string[0]);
            if (parent == null)
            {
                this.rootRows.Insert(position, row);
            }
            else
            {
                parent.ChildNodes.Insert(position, row);
            }
            gridRow.Visible = DataGridHost.IsShown(row);
            return row;
        }

        private static int LastRowIndex(FilterContext row)
        {
            while (row.ChildNodes.Count > 0)
            {
                // Follows the last children down to a leaf, whose row ends the block.
                row = (FilterContext)row.ChildNodes[row.ChildNodes.Count - 1];
            }
            return row.ParentRow.Index;
        }
    }
}
