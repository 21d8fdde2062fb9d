namespace App.Grid
{
    using System.Windows.Forms;

    /// <summary>
    /// The grid of the J1939 controls: one row per FilterContext (in HeaderCell.Tag), group rows
    /// expanded or collapsed with a double click; a child row is shown only while all its group
    /// rows are expanded.
    /// </summary>
    internal class DataGridHost : DataGridView
    {
        public DataGridHost()
        {
            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.AllowUserToResizeRows = false;
            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.RowHeadersWidth = 160;
            this.BackgroundColor = System.Drawing.SystemColors.Window;
        }

        public static FilterContext ContextOf(DataGridViewRow row) => row?.HeaderCell.Tag as FilterContext;

        /// <summary>
        /// True when every group row above the context is expanded.
        /// </summary>
        public static bool IsShown(GridTreeNode node)
        {
            for (GridTreeNode p = node.ParentNode; p != null; p = p.ParentNode)
            {
                if (!p.IsExpanded)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetExpanded(FilterContext context, bool expanded)
        {
            context.IsExpanded = expanded;
            this.UpdateRowVisibility();
        }

        public void SetAllExpanded(bool expanded)
        {
            foreach (DataGridViewRow row in this.Rows)
            {
                FilterContext context = ContextOf(row);
                if (context != null && context.IsGroupRow)
                {
                    context.IsExpanded = expanded;
                }
            }
            this.UpdateRowVisibility();
        }

        public void UpdateRowVisibility()
        {
            this.CurrentCell = null;
            foreach (DataGridViewRow row in this.Rows)
            {
                FilterContext context = ContextOf(row);
                if (context != null)
                {
                    row.Visible = IsShown(context);
                }
            }
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            FilterContext context = e.RowIndex >= 0 ? ContextOf(this.Rows[e.RowIndex]) : null;
            if (context != null && context.IsGroupRow)
            {
                this.SetExpanded(context, !context.IsExpanded);
            }
            base.OnCellDoubleClick(e);
        }
    }
}
