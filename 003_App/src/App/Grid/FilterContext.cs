namespace App.Grid
{
    using Zaltarix.SAE_J1939.SAE_Items;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The tag of one row of a DataGridHost: a GridTreeNode under the names the row builders use,
    /// bound to the grid row that shows it (the row's HeaderCell.Tag is this context). Group rows
    /// hold their group reference (a PGN item, an address or a DM type) in DataReference_1.
    /// </summary>
    internal class FilterContext : GridTreeNode
    {
        public object DataReference_1
        {
            get => this.DataReference1;
            set => this.DataReference1 = value;
        }

        public object DataReference_2
        {
            get => this.DataReference2;
            set => this.DataReference2 = value;
        }

        /// <summary>
        /// The grid row displaying this context.
        /// </summary>
        public new DataGridViewRow ParentRow { get; set; }

        /// <summary>
        /// A group row gets its first item in the same CreateRow that makes it, so having
        /// children marks it.
        /// </summary>
        public bool IsGroupRow => this.HasChildren;

        /// <summary>
        /// Order among the siblings, ascending.
        /// </summary>
        public long SortKey { get; set; }

        /// <summary>
        /// Header text of the node, shown in the row header cell.
        /// </summary>
        public new string HeaderText
        {
            get => base.HeaderText;
            set
            {
                base.HeaderText = value;
                if (this.ParentRow != null)
                {
                    this.ParentRow.HeaderCell.Value = value;
                }
            }
        }

        public FilterContext FindChild(SAE_Item_Base item, Func<SAE_Item_Base, FilterContext, bool> match) =>
            (FilterContext)this.FindChildNode(item, (i, n) => match(i, (FilterContext)n));

        /// <summary>
        /// Stores the values and shows them in the row's cells; values past the last column are
        /// kept but not shown.
        /// </summary>
        public new void SetValues(params string[] newValues)
        {
            base.SetValues(newValues);
            if (this.ParentRow != null)
            {
                for (int i = 0; i < newValues.Length && i < this.ParentRow.Cells.Count; i++)
                {
                    this.ParentRow.Cells[i].Value = newValues[i];
                }
            }
        }
    }
}
