// Replacement for the UI library's tree list parts (DevExpress.XtraTreeList): nodes, selection, columns, options, appearances, events and hit info.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private bool expanded;

        internal TreeListNode(TreeList tree, TreeListNode parent, object[] values, object tag)
        {
            TreeList = tree;
            ParentNode = parent;
            Values = values ?? new object[0];
            Tag = tag;
        }

        internal TreeList TreeList { get; private set; }
        internal object[] Values { get; private set; }
        public object Tag { get; set; }
        public TreeListNode ParentNode { get; internal set; }
        public TreeListNodes Nodes { get; } = new TreeListNodes();
        public bool HasChildren { get { return Nodes.Count > 0; } }
        internal int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; TreeList.LayoutChanged(); }
        }

        public bool Selected
        {
            get { return TreeList.Selection.Contains(this); }
            set
            {
                if (value)
                {
                    TreeList.Selection.Add(this);
                }
                else
                {
                    TreeList.Selection.Remove(this);
                }
            }
        }

        internal object GetValue(TreeListColumn column)
        {
            return column.AbsoluteIndex < Values.Length ? Values[column.AbsoluteIndex] : null;
        }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        internal readonly List<TreeListNode> Items = new List<TreeListNode>();

        public int Count { get { return Items.Count; } }
        public TreeListNode this[int index] { get { return Items[index]; } }
        public TreeListNode FirstNode { get { return Items.Count > 0 ? Items[0] : null; } }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public TreeListColumn()
        {
            Visible = true;
            VisibleIndex = -1;
            Width = 75;
        }

        public int AbsoluteIndex { get; internal set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public RepositoryItem ColumnEdit { get; set; }
    }

    /// <summary>
    /// Every option here starts false. In DevExpress the Allow options start true.
    /// </summary>
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; }
        public bool AllowFocus { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowMoveToCustomizationForm { get; set; }
        public bool AllowSize { get; set; }
        public bool AllowSort { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        public void AddRange(TreeListColumn[] columns)
        {
            foreach (var column in columns)
            {
                Add(column);
            }
        }

        protected override void InsertItem(int index, TreeListColumn item)
        {
            // Only the inserted column gets its index, and columns after it keep their old one. In
            // DevExpress, AbsoluteIndex always matches the column's position in the collection.
            item.AbsoluteIndex = index;
            base.InsertItem(index, item);
        }
    }
}

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// This stub has only three hit kinds. DevExpress also reports other parts, such as the expand
    /// button, the column header and the row indicator.
    /// </summary>
    public enum HitInfoType { None, Row, Cell }

    public enum ShowButtonModeEnum { Default }

    public enum LineStyle { None, Percent50 }

    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> items = new List<TreeListNode>();
        private readonly TreeList tree;

        internal TreeListMultiSelection(TreeList tree)
        {
            this.tree = tree;
        }

        public int Count { get { return items.Count; } }
        public TreeListNode this[int index] { get { return items[index]; } }

        public bool Contains(TreeListNode node)
        {
            return items.Contains(node);
        }

        public void Add(TreeListNode node)
        {
            if (node != null && !items.Contains(node))
            {
                items.Add(node);
                tree.OnSelectionChanged();
            }
        }

        public void Remove(TreeListNode node)
        {
            if (items.Remove(node))
            {
                tree.OnSelectionChanged();
            }
        }

        public void Clear()
        {
            if (items.Count > 0)
            {
                items.Clear();
                tree.OnSelectionChanged();
            }
        }

        // Makes the node the only selected one; null clears the selection.
        public void Set(TreeListNode node)
        {
            if (node == null)
            {
                Clear();
            }
            else if (items.Count != 1 || items[0] != node)
            {
                SetRange(new[] { node });
            }
        }

        internal void SetRange(IEnumerable<TreeListNode> nodes)
        {
            items.Clear();
            items.AddRange(nodes);
            tree.OnSelectionChanged();
        }

        // Drops the nodes that left the tree.
        internal void RemoveWhere(Predicate<TreeListNode> match)
        {
            if (items.RemoveAll(match) > 0)
            {
                tree.OnSelectionChanged();
            }
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TreeListAppearanceCollection
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject VertLine { get; } = new AppearanceObject();
        public AppearanceObject FixedLine { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    public class TreeListOptionsView
    {
        public bool ShowIndicator { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
    }

    public class TreeListOptionsBehavior
    {
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool AutoNodeHeight { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
    }

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
    }

    public class TreeListHitTest : TreeListHitInfo
    {
        public CellInfo CellInfo { get; internal set; }
    }

    public class CalcNodeHeightEventArgs : EventArgs
    {
        public TreeListNode Node { get; internal set; }
        public int NodeHeight { get; set; }
    }

    public delegate void CalcNodeHeightEventHandler(object sender, CalcNodeHeightEventArgs e);

    public class CustomDrawNodeCellEventArgs : EventArgs
    {
        public GraphicsCache Cache { get; internal set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; internal set; }
        public AppearanceObject Appearance { get; internal set; }
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    public class GetCustomNodeCellEditEventArgs : EventArgs
    {
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);
}
