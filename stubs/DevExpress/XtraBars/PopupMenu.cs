// Replacement for the UI library's bar items and popup menus (DevExpress.XtraBars): a popup menu shown as a Windows Forms context menu.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : Component
    {
        public event ItemClickEventHandler ItemClick;

        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public BarItemVisibility Visibility { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        public void PerformClick()
        {
            if (ItemClick != null)
            {
                ItemClick(this, new ItemClickEventArgs(this));
            }
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item, bool beginGroup = false)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; private set; }
        public bool BeginGroup { get; private set; }
    }

    // The zero-size dock areas the designer places around a bar manager's form.
    public class BarDockControl : Control
    {
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container)
        {
            container.Add(this);
        }

        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public Control Form { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class MenuAppearance
    {
        public MenuItemAppearances AppearanceMenu { get; } = new MenuItemAppearances();
    }

    public class MenuItemAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Hovered { get; } = new AppearanceObject();
        public AppearanceObject Pressed { get; } = new AppearanceObject();
        public AppearanceObject Disabled { get; } = new AppearanceObject();
    }

    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu(IContainer container)
        {
            container.Add(this);
        }

        public event CancelEventHandler BeforePopup;
        public event EventHandler CloseUp;

        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarManager Manager { get; set; }
        public MenuAppearance MenuAppearance { get; } = new MenuAppearance();
        /// <summary>
        /// MenuCaption is kept but never drawn in this stub; DevExpress shows it as a header above
        /// the items when the menu's ShowCaption option is on, and this stub has no ShowCaption.
        /// </summary>
        public string MenuCaption { get; set; }
        public string Name { get; set; }

        // The context menu on screen while the popup is open, else null.
        public ContextMenuStrip ShownMenu { get; private set; }

        // The one popup menu on screen, of any PopupMenu, else null.
        internal static ContextMenuStrip Open { get; private set; }

        // Closes any other popup menu; BeforePopup may cancel; the visible items are shown with a separator before each group start.
        public void ShowPopup(Point screenPoint)
        {
            if (Open != null)
            {
                Open.Close();
            }
            var args = new CancelEventArgs();
            if (BeforePopup != null)
            {
                BeforePopup(this, args);
            }
            if (args.Cancel)
            {
                return;
            }
            var menu = new ContextMenuStrip();
            // Only the font of the Normal appearance reaches the context menu here, and only when
            // UseFont is set. The Hovered, Pressed and Disabled appearances are never read, unlike
            // DevExpress, which paints items in those states with them.
            var appearance = MenuAppearance.AppearanceMenu.Normal;
            if (appearance.Options.UseFont)
            {
                menu.Font = appearance.Font;
            }
            foreach (var link in LinksPersistInfo)
            {
                var item = link.Item;
                if (item.Visibility == BarItemVisibility.Never || item.Visibility == BarItemVisibility.OnlyInCustomizing)
                {
                    continue;
                }
                if (link.BeginGroup && menu.Items.Count > 0)
                {
                    menu.Items.Add(new ToolStripSeparator());
                }
                var menuItem = new ToolStripMenuItem(item.Caption) { Enabled = item.Enabled };
                menuItem.Click += (s, e) => item.PerformClick();
                menu.Items.Add(menuItem);
            }
            menu.Closed += (s, e) => OnClosed(menu);
            ShownMenu = Open = menu;
            menu.Show(screenPoint);
        }

        private void OnClosed(ContextMenuStrip menu)
        {
            if (ShownMenu == menu)
            {
                ShownMenu = null;
            }
            if (Open == menu)
            {
                Open = null;
            }
            if (CloseUp != null)
            {
                CloseUp(this, EventArgs.Empty);
            }
            // Disposed later so a clicked item's Click still runs on a live menu.
            menu.BeginInvoke(new Action(menu.Dispose));
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
