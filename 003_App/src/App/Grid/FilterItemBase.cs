namespace App.Grid
{
    using System;
    using System.Collections.Generic;
    using Zaltarix.SAE_J1939.SAE_Items;
    using Zaltarix.SAE_J1939_Controls;

    /// <summary>
    /// Base of the node builders of a virtual grid (the trace grid). GridHeaderNodes always holds
    /// one node per record, in the order they were created; grouping builds a separate tree of
    /// group nodes above them, and RefreshView lists the nodes to show in Rows.
    /// </summary>
    internal abstract class FilterItemBase
    {
        private readonly List<GridTreeNode> groupRoots = new List<GridTreeNode>();
        private readonly int columns;

        public FilterItemBase()
        {
        }

        public FilterItemBase(int columns)
        {
            this.columns = columns;
        }

        public List<GridTreeNode> GridHeaderNodes { get; } = new List<GridTreeNode>();

        /// <summary>
        /// Top group nodes built by BuildGroups, in ascending sort order.
        /// </summary>
        public List<GridTreeNode> GroupRoots => this.groupRoots;

        public List<GroupEnum_SPN> Groups { get; set; } = new List<GroupEnum_SPN>();

        public bool UseHexFormat { get; set; }

        /// <summary>
        /// While true RefreshView shows the group tree, otherwise the flat list.
        /// </summary>
        public bool GroupedMode { get; set; }

        /// <summary>
        /// The rows RefreshView fills, one per visible node.
        /// </summary>
        public GridRowCollection Rows { get; } = new GridRowCollection();

        public event SessionEventHandler ProgressChanged;

        public virtual GridTreeNode CreateItem(params object[] args)
        {
            return null;
        }

        public virtual void UpdateHeaderText(GridTreeNode node)
        {
        }

        protected GridTreeNode CreateNode(object reference1, object reference2, string header, int sort, string[] values, bool state)
        {
            string[] cells = new string[Math.Max(this.columns, values.Length)];
            Array.Copy(values, cells, values.Length);
            GridTreeNode node = new GridTreeNode
            {
                DataReference1 = reference1,
                DataReference2 = reference2,
                HeaderText = header,
                SortNumber = sort,
                Values = cells,
                IsMarked1 = state
            };
            this.GridHeaderNodes.Add(node);
            return node;
        }

        protected string FormatAddress(byte address)
        {
            return this.UseHexFormat ? CommonItems.FormatHexaByte(address) : address.ToString();
        }

        protected string FormatAddress(byte? address, string nullText)
        {
            return address.HasValue ? this.FormatAddress(address.Value) : nullText;
        }

        /// <summary>
        /// Puts every record node under one group node per level of Groups (NONE levels skipped),
        /// made from RowFormatter's values when no sibling matches. Reports the progress from 1 to
        /// the node count.
        /// </summary>
        public void BuildGroups()
        {
            this.groupRoots.Clear();
            ProgressEventArgs progress = new ProgressEventArgs { Maximum = this.GridHeaderNodes.Count };
            for (int i = 0; i < this.GridHeaderNodes.Count; i++)
            {
                this.AddToGroups(this.GridHeaderNodes[i]);
                progress.Value = i + 1;
                this.ProgressChanged?.Invoke(progress);
            }
        }

        /// <summary>
        /// Puts one record node under its group nodes, keeping the groups already built.
        /// </summary>
        public void AddToGroups(GridTreeNode node)
        {
            SAE_Item_Base item = node.DataReference1 as SAE_Item_Base;
            GridTreeNode parent = null;
            foreach (GroupEnum_SPN group in this.Groups)
            {
                if (group == GroupEnum_SPN.NONE || item == null)
                {
                    continue;
                }
                List<GridTreeNode> siblings = parent == null ? this.groupRoots : parent.ChildNodes;
                Func<SAE_Item_Base, GridTreeNode, bool> matcher = MatcherFactory.CreateMatcher(group);
                GridTreeNode groupNode = siblings.Find(n => n.Tag is GroupEnum_SPN && matcher(item, n));
                if (groupNode == null)
                {
                    object[] values = RowFormatter.BuildRowValues(group, item, this.UseHexFormat);
                    groupNode = new GridTreeNode
                    {
                        DataReference1 = values[0],
                        HeaderText = (string)values[1],
                        DescriptionText = (string)values[2],
                        SortNumber = Convert.ToInt32(values[3]),
                        Values = new string[] { (string)values[2] },
                        Tag = group,
                        ParentNode = parent,
                        NodeLevel = parent == null ? 0 : parent.NodeLevel + 1
                    };
                    int position = siblings.FindIndex(n => n.SortNumber > groupNode.SortNumber);
                    siblings.Insert(position < 0 ? siblings.Count : position, groupNode);
                }
                parent = groupNode;
            }
            node.ParentNode = parent;
            node.NodeLevel = parent == null ? 0 : parent.NodeLevel + 1;
            parent?.ChildNodes.Add(node);
        }

        /// <summary>
        /// Fills Rows: in grouped mode the group tree, each node followed by its children while it
        /// is expanded; otherwise every record node that matches the filter.
        /// </summary>
        public void RefreshView()
        {
            this.Rows.ClearRows();
            if (this.GroupedMode)
            {
                foreach (GridTreeNode node in this.groupRoots)
                {
                    this.AddVisible(node);
                }
                return;
            }
            foreach (GridTreeNode node in this.GridHeaderNodes)
            {
                if (node.MatchFilter)
                {
                    this.Rows.AddRow(new GridRow2 { HeaderCellTag = node });
                }
            }
        }

        private void AddVisible(GridTreeNode node)
        {
            this.Rows.AddRow(new GridRow2 { HeaderCellTag = node });
            if (node.IsExpanded)
            {
                foreach (GridTreeNode child in node.ChildNodes)
                {
                    this.AddVisible(child);
                }
            }
        }
    }
}
