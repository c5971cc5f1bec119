// Replacement for the UI library's tree list layout (DevExpress.XtraTreeList.ViewInfo): rows, cells, appearances and hit testing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class CellInfo
    {
        public TreeListColumn Column { get; internal set; }
        public Rectangle Bounds { get; internal set; }
    }

    public class TreeListCellToolTipInfo
    {
        public TreeListCellToolTipInfo(TreeListNode node, TreeListColumn column, object item)
        {
            Node = node;
            Column = column;
        }

        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
    }

    // Sizes the view is drawn with; the indent per tree level is set only through SetLevelWidth.
    public class TreeListResourceInfo
    {
        internal int LevelWidth { get; private set; }

        internal void SetLevelWidth(int width)
        {
            LevelWidth = width;
        }
    }

    internal class RowInfo
    {
        public TreeListNode Node;
        public int Top;
        public int Height;
    }

    public class TreeListViewInfo
    {
        private static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));
        private static readonly AppearanceObject highlight = new AppearanceObject { BackColor = SystemColors.Highlight, ForeColor = SystemColors.HighlightText };
        private readonly List<RowInfo> rows = new List<RowInfo>();
        private bool rowsValid;

        public TreeListViewInfo(TreeList treeList)
        {
            TreeList = treeList;
            RC = new TreeListResourceInfo();
        }

        public TreeList TreeList { get; private set; }
        public TreeListResourceInfo RC { get; private set; }

        public virtual void CreateResources()
        {
            RC.SetLevelWidth(TreeList.TreeLevelWidth);
        }

        // The appearances as painted: the tree's settings over the defaults.
        public TreeListAppearanceCollection PaintAppearance
        {
            get
            {
                // Only Row is resolved here, and every other appearance comes back empty.
                // DevExpress resolves all of them.
                var paint = new TreeListAppearanceCollection();
                AppearanceObject row = paint.Row;
                row.Assign(TreeList.Appearance.Row);
                row.BackColor = row.BackColor.IsEmpty ? SystemColors.Window : row.BackColor;
                row.ForeColor = row.ForeColor.IsEmpty ? SystemColors.WindowText : row.ForeColor;
                row.Font = TreeList.Appearance.Row.Options.UseFont ? TreeList.Appearance.Row.Font : TreeList.Font;
                return paint;
            }
        }

        internal List<RowInfo> Rows
        {
            get
            {
                if (!rowsValid)
                {
                    CalcRows();
                }
                return rows;
            }
        }

        internal void InvalidateRows()
        {
            rowsValid = false;
        }

        private void CalcRows()
        {
            rowsValid = true;
            rows.Clear();
            int top = 0;
            AddRows(TreeList.Nodes, PaintAppearance.Row, ref top);
            TreeList.UpdateScrollBar(top);
        }

        private void AddRows(TreeListNodes nodes, AppearanceObject row, ref int top)
        {
            foreach (TreeListNode node in nodes)
            {
                var info = new RowInfo { Node = node, Top = top, Height = TreeList.RowHeight };
                if (TreeList.OptionsBehavior.AutoNodeHeight)
                {
                    // Memo cells grow the row to fit their wrapped text.
                    foreach (CellInfo cell in GetCells(info))
                    {
                        if (TreeList.GetCellEditor(node, cell.Column) is RepositoryItemMemoEdit)
                        {
                            Font font = GetCellAppearance(row, cell.Column, null).Font;
                            SizeF size = measure.MeasureString(Convert.ToString(node.GetValue(cell.Column)), font, Math.Max(1, cell.Bounds.Width - 4));
                            info.Height = Math.Max(info.Height, (int)Math.Ceiling(size.Height) + 4);
                        }
                    }
                }
                info.Height = TreeList.RaiseCalcNodeHeight(node, info.Height);
                rows.Add(info);
                top += info.Height;
                if (node.Expanded)
                {
                    AddRows(node.Nodes, row, ref top);
                }
            }
        }

        internal Rectangle GetRowBounds(RowInfo row)
        {
            return new Rectangle(0, row.Top - TreeList.TopOffset, TreeList.ViewWidth, row.Height);
        }

        // The visible columns share the row's width after the level indent, in proportion to their widths.
        internal List<CellInfo> GetCells(RowInfo row)
        {
            var cells = new List<CellInfo>();
            List<TreeListColumn> columns = TreeList.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ThenBy(c => c.AbsoluteIndex).ToList();
            Rectangle bounds = GetRowBounds(row);
            int indent = row.Node.Level * RC.LevelWidth;
            int width = bounds.Width - indent;
            int total = Math.Max(1, columns.Sum(c => c.Width));
            int sum = 0;
            int x = indent;
            foreach (TreeListColumn column in columns)
            {
                sum += column.Width;
                int right = indent + (int)((long)width * sum / total);
                cells.Add(new CellInfo { Column = column, Bounds = new Rectangle(x, bounds.Y, right - x, bounds.Height) });
                x = right;
            }
            return cells;
        }

        public TreeListHitTest GetHitTest(Point point)
        {
            // Only rows and cells are told apart here. A point on the expand button or the indent
            // still counts as Row or Cell.
            var hit = new TreeListHitTest { HitInfoType = HitInfoType.None };
            RowInfo row = Rows.FirstOrDefault(r => GetRowBounds(r).Contains(point));
            if (row != null)
            {
                hit.Node = row.Node;
                hit.HitInfoType = HitInfoType.Row;
                CellInfo cell = GetCells(row).FirstOrDefault(c => c.Bounds.Contains(point));
                if (cell != null)
                {
                    hit.Column = cell.Column;
                    hit.CellInfo = cell;
                    hit.HitInfoType = HitInfoType.Cell;
                }
            }
            return hit;
        }

        // The appearance of a highlighted row, or null for a plain one.
        internal AppearanceObject GetStateAppearance(TreeListNode node)
        {
            TreeListOptionsSelection options = TreeList.OptionsSelection;
            if (!node.Selected || !(options.MultiSelect || options.EnableAppearanceFocusedRow))
            {
                return null;
            }
            var candidates = new[]
            {
                TreeList.ContainsFocus ? null : TreeList.Appearance.HideSelectionRow,
                node == TreeList.FocusedNode && options.EnableAppearanceFocusedRow ? TreeList.Appearance.FocusedRow : null,
                TreeList.Appearance.SelectedRow
            };
            return candidates.FirstOrDefault(a => a != null && !a.BackColor.IsEmpty) ?? highlight;
        }

        internal AppearanceObject GetCellAppearance(AppearanceObject row, TreeListColumn column, AppearanceObject state)
        {
            var appearance = new AppearanceObject();
            appearance.Assign(row);
            appearance.Font = row.Font;
            Combine(appearance, column.AppearanceCell);
            if (state != null)
            {
                Combine(appearance, state);
            }
            return appearance;
        }

        private static void Combine(AppearanceObject target, AppearanceObject source)
        {
            target.BackColor = source.BackColor.IsEmpty ? target.BackColor : source.BackColor;
            target.ForeColor = source.ForeColor.IsEmpty ? target.ForeColor : source.ForeColor;
            target.Font = source.Options.UseFont ? source.Font : target.Font;
            TextOptions to = target.TextOptions, from = source.TextOptions;
            to.VAlignment = from.VAlignment == VertAlignment.Default ? to.VAlignment : from.VAlignment;
            to.HAlignment = from.HAlignment == HorzAlignment.Default ? to.HAlignment : from.HAlignment;
        }
    }
}
