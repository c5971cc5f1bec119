/*
 * Shows one contact in a DevExpress user control: a header with name, picture and action buttons,
 * and a tree list of email addresses, phone numbers and business, personal and other details. The
 * constructor only stores the contact; the Load event calls ContactLoad, which sizes the name
 * font, picks the add or edit button and has TreeListLoad rebuild the nodes, each tagged with a
 * TreeFieldType. The tree list events read those tags to choose cell editors, paint email rows
 * with a shared favorite button, and turn clicks into favorite toggles or recipient changes in an
 * open mail. The contact field is shared by every handler until Cleanup disposes and clears it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using System.Diagnostics;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.DXErrorProvider;

namespace SmartContacts
{
    /// <summary>
    /// Hosted in MainForm; several actions do nothing or fall back to a plain new email when the
    /// parent form is not a MainForm.
    /// </summary>
    internal class ContactControl : XtraUserControl
    {
        /// <summary>
        /// The contact on display; ContactLoad replaces it with any non-null contact it shows, and
        /// Cleanup sets it to null.
        /// </summary>
        Contact contact;

        public ContactControl(Contact contact)
        {
            InitializeComponent();
            this.contact = contact;
        }

        /// <summary>
        /// Fetches a fresh contact from the controller by the current ContactId and shows it; if
        /// the controller returns null, ContactLoad changes nothing and the old contact stays.
        /// </summary>
        internal void ControlReload()
        {
            Utils.Log("Contact reload");
            ContactLoad(AddinModule.CurrentInstance.ContactController.ContactLoad(contact.ContactId));
        }

        /// <summary>
        /// Swaps the center panel back to the search pane and reactivates its search; outside a
        /// MainForm nothing happens.
        /// </summary>
        void BackAction()
        {
            MainForm mainForm = ParentForm as MainForm;

            if (mainForm != null)
            {
                mainForm.CenterPanelControl = mainForm.SearchControlPane;
                mainForm.SearchControlPane.ActivateSearchControl();
            }

        }

        /// <summary>
        /// Contact data is loaded only when a parent form exists; the favorite button is created
        /// afterwards, and the mouse handlers and email-cell painting rely on it existing.
        /// </summary>
        private void ContactControl_Load(object sender, EventArgs e)
        {
            Stopwatch timer = Stopwatch.StartNew();

            MainForm mainForm = (MainForm)this.ParentForm;

            if (mainForm != null)
            {
                ContactLoad(contact);
            }

            // One TreeListButton serves every email row; it starts gray and CustomDrawNodeCell
            // swaps its image per row just before painting it.
            treeListButtonFavorite = new TreeListButton(treeList);
            treeListButtonFavorite.ButtonHPosition = TreeListButton.HPosition.FirstPls2;
            treeListButtonFavorite.ButtonImage = SmartContacts.Properties.Resources.tree_favorite_gray;
            treeListButtonFavorite.OnClick += new EventHandler(treeListButtonFavorite_OnClick);
            treeListButtonFavorite.NeedSelection = false;

            // Logs how long loading took, measured from the start of this handler.
            Utils.Log("Contact load " + timer.ElapsedMilliseconds + "ms");            
        }

        /// <summary>
        /// A null contact leaves the control untouched; any exception is only logged, so the header
        /// or tree can be left partly updated.
        /// </summary>
        private void ContactLoad(Contact contact)
        {
            try
            {
                if (contact != null)
                {
                    contactName.Text = contact.FullName;                    

                    // Each load restarts at 26 px and the checks below only shrink it, each
                    // overriding the last, so the highest threshold reached wins. Example: first
                    // name of 11 letters, last name of 5 passes the 8, 9 and 10 checks but not 12,
                    // ending at 20 px.
                    contactName.Font = new System.Drawing.Font(contactName.Font.FontFamily, 26, System.Drawing.GraphicsUnit.Pixel);

                    if (contact.FirstName != null && contact.FirstName.Length > 8 || contact.LastName != null && contact.LastName.Length > 8)
                    {
                        contactName.Font = new System.Drawing.Font(contactName.Font.FontFamily, 24, System.Drawing.GraphicsUnit.Pixel);
                    }
                    if (contact.FirstName != null && contact.FirstName.Length > 9 || contact.LastName != null && contact.LastName.Length > 9)
                    {
                        contactName.Font = new System.Drawing.Font(contactName.Font.FontFamily, 23, System.Drawing.GraphicsUnit.Pixel);
                    }
                    if (contact.FirstName != null && contact.FirstName.Length > 10 || contact.LastName != null && contact.LastName.Length > 10)
                    {
                        contactName.Font = new System.Drawing.Font(contactName.Font.FontFamily, 20, System.Drawing.GraphicsUnit.Pixel); 
                    }
                    // Both names null also gets the smallest size, 17 px, as does any name longer
                    // than 12 letters.
                    if (contact.FirstName == null & contact.LastName == null || 
                        contact.FirstName != null && contact.FirstName.Length > 12 || contact.LastName != null && contact.LastName.Length > 12)
                    {						
						contactName.Font = new System.Drawing.Font(contactName.Font.FontFamily, 17, System.Drawing.GraphicsUnit.Pixel);
                    }

                    // Add and edit sit at the same position and share one click handler; only one
                    // is visible, depending on whether the contact has an Outlook item.
                    if (!contact.HasContactItem)
                    {
                        addBtn.Visible = true;
                        editBtn.Visible = false;
                    }
                    else
                    {
                        addBtn.Visible = false;
                        editBtn.Visible = true;
                    }

                    // The picture is scaled to the height of the label behind the name, 96 px at
                    // design time.
                    contactPicture.Image = contact.PictureSize(labelControl1.Height);
                    // Calling is possible only when the contact reports a phone number.
                    callBtn.Enabled = contact.HasPhoneNumber;

                    // Selection and focus are cleared after the rebuild so that no row shows as
                    // picked.
                    TreeListLoad(contact);
					treeList.Selection.Clear();
                    treeList.FocusedNode = null;
                    // Stored here because ControlReload passes a newly fetched contact instance.
                    this.contact = contact;
                    contact.ContactItem = null;
                }
            }
            catch (Exception ex)
            {
                Utils.Log("Contact load exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds every node: each has a caption and a value column and a TreeFieldType tag.
        /// Email rows store a null value because CustomDrawNodeCell paints the address itself. The
        /// Begin calls here must stay paired with the End calls at the bottom.
        /// </summary>
        private void TreeListLoad(Contact contact)
        {
            treeList.ClearNodes();
            this.treeList.BeginUpdate();
            this.treeList.BeginUnboundLoad();

            // Email
            if (contact.Email1Address != null)
                treeList.AppendNode(new object[] { Consts.ContactItemEmail1, null }, null, TreeFieldType.Email1);

            if (contact.Email2Address != null)
                treeList.AppendNode(new object[] { Consts.ContactItemEmail2, null }, null, TreeFieldType.Email2);

            if (contact.Email3Address != null)
                treeList.AppendNode(new object[] { Consts.ContactItemEmail3, null }, null, TreeFieldType.Email3);

            if (contact.HasPhoneNumber)
            {
                // No null check on ContactItem here, so this branch relies on ContactItem being
                // available whenever HasPhoneNumber is true.
                if (!string.IsNullOrEmpty(contact.ContactItem.PrimaryTelephoneNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemPrimaryTelephoneNumber, contact.ContactItem.PrimaryTelephoneNumber }, null, TreeFieldType.Default);

                if (!string.IsNullOrEmpty(contact.ContactItem.MobileTelephoneNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemMobileTelephoneNumber, contact.ContactItem.MobileTelephoneNumber }, null, TreeFieldType.Default);
            }

            // Business
            TreeListNode businessRoot = treeList.AppendNode(new object[] { Consts.ContactCompanyGroup, null }, null, TreeFieldType.Default);

            // Company name comes from the contact itself, so it can appear even when ContactItem
            // is null.
            if (!string.IsNullOrEmpty(contact.CompanyName))
                treeList.AppendNode(new object[] { Consts.ContactItemCompanyName, contact.CompanyName }, businessRoot, TreeFieldType.Note);

            if (contact.ContactItem != null)
            {
                if (!string.IsNullOrEmpty(contact.ContactItem.JobTitle))
                    treeList.AppendNode(new object[] { Consts.ContactItemJobTitle, contact.ContactItem.JobTitle }, businessRoot, TreeFieldType.Default);

                if (!string.IsNullOrEmpty(contact.ContactItem.BusinessTelephoneNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemBusinessTelephoneNumber, contact.ContactItem.BusinessTelephoneNumber }, businessRoot, TreeFieldType.Default);

                if (!string.IsNullOrEmpty(contact.ContactItem.Business2TelephoneNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemBusiness2TelephoneNumber, contact.ContactItem.Business2TelephoneNumber }, businessRoot, TreeFieldType.Default);

                if (!string.IsNullOrEmpty(contact.ContactItem.BusinessFaxNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemBusinessFaxNumber, contact.ContactItem.BusinessFaxNumber }, businessRoot, TreeFieldType.Default);

                if (!string.IsNullOrEmpty(contact.ContactItem.BusinessAddress))
                    treeList.AppendNode(new object[] { Consts.ContactItemBusinessAddress, contact.ContactItem.BusinessAddress }, businessRoot, TreeFieldType.Note);
            }

            // Personal
            TreeListNode personalRoot = treeList.AppendNode(new object[] { Consts.ContactPersonalGroup, null }, null, TreeFieldType.Default);

            if (contact.ContactItem != null)
            {
                if (!string.IsNullOrEmpty(contact.ContactItem.HomeTelephoneNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemHomeTelephoneNumber, contact.ContactItem.HomeTelephoneNumber }, personalRoot, TreeFieldType.Default);

                if (!string.IsNullOrEmpty(contact.ContactItem.Home2TelephoneNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemHome2TelephoneNumber, contact.ContactItem.Home2TelephoneNumber }, personalRoot, TreeFieldType.Default);

                if (!string.IsNullOrEmpty(contact.ContactItem.HomeFaxNumber))
                    treeList.AppendNode(new object[] { Consts.ContactItemHomeFaxNumber, contact.ContactItem.HomeFaxNumber }, personalRoot, TreeFieldType.Default);

                // Outlook marks an unset birthday with this year-4501 sentinel, so only real dates
                // get a row. The age drops by one while this year's birthday is still to come. For
                // example, born on 20 July, today 30 May, years 30 apart gives age 29.
                if (contact.ContactItem.Birthday != new DateTime(4501, 1, 1))
                {
                    // The date uses the current culture's short date format; the age is computed
                    // as described above.
                    string val = string.Format("{0} (age {1})",
                    contact.ContactItem.Birthday.ToString("d"),
                    (contact.ContactItem.Birthday.AddYears(DateTime.Now.Year - contact.ContactItem.Birthday.Year).Date > DateTime.Today) ? (DateTime.Now.Year - contact.ContactItem.Birthday.Year - 1) : (DateTime.Now.Year - contact.ContactItem.Birthday.Year));
                    treeList.AppendNode(new object[] { Consts.ContactItemBirthday, val }, personalRoot, TreeFieldType.Default);
                }

                if (!string.IsNullOrEmpty(contact.ContactItem.HomeAddress))
                    treeList.AppendNode(new object[] { Consts.ContactItemHomeAddress, contact.ContactItem.HomeAddress }, personalRoot, TreeFieldType.Note);
            }

            // Other
            TreeListNode additionalRoot = treeList.AppendNode(new object[] { Consts.ContactAdditionalGroup, null }, null, TreeFieldType.Default);

            if (contact.ContactItem != null)
            {
                if (!string.IsNullOrEmpty(contact.ContactItem.OtherAddress))
                    treeList.AppendNode(new object[] { Consts.ContactItemOtherAddress, contact.ContactItem.OtherAddress }, additionalRoot, TreeFieldType.Note);

                if (!string.IsNullOrEmpty(contact.ContactItem.Body))
                    treeList.AppendNode(new object[] { Consts.ContactItemBody, contact.ContactItem.Body }, additionalRoot, TreeFieldType.Note);
            }

            // Group headers are always appended first and removed here when nothing was added
            // under them, so only groups with rows survive.
            if (!businessRoot.HasChildren)
                treeList.DeleteNode(businessRoot);

            if (!personalRoot.HasChildren)
                treeList.DeleteNode(personalRoot);

            if (!additionalRoot.HasChildren)
                treeList.DeleteNode(additionalRoot);

            // Expand buttons are hidden and double-click expansion is off, so groups are opened
            // only here.
            treeList.ExpandAll();


            this.treeList.EndUnboundLoad();
            this.treeList.EndUpdate();

            // ContactItem is cleared once every field has been read; later code reading it must
            // not expect it to remain set.
            contact.ContactItem = null;
        }        

        void callButton_Click(object sender, EventArgs e)
        {
            // Reachable only when the call button is enabled, which ContactLoad ties to
            // HasPhoneNumber.
            contact.Dial();
        }

        void deleteButton_Click(object sender, EventArgs e)
        {
            // The dialog text is formatted with the full name as its first argument; Cancel leaves
            // everything unchanged.
            DialogResult dialogResult = MessageBox.Show(
                String.Format(Consts.DeleteDialogText, contact.FullName),
                Consts.DeleteDialogTitle,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question);

            if (dialogResult == DialogResult.OK)
            {
                // After deleting, the center panel is cleared so this control is no longer shown.
                contact.Delete();
                MainForm mainForm = ParentForm as MainForm;
                if (mainForm != null)
                    mainForm.CenterPanelControl = null;
            }

        }

        private void editAddButton_Click(object sender, EventArgs e)
        {
            // For an existing Outlook item, opens the inspector, then reloads the header and tree.
            if (contact.HasContactItem)
            {
                contact.EditInspector();
                ContactLoad(contact);
            
            }
            else
            {
                // Without an item, saves the contact to Outlook first and keeps the returned entry
                // id. ContactUpdate must run before ContactLoad, because loading clears
                // ContactItem. The reload then shows the edit button instead of add before the
                // inspector opens.
                contact.EntryId = AddinModule.CurrentInstance.ContactController.ContactSaveToOutlook(contact);
                AddinModule.CurrentInstance.ContactController.ContactUpdate(contact.ContactItem, contact.ContactId);
                ContactLoad(contact);
                contact.EditInspector();                
            }
        }

        /// <summary>
        /// Builds a super tip with the large picture and the full name as title, whenever the
        /// pointer is over the picture.
        /// </summary>
        private void pictureToolTip_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            ToolTipControlInfo info = new ToolTipControlInfo(sender, String.Empty);
            info.ToolTipImage = contact.PictureSize(Contact.PictureScale.Big);
            info.Title = contact.FullName;
            e.Info = info;
        }

        /// <summary>
        /// Created in ContactControl_Load, not in the designer code.
        /// </summary>
        TreeListButton treeListButtonFavorite;

        /// <summary>
        /// The sender is the tree node whose button was clicked. Its tag maps to an email field;
        /// any non-email tag falls back to Email0. Clicking the field that is already favorite
        /// removes it, and any other field becomes the favorite.
        /// </summary>
        void treeListButtonFavorite_OnClick(object sender, EventArgs e)
        {
            Utils.Log("TreeList Click");

            TreeFieldType treeFieldType = (((TreeListNode)sender).Tag is TreeFieldType) ? (TreeFieldType)((TreeListNode)sender).Tag : TreeFieldType.Default;            
            Contact.EmailField emailField = Contact.EmailField.Email0;
            switch (treeFieldType)
            {
                case TreeFieldType.Email1: emailField = Contact.EmailField.Email1; break;
                case TreeFieldType.Email2: emailField = Contact.EmailField.Email2; break;
                case TreeFieldType.Email3: emailField = Contact.EmailField.Email3; break;
            }

            if (emailField == contact.FavoriteEmailField)
            {
                contact.SetFavoriteEmail(emailField, ContactController.EmailFavoriteState.Unfavorite);
            }
            else
            {
                contact.SetFavoriteEmail(emailField, ContactController.EmailFavoriteState.Favorite);
            }
            

            // Update
            contact.Ignore = Contact.ContactIgnore.None;
            AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.SearchControl);
            AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
        }

        /// <summary>
        /// Header rows (nodes with children) get teal 15 px semibold text aligned to the top.
        /// </summary>
        private void treeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {

            if (e.Node != null)
            {
                if (e.Node.HasChildren)
                {
                    e.Appearance.ForeColor = Color.FromArgb(50, 154, 163);
                    e.Appearance.Font = new Font("Segoe UI Semibold", 15, GraphicsUnit.Pixel);
                    e.Appearance.TextOptions.VAlignment = VertAlignment.Top;
                };

                // Only the value column is custom drawn. Non-email rows leave the address empty,
                // so only email rows get underlined text and the favorite button.
                if (e.Column == treeListColumn2)
                {
                    string emailAddress = string.Empty;
                    TreeFieldType treeFieldType = (e.Node.Tag is TreeFieldType) ? (TreeFieldType)e.Node.Tag : TreeFieldType.Default;

                    // Because a single button is shared, its image must be set to the filled or
                    // gray icon for this row before painting, or it would keep the previous row's
                    // image.
                    if (treeFieldType == TreeFieldType.Email1)
                    {
                        if (contact.FavoriteEmailField == Contact.EmailField.Email1)
                            treeListButtonFavorite.ButtonImage = SmartContacts.Properties.Resources.tree_favorite;
                        else
                            treeListButtonFavorite.ButtonImage = SmartContacts.Properties.Resources.tree_favorite_gray;

                        emailAddress = contact.Email1Address;                     
                    }
                    if (treeFieldType == TreeFieldType.Email2)
                    {
                        if (contact.FavoriteEmailField == Contact.EmailField.Email2)
                            treeListButtonFavorite.ButtonImage = SmartContacts.Properties.Resources.tree_favorite;
                        else
                            treeListButtonFavorite.ButtonImage = SmartContacts.Properties.Resources.tree_favorite_gray;

                        emailAddress = contact.Email2Address;
                    }
                    if (treeFieldType == TreeFieldType.Email3)
                    {
                        if (contact.FavoriteEmailField == Contact.EmailField.Email3)
                            treeListButtonFavorite.ButtonImage = SmartContacts.Properties.Resources.tree_favorite;
                        else
                            treeListButtonFavorite.ButtonImage = SmartContacts.Properties.Resources.tree_favorite_gray;

                        emailAddress = contact.Email3Address;
                    }

                    if (treeFieldType == TreeFieldType.Email1 || treeFieldType == TreeFieldType.Email2 || treeFieldType == TreeFieldType.Email3)
                        treeListButtonFavorite.Paint(e.Node, e.Bounds, e.Cache.Graphics);



                    // The text box keeps 25 px clear at the right and is one 20 px line; for a 180
                    // px wide cell the address gets 155 px, trimmed with an ellipsis.
                    Rectangle r = new Rectangle(e.Bounds.Location.X, e.Bounds.Location.Y, e.Bounds.Width - 25, 20);
                    // The copied format and the font are created per paint and disposed right
                    // after drawing.
                    using (StringFormat format = new StringFormat(e.Appearance.GetStringFormat()))
                    using (Font f = new Font("Segoe UI Regular", 12, FontStyle.Underline, GraphicsUnit.Pixel))
                    {
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        format.Trimming = StringTrimming.EllipsisCharacter;
                        e.Appearance.DrawString(e.Cache, emailAddress, r, f, format);
                    }

                }
            }
        }

        /// <summary>
        /// Picks an editor per value cell from the node tag: Note rows get a memo editor for
        /// multi-line text, and Default rows get a read-only button edit with no buttons and no
        /// text editor. Email rows keep the column's own editor. A new repository item is created
        /// on every call.
        /// </summary>
        private void treeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (e.Column == treeListColumn2)
            {
                TreeFieldType treeFieldType = (e.Node.Tag is TreeFieldType) ? (TreeFieldType)e.Node.Tag : TreeFieldType.Default;
                switch (treeFieldType)
                {
                    case TreeFieldType.Note:

                        RepositoryItemMemoEdit edit = new RepositoryItemMemoEdit();
                        edit.AppearanceReadOnly.Options.UseBackColor = true;
                        e.RepositoryItem = edit;
                        break;

                    case TreeFieldType.Default:

                        RepositoryItemButtonEdit buttonEditRepositoryItem = new RepositoryItemButtonEdit();

                        buttonEditRepositoryItem.AppearanceReadOnly.Options.UseBackColor = true;

                        buttonEditRepositoryItem.UseParentBackground = true;

                        buttonEditRepositoryItem.Buttons.Clear();

                        buttonEditRepositoryItem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;

                        buttonEditRepositoryItem.ReadOnly = true;

                        e.RepositoryItem = buttonEditRepositoryItem;

                        break;
                }
            }
        }

        /// <summary>
        /// Mouse events are forwarded so the favorite button can track pressing and hovering.
        /// </summary>
        private void treeList_MouseDown(object sender, MouseEventArgs e)
        {
            treeListButtonFavorite.DoMouseDown(e);
        }

        private void treeList_MouseMove(object sender, MouseEventArgs e)
        {
            treeListButtonFavorite.DoMouseMove(e);
        }

        private void treeList_MouseUp(object sender, MouseEventArgs e)
        {
            
            // Only when the button does not take the release does a left click on an email row
            // open or change a mail.
            if (!treeListButtonFavorite.DoMouseUp(e))
            {
                Point p = new Point(e.X, e.Y);
                TreeListHitTest hitTest = ((TreeList)sender).ViewInfo.GetHitTest(p);

                if (hitTest.Node != null)
                    if (e.Button == MouseButtons.Left)
                    {
                        TreeFieldType treeFieldType = (hitTest.Node.Tag is TreeFieldType) ? (TreeFieldType)hitTest.Node.Tag : TreeFieldType.Default;

                        // Open Email
                        if (treeFieldType == TreeFieldType.Email1)
                            CreateNewEmail(contact.Email1Address);
                        if (treeFieldType == TreeFieldType.Email2)
                            CreateNewEmail(contact.Email2Address);
                        if (treeFieldType == TreeFieldType.Email3)
                            CreateNewEmail(contact.Email3Address);
                    }
            }
        }

        /// <summary>
        /// When MainForm has an open mail in an inspector, the clicked address is toggled in its
        /// recipient list; otherwise a new email is created for it.
        /// </summary>
        private void CreateNewEmail(string email)
        {
            MainForm mainForm = ParentForm as MainForm;
            if (mainForm != null && mainForm.InspectorMailItem != null)
            {
                Microsoft.Office.Interop.Outlook.MailItem mailItem = mainForm.InspectorMailItem;

                Dictionary<string, int> recipientDictionary = new Dictionary<string, int>();
                Recipients recipients = mailItem.Recipients;                

                // Outlook recipient collections are 1-based, so the loop runs from 1 to Count
                // inclusive.
                for (int i = 1; i <= recipients.Count; i++)
                {
                    Recipient recipient = recipients[i];
                    if (recipient != null)
                    {
                        try
                        {
                            // Maps each address to its recipient index; a repeated address throws
                            // on Add, is logged, and the first index is kept. Each recipient is
                            // released after it is read.
                            recipientDictionary.Add(Utils.GetAddress(recipient), recipient.Index); 
                        }
                        catch (Exception ex)
                        {
                            Utils.Log("Dictionary add recipient " + ex.ToString());
                        }                        
                        Utils.ReleaseComObject(recipient);
                    }
                }

                // The key match is exact and case-sensitive, so an address differing only in
                // letter case is added rather than removed.
                if (recipientDictionary.ContainsKey(email))
                    recipients.Remove(recipientDictionary[email]);
                else
                    recipients.Add(contact.Recipient(email));

                // Resolves all recipients after the change; the recipients collection is then
                // released.
                recipients.ResolveAll();

                Utils.ReleaseComObject(recipients);
            }
            else
            {
                contact.CreateEmail(email);
            }
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            BackAction();
        }

        private void newMailButton_Click(object sender, EventArgs e)
        {            
            // Passes null rather than one of the contact's addresses.
            contact.CreateEmail(null);
        }

        /// <summary>
        /// Disposes the contact and clears the field; after this, handlers that read the contact
        /// field must not run.
        /// </summary>
        internal void Cleanup()
        {
            Utils.Log("Contact control cleanup");
            this.contact.Dispose();
            this.contact = null;
        }

        /// <summary>
        /// Stored in each node's Tag; any tag that is not this enum is treated as Default by every
        /// handler.
        /// </summary>
        private enum TreeFieldType { Default, Email1, Email2, Email3, Note };

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container, which owns the picture tooltip controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the header panel docks at the top, and the tree list fills the rest
        /// beside a 7 px left spacer panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contactPicture = new DevExpress.XtraEditors.PictureEdit();
            this.pictureToolTip = new DevExpress.Utils.ToolTipController(this.components);
            this.panelTop = new DevExpress.XtraEditors.PanelControl();
            this.contactName = new DevExpress.XtraEditors.LabelControl();
            this.contactDeleteBtn = new DevExpress.XtraEditors.SimpleButton();
            this.addBtn = new DevExpress.XtraEditors.SimpleButton();
            this.editBtn = new DevExpress.XtraEditors.SimpleButton();
            this.callBtn = new DevExpress.XtraEditors.SimpleButton();
            this.newMailBtn = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.backButton = new PictureButton();
            this.panelFill = new DevExpress.XtraEditors.PanelControl();
            this.panelGrid = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.treeList = new CustomTreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemFieldTitle = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.contactPicture.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelFill)).BeginInit();
            this.panelFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelGrid)).BeginInit();
            this.panelGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemFieldTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // contactPicture
            // 
            this.contactPicture.EditValue = global::SmartContacts.Properties.Resources.profile;
            this.contactPicture.Location = new System.Drawing.Point(10, 55);
            this.contactPicture.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.contactPicture.Name = "contactPicture";
            this.contactPicture.Properties.AllowFocused = false;
            this.contactPicture.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.contactPicture.Properties.Appearance.ForeColor = System.Drawing.Color.Black;
            this.contactPicture.Properties.Appearance.Options.UseBackColor = true;
            this.contactPicture.Properties.Appearance.Options.UseForeColor = true;
            this.contactPicture.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.contactPicture.Properties.ReadOnly = true;
            this.contactPicture.Properties.ShowMenu = false;
            this.contactPicture.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            this.contactPicture.Size = new System.Drawing.Size(98, 98);
            this.contactPicture.TabIndex = 2;
            this.contactPicture.ToolTipController = this.pictureToolTip;
            // 
            // pictureToolTip
            // 
            this.pictureToolTip.AllowHtmlText = true;
            this.pictureToolTip.Rounded = true;
            this.pictureToolTip.ToolTipLocation = DevExpress.Utils.ToolTipLocation.LeftCenter;
            this.pictureToolTip.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            this.pictureToolTip.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.pictureToolTip_GetActiveObjectInfo);
            // 
            // panelTop
            // 
            this.panelTop.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelTop.Appearance.Options.UseBackColor = true;
            this.panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelTop.Controls.Add(this.contactName);
            this.panelTop.Controls.Add(this.contactDeleteBtn);
            this.panelTop.Controls.Add(this.addBtn);
            this.panelTop.Controls.Add(this.editBtn);
            this.panelTop.Controls.Add(this.callBtn);
            this.panelTop.Controls.Add(this.newMailBtn);
            this.panelTop.Controls.Add(this.labelControl1);
            this.panelTop.Controls.Add(this.backButton);
            this.panelTop.Controls.Add(this.contactPicture);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(260, 236);
            this.panelTop.TabIndex = 8;
            // 
            // contactName
            // 
            this.contactName.Appearance.BackColor = System.Drawing.Color.FromArgb(0, 114, 198);
            this.contactName.Appearance.BackColor2 = System.Drawing.Color.FromArgb(0, 142, 212);
            this.contactName.Appearance.Font = new System.Drawing.Font("Segoe UI Light", 26F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.contactName.Appearance.ForeColor = System.Drawing.Color.White;
            this.contactName.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.contactName.AutoEllipsis = true;
            this.contactName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.contactName.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.contactName.Location = new System.Drawing.Point(118, 56);
            this.contactName.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.contactName.MinimumSize = new System.Drawing.Size(118, 96);
            this.contactName.Name = "contactName";
            this.contactName.Size = new System.Drawing.Size(132, 96);
            this.contactName.TabIndex = 18;
            this.contactName.Text = "Jane Doe";
            // 
            // contactDeleteBtn
            // 
            this.contactDeleteBtn.AllowFocus = false;
            this.contactDeleteBtn.Image = global::SmartContacts.Properties.Resources.ContactDel;
            this.contactDeleteBtn.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.contactDeleteBtn.Location = new System.Drawing.Point(194, 158);
            this.contactDeleteBtn.LookAndFeel.SkinName = "Red";
            this.contactDeleteBtn.LookAndFeel.UseDefaultLookAndFeel = false;
            this.contactDeleteBtn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.contactDeleteBtn.Name = "contactDeleteBtn";
            this.contactDeleteBtn.Size = new System.Drawing.Size(56, 56);
            this.contactDeleteBtn.TabIndex = 19;
            this.contactDeleteBtn.ToolTip = "Delete contact";
            this.contactDeleteBtn.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // addBtn
            // 
            this.addBtn.AllowFocus = false;
            this.addBtn.Image = global::SmartContacts.Properties.Resources.ContactAdd;
            this.addBtn.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.addBtn.Location = new System.Drawing.Point(133, 158);
            this.addBtn.LookAndFeel.SkinName = "Orange";
            this.addBtn.LookAndFeel.UseDefaultLookAndFeel = false;
            this.addBtn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.addBtn.Name = "addBtn";
            this.addBtn.Size = new System.Drawing.Size(56, 56);
            this.addBtn.TabIndex = 19;
            this.addBtn.ToolTip = "Add contact";
            this.addBtn.Click += new System.EventHandler(this.editAddButton_Click);
            // 
            // editBtn
            // 
            this.editBtn.AllowFocus = false;
            this.editBtn.Image = global::SmartContacts.Properties.Resources.edit;
            this.editBtn.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.editBtn.Location = new System.Drawing.Point(133, 158);
            this.editBtn.LookAndFeel.SkinName = "SmartContactsMetro";
            this.editBtn.LookAndFeel.UseDefaultLookAndFeel = false;
            this.editBtn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.editBtn.Name = "editBtn";
            this.editBtn.Size = new System.Drawing.Size(56, 56);
            this.editBtn.TabIndex = 19;
            this.editBtn.ToolTip = "Edit contact";
            this.editBtn.Click += new System.EventHandler(this.editAddButton_Click);
            // 
            // callBtn
            // 
            this.callBtn.AllowFocus = false;
            this.callBtn.Image = global::SmartContacts.Properties.Resources.ContactCall;
            this.callBtn.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.callBtn.Location = new System.Drawing.Point(72, 158);
            this.callBtn.LookAndFeel.SkinName = "SmartContactsMetro";
            this.callBtn.LookAndFeel.UseDefaultLookAndFeel = false;
            this.callBtn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.callBtn.Name = "callBtn";
            this.callBtn.Size = new System.Drawing.Size(56, 56);
            this.callBtn.TabIndex = 19;
            this.callBtn.ToolTip = "Call";
            this.callBtn.Click += new System.EventHandler(this.callButton_Click);
            // 
            // newMailBtn
            // 
            this.newMailBtn.AllowFocus = false;
            this.newMailBtn.Image = global::SmartContacts.Properties.Resources.ContactCrNewMail;
            this.newMailBtn.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.newMailBtn.Location = new System.Drawing.Point(11, 158);
            this.newMailBtn.LookAndFeel.SkinName = "SmartContactsMetro";
            this.newMailBtn.LookAndFeel.UseDefaultLookAndFeel = false;
            this.newMailBtn.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.newMailBtn.Name = "newMailBtn";
            this.newMailBtn.Size = new System.Drawing.Size(56, 56);
            this.newMailBtn.TabIndex = 19;
            this.newMailBtn.ToolTip = "New E-mail";
            this.newMailBtn.Click += new System.EventHandler(this.newMailButton_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.BackColor = System.Drawing.Color.FromArgb(0, 114, 198);
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Segoe UI Light", 20F);
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.White;
            this.labelControl1.AutoEllipsis = true;
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelControl1.Location = new System.Drawing.Point(106, 56);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.labelControl1.MinimumSize = new System.Drawing.Size(119, 96);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(123, 96);
            this.labelControl1.TabIndex = 18;
            // 
            // backButton
            // 
            this.backButton.EditValue = global::SmartContacts.Properties.Resources.Back;
            this.backButton.HoverImage = global::SmartContacts.Properties.Resources.back_hover;
            this.backButton.Location = new System.Drawing.Point(4, 9);
            this.backButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.backButton.Name = "backButton";
            this.backButton.NormalImage = global::SmartContacts.Properties.Resources.Back;
            this.backButton.Properties.AllowFocused = false;
            this.backButton.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.backButton.Properties.ShowMenu = false;
            this.backButton.SelectedImage = null;
            this.backButton.Size = new System.Drawing.Size(45, 39);
            this.backButton.TabIndex = 15;
            this.backButton.ToolTip = "Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // panelFill
            // 
            this.panelFill.Appearance.BackColor = System.Drawing.Color.White;
            this.panelFill.Appearance.Options.UseBackColor = true;
            this.panelFill.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelFill.Controls.Add(this.panelGrid);
            this.panelFill.Controls.Add(this.panelTop);
            this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill.Location = new System.Drawing.Point(0, 0);
            this.panelFill.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new System.Drawing.Size(260, 521);
            this.panelFill.TabIndex = 9;
            // 
            // panelGrid
            // 
            this.panelGrid.Appearance.BackColor = System.Drawing.Color.White;
            this.panelGrid.Appearance.Options.UseBackColor = true;
            this.panelGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelGrid.Controls.Add(this.panelControl2);
            this.panelGrid.Controls.Add(this.panelControl1);
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGrid.Location = new System.Drawing.Point(0, 236);
            this.panelGrid.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(260, 285);
            this.panelGrid.TabIndex = 9;
            // 
            // panelControl2
            // 
            this.panelControl2.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControl2.Appearance.Options.UseBackColor = true;
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.treeList);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(7, 0);
            this.panelControl2.Margin = new System.Windows.Forms.Padding(0, 3, 2, 3);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(253, 285);
            this.panelControl2.TabIndex = 11;
            // 
            // treeList
            // 
            this.treeList.Appearance.Empty.BackColor = System.Drawing.Color.White;
            this.treeList.Appearance.Empty.Options.UseBackColor = true;
            this.treeList.Appearance.FixedLine.BackColor = System.Drawing.Color.Transparent;
            this.treeList.Appearance.FixedLine.Options.UseBackColor = true;
            this.treeList.Appearance.Row.BackColor = System.Drawing.Color.White;
            this.treeList.Appearance.Row.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.treeList.Appearance.Row.Options.UseBackColor = true;
            this.treeList.Appearance.Row.Options.UseFont = true;
            this.treeList.Appearance.VertLine.BackColor = System.Drawing.Color.Transparent;
            this.treeList.Appearance.VertLine.Options.UseBackColor = true;
            this.treeList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2});
            this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.treeList.Location = new System.Drawing.Point(0, 0);
            this.treeList.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.AllowExpandOnDblClick = false;
            this.treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.treeList.OptionsView.ShowButtons = false;
            this.treeList.OptionsView.ShowColumns = false;
            this.treeList.OptionsView.ShowFocusedFrame = false;
            this.treeList.OptionsView.ShowHorzLines = false;
            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.OptionsView.ShowRoot = false;
            this.treeList.OptionsView.ShowVertLines = false;
            this.treeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemFieldTitle});
            this.treeList.RowHeight = 24;
            this.treeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.Default;
            this.treeList.Size = new System.Drawing.Size(253, 285);
            this.treeList.TabIndex = 8;
            this.treeList.TreeLevelWidth = 12;
            this.treeList.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Percent50;
            this.treeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList_CustomNodeCellEdit);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.treeList_CustomDrawNodeCell);
            this.treeList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseDown);
            this.treeList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseMove);
            this.treeList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseUp);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.AppearanceCell.BackColor = System.Drawing.Color.Transparent;
            this.treeListColumn1.AppearanceCell.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.treeListColumn1.AppearanceCell.Options.UseBackColor = true;
            this.treeListColumn1.AppearanceCell.Options.UseFont = true;
            this.treeListColumn1.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.treeListColumn1.Caption = "treeListColumn1";
            this.treeListColumn1.ColumnEdit = this.repositoryItemFieldTitle;
            this.treeListColumn1.FieldName = "treeListColumn1";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.OptionsColumn.AllowFocus = false;
            this.treeListColumn1.OptionsColumn.AllowMove = false;
            this.treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn1.OptionsColumn.AllowSize = false;
            this.treeListColumn1.OptionsColumn.ReadOnly = true;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            this.treeListColumn1.Width = 20;
            // 
            // repositoryItemFieldTitle
            // 
            this.repositoryItemFieldTitle.LookAndFeel.SkinName = "Metropolis";
            this.repositoryItemFieldTitle.Name = "repositoryItemFieldTitle";
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.AppearanceCell.BackColor = System.Drawing.Color.Transparent;
            this.treeListColumn2.AppearanceCell.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.treeListColumn2.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this.treeListColumn2.AppearanceCell.Options.UseBackColor = true;
            this.treeListColumn2.AppearanceCell.Options.UseFont = true;
            this.treeListColumn2.AppearanceCell.Options.UseForeColor = true;
            this.treeListColumn2.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.treeListColumn2.Caption = "treeListColumn2";
            this.treeListColumn2.FieldName = "treeListColumn2";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.OptionsColumn.AllowFocus = false;
            this.treeListColumn2.OptionsColumn.AllowMove = false;
            this.treeListColumn2.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn2.OptionsColumn.AllowSize = false;
            this.treeListColumn2.OptionsColumn.ReadOnly = true;
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 1;
            this.treeListColumn2.Width = 80;
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(7, 285);
            this.panelControl1.TabIndex = 10;
            // 
            // ContactControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panelFill);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "ContactControl";
            this.Size = new System.Drawing.Size(260, 521);
            this.Load += new System.EventHandler(this.ContactControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.contactPicture.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).EndInit();
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.backButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelFill)).EndInit();
            this.panelFill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelGrid)).EndInit();
            this.panelGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemFieldTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.PictureEdit contactPicture;
        private DevExpress.Utils.ToolTipController pictureToolTip;
        private DevExpress.XtraEditors.PanelControl panelTop;
        private DevExpress.XtraEditors.PanelControl panelFill;
        private DevExpress.XtraEditors.PanelControl panelGrid;
        /// <summary>
        /// Two columns: caption and value, with headers, lines, indicator and expand buttons all
        /// hidden.
        /// </summary>
        private CustomTreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemFieldTitle;
        /// <summary>
        /// Value column; its cells get per-row editors and custom drawing from the handlers above.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private PictureButton backButton;
        private DevExpress.XtraEditors.LabelControl contactName;
        private DevExpress.XtraEditors.SimpleButton newMailBtn;
        private DevExpress.XtraEditors.SimpleButton callBtn;
        private DevExpress.XtraEditors.SimpleButton editBtn;
        private DevExpress.XtraEditors.SimpleButton addBtn;
        private DevExpress.XtraEditors.SimpleButton contactDeleteBtn;
        /// <summary>
        /// Sits behind the name label; its height sets the picture size in ContactLoad.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
    }
}
