/*
 * Shows the collapsed pane as one unlabelled column of contact pictures, with a panel of four
 * group action buttons docked below it. TreeListReload disposes the contacts held in the node
 * tags, clears the nodes and refills them from the ContactController list picked by
 * Config.MinimizedView. Each node keeps its Contact in Tag, and the cell is painted from that tag
 * rather than from node data. Each button hands the tree list itself to ContactActions, not a list
 * of contacts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;

namespace SmartContacts
{
    /// <summary>
    /// The collapsed pane: the pictures of the contacts of the group Config.MinimizedView, and
    /// buttons for the group actions on the selected ones.
    /// </summary>
    internal class MinimizedControl : XtraUserControl
    {
        private CustomTreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private PanelControl buttonPanel;
        private SimpleButton newMailButton;
        private SimpleButton meetingButton;
        private SimpleButton taskButton;
        private SimpleButton editButton;

        public MinimizedControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the contacts of the nodes, releasing their host items first.
        /// </summary>
        internal void Cleanup()
        {
            // Nodes whose Tag is not a Contact are skipped, so a null tag is harmless.
            foreach (TreeListNode n in treeList.Nodes)
            {
                if (n.Tag is Contact)
                {
                    n.Tag.As<Contact>().ContactItem = null;
                    n.Tag.As<Contact>().Dispose();
                }
            }
        }

        internal void TreeListReload()
        {
            // Cleanup has to run before ClearNodes, because once the nodes are gone their tags,
            // and with them the contacts to dispose, can no longer be reached.
            Cleanup();
            treeList.ClearNodes();
            ContactList list;
            switch (Config.MinimizedView)
            {
                case Consts.ContactGroup.Frequent:
                    list = AddinModule.CurrentInstance.ContactController.Frequent();
                    break;
                case Consts.ContactGroup.Favorites:
                    list = AddinModule.CurrentInstance.ContactController.Favorites();
                    break;
                // Any other group value, Recent included, falls back to the recent list.
                default:
                    list = AddinModule.CurrentInstance.ContactController.Recent();
                    break;
            }
            // BeginUpdate and EndUpdate wrap the loop, so the tree list lays out and redraws once
            // for the whole list instead of once per appended node.
            treeList.BeginUpdate();
            foreach (Contact contact in list)
            {
                // The single cell value is null inside a one-item array. The contact goes in as
                // the node tag, which is what Cleanup and the draw handler read.
                treeList.AppendNode(new object[1], null, contact);
            }
            treeList.EndUpdate();
            // Clearing the selection means no contact is picked after a reload, so the group
            // buttons start with an empty selection.
            treeList.Selection.Clear();
        }

        private void InitializeComponent()
        {
            treeList = new CustomTreeList();
            treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            buttonPanel = new PanelControl();
            newMailButton = new SimpleButton();
            meetingButton = new SimpleButton();
            taskButton = new SimpleButton();
            editButton = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(buttonPanel)).BeginInit();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            treeList.Appearance.SelectedRow.BackColor = Color.FromArgb(0, 130, 135);
            treeList.Appearance.SelectedRow.Options.UseBackColor = true;
            treeList.Appearance.FocusedRow.BackColor = Color.FromArgb(0, 130, 135);
            treeList.Appearance.FocusedRow.Options.UseBackColor = true;
            treeList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumn1 });
            treeList.Dock = DockStyle.Fill;
            treeList.Name = "treeList";
            treeList.OptionsBehavior.AutoNodeHeight = false;
            treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            treeList.OptionsSelection.MultiSelect = true;
            treeList.OptionsView.ShowButtons = false;
            treeList.OptionsView.ShowColumns = false;
            treeList.OptionsView.ShowFocusedFrame = false;
            treeList.OptionsView.ShowHorzLines = false;
            treeList.OptionsView.ShowIndicator = false;
            treeList.OptionsView.ShowRoot = false;
            treeList.OptionsView.ShowVertLines = false;
            treeList.RowHeight = 50;
            treeList.CustomDrawNodeCell += treeList_CustomDrawNodeCell;
            treeListColumn1.Name = "treeListColumn1";
            treeListColumn1.OptionsColumn.AllowEdit = false;
            treeListColumn1.OptionsColumn.ReadOnly = true;
            treeListColumn1.Visible = true;
            treeListColumn1.VisibleIndex = 0;
            // Two rows of two buttons fit the 74 pixel strip.
            buttonPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            buttonPanel.Controls.Add(newMailButton);
            buttonPanel.Controls.Add(meetingButton);
            buttonPanel.Controls.Add(taskButton);
            buttonPanel.Controls.Add(editButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new Size(74, 72);
            InitButton(newMailButton, Properties.Resources.CreateNewMailSmall, "Create e-mail", new Point(4, 4));
            newMailButton.Click += newMailButton_Click;
            InitButton(meetingButton, Properties.Resources.GroupMeeting, "Create meeting", new Point(38, 4));
            meetingButton.Click += meetingButton_Click;
            InitButton(taskButton, Properties.Resources.GroupTask, "Create task", new Point(4, 38));
            taskButton.Click += taskButton_Click;
            InitButton(editButton, Properties.Resources.GroupEdit, "Edit", new Point(38, 38));
            editButton.Click += editButton_Click;
            Controls.Add(treeList);
            Controls.Add(buttonPanel);
            Name = "MinimizedControl";
            Size = new Size(74, 400);
            ((System.ComponentModel.ISupportInitialize)(treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(buttonPanel)).EndInit();
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        private static void InitButton(SimpleButton button, Image image, string toolTip, Point location)
        {
            button.AllowFocus = false;
            button.Image = image;
            button.ImageLocation = ImageLocation.MiddleCenter;
            button.Location = location;
            // With 30 by 30 buttons at x 4 and 38 and y 4 and 38, the 74 by 72 panel has 4 pixel
            // gaps between and around them, and 6 pixels are left on the right.
            button.Size = new Size(30, 30);
            button.ToolTip = toolTip;
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupEdit(treeList);
        }

        private void meetingButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupMeeting(treeList, true);
        }

        private void newMailButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupNewEmail(ParentForm, treeList, true);
        }

        private void taskButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupTask(treeList, true);
        }

        /// <summary>
        /// Each row is only the contact's picture, centred in the cell.
        /// </summary>
        private void treeList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            Contact contact = e.Node.Tag as Contact;
            if (contact != null)
            {
                using (Image picture = contact.PictureSize(Contact.PictureScale.Normal))
                {
                    // The picture is centred by halving the spare space on each axis. For a 74 by
                    // 50 cell at (0, 100) and a 48 by 48 picture, it is drawn at (13, 101). The
                    // using block disposes the image after each paint, so nothing is kept between
                    // draws.
                    e.Graphics.DrawImage(picture, e.Bounds.X + (e.Bounds.Width - picture.Width) / 2,
                        e.Bounds.Y + (e.Bounds.Height - picture.Height) / 2);
                }
            }
        }
    }
}
