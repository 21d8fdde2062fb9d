/*
 * Models one node of a tree shown in the grid: header and description text, a string array of cell
 * values, links to its parent node and owning row, and two child lists, ChildNodes and
 * ChildNodesCollapsed. Filtering is recorded per node in MatchFilter, and the search helpers read
 * it across both child lists. GridRow2's indexer reads and writes this node's Values, so the array
 * length fixes how many cells a row can hold. DisplayText joins all of the node's text into one
 * string, and GetCellText picks the value for a WinForms cell paint event.
 */
namespace App.Grid
{
    using Zaltarix.SAE_J1939.SAE_Items;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    internal class GridTreeNode
    {
        public const string DemoLabel = "DEMO";
        private object dataReference1;
        private object dataReference2;
        private int sortNumber;
        private string headerText;
        private string descriptionText;
        private GridTreeNode parentNode;
        private GridRow2 parentRow;
        /// <summary>
        /// Both child lists start empty rather than null, so HasChildren and the counting helpers
        /// can read Count directly.
        /// </summary>
        private List<GridTreeNode> childNodes = new List<GridTreeNode>();
        private List<GridTreeNode> childNodesCollapsed = new List<GridTreeNode>();
        private string[] values;
        private int nodeLevel;
        private bool isExpanded;
        /// <summary>
        /// This starts true, so a node counts as matching until a filter clears it.
        /// </summary>
        private bool matchFilter = true;
        private bool isMarked1;
        private bool isMarked2;
        private bool isActive;
        private object tag;

        public GridTreeNode()
        {
        }

        public object DataReference1
        {
            get => 
                this.dataReference1;
            set => 
                this.dataReference1 = value;
        }

        public object DataReference2
        {
            get => 
                this.dataReference2;
            set => 
                this.dataReference2 = value;
        }

        public int SortNumber
        {
            get => 
                this.sortNumber;
            set => 
                this.sortNumber = value;
        }

        public string HeaderText
        {
            get => 
                this.headerText;
            set => 
                this.headerText = value;
        }

        public string DescriptionText
        {
            get => 
                this.descriptionText;
            set => 
                this.descriptionText = value;
        }

        public GridTreeNode ParentNode
        {
            get => 
                this.parentNode;
            set => 
                this.parentNode = value;
        }

        public GridRow2 ParentRow
        {
            get => 
                this.parentRow;
            set => 
                this.parentRow = value;
        }

        public List<GridTreeNode> ChildNodes
        {
            get => 
                this.childNodes;
            set => 
                this.childNodes = value;
        }

        public List<GridTreeNode> ChildNodesCollapsed
        {
            get => 
                this.childNodesCollapsed;
            set => 
                this.childNodesCollapsed = value;
        }

        public string[] Values
        {
            get => 
                this.values;
            set => 
                this.values = value;
        }

        public int NodeLevel
        {
            get => 
                this.nodeLevel;
            set => 
                this.nodeLevel = value;
        }

        public bool IsExpanded
        {
            get => 
                this.isExpanded;
            set => 
                this.isExpanded = value;
        }

        public bool MatchFilter
        {
            get => 
                this.matchFilter;
            set => 
                this.matchFilter = value;
        }

        public bool IsMarked1
        {
            get => 
                this.isMarked1;
            set => 
                this.isMarked1 = value;
        }

        public bool IsMarked2
        {
            get => 
                this.isMarked2;
            set => 
                this.isMarked2 = value;
        }

        public bool IsActive
        {
            get => 
                this.isActive;
            set => 
                this.isActive = value;
        }

        /// <summary>
        /// Children in either list count, so a node whose children are all in ChildNodesCollapsed
        /// still has children.
        /// </summary>
        public bool HasChildren =>
            ((this.ChildNodes.Count > 0) || (this.ChildNodesCollapsed.Count > 0));

        public bool HasParent =>
            (this.ParentNode != null);

        /// <summary>
        /// The position is taken from the parent's ChildNodes only. A node held in
        /// ChildNodesCollapsed gets -1 from IndexOf and so is not first, and a node with no parent
        /// is never first.
        /// </summary>
        public bool IsFirstChild
        {
            get
            {
                if (this.ParentNode == null)
                {
                    return false;
                }
                return (this.ParentNode.ChildNodes.IndexOf(this) == 0);
            }
        }

        /// <summary>
        /// A node with no parent returns false. Otherwise its index in the parent's ChildNodes is
        /// compared with the last index of that list.
        /// </summary>
        public bool IsLastChild
        {
            get
            {
                if (this.ParentNode == null)
                {
                    return false;
                }
                return (this.ParentNode.ChildNodes.IndexOf(this) == (this.ParentNode.ChildNodes.Count - 1));
            }
        }

        public object Tag
        {
            get => 
                this.tag;
            set => 
                this.tag = value;
        }

        /// <summary>
        /// Joins header, description and values in that order, with the StringTable string 14077
        /// between each part and none after the last value. For example, header H, description D
        /// and values a, b give H s D s a s b, where s is that string. When Values is null, the
        /// result is the header and description with that string after each.
        /// </summary>
        public string DisplayText
        {
            get
            {
                string text = this.HeaderText + StringTable.GetString(14077) + this.DescriptionText + StringTable.GetString(14077);
                if (this.Values != null)
                {
                    int index = 0;
                    while (index < this.Values.Length)
                    {
                        text = text + this.Values[index];
                        if (index < (this.Values.Length - 1))
                        {
                            text = text + StringTable.GetString(14077);
                        }
                        index++;
                    }
                }
                return text;
            }
        }

        /// <summary>
        /// Copies element by element into a new array, so later changes to an array passed in do
        /// not reach this node.
        /// </summary>
        public void SetValues(params string[] newValues)
        {
            this.Values = new string[newValues.Length];
            for (int i = 0; i < newValues.Length; i++)
            {
                this.Values[i] = newValues[i];
            }
        }

        /// <summary>
        /// Returns the first direct child in ChildNodes for which predicate(item, child) is true,
        /// or null. ChildNodesCollapsed and deeper levels are not searched.
        /// </summary>
        public GridTreeNode FindChildNode(SAE_Item_Base item, Func<SAE_Item_Base, GridTreeNode, bool> predicate)
        {
            int index = 0;
            while (index < this.ChildNodes.Count)
            {
                if (predicate(item, this.ChildNodes[index]))
                {
                    return this.ChildNodes[index];
                }
                index++;
            }
            return null;
        }

        /// <summary>
        /// Counts every node below this one through ChildNodes only. Each level adds its own child
        /// count and then each child's total. For example, two children with three grandchildren
        /// under the first give 2 + 3 = 5.
        /// </summary>
        public int CountDescendants()
        {
            int count = this.ChildNodes.Count;
            int index = 0;
            while (index < this.ChildNodes.Count)
            {
                count += this.ChildNodes[index].CountDescendants();
                index++;
            }
            return count;
        }

        /// <summary>
        /// Looks one level down in ChildNodes and then ChildNodesCollapsed, returning true at the
        /// first child with MatchFilter set. A leaf returns false at once.
        /// </summary>
        public bool HasMatchingChild()
        {
            if (!this.HasChildren)
            {
                return false;
            }
            int index = 0;
            while (index < this.ChildNodes.Count)
            {
                if (this.ChildNodes[index].MatchFilter)
                {
                    return true;
                }
                index++;
            }
            int collapsedIndex = 0;
            while (collapsedIndex < this.ChildNodesCollapsed.Count)
            {
                if (this.ChildNodesCollapsed[collapsedIndex].MatchFilter)
                {
                    return true;
                }
                collapsedIndex++;
            }
            return false;
        }

        /// <summary>
        /// Returns the value at the painted column. It returns an empty string for the column
        /// header row (RowIndex below 0), for the row header column (ColumnIndex -1), or for a
        /// column past the end of Values.
        /// </summary>
        public string GetCellText(DataGridViewCellPaintingEventArgs e) => 
            ((e.RowIndex >= 0) ? ((e.ColumnIndex != -1) ? ((e.ColumnIndex < this.Values.Length) ? this.Values[e.ColumnIndex] : "") : "") : "");

        /// <summary>
        /// Searches depth-first through ChildNodes and then ChildNodesCollapsed, returning true at
        /// the first leaf with MatchFilter set. A child that has children is judged only by its
        /// descendants, not by its own MatchFilter, so a matching child whose only child does not
        /// match gives false.
        /// </summary>
        public static bool ContainsMatchingDescendant(GridTreeNode node)
        {
            bool found = false;
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (!node.ChildNodes[i].HasChildren)
                {
                    if (!node.ChildNodes[i].MatchFilter)
                    {
                        continue;
                    }
                    return true;
                }
                found = ContainsMatchingDescendant(node.ChildNodes[i]);
                if (found)
                {
                    return true;
                }
            }
            int index = 0;
            while (index < node.ChildNodesCollapsed.Count)
            {
                if (!node.ChildNodesCollapsed[index].HasChildren)
                {
                    if (!node.ChildNodesCollapsed[index].MatchFilter)
                    {
                        index++;
                        continue;
                    }
                    return true;
                }
                found = ContainsMatchingDescendant(node.ChildNodesCollapsed[index]);
                if (found)
                {
                    return true;
                }
                index++;
            }
            // This is reached only when no branch returned true, so found is false here.
            return found;
        }

        /// <summary>
        /// Counts matching direct children across both lists; deeper levels are not included.
        /// </summary>
        public int CountMatchingNodes() => 
            (this.ChildNodes.Count(child => child.MatchFilter) + this.ChildNodesCollapsed.Count<GridTreeNode>(child => child.MatchFilter));

        /// <summary>
        /// Compares this node's values position by position with other's, using ordinal string
        /// equality. It returns false if other is shorter or any string differs. Extra trailing
        /// entries in other are not compared, so [a] against [a, b] gives true.
        /// </summary>
        public virtual bool HasSameValues(GridTreeNode other)
        {
            for (int i = 0; i < this.Values.Length; i++)
            {
                if ((i >= other.Values.Length) || (this.Values[i] != other.Values[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
