/*
 * Implements the contact list panel: a search box over a tree that shows either the Recent,
 * Frequent and Favorites groups (empty box) or a flat list of search matches. Each node's Tag
 * holds a Contact, a Consts.ContactGroup header or the NodeType.BlankFavorites placeholder. Typing
 * restarts a short debounce timer whose tick calls TreeListLoadSearch, while clearing the box
 * calls TreeListReload to rebuild the groups. Behaviour depends on whether the parent MainForm has
 * an InspectorMailItem. Without one, clicks, keys and menus open mail, contact views and group
 * actions; with one, clicking or selecting contacts toggles them as recipients of that mail, and a
 * 200 ms poll of the focused Outlook field picks the recipient type. All rows are owner-drawn, and
 * the four TreeListButton objects get mouse events only while exactly one node is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using System.Data.SQLite;
using System.Timers;
using System.Drawing.Text;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SmartContacts
{
    public partial class SearchControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Recipient type that CreateNewEmail gives contacts added to the open mail, and that the
        /// row painter compares against for shading and badges. It starts as olTo and is changed
        /// only by UpdateFieldState, when the focused inspector control matches one of its known
        /// IDs.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.OlMailRecipientType activeInspectorField = Microsoft.Office.Interop.Outlook.OlMailRecipientType.olTo;
        /// <summary>
        /// Debounce timer for typing. It is configured in the constructor, restarted by
        /// searchEdit_TextChanged, and its Elapsed handler is TimerTick.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer();
        /// <summary>
        /// Polling timer started in SearchControl_Load only when the control sits on a MainForm;
        /// each tick runs UpdateFieldState.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timerUpdateFieldState = new System.Windows.Forms.Timer();
        /// <summary>
        /// Trimmed search box text, set on every TextChanged before the timer runs.
        /// TreeListLoadSearch reads this copy rather than the box, so it uses the text as of the
        /// last change.
        /// </summary>
        private string searchKey = string.Empty;
        /// <summary>
        /// Cleared while either popup menu is open and set again on CloseUp, so
        /// toolTipController_GetActiveObjectInfo shows no contact tooltip over a menu.
        /// </summary>
        private bool showToolTip = true;
        /// <summary>
        /// Debounce delay in milliseconds for _timer.
        /// </summary>
        private const short TimerInterval = 20;

        /// <summary>
        /// Expand/collapse arrow painted on group headers. It is created with NeedSelection set to
        /// false, while the other three buttons keep the default and are painted only on a single
        /// selected contact row.
        /// </summary>
        private readonly TreeListButton treeButtonUpDown;
        /// <summary>
        /// Row buttons for a single selected contact, painted in the First (contact info), Second
        /// (new mail) and Third (call) slots along the top of the row. Their OnClick handlers cast
        /// sender to the row's TreeListNode.
        /// </summary>
        private readonly TreeListButton treeButtonNewMail;
        private readonly TreeListButton treeButtonCall;
        private readonly TreeListButton treeButtonContact;

        /// <summary>
        /// Click handler of treeButtonCall. Only a Contact tag is dialled, but the tree is
        /// repainted afterwards whatever the tag is.
        /// </summary>
        private void treeButtonCall_OnClick(object sender, EventArgs e)
        {
            Utils.Log("Call click");
            if ((sender as TreeListNode).Tag is Contact)
            {
                (sender as TreeListNode).Tag.As<Contact>().Dial();
            }
            treeList.Refresh();
        }

        /// <summary>
        /// Click handler of treeButtonContact. It builds a ContactControl for the row's contact and
        /// hands it to the MainForm's center panel; nothing is shown when the control is hosted by
        /// any other form.
        /// </summary>
        private void treeButtonContact_OnClick(object sender, EventArgs e)
        {
            Utils.Log("Contact info click");
            if ((sender as TreeListNode).Tag is Contact)
            {
                ContactControl mainControl = new ContactControl((sender as TreeListNode).Tag.As<Contact>()) {Dock = DockStyle.Fill};
                MainForm parentForm = ParentForm as MainForm;
                if (parentForm != null) parentForm.CenterPanelControl = mainControl;
            }
        }

        /// <summary>
        /// Click handler of treeButtonNewMail. It passes the node as well as the contact so that
        /// CreateNewEmail can pick that row's address through NodeEmailSearch.
        /// </summary>
        private void treeButtonNewMail_OnClick(object sender, EventArgs e)
        {
            Utils.Log("New mail click");
            if ((sender as TreeListNode).Tag is Contact)
            {
                CreateNewEmail((sender as TreeListNode).Tag as Contact, (sender as TreeListNode));
            }
        }

        /// <summary>
        /// Builds the designer controls, sets the width, and wires the debounce timer and the four
        /// row buttons. The buttons are bound to treeList here, so they must be created after
        /// InitializeComponent has made the tree.
        /// </summary>
        public SearchControl()
        {
            InitializeComponent();
            // Overrides the 260-pixel designer width with Consts.MaximizedSize.
            Width = Consts.MaximizedSize;
            // One-shot debounce timer. Each keystroke restarts it, so a search runs only after
            // typing has paused for TimerInterval milliseconds (20 ms). Its Elapsed event is raised
            // on this control's UI thread.
            _timer.AutoReset = false;
            _timer.Interval = TimerInterval;
            _timer.SynchronizingObject = this;
            _timer.Elapsed += TimerTick;
            // Header arrow placed last horizontally and centred vertically. Its image is swapped
            // between tree_up and tree_down each time a header is painted.
            treeButtonUpDown = new TreeListButton(treeList)
            {
                NeedSelection = false,
                ButtonVPosition = TreeListButton.VPosition.Middle,
                ButtonHPosition = TreeListButton.HPosition.Last
            };
            // New mail button in the second slot. VPadding 3 is shared by all three row buttons.
            treeButtonNewMail = new TreeListButton(treeList)
            {
                ButtonImage = Properties.Resources.tree_newmail,
                ButtonHPosition = TreeListButton.HPosition.Second,
                ButtonVPosition = TreeListButton.VPosition.Top,
                Tooltip = "New mail",
                VPadding = 3
            };
            treeButtonNewMail.OnClick += treeButtonNewMail_OnClick;
            // Call button in the third slot; the painter enables and draws it only when the
            // selected contact has a phone number.
            treeButtonCall = new TreeListButton(treeList)
            {
                ButtonImage = Properties.Resources.tree_call,
                ButtonHPosition = TreeListButton.HPosition.Third,
                Tooltip = "Call",
                ButtonVPosition = TreeListButton.VPosition.Top,
                VPadding = 3
            };
            treeButtonCall.OnClick += treeButtonCall_OnClick;
            // Contact info button in the first slot.
            treeButtonContact = new TreeListButton(treeList)
            {
                ButtonImage = Properties.Resources.tree_contact,
                ButtonHPosition = TreeListButton.HPosition.First,
                ButtonVPosition = TreeListButton.VPosition.Top,
                Tooltip = "Contact info",
                VPadding = 3
            };
            treeButtonContact.OnClick += treeButtonContact_OnClick;
        }

        /// <summary>
        /// Gives keyboard focus to the tree, so arrow keys, Return, Delete and the Apps key go to
        /// treeList_KeyDown.
        /// </summary>
        internal void ActivateSearchControl()
        {
            treeList.Focus();
        }

        /// <summary>
        /// Root-level nodes and their children are visited. In search view the roots are the
        /// contacts; in group view they are the group headers, with the contacts under them. The
        /// Outlook item reference is cleared before Dispose.
        /// </summary>
        internal void Cleanup()
        {
            Utils.Log("Search control cleanup");
            foreach (TreeListNode root in treeList.Nodes)
            {
                // Concat appends the root itself, so a contact that is a root (search view) is
                // disposed as well as the direct children of a group header. Deeper levels are not
                // visited; the loaders build only these two levels.
                foreach (TreeListNode n in root.Nodes.Cast<TreeListNode>().Concat(new[] { root }))
                {
                    if (n.Tag is Contact)
                    {
                        n.Tag.As<Contact>().ContactItem = null;
                        n.Tag.As<Contact>().Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Tag type for nodes that hold neither a contact nor a group. BlankFavorites marks the
        /// placeholder row that TreeListLoad puts under an empty Favorites header.
        /// </summary>
        private enum NodeType
        {
            BlankFavorites
        }

        /// <summary>
        /// Rebuilds the whole tree from the current search text: the group view when the box is
        /// empty or shows the placeholder, otherwise the search results. Existing Contact objects
        /// are disposed by Cleanup before ClearNodes drops the nodes that hold them.
        /// </summary>
        internal void TreeListReload()
        {
            Cleanup();
            treeList.ClearNodes();
            // Consts.SearchDefaultText is the placeholder that searchEdit_CustomDisplayText shows
            // for an empty box, so it is not searched for.
            if (string.IsNullOrEmpty(searchEdit.Text.Trim()) || searchEdit.Text == Consts.SearchDefaultText)
            {
                // BeginUpdate/EndUpdate batch the three group loads into one repaint. The call
                // order fixes the group order: Recent, Frequent, Favorites.
                treeList.BeginUpdate();
                TreeListLoad(Consts.ContactGroup.Recent);
                TreeListLoad(Consts.ContactGroup.Frequent);
                TreeListLoad(Consts.ContactGroup.Favorites);
                treeList.EndUpdate();
            }
            else
            {
                // Search results load without BeginUpdate here because TreeListAppend wraps its
                // own update.
                TreeListLoadSearch();
            }
            // Leaves no row selected after a rebuild, in either view.
            treeList.Selection.Clear();
        }

        /// <summary>
        /// Asks for confirmation, with the contact's full name formatted into
        /// Consts.DeleteDialogText. Only OK deletes; InstanceReload is then asked to reload the
        /// container.
        /// </summary>
        private void ContactDelete(Contact contact)
        {
            DialogResult confirmation =
                MessageBox.Show(
                    string.Format(
                        Consts.DeleteDialogText,
                        contact.FullName), Consts.DeleteDialogTitle,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (confirmation == DialogResult.OK)
            {
                contact.Delete();
                AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
            }
        }

        /// <summary>
        /// Adds the contact to the open mail, or opens a new mail to it. With an InspectorMailItem
        /// on the MainForm the action is a toggle: a resolved recipient with the same address
        /// (case-insensitive) but a different type is moved to activeInspectorField, one with the
        /// same type is removed, and an absent address is added with that type. Without an open
        /// mail, Contact.CreateEmail opens a new message.
        /// </summary>
        private void CreateNewEmail(Contact contact, TreeListNode node = null)
        {
            MainForm parentForm = ParentForm as MainForm;
            // The address is computed before the inspector check because both branches use it;
            // callers pass the row node whenever they have one.
            string emailAddress = AddinModule.CurrentInstance.ContactActions.NodeEmailSearch(node);
            if (parentForm != null && parentForm.InspectorMailItem != null)
            {
                MailItem mailItem = parentForm.InspectorMailItem;
                if (mailItem != null)
                {
                    Recipients recips = mailItem.Recipients;
                    if (recips != null)
                    {
                        bool found = false;
                        // Outlook collections are 1-based, so the loop runs from 1 to Count
                        // inclusive.
                        for (int i = 1; i <= recips.Count; i++)
                        {
                            Recipient rp = recips[i];
                            if (rp != null)
                            {
                                // Unresolved entries are skipped, so an address present only as an
                                // unresolved entry counts as not found and is added again below.
                                if (rp.Resolved && rp.Address.ToLowerInvariant() == emailAddress.ToLowerInvariant())
                                {
                                    found = true;
                                    // Example: the contact is in To and the cursor is in the Cc
                                    // field, so activeInspectorField is olCC. The recipient is
                                    // switched to Cc rather than removed.
                                    if (rp.Type != (int)activeInspectorField)
                                    {
                                        rp.Type = (int)activeInspectorField;
                                        rp.Resolve();
                                        // When ResolveAll reports failure, a temporary recipient
                                        // of the same type is added, resolved and removed again by
                                        // its index.
                                        if (!recips.ResolveAll())
                                        {
                                            Recipient r = recips.Add("support@mailhost.example");
                                            r.Type = (int)activeInspectorField;
                                            r.Resolve();
                                            recips.Remove(r.Index);
                                        }
                                        Utils.ReleaseComObject(rp);
                                    }
                                    else
                                    {
                                        // Same type as the active field: the click acts as a
                                        // toggle and takes the contact out of the mail. Only the
                                        // first match is handled, because of the break below.
                                        recips.Remove(rp.Index);
                                        Utils.ReleaseComObject(rp);
                                    }
                                    break;
                                }
                            }
                        }
                        if (!found)
                        {
                            // The value passed to Add comes from contact.Recipient for the chosen
                            // address.
                            Recipient r = recips.Add(contact.Recipient(emailAddress));

                            // Only Cc and Bcc set a type here; for olTo the recipient keeps the
                            // type Add gave it.
                            switch (activeInspectorField)
                            {
                                case Microsoft.Office.Interop.Outlook.OlMailRecipientType.olCC:
                                    r.Type = (int) Microsoft.Office.Interop.Outlook.OlMailRecipientType.olCC;
                                    recips.ResolveAll();
                                    break;
                                case Microsoft.Office.Interop.Outlook.OlMailRecipientType.olBCC:
                                    r.Type = (int) Microsoft.Office.Interop.Outlook.OlMailRecipientType.olBCC;
                                    recips.ResolveAll();
                                    break;
                            }
                            r.Resolve();
                            Utils.ReleaseComObject(r);
                        }
                        // A final ResolveAll runs on every path through the inspector branch,
                        // including after a removal.
                        recips.ResolveAll();
                        Utils.ReleaseComObject(recips);
                    }
                }
            }
            else
            {
                // No open mail: the contact's own CreateEmail starts a new message to the chosen
                // address.
                contact.CreateEmail(emailAddress);
            }
        }

        /// <summary>
        /// Runs the configured default action for one contact: a new mail when Config.DefaultAction
        /// is true, otherwise the contact view in the center panel. With mouse arguments the
        /// contact comes from the row under the cursor. Without them (keyboard), exactly one
        /// selected contact row is required, otherwise nothing happens.
        /// </summary>
        private void DefaultDoubleClickAction(MouseEventArgs mouse = null)
        {
            Utils.Log("Default mail double click action");
            Contact ContactClick = null;
            if (mouse != null)
            {
                TreeListHitInfo info = treeList.CalcHitInfo(mouse.Location);
                if (info.Node != null)
                {
                    if (info.Node.Tag as Contact != null)
                    {
                        ContactClick = info.Node.Tag.As<Contact>();
                    }
                }
            }
            else
            {
                if (treeList.Selection.Count == 1)
                {
                    if (treeList.Selection[0].Tag as Contact != null)
                    {
                        ContactClick = treeList.Selection[0].Tag.As<Contact>();
                    }
                }
            }

            if (ContactClick != null)
            {
                if (Config.DefaultAction)
                {
                    // The node passed for the address lookup is treeList.Selection[0] on both the
                    // mouse and the keyboard path.
                    CreateNewEmail(ContactClick, treeList.Selection[0]);
                }
                else
                {
                    ContactControl mainControl = new ContactControl(ContactClick) {Dock = DockStyle.Fill};
                    MainForm parentForm = ParentForm as MainForm;
                    if (parentForm != null) parentForm.CenterPanelControl = mainControl;
                }
            }
        }

        #region UI Events

        /// <summary>
        /// Multi-selection menu item; it forwards to the same handler as the group edit button.
        /// </summary>
        private void EditSelectedButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            editSelectedButton_Click(sender, e);
        }

        /// <summary>
        /// Forwards to the group e-mail button handler.
        /// </summary>
        private void EmailSelectedButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            emailSelectedButton_Click(sender, e);
        }

        /// <summary>
        /// Forwards to the group meeting button handler.
        /// </summary>
        private void MeetingSelectedButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            meetingSelectedButton_Click(sender, e);
        }

        /// <summary>
        /// Runs once the control is on its form, and field-state polling starts only on a MainForm.
        /// When that form carries an InspectorMailItem, the selected, focused and hidden-selection
        /// row appearances are copied from the plain row appearance. Selection is then not
        /// highlighted, and row colour comes only from the recipient shading drawn in
        /// treeList_CustomDrawNodeCell.
        /// </summary>
        private void SearchControl_Load(object sender, EventArgs e)
        {
            MainForm parentForm = ParentForm as MainForm;
            if (parentForm != null)
            {
                _timerUpdateFieldState.Interval = 200;
                _timerUpdateFieldState.Tick += TimerUpdateFieldStateTick;
                _timerUpdateFieldState.Start();
                if (parentForm.InspectorMailItem != null)
                {
                    treeList.Appearance.HideSelectionRow.Assign(treeList.ViewInfo.PaintAppearance.Row);
                    treeList.Appearance.SelectedRow.Assign(treeList.ViewInfo.PaintAppearance.Row);
                    treeList.Appearance.FocusedRow.Assign(treeList.ViewInfo.PaintAppearance.Row);
                }
            }
            // Centres the search box vertically in its strip: with the designer sizes 37 and 25,
            // the top becomes 37/2 - 25/2 = 18 - 12 = 6.
            searchEdit.Location = new Point(searchEdit.Location.X,
                panelControl2.Height/2 - searchEdit.Height/2);

            // The first fill of the tree happens here, after the form relationship is known, since
            // node drawing and the handlers look at ParentForm.
            TreeListReload();
        }

        /// <summary>
        /// Forwards to the group task button handler.
        /// </summary>
        private void TaskSelectedButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            taskSelectedButton_Click(sender, e);
        }

        /// <summary>
        /// Elapsed handler of the debounce timer. AutoReset is false, so it fires once per restart.
        /// </summary>
        private void TimerTick(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            TreeListLoadSearch();
        }

        /// <summary>
        /// Every 200 ms, repaints the tree when UpdateFieldState reports a change. Shading and
        /// To/Cc/Bcc badges then follow the cursor in the mail.
        /// </summary>
        private void TimerUpdateFieldStateTick(object sender, EventArgs e)
        {
            if (UpdateFieldState())
            {
                treeList.Refresh();
            }
            // The Windows Forms timer repeats on its own; calling Start while it runs leaves it
            // enabled.
            _timerUpdateFieldState.Start();
        }

        /// <summary>
        /// Signature used to pass TreeListAppend through Control.Invoke with one ContactList
        /// argument.
        /// </summary>
        private delegate void TreeListAppendHandler(ContactList contact);

        /// <summary>
        /// Replaces all nodes with the search results: one root node per contact, with a single
        /// empty cell and the Contact as Tag.
        /// </summary>
        private void TreeListAppend(ContactList contactList)
        {
            treeList.ClearNodes();
            treeList.BeginUpdate();
            foreach (Contact contact in contactList)
            {
                // new object[1] gives the single column an empty value; everything visible is
                // painted from the Tag in treeList_CustomDrawNodeCell.
                treeList.AppendNode(new object[1], null, contact);
            }
            treeList.EndUpdate();
            // If the box was emptied while the results were fetched, the group view is rebuilt
            // instead, so the result list does not stay on screen for an empty box.
            if (searchEdit.Text.Length == 0)
            {
                TreeListReload();
            }
        }

        /// <summary>
        /// Appends one group: a header node tagged with the group, and one child per contact from
        /// ContactController. The header's expansion is the inverse of the stored Collapsed setting
        /// for that group. An empty group adds nothing, except Favorites when
        /// Config.FavoritesContactsNumber is above 0, which gets a header and a BlankFavorites
        /// placeholder child.
        /// </summary>
        private void TreeListLoad(Consts.ContactGroup group)
        {
            // Fallback empty list for a group value that none of the three branches matches; such
            // a group then adds nothing.
            ContactList list = new ContactList();
            bool canCollapsed = true;
            if (group == Consts.ContactGroup.Recent)
            {
                list = AddinModule.CurrentInstance.ContactController.Recent();
                canCollapsed = Config.CollapsedRecent;
            }
            if (group == Consts.ContactGroup.Favorites)
            {
                list = AddinModule.CurrentInstance.ContactController.Favorites();
                canCollapsed = Config.CollapsedFavorites;
            }
            if (group == Consts.ContactGroup.Frequent)
            {
                list = AddinModule.CurrentInstance.ContactController.Frequent();
                canCollapsed = Config.CollapsedFrequent;
            }
            if (list.Count > 0)
            {
                // The header node carries the enum value as its Tag, which is how drawing, menus
                // and the collapse code recognise headers.
                TreeListNode node = treeList.AppendNode(new object[1], null, group);
                foreach (Contact contact in list)
                {
                    treeList.AppendNode(new object[1], node, contact);
                }
                // Example: Config.CollapsedRecent true gives canCollapsed true, so the Recent
                // header starts collapsed.
                node.Expanded = (!canCollapsed);
            }
            else
            {
                if (list.Count == 0 && group == Consts.ContactGroup.Favorites && Config.FavoritesContactsNumber > 0)
                {
                    TreeListNode node = treeList.AppendNode(new object[1], null, group);
                    // The placeholder keeps the Favorites header visible. It is drawn with
                    // Consts.EmptyFavoritesGroup in a 90 px row and is dropped from the selection
                    // by treeList_SelectionChanged outside inspector mode.
                    treeList.AppendNode(new object[1], node, NodeType.BlankFavorites);
                }
            }
        }

        /// <summary>
        /// Search load into treelist
        /// </summary>
        private void TreeListLoadSearch()
        {
            // Nothing is loaded for an empty key or the placeholder; clearing the box is handled
            // by TreeListReload from TextChanged.
            if (searchKey.Length == 0 || searchKey == Consts.SearchDefaultText)
                return;
            TreeListAppendHandler threadAppend = TreeListAppend;
            // TreeListLoadSearch is reached from the System.Timers.Timer Elapsed event, which the
            // timer raises on the UI thread, so Invoke runs the node rebuild directly.
            Invoke(threadAppend, AddinModule.CurrentInstance.ContactController.Find(searchKey));
            // Focuses the first result; with no results FirstNode is null, and that is what gets
            // assigned.
            treeList.FocusedNode = treeList.Nodes.FirstNode;
        }

        /// <summary>
        /// Toggles a node's expansion and, for group headers, stores the state the node is about to
        /// have. Config.CollapsedX receives the current Expanded value, so an expanded header
        /// (true) is saved as collapsed just before it collapses. TreeListLoad reads these settings
        /// back on the next rebuild.
        /// </summary>
        private void TreeNodeGroupCollapseExpand(TreeListNode node)
        {
            if (node.Tag is Consts.ContactGroup)
            {
                switch ((Consts.ContactGroup) node.Tag)
                {
                    case Consts.ContactGroup.Recent:
                        Config.CollapsedRecent = node.Expanded;
                        break;
                    case Consts.ContactGroup.Frequent:
                        Config.CollapsedFrequent = node.Expanded;
                        break;
                    case Consts.ContactGroup.Favorites:
                        Config.CollapsedFavorites = node.Expanded;
                        break;
                }
            }
            node.Expanded = !node.Expanded;
        }

        /// <summary>
        /// Reads which Outlook control has keyboard focus and maps its dialog control ID to a
        /// recipient type: 4099 to olTo, 4100 to olCC, 4103 to olBCC. Returns true when
        /// activeInspectorField changes, and also for IDs 4101 and 0 without changing it, which
        /// makes the poll repaint. Only host major versions 12, 14 and 15 are handled. Any other
        /// version, no focus window, or no open mail returns false.
        /// </summary>
        private bool UpdateFieldState()
        {
            MainForm parentForm = ParentForm as MainForm;
            if (parentForm != null && parentForm.InspectorMailItem != null)
            {
                // GetFocus gives the focus window attached to the calling thread's message queue,
                // or zero when that queue has none.
                IntPtr hwnd = GetFocus();
                if (hwnd != IntPtr.Zero)
                {
                    int ctlid = GetDlgCtrlID(hwnd);
                    switch (AddinModule.CurrentInstance.HostMajorVersion)
                    {
                        case 12:
                        case 14:
                        case 15:
                            if (ctlid == 4099)
                            {
                                if (activeInspectorField != Microsoft.Office.Interop.Outlook.OlMailRecipientType.olTo)
                                {
                                    activeInspectorField = Microsoft.Office.Interop.Outlook.OlMailRecipientType.olTo;
                                    return true;
                                }
                            }
                            else if (ctlid == 4100)
                            {
                                if (activeInspectorField != Microsoft.Office.Interop.Outlook.OlMailRecipientType.olCC)
                                {
                                    activeInspectorField = Microsoft.Office.Interop.Outlook.OlMailRecipientType.olCC;
                                    return true;
                                }
                            }
                            else if (ctlid == 4103)
                            {
                                if (activeInspectorField != Microsoft.Office.Interop.Outlook.OlMailRecipientType.olBCC)
                                {
                                    activeInspectorField = Microsoft.Office.Interop.Outlook.OlMailRecipientType.olBCC;
                                    return true;
                                }
                            }
                            else if ((ctlid == 4101) || (ctlid == 0))
                            {
                                // These IDs trigger a repaint without a field change;
                                // activeInspectorField keeps its value.
                                return true;
                            }
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tells whether the row's address is already a resolved recipient of the open mail,
        /// comparing addresses case-insensitively. Returns false when there is no MainForm, no open
        /// mail or no match. The inspector-mode branch of treeList_SelectionChanged uses it so that
        /// extra selected rows are only added, never toggled off.
        /// </summary>
        internal bool RecipientAdded(TreeListNode node)
        {
            string emailAddress = AddinModule.CurrentInstance.ContactActions.NodeEmailSearch(node);
            MainForm parentForm = ParentForm as MainForm;
            if (parentForm != null && parentForm.InspectorMailItem != null)
            {
                MailItem mailItem = parentForm.InspectorMailItem;
                if (mailItem != null)
                {
                    Recipients recips = mailItem.Recipients;
                    if (recips != null)
                    {
                        for (int i = 1; i <= recips.Count; i++)
                        {
                            Recipient rp = recips[i];
                            if (rp != null)
                            {
                                if (rp.Resolved && rp.Address.ToLowerInvariant() == emailAddress.ToLowerInvariant())
                                {
                                    Utils.ReleaseComObject(rp);
                                    Utils.ReleaseComObject(recips);
                                    return true;
                                }
                            }
                        }
                        Utils.ReleaseComObject(recips);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Carries an edited Outlook contact into every open mail. Recipients whose address equals
        /// one of the contact's stored addresses are removed and re-added with the new address and
        /// the same type. item must be a ContactItem; anything else is ignored.
        /// </summary>
        public void InspectorRecipientsUpdate(object item)
        {
            ContactItem contactItem = item as ContactItem;
            if (contactItem != null)
            {
                // Maps each stored address (from ContactLoad by EntryID) to the address now in the
                // same Email1/2/3 slot of the edited item. Keys are exact strings; if two stored
                // slots hold the same address, Dictionary.Add throws ArgumentException.
                Dictionary<string, string> dictionaryOldEmail = new Dictionary<string, string>();
                Contact contact = AddinModule.CurrentInstance.ContactController.ContactLoad(contactItem.EntryID);
                if (!string.IsNullOrEmpty(contact.Email1Address))
                    dictionaryOldEmail.Add(contact.Email1Address, contactItem.Email1Address);
                if (!string.IsNullOrEmpty(contact.Email2Address))
                    dictionaryOldEmail.Add(contact.Email2Address, contactItem.Email2Address);
                if (!string.IsNullOrEmpty(contact.Email3Address))
                    dictionaryOldEmail.Add(contact.Email3Address, contactItem.Email3Address);

                // Inspectors is 1-based; each inspector and its mail item are released after use.
                for (int i = 1; i <= AddinModule.CurrentInstance.Inspectors.Count; i++)
                {
                    Microsoft.Office.Interop.Outlook.Inspector inspector = AddinModule.CurrentInstance.Inspectors[i];
                    if (inspector != null)
                    {
                        MailItem inspectorMailItem = inspector.CurrentItem as MailItem;
                        if (inspectorMailItem != null)
                        {
                            Dictionary<int, KeyValuePair<string, int>> changeDetails =
                                new Dictionary<int, KeyValuePair<string, int>>();
                            Recipients recips = inspectorMailItem.Recipients;
                            if (recips != null)
                            {
                                // Walks backwards because Remove shifts the indexes of later
                                // recipients; going down, the indexes still to visit stay valid.
                                for (int j = recips.Count; j >= 1; j--)
                                {
                                    Recipient recip = recips[j];
                                    if (dictionaryOldEmail.ContainsKey(recip.Address))
                                    {
                                        string newAddress = dictionaryOldEmail[recip.Address];
                                        // Example: with a first or last name present and new
                                        // address x, the entry becomes "FullName <x>"; with
                                        // neither name, only the bare address is used.
                                        if (!string.IsNullOrEmpty(contactItem.FirstName) ||
                                            !string.IsNullOrEmpty(contactItem.LastName))
                                        {
                                            newAddress = string.Format("{0} <{1}>", contactItem.FullName,
                                                dictionaryOldEmail[recip.Address]);
                                        }

                                        // An emptied slot means the recipient is removed and not
                                        // re-added.
                                        if (!string.IsNullOrEmpty(dictionaryOldEmail[recip.Address]))
                                        {
                                            // recip.Index is captured before Remove, and Type
                                            // keeps the To/Cc/Bcc field for the re-added entry.
                                            changeDetails.Add(recip.Index,
                                                new KeyValuePair<string, int>(newAddress, recip.Type));
                                        }

                                        recips.Remove(recip.Index);
                                    }
                                    Utils.ReleaseComObject(recip);
                                }
                                // Replacements are added after the scan, so new entries are not
                                // matched against the old addresses again. They are appended at
                                // the end, not at the recorded index; the index only keys the
                                // dictionary.
                                foreach (KeyValuePair<int, KeyValuePair<string, int>> item2 in changeDetails)
                                {
                                    Recipient recipient = recips.Add(item2.Value.Key);
                                    recipient.Type = item2.Value.Value;
                                    recipient.Resolve();
                                    Utils.ReleaseComObject(recipient);
                                }
                                Utils.ReleaseComObject(recips);
                            }
                            Utils.ReleaseComObject(inspectorMailItem);
                        }
                        Utils.ReleaseComObject(inspector);
                    }
                }
            }
        }

        /// <summary>
        /// Context menu Call: dials only for exactly one selected contact row.
        /// </summary>
        private void callBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                Contact contact = treeList.Selection[0].Tag as Contact;
                if (contact != null)
                {
                    contact.Dial();
                }
                treeList.Refresh();
            }
        }

        /// <summary>
        /// Context menu Contact Info: opens the contact view for the single selected row in the
        /// MainForm center panel.
        /// </summary>
        private void contactInfoBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                Contact contact = treeList.Selection[0].Tag as Contact;
                ContactControl mainControl = new ContactControl(contact) {Dock = DockStyle.Fill};
                MainForm parentForm = ParentForm as MainForm;
                if (parentForm != null) parentForm.CenterPanelControl = mainControl;
            }
        }

        /// <summary>
        /// Context menu Delete: confirmation and reload happen in ContactDelete.
        /// </summary>
        private void deleteBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                Contact contact = treeList.Selection[0].Tag as Contact;
                if (contact != null)
                {
                    ContactDelete(contact);
                }
            }
        }

        /// <summary>
        /// Context menu Edit/Add. A contact with no Outlook item is first saved to Outlook, its new
        /// EntryID is recorded, and the stored record is linked through ContactUpdate. ContactItem
        /// is then set to null before EditInspector opens the editor.
        /// </summary>
        private void editBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                Contact contact = treeList.Selection[0].Tag as Contact;
                if (contact != null)
                {
                    if (!contact.HasContactItem)
                    {
                        // The returned EntryID replaces the contact's old one before the stored
                        // record is updated.
                        contact.EntryId = AddinModule.CurrentInstance.ContactController.ContactSaveToOutlook(contact);
                        AddinModule.CurrentInstance.ContactController.ContactUpdate(contact.ContactItem, contact.ContactId);
                        contact.ContactItem = null;
                    }
                    contact.EditInspector();
                }
            }
        }

        /// <summary>
        /// Group actions hand the tree itself to ContactActions rather than a list of contacts.
        /// </summary>
        private void editSelectedButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupEdit(treeList);
        }

        /// <summary>
        /// Also passes ParentForm, unlike the other group actions.
        /// </summary>
        private void emailSelectedButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupNewEmail(ParentForm, treeList, false);
        }

        /// <summary>
        /// Toggles favorite state. Email0 is treated as "no favorite address": any other value
        /// unfavorites every field (EmailField.Any), while Email0 makes the field from
        /// GetEmailAddressField the favorite. InstanceReload for the container follows every
        /// toggle.
        /// </summary>
        private void favoriteBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                Contact contact = treeList.Selection[0].Tag as Contact;
                if (contact != null)
                {
                    if (contact.FavoriteEmailField != Contact.EmailField.Email0)
                    {
                        contact.SetFavoriteEmail(Contact.EmailField.Any, ContactController.EmailFavoriteState.Unfavorite);
                    }
                    else
                    {
                        contact.SetFavoriteEmail(contact.GetEmailAddressField(),
                            ContactController.EmailFavoriteState.Favorite);
                    }
                    AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
                }
            }
        }

        /// <summary>
        /// Toggles the contact's ignore state based on the group it is shown in. Under Recent,
        /// IgnoreFavorite becomes IgnoreBoth and anything else becomes IgnoreRecent. Under any
        /// other group, IgnoreRecent becomes IgnoreBoth and anything else becomes IgnoreFavorite.
        /// In search view (no group parent), any ignore state resets to None, and None becomes
        /// IgnoreBoth.
        /// </summary>
        private void ignoreBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                TreeListNode node = treeList.Selection[0];
                Contact contact = treeList.Selection[0].Tag as Contact;
                if (contact != null)
                {
                    if (node.ParentNode != null && node.ParentNode.Tag is Consts.ContactGroup)
                    {
                        if ((Consts.ContactGroup) node.ParentNode.Tag == Consts.ContactGroup.Recent)
                        {
                            if (contact.Ignore == Contact.ContactIgnore.IgnoreFavorite)
                                contact.Ignore = Contact.ContactIgnore.IgnoreBoth;
                            else
                                contact.Ignore = Contact.ContactIgnore.IgnoreRecent;
                        }
                        else
                        {
                            if (contact.Ignore == Contact.ContactIgnore.IgnoreRecent)
                                contact.Ignore = Contact.ContactIgnore.IgnoreBoth;
                            else
                                contact.Ignore = Contact.ContactIgnore.IgnoreFavorite;
                        }
                    }
                    else
                    {
                        if (contact.Ignore != Contact.ContactIgnore.None)
                            contact.Ignore = Contact.ContactIgnore.None;
                        else
                            contact.Ignore = Contact.ContactIgnore.IgnoreBoth;
                    }
                    AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
                }
            }
        }

        /// <summary>
        /// Multi-selection meeting action, with the tree passed to ContactActions.
        /// </summary>
        private void meetingSelectedButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupMeeting(treeList, false);
        }

        /// <summary>
        /// Context menu New E-mail; it passes the row so that the row's address is used.
        /// </summary>
        private void newMailBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                Contact contact = treeList.Selection[0].Tag as Contact;
                if (contact != null)
                {
                    CreateNewEmail(contact, treeList.Selection[0]);
                }
            }
        }

        /// <summary>
        /// Adjusts the single-contact menu to the selected row before it opens. It sets
        /// availability from the contact's e-mail, phone and IM data, captions for favorite, ignore
        /// and edit, and the visibility of New E-mail and Ignore. Tooltips are switched off
        /// whenever exactly one node is selected, even if it holds no contact.
        /// </summary>
        private void popupMenu_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (treeList.Selection.Count == 1)
            {
                TreeListNode node = treeList.Selection[0];
                Contact contact = treeList.Selection[0].Tag as Contact;
                if (contact != null)
                {
                    // New E-mail is disabled for a contact without any e-mail address.
                    newMailBarButtonItem.Enabled = (contact.HasEmail);

                    MainForm parentForm = ParentForm as MainForm;
                    // New E-mail is hidden when the form has an open mail or the parent is not a
                    // MainForm.
                    if (parentForm != null && parentForm.InspectorMailItem == null)
                    {
                        newMailBarButtonItem.Caption = "New E-mail";
                    }
                    else
                    {
                        newMailBarButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    }

                    // Call and Send message follow the contact's phone and IM data. Send message
                    // is among the bar manager's items but is not linked into this menu.
                    callBarButtonItem.Enabled = (contact.HasPhoneNumber);

                    sendMessageBarButtonItem.Enabled = (contact.HasIM);

                    // The same Email0 rule as favoriteBarButtonItem_ItemClick chooses between the
                    // remove and add captions.
                    if (contact.FavoriteEmailField != Contact.EmailField.Email0)
                    {
                        favoriteBarButtonItem.Caption = "Remove from Favorites";
                    }
                    else
                    {
                        favoriteBarButtonItem.Caption = "Add to Favorites";
                    }

                    // Favorites can only be toggled for a contact with a non-empty EmailAddress.
                    if (!string.IsNullOrEmpty(contact.EmailAddress))
                    {
                        favoriteBarButtonItem.Enabled = true;
                    }
                    else
                    {
                        favoriteBarButtonItem.Enabled = false;
                    }

                    // Row under a group header: the Ignore caption depends on the group. Recent
                    // checks IgnoreRecent, Frequent checks IgnoreFavorite, and IgnoreBoth counts
                    // for both.
                    if (node.ParentNode != null && node.ParentNode.Tag is Consts.ContactGroup)
                    {
                        Consts.ContactGroup group = (Consts.ContactGroup)node.ParentNode.Tag;
                        ignoreBarButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                        if (group == Consts.ContactGroup.Recent)
                        {
                            if (contact.Ignore == Contact.ContactIgnore.IgnoreRecent || contact.Ignore == Contact.ContactIgnore.IgnoreBoth)
                            {
                                ignoreBarButtonItem.Caption = "Restore in Recent";
                            }
                            else
                            {
                                ignoreBarButtonItem.Caption = "Remove from Recent";
                            }
                        }
                        if (group == Consts.ContactGroup.Frequent)
                        {
                            if (contact.Ignore == Contact.ContactIgnore.IgnoreFavorite || contact.Ignore == Contact.ContactIgnore.IgnoreBoth)
                            {
                                ignoreBarButtonItem.Caption = "Restore in Frequent";
                            }
                            else
                            {
                                ignoreBarButtonItem.Caption = "Remove from Frequent";
                            }
                        }
                        if (group == Consts.ContactGroup.Favorites)
                        {
                            // Favorites rows never show Ignore, overriding the visibility set at
                            // the start of this branch.
                            ignoreBarButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                        }
                        else
                        {
                            ignoreBarButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                        }
                    }
                    else
                    {
                        // Search view row: Ignore appears only as a restore action, for a contact
                        // that is ignored in any way.
                        if (contact.Ignore == Contact.ContactIgnore.IgnoreRecent || contact.Ignore == Contact.ContactIgnore.IgnoreFavorite || contact.Ignore == Contact.ContactIgnore.IgnoreBoth)
                        {
                            ignoreBarButtonItem.Caption = "Restore in Recent and Frequent";
                            ignoreBarButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                        }
                        else
                        {
                            ignoreBarButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                        }
                    }

                    // The Edit caption depends on whether an Outlook contact item exists, matching
                    // the save-first path in editBarButtonItem_ItemClick.
                    if (contact.HasContactItem)
                    {
                        editBarButtonItem.Caption = "Edit contact";
                    }
                    else
                    {
                        editBarButtonItem.Caption = "Add contact";
                    }

                }
                showToolTip = false;
            }
        }

        /// <summary>
        /// Re-enables tooltips after the contact menu closes.
        /// </summary>
        private void popupMenu_CloseUp(object sender, EventArgs e)
        {
            showToolTip = true;
        }

        /// <summary>
        /// No per-row adjustments are made for the multi-selection menu; only tooltips are
        /// suppressed.
        /// </summary>
        private void popupSelectedMenu_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            showToolTip = false;
        }

        /// <summary>
        /// Re-enables tooltips after the multi-selection menu closes.
        /// </summary>
        private void popupSelectedMenu_CloseUp(object sender, EventArgs e)
        {
            showToolTip = true;
        }

        /// <summary>
        /// Button 0 is the clear button. ResetText empties the box, and TextChanged then rebuilds
        /// the group view.
        /// </summary>
        private void searchEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Index == 0)
            {
                searchEdit.ResetText();
            }
        }

        /// <summary>
        /// Shows Consts.SearchDefaultText in an empty box. Because the text can then equal the
        /// placeholder, the loaders also reject that text as a search key.
        /// </summary>
        private void searchEdit_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Value.ToString()))
            {
                e.DisplayText = Consts.SearchDefaultText;
            }
        }

        /// <summary>
        /// Lets the search box drive the list without leaving it, outside inspector mode. Return
        /// runs the default action on a single selection; Down and Up move through visible rows and
        /// select the row reached. Escape clears the box in every mode.
        /// </summary>
        private void searchEdit_KeyDown(object sender, KeyEventArgs e)
        {
            MainForm parentForm = ParentForm as MainForm;
            if (parentForm != null && parentForm.InspectorMailItem == null)
            {
                if (e.KeyCode == Keys.Return)
                {
                    DefaultDoubleClickAction(null);
                }
                if (e.KeyCode == Keys.Down)
                {
                    // With an empty box, Down moves focus into the grouped tree instead of moving
                    // to a row.
                    if (searchEdit.Text.Length == 0)
                    {
                        treeList.Focus();
                    }
                    else
                    {
                        // MoveNextVisible moves to the next visible node, and the node it returns
                        // becomes the only selected node.
                        treeList.Selection.Set(treeList.MoveNextVisible());
                    }
                    // Handled stops the editor from processing the arrow itself.
                    e.Handled = true;
                }
                if (e.KeyCode == Keys.Up)
                {
                    treeList.Selection.Set(treeList.MovePrevVisible());
                    e.Handled = true;
                }
            }
            if (e.KeyCode == Keys.Escape)
            {
                // Clearing raises TextChanged, which reloads the group view.
                searchEdit.Text = string.Empty;
            }
        }

        /// <summary>
        /// Hides the clear button when focus leaves an empty box.
        /// </summary>
        private void searchEdit_Leave(object sender, EventArgs e)
        {
            if (searchEdit.Text.Length == 0)
            {
                searchEdit.Properties.Buttons[0].Visible = false;
            }
        }

        /// <summary>
        /// Updates searchKey and schedules the search. Empty text rebuilds the group view at once.
        /// Any other text stops and restarts the debounce timer, so the 20 ms delay counts from the
        /// latest keystroke.
        /// </summary>
        private void searchEdit_TextChanged(object sender, EventArgs e)
        {
            searchKey = searchEdit.Text.Trim();
            // The placeholder text is not searched. searchKey has already taken it, but
            // TreeListLoadSearch rejects it as well.
            if (searchEdit.Text == Consts.SearchDefaultText) return;

            if (searchKey.Length == 0)
            {
                TreeListReload();
            }
            else
            {
                if (_timer.Enabled)
                {
                    _timer.Stop();
                }
                _timer.Start();
            }
            // The clear button is shown only while there is a non-blank key.
            searchEdit.Properties.Buttons[0].Visible = searchKey.Length > 0;
        }

        /// <summary>
        /// The magnifier image only moves focus to the box; it does not start a search.
        /// </summary>
        private void searchPicture_Click(object sender, EventArgs e)
        {
            searchEdit.Focus();
        }

        private void taskSelectedButton_Click(object sender, EventArgs e)
        {
            AddinModule.CurrentInstance.ContactActions.GroupTask(treeList, false);
        }

        /// <summary>
        /// Supplies a super tooltip for contact rows, with contact.Tooltip as body, FullName as
        /// title and the normal-size picture as image. No tooltip appears while a menu is open
        /// (showToolTip false), or over group headers and the placeholder.
        /// </summary>
        private void toolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            DevExpress.XtraTreeList.TreeList tree = e.SelectedControl as DevExpress.XtraTreeList.TreeList;
            if (tree != null)
            {
                if (showToolTip)
                {
                    DevExpress.XtraTreeList.TreeListHitInfo info = tree.CalcHitInfo(e.ControlMousePosition);
                    if (info.Node != null)
                    {
                        Contact contact = info.Node.Tag as Contact;
                        if (contact != null)
                        {
                            // The body text may contain HTML, since the controller has
                            // AllowHtmlText set.
                            DevExpress.XtraTreeList.ViewInfo.TreeListCellToolTipInfo hitInfo = new DevExpress.XtraTreeList.ViewInfo.TreeListCellToolTipInfo(info.Node, info.Column, null);
                            e.Info = new DevExpress.Utils.ToolTipControlInfo(hitInfo, contact.Tooltip)
                            {
                                ToolTipImage = contact.PictureSize(Contact.PictureScale.Normal),
                                Title = contact.FullName
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Win32 call returning the dialog control ID of a window; UpdateFieldState uses it to tell
        /// the inspector's address fields apart.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetDlgCtrlID(IntPtr hwndCtl);

        /// <summary>
        /// Win32 call returning the focus window of this thread's message queue.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        /// <summary>
        /// Row heights are 50 for normal rows and 90 for the empty-Favorites placeholder. The
        /// picture check runs last, so with Config.ContactPicture off every row, the placeholder
        /// included, is 40.
        /// </summary>
        private void treeList_CalcNodeHeight(object sender, DevExpress.XtraTreeList.CalcNodeHeightEventArgs e)
        {
            e.NodeHeight = 50;
            if (e.Node.Tag is NodeType && (NodeType) e.Node.Tag == NodeType.BlankFavorites)
            {
                e.NodeHeight = 90;
            }
            if (!Config.ContactPicture)
            {
                e.NodeHeight = 40;
            }
        }

        /// <summary>
        /// Owner-draws every row. In inspector mode, a contact that is a resolved recipient of the
        /// open mail gets a shaded background and a To/Cc/Bcc badge at the top right. Contact rows
        /// then get a picture or dot, the full name and an address chosen by group. Group headers
        /// get their name and the expand arrow, and the Favorites placeholder gets its message. A
        /// single selected contact row outside inspector mode gets the contact, mail and call
        /// buttons.
        /// </summary>
        private void treeList_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            if (e.Node != null)
            {
                MainForm parentForm = ParentForm as MainForm;
                // Width left for the name. It shrinks by 20 for each matching recipient and is
                // replaced when the row is selected outside inspector mode.
                int TreeListWidth = e.Bounds.Width - 5;
                Contact contact = e.Node.Tag as Contact;
                if (parentForm != null && parentForm.InspectorMailItem != null && contact != null)
                {
                    MailItem mailItem = parentForm.InspectorMailItem;
                    // COM errors while reading recipients are logged, and the row is still drawn
                    // below.
                    try
                    {
                        Recipients recips = mailItem.Recipients;
                        if (recips != null)
                        {
                            bool currentType = false;
                            for (int i = 1; i <= recips.Count; i++)
                            {
                                Recipient rp = recips[i];
                                if (rp != null && rp.Resolved)
                                {
                                    if (contact.EmailAddress != null &&
                                        rp.Address.ToLowerInvariant() == contact.EmailAddress.ToLowerInvariant())
                                    {
                                        TreeListWidth -= 20;
                                        // Green-tinted background (224, 235, 204) when the
                                        // recipient's type equals the active field. currentType
                                        // then stays true for later matches on the same row, which
                                        // stops the grey fill from overwriting it.
                                        if (activeInspectorField == (Microsoft.Office.Interop.Outlook.OlMailRecipientType) rp.Type)
                                        {
                                            Brush brushActive =
                                                new SolidBrush(Color.FromArgb(224, 235, 204));
                                            e.Graphics.FillRectangle(brushActive, e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                                            currentType = true;
                                        }
                                        else if (!currentType)
                                        {
                                            // Grey (245, 245, 245) for a recipient in another
                                            // field, unless an earlier match already drew the
                                            // active shading.
                                            Brush brushInactive = new SolidBrush(Color.FromArgb(245, 245, 245));
                                            e.Graphics.FillRectangle(brushInactive, e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                                        }

                                        // The badge is a square whose side equals the TO image
                                        // width, drawn at the top right corner of the row.
                                        int w = Properties.Resources.TO.Width;
                                        // Once the active type has matched, the badge shows the
                                        // active field; otherwise it shows the recipient's own
                                        // type.
                                        if (currentType)
                                        {
                                            switch (activeInspectorField)
                                            {
                                                case Microsoft.Office.Interop.Outlook.OlMailRecipientType.olTo:
                                                    e.Graphics.DrawImage(Properties.Resources.TO,
                                                        e.Bounds.Right - w, e.Bounds.Y,
                                                        w, w);
                                                    break;
                                                case Microsoft.Office.Interop.Outlook.OlMailRecipientType.olCC:
                                                    e.Graphics.DrawImage(Properties.Resources.CC,
                                                        e.Bounds.Right - w, e.Bounds.Y,
                                                        w, w);
                                                    break;
                                                case Microsoft.Office.Interop.Outlook.OlMailRecipientType.olBCC:
                                                    e.Graphics.DrawImage(Properties.Resources.BCC,
                                                        e.Bounds.Right - w, e.Bounds.Y,
                                                        w, w);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            switch (rp.Type)
                                            {
                                                case (int)Microsoft.Office.Interop.Outlook.OlMailRecipientType.olTo:
                                                    e.Graphics.DrawImage(Properties.Resources.TO,
                                                        e.Bounds.Right - w, e.Bounds.Y,
                                                        w, w);
                                                    break;
                                                case (int)Microsoft.Office.Interop.Outlook.OlMailRecipientType.olCC:
                                                    e.Graphics.DrawImage(Properties.Resources.CC,
                                                        e.Bounds.Right - w, e.Bounds.Y,
                                                        w, w);
                                                    break;
                                                case (int)Microsoft.Office.Interop.Outlook.OlMailRecipientType.olBCC:
                                                    e.Graphics.DrawImage(Properties.Resources.BCC,
                                                        e.Bounds.Right - w, e.Bounds.Y,
                                                        w, w);
                                                    break;
                                            }
                                        }
                                    }
                                    Utils.ReleaseComObject(rp);
                                }
                            }
                            Utils.ReleaseComObject(recips);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Logs the message, source and stack trace in one line.
                        Utils.Log("Exception " + ex.Message + " occured at " + ex.Source + ex.StackTrace);
                    }
                }
                //Draw data
                if (contact != null)
                {
                    Color colorFullName = Color.Black;
                    Color colorEmail = Color.FromArgb(119, 119, 119);
                    // A selected row outside inspector mode is drawn white, with the name
                    // shortened to leave room for the buttons: width - 55, or width - 70 when the
                    // call button is also shown. Example: bounds 260 wide with a phone number give
                    // 190, and with a picture the name cell is 190 - 62 = 128 wide.
                    if (e.Node.Selected && parentForm != null && parentForm.InspectorMailItem == null)
                    {
                        colorFullName = Color.White;
                        colorEmail = Color.White;
                        TreeListWidth = e.Bounds.Width - 5 - 50;
                        if (contact.HasPhoneNumber)
                        {
                            TreeListWidth = e.Bounds.Width - 70;
                        }
                    }
                    // No wrapping plus an ellipsis keeps long names and addresses on one 20-pixel
                    // line.
                    StringFormat sf = new StringFormat(e.Appearance.GetStringFormat());
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    Font FullNameFont = new Font("Segoe UI Regular", 15, GraphicsUnit.Pixel);
                    Font EmailFont = new Font("Segoe UI Regular", 12, GraphicsUnit.Pixel);
                    StringFormat sfEmail = new StringFormat(e.Appearance.GetStringFormat());
                    sfEmail.FormatFlags = StringFormatFlags.NoWrap;
                    sfEmail.Trimming = StringTrimming.EllipsisCharacter;
                    // Default email cell for the no-picture layout: 28 px in from the left, on the
                    // second 20 px line.
                    Rectangle EmailCell = new Rectangle(e.Bounds.Location.X + 28, e.Bounds.Location.Y + 20, e.Bounds.Width - 28, 20);
                    Rectangle FullNameCell;
                    // With pictures, text starts at 62 px to clear the picture drawn at (12, 5).
                    // Without them, a 6 px dot at the same spot marks the row and text starts at
                    // 28 px.
                    if (Config.ContactPicture)
                    {
                        FullNameCell = new Rectangle(e.Bounds.Location.X + 62, e.Bounds.Location.Y,
                            TreeListWidth - 62, 20);
                        EmailCell = new Rectangle(e.Bounds.Location.X + 62, e.Bounds.Location.Y + 20,
                            e.Bounds.Width - 62, 20);
                        // The picture from PictureSize(Normal) is drawn at its natural size, 12 px
                        // in and 5 px down.
                        e.Graphics.DrawImage(contact.PictureSize(Contact.PictureScale.Normal), e.Bounds.Location.X + 12, e.Bounds.Location.Y + 5);
                    }
                    else
                    {
                        FullNameCell = new Rectangle(e.Bounds.Location.X + 28, e.Bounds.Location.Y,
                            TreeListWidth - 28, 20);
                        using (Brush dotBrush = new SolidBrush(Color.FromArgb(238, 238, 238)))
                        {
                            e.Graphics.FillRectangle(dotBrush, e.Bounds.Location.X + 12, e.Bounds.Location.Y + 5, 6, 6);
                        }
                    }
                            
                    string email = contact.EmailAddress;
                    // Under a group header the address comes from that group's own property
                    // (RecentEmail, FirstEmail or FrequentEmail); search rows keep EmailAddress.
                    if (e.Node.ParentNode != null && e.Node.ParentNode.Tag is Consts.ContactGroup)
                    {
                        Consts.ContactGroup group = (Consts.ContactGroup)e.Node.ParentNode.Tag;
                        switch (group)
                        {
                            case Consts.ContactGroup.Recent:
                                email = contact.RecentEmail;
                                break;
                            case Consts.ContactGroup.Favorites:
                                email = contact.FirstEmail;
                                break;
                            case Consts.ContactGroup.Frequent:
                                email = contact.FrequentEmail;
                                break;
                        }
                    }
                    using (Brush emailBrush = new SolidBrush(colorEmail), fullNameBrush = new SolidBrush(colorFullName))
                    {
                        e.Appearance.DrawString(e.Cache, email, EmailCell,
                            EmailFont, emailBrush, sfEmail);
                        e.Appearance.DrawString(e.Cache, contact.FullName, FullNameCell, FullNameFont,
                             fullNameBrush, sf);
                    }
                    EmailFont.Dispose();
                    FullNameFont.Dispose();
                }
                // Group headers are the only nodes with children, as the loaders build them.
                if (e.Node.HasChildren)
                {
                    if (e.Node.Tag is Consts.ContactGroup)
                    {
                        Consts.ContactGroup group = (Consts.ContactGroup)e.Node.Tag;
                        StringFormat sf = new StringFormat(e.Appearance.GetStringFormat());
                        // The name is centred vertically: for a 50 px row, the 20 px cell starts
                        // at Y + (50 - 20) / 2 = Y + 15.
                        Rectangle NameCell = new Rectangle(e.Bounds.Location.X + 28, e.Bounds.Location.Y + (e.Bounds.Height - 20) / 2, e.Bounds.Width, 20);
                        Font NameFont = new Font("Segoe UI Semibold", 15, GraphicsUnit.Pixel);
                        Color colorName = Color.FromArgb(50, 154, 163);
                        e.Appearance.ForeColor = Color.FromArgb(50, 154, 163);
                        if (e.Node.Selected && parentForm != null && parentForm.InspectorMailItem == null)
                        {
                            colorName = Color.White;
                        }
                        string nameGroup = string.Empty;
                        switch (group)
                        {
                            case Consts.ContactGroup.Recent:
                                nameGroup = Consts.RecentGroupName;
                                break;
                            case Consts.ContactGroup.Favorites:
                                nameGroup = Consts.FavoritesGroupName;
                                break;
                            case Consts.ContactGroup.Frequent:
                                nameGroup = Consts.FrequentGroupName;
                                break;
                        }
                        using (Brush nameBrush = new SolidBrush(colorName))
                        {
                            e.Appearance.DrawString(e.Cache, nameGroup, NameCell, NameFont, nameBrush, sf);
                        }
                        NameFont.Dispose();
                        // The arrow image is set on the shared button just before painting, so it
                        // reflects this header's Expanded state: up when open, down when closed.
                        if (e.Node.Expanded)
                        {
                            treeButtonUpDown.ButtonImage = Properties.Resources.tree_up;
                            treeButtonUpDown.Paint(e.Node, e.Bounds, e.Cache.Graphics);
                        }
                        else
                        {
                            treeButtonUpDown.ButtonImage = Properties.Resources.tree_down;
                            treeButtonUpDown.Paint(e.Node, e.Bounds, e.Cache.Graphics);
                        }
                    }
                }
                // Row buttons are drawn only outside inspector mode, on a selected leaf, and only
                // when exactly one node is selected.
                if (parentForm != null && parentForm.InspectorMailItem == null)
                {
                    if (!e.Node.HasChildren)
                    {
                        if (e.Node.Selected)
                        {
                            // Selection[0] is read again here; with a single selection it is this
                            // row's own contact.
                            if (contact != null && ((DevExpress.XtraTreeList.TreeList) sender).Selection.Count == 1)
                            {
                                Contact contactSelect = ((DevExpress.XtraTreeList.TreeList) sender).Selection[0].Tag as Contact;
                                treeButtonNewMail.Paint(e.Node, e.Bounds, e.Cache.Graphics);
                                if (contactSelect != null && contactSelect.HasPhoneNumber)
                                {
                                    // Enabled is set on every paint, so the call button follows
                                    // whichever contact is currently selected.
                                    treeButtonCall.Enabled = true;
                                    treeButtonCall.Paint(e.Node, e.Bounds, e.Cache.Graphics);
                                }
                                else
                                {
                                    treeButtonCall.Enabled = false;
                                }
                                
                                treeButtonContact.Paint(e.Node, e.Bounds, e.Cache.Graphics);
                            }
                        }
                    }
                }
                // The placeholder text may wrap (FormatFlags 0) within a 90 px cell, the height
                // set for it in treeList_CalcNodeHeight.
                if (e.Node.Tag is NodeType && (NodeType)e.Node.Tag == NodeType.BlankFavorites)
                {
                    Rectangle NameCell = new Rectangle(e.Bounds.Location.X + 22, e.Bounds.Location.Y, e.Bounds.Width - 25, 90);
                    StringFormat sf = new StringFormat(e.Appearance.GetStringFormat());
                    sf.FormatFlags = 0;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.Alignment = StringAlignment.Near;
                    Font NameFont = new Font("Segoe UI Regular", 15, GraphicsUnit.Pixel);
                    Brush colorName = new SolidBrush(Color.Black);
                    e.Appearance.DrawString(e.Cache, Consts.EmptyFavoritesGroup, NameCell, NameFont, colorName, sf);
                    NameFont.Dispose();
                    colorName.Dispose();
                }
            }
        }

        /// <summary>
        /// Keyboard commands, only outside inspector mode. Return/Space toggles a selected group
        /// header or runs the default action, and Delete removes a single selected contact after
        /// confirmation. The Apps key opens the contact menu for one contact or the group menu for
        /// several, at the mouse position.
        /// </summary>
        private void treeList_KeyDown(object sender, KeyEventArgs e)
        {
            MainForm parentForm = ParentForm as MainForm;
            if (parentForm != null && parentForm.InspectorMailItem == null)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
                {
                    if (treeList.Selection.Count == 1 && treeList.Selection[0].Tag is Consts.ContactGroup)
                    {
                        if (treeList.Selection[0] is TreeListNode node)
                        {
                            TreeNodeGroupCollapseExpand(node);
                        }
                    }
                    else
                    {
                        DefaultDoubleClickAction(null);
                    }
                }
                if (e.KeyCode == Keys.Delete)
                {
                    if (treeList.Selection.Count == 1 && treeList.Selection[0].Tag != null)
                    {
                        if (treeList.Selection[0] is TreeListNode node)
                        {
                            Contact contact = node.Tag as Contact;
                            if (contact != null)
                            {
                                ContactDelete(contact);
                            }
                        }
                    }
                }
                if (e.KeyCode == Keys.Apps)
                {
                    if (treeList.Selection.Count == 1 && treeList.Selection[0].Tag is Contact)
                    {
                        popupMenu.ShowPopup(Control.MousePosition);
                    }
                    if (treeList.Selection.Count > 1)
                    {
                        popupSelectedMenu.ShowPopup(Control.MousePosition);
                    }
                }
            }
        }

        /// <summary>
        /// A plain left click on a single selected group header toggles it; in a multi-selection,
        /// clicking a selected row narrows the selection to that row. Ctrl+left click in inspector
        /// mode with nothing selected toggles the contact as a recipient. A plain right click on a
        /// contact selects it and opens the context menu.
        /// </summary>
        private void treeList_MouseClick(object sender, MouseEventArgs e)
        {
            DevExpress.XtraTreeList.TreeList tree = (DevExpress.XtraTreeList.TreeList)sender;
            if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.None)
            {
                if (tree.Selection.Count == 1)
                {
                    if (tree.Selection[0] is TreeListNode node)
                    {
                        treeList.Focus();
                        if (node.HasChildren)
                        {
                            TreeNodeGroupCollapseExpand(node);
                        }
                    }
                }
                // Example: with three rows selected, a plain click on one of them clears the other
                // two and leaves that one selected.
                if (tree.Selection.Count > 1)
                {
                    TreeListHitInfo info = treeList.CalcHitInfo(e.Location);
                    if (info.Node != null && info.Node.Selected)
                    {
                        tree.Selection.Clear();
                        info.Node.Selected = true;
                    }
                }
            }
            #region FIX_ignore_contact_selection_with_left_button

            // Ctrl+click with an empty selection is handled here, since treeList_MouseDown toggles
            // recipients only on plain left presses.
            if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.Control && treeList.Selection.Count == 0)
            {
                MainForm parentForm = ParentForm as MainForm;
                if (parentForm != null && parentForm.InspectorMailItem != null)
                {
                    TreeListHitInfo info = treeList.CalcHitInfo(e.Location);
                    if (info.Node != null)
                    {
                        if (info.Node.Tag as Contact != null)
                        {
                            CreateNewEmail(info.Node.Tag.As<Contact>(), info.Node);
                            info.Node.Selected = true;
                        }
                    }
                }
            }
            #endregion
            if (e.Button == MouseButtons.Right && Control.ModifierKeys == Keys.None)
            {

                TreeListHitInfo info = treeList.CalcHitInfo(e.Location);
                if (info != null && info.Node != null && !(info.Node.Tag is Consts.ContactGroup))
                {
                    if (info.Node.Tag is Contact)
                    {
                        treeList.Focus();
                        info.Node.Selected = true;
                        // The row under the cursor is marked selected before the popup opens,
                        // since the menu handlers work on the selection.
                        popupMenu.ShowPopup(Control.MousePosition);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards presses to the four row buttons while exactly one node is selected. In
        /// inspector mode, a plain left press on a contact toggles it as a recipient and clears the
        /// selection. A plain right press shows the contact menu on a single selected leaf row,
        /// reselecting the row under the cursor, or the group menu when several rows are selected.
        /// </summary>
        private void treeList_MouseDown(object sender, MouseEventArgs e)
        {
            DevExpress.XtraTreeList.TreeList tree = sender as DevExpress.XtraTreeList.TreeList;
            if (tree != null)
            {
                if (tree.Selection.Count == 1)
                {
                    treeButtonUpDown.DoMouseDown(e);
                    treeButtonNewMail.DoMouseDown(e);
                    treeButtonCall.DoMouseDown(e);
                    treeButtonContact.DoMouseDown(e);
                }
                // The hit tests below use the current cursor position rather than e.Location.
                Point p = tree.PointToClient(Control.MousePosition);
                #region FIX_ignore_contact_selection_with_left_button
                MainForm parentForm = ParentForm as MainForm;
                if (parentForm != null)
                {
                    if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.None && parentForm.InspectorMailItem != null)
                    {
                        TreeListHitInfo info = tree.CalcHitInfo(p);
                        if (info != null && info.Node != null && info.Node.Tag as Contact != null)
                        {
                            CreateNewEmail(info.Node.Tag.As<Contact>(), info.Node);
                            tree.Selection.Clear();
                        }
                    }
                }
                #endregion
                if (e.Button == MouseButtons.Right && Control.ModifierKeys == Keys.None)
                {
                    if (tree.Selection.Count == 1)
                    {
                        TreeListHitInfo info = tree.CalcHitInfo(p);
                        if (info != null && info.HitInfoType == HitInfoType.Cell && !info.Node.HasChildren)
                        {
                            if (info.Node.Tag is Contact)
                            {
                                // Clearing first leaves the row under the cursor as the only
                                // selection, which is the state every contact menu handler
                                // requires.
                                tree.Selection.Clear();
                                tree.Selection.Add(info.Node);
                                popupMenu.ShowPopup(Control.MousePosition);
                            }
                        }
                    }
                    if (tree.Selection.Count > 1)
                    {
                        popupSelectedMenu.ShowPopup(Control.MousePosition);
                    }
                }
            }
        }

        /// <summary>
        /// Hover feedback for the row buttons, passed on only while exactly one node is selected.
        /// </summary>
        private void treeList_MouseMove(object sender, MouseEventArgs e)
        {
            DevExpress.XtraTreeList.TreeList tree = sender as DevExpress.XtraTreeList.TreeList;
            if (tree != null && tree.Selection.Count == 1)
            {
                treeButtonUpDown.DoMouseMove(e);
                treeButtonNewMail.DoMouseMove(e);
                treeButtonCall.DoMouseMove(e);
                treeButtonContact.DoMouseMove(e);
            }
        }

        /// <summary>
        /// Release events complete button clicks, with the same single-selection rule as MouseDown.
        /// </summary>
        private void treeList_MouseUp(object sender, MouseEventArgs e)
        {
            DevExpress.XtraTreeList.TreeList tree = sender as DevExpress.XtraTreeList.TreeList;
            if (tree != null && tree.Selection.Count == 1)
            {
                treeButtonUpDown.DoMouseUp(e);
                treeButtonNewMail.DoMouseUp(e);
                treeButtonCall.DoMouseUp(e);
                treeButtonContact.DoMouseUp(e);
            }
        }

        /// <summary>
        /// Keeps the selection consistent with the mode. Outside inspector mode, a multi-selection
        /// drops one non-contact node per event and shows the group action panel, while a single or
        /// empty selection drops the Favorites placeholder and hides the panel. In inspector mode
        /// the panel stays hidden, and every selected row after the first is added as a recipient
        /// if missing, then deselected.
        /// </summary>
        private void treeList_SelectionChanged(object sender, EventArgs e)
        {
            MainForm parentForm = ParentForm as MainForm;
            DevExpress.XtraTreeList.TreeList tree = sender as DevExpress.XtraTreeList.TreeList;
            if (parentForm != null && parentForm.InspectorMailItem == null)
            {
                if (tree != null && tree.Selection.Count > 1)
                {
                    foreach (TreeListNode node in tree.Selection)
                    {
                        if (!(node.Tag is Contact))
                        {
                            // Only the first non-contact node found is removed in this pass.
                            tree.Selection.Remove(node);
                            break;
                        }
                    }
                    SelectionPanelControl.Visible = true;
                }
                else
                {
                    if (tree != null)
                        foreach (TreeListNode node in tree.Selection)
                        {
                            // Outside inspector mode, the placeholder under an empty Favorites
                            // header does not stay selected.
                            if (node.Tag is NodeType && (NodeType) node.Tag == NodeType.BlankFavorites)
                            {
                                tree.Selection.Remove(node);
                                break;
                            }
                        }
                    SelectionPanelControl.Visible = false;
                }
            }
            else
            {
                // The group action panel is never shown while composing; a multi-selection is
                // consumed below instead.
                SelectionPanelControl.Visible = false;

                #region add_contacts_to_inspector_on_selection_change
                if (tree != null && tree.Selection.Count > 1)
                {
                    // Each pass takes the second node, as the one before it has been removed.
                    while (tree.Selection.Count > 1)
                    {
                        TreeListNode node = tree.Selection[1];
                        Contact contact = node.Tag as Contact;
                        // RecipientAdded avoids the toggle in CreateNewEmail, which would
                        // otherwise remove a contact that is already in the mail.
                        if (contact != null && !RecipientAdded(node))
                        {
                            CreateNewEmail(contact, node);
                        }
                        tree.Selection.Remove(node);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// A double click runs the default action only outside inspector mode and with no modifier
        /// keys held.
        /// </summary>
        private void treeList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MainForm parentForm = ParentForm as MainForm;
            if (parentForm != null && parentForm.InspectorMailItem == null)
            {
                if (Control.ModifierKeys == Keys.None)
                {
                    DefaultDoubleClickAction(e);
                }
            }
        }


        #endregion
    }
}
