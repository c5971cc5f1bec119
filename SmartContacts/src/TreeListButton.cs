/*
 * Draws a 16x16 image button inside TreeList cells and turns mouse presses over it into OnClick
 * calls. The owner forwards its mouse events to DoMouseDown, DoMouseMove and DoMouseUp, and calls
 * Paint while drawing each cell. Paint records the button's cell-relative rectangle in bounds, and
 * the mouse handlers hit-test against it, so clicks can only register after a cell has been
 * painted. Hover and press state are kept as one highlighted and one pressed node, and Paint uses
 * them to pick a row of the ButtonImage sprite strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;


namespace SmartContacts
{
    public class TreeListButton
    {
        private readonly TreeList owner;
        /// <summary>
        /// Cell-relative hit and source rectangle, shared by all nodes; the last painted cell sets
        /// its position, which assumes cells of equal size.
        /// </summary>
        private Rectangle bounds;
        private TreeListNode highlightNode;
        /// <summary>
        /// The node pressed over the button, kept until mouse up or until the pointer leaves the
        /// button.
        /// </summary>
        private TreeListNode selectedNode;
        internal bool NeedSelection = true;
        internal bool Enabled= true;
        private int _vPadding = 0;


        private readonly ToolTip toolTip;

        internal TreeListButton(TreeList owner)
        {
            this.owner = owner;
            bounds = new Rectangle(0, 0, 16, 16);
            toolTip = new ToolTip();
            toolTip.ToolTipTitle = this.Tooltip;
        }


        /// <summary>
        /// Raised with the clicked node as sender and null event arguments.
        /// </summary>
        internal event EventHandler OnClick;

        #region Properties

        internal HPosition ButtonHPosition
        {
            private get;
            set;
        }
        internal VPosition ButtonVPosition
        {
            private get;
            set;
        }
        internal Bitmap ButtonImage
        {
            private get;
            set;
        }
        internal string Tooltip
        {
            private get;
            set;
        }
        internal int VPadding
        {
            private get { return _vPadding; }
            set { _vPadding = value; }
        }

        #endregion

        internal void DoMouseDown(MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
            TreeListHitTest hit = this.owner.ViewInfo.GetHitTest(p);
            if (
                (hit != null) &&
                (hit.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
                )
            {
                // Presses on unselected nodes are ignored, so only a selected row can start a
                // click.
                if (!hit.Node.Selected) return;
                Rectangle rect = hit.CellInfo.Bounds;
                // Converts the point from control coordinates to coordinates relative to the cell,
                // matching how bounds is stored.
                p.Offset(-rect.Left, -rect.Top);
                if (this.bounds.Contains(p))
                {
                    selectedNode = hit.Node;
                }
                owner.Invalidate();
            }
        }

        internal void DoMouseMove(MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
            // With a button held, hover and press state stay unchanged, so a press survives small
            // moves until mouse up.
            if (e.Button != MouseButtons.None) return;
            TreeListHitTest hit = this.owner.ViewInfo.GetHitTest(p);
            if (
                (hit != null) &&
                (hit.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
                )
            {
                Rectangle rect = hit.CellInfo.Bounds;
                p.Offset(-rect.Left, -rect.Top);
                if (this.bounds.Contains(p) && Enabled)
                {
                    highlightNode = hit.Node;
                    owner.Invalidate();
                }
                else
                {
                    // Leaving the button, or a disabled button, also drops a pending press, so
                    // releasing later does not fire OnClick.
                    highlightNode = null;
                    selectedNode = null;
                    owner.Invalidate();
                }
            }
        }

        internal bool DoMouseUp(MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
            TreeListHitTest hit = this.owner.ViewInfo.GetHitTest(p);

            if (
                (hit != null) &&
                (hit.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
                )
            {
                Rectangle rect;
                if (this.NeedSelection)
                {
                    // With NeedSelection, a click needs the same selected node to have been
                    // pressed in DoMouseDown; without it, releasing over the button is enough.
                    if ((hit.Node.Selected) && (hit.Node == selectedNode))
                    {
                        rect = hit.CellInfo.Bounds;
                        p.Offset(-rect.Left, -rect.Top);
                        if (bounds.Contains(p) && OnClick != null && this.Enabled)
                        {
                            // Press state is cleared and a repaint requested before OnClick runs,
                            // so the handler sees the button released.
                            selectedNode = null;
                            owner.Invalidate();
                            OnClick(hit.Node, null);
                            // True tells the caller the release was consumed as a button click.
                            return true;
                        }
                    }
                }
                else
                {
                    rect = hit.CellInfo.Bounds;
                    p.Offset(-rect.Left, -rect.Top);
                    if (bounds.Contains(p) && OnClick != null && Enabled)
                    {
                        selectedNode = null;
                        owner.Invalidate();
                        OnClick(hit.Node, null);
                        return true;
                    }
                }
            }
            // Every path without a click ends any pending press.
            selectedNode = null;
            return false;
        }

        internal void Paint(TreeListNode node, Rectangle rect, Graphics dc)
        {
            if (Enabled)
            {
                UpdateBounds(rect);
                Rectangle imgBounds = GetImageBounds(node);
                Rectangle btnRect = imgBounds;
                // Last puts the button 7 px from the cell's left edge; other positions right-align
                // it, moved left by the enum value plus 8 px. For a cell at X=10, width 200, and
                // Second (22): 10 + (200 - 16) - 22 - 8 = 164.
                if (this.ButtonHPosition == HPosition.Last)
                    btnRect.X = rect.X + 7;
                else
                    btnRect.X = rect.X + (rect.Width - imgBounds.Width) - Convert.ToInt32(this.ButtonHPosition) - 8;
                // Top is the default: the cell top plus VPadding. Middle and Bottom replace it
                // below.
                btnRect.Y = rect.Y + this.VPadding;
                if (this.ButtonVPosition == VPosition.Middle)
                    btnRect.Y = rect.Y + (rect.Height - imgBounds.Height) / 2 + this.VPadding;
                if (this.ButtonVPosition == VPosition.Bottom)
                    btnRect.Y = rect.Y + (rect.Height - imgBounds.Height) + this.VPadding;
                // Draws only the 16x16 part of ButtonImage chosen by GetImageBounds for the node's
                // state.
                dc.DrawImage(this.ButtonImage, btnRect, imgBounds, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Picks a sprite row by state: pressed uses y 32, hovered y 16, otherwise y 0. Pressed
        /// wins when a node is both.
        /// </summary>
        private Rectangle GetImageBounds(TreeListNode node)
        {
            if (node == selectedNode)
                return new Rectangle(0, 32, bounds.Width, bounds.Height);
            if (node == highlightNode)
                return new Rectangle(0, 16, bounds.Width, bounds.Height);
            return new Rectangle(0, 0, bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Mirrors Paint's placement in cell-relative coordinates; an axis is updated only when the
        /// cell is larger than 16 px on it, otherwise the previous value is kept.
        /// </summary>
        private void UpdateBounds(Rectangle paintRect)
        {
            if (paintRect.Width > bounds.Width)
            {
                if (this.ButtonHPosition == HPosition.Last)
                    bounds.X = 7;
                else
                    bounds.X = paintRect.Width - bounds.Width - Convert.ToInt32(this.ButtonHPosition) - 8;
            }

            if (paintRect.Height > bounds.Height)
            {
                // Starts at the bottom position, which Bottom keeps. Middle and Top replace it:
                // for a 20 px cell with Middle and no padding, Y = (20 - 16) / 2 = 2.
                bounds.Y = paintRect.Height - bounds.Height + this.VPadding;
                if (this.ButtonVPosition == VPosition.Middle)
                    bounds.Y = (paintRect.Height - bounds.Height) / 2 + this.VPadding;

                if (this.ButtonVPosition == VPosition.Top)
                    bounds.Y = this.VPadding;
            }
        }

        /// <summary>
        /// Except for Last, which is handled separately, each value is a pixel offset subtracted
        /// from the right-aligned position.
        /// </summary>
        public enum HPosition
        {
            First = 0,
            FirstPls2 = 2,
            Second = 22,
            Third = 44,
            Last = 45
        }

        public enum VPosition
        {
            Top = 0,
            Middle = 1,
            Bottom = 2
        }
    }
}
