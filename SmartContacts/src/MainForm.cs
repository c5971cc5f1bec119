/*
 * Hosts an Outlook pane whose center area shows one child control at a time: a search pane, a
 * collapsed pane, a contact card or a blank page. SetFormState chooses between the collapsed and
 * expanded layouts, and the CenterPanelControl setter swaps the center child, disposing replaced
 * cards while keeping the two lazily created panes for reuse. Load applies the saved collapsed
 * state, then hides or restores the header when the form sits in an inspector showing a mail item.
 * ContainerReload refreshes whichever child is shown, and Cleanup releases both panes and the
 * cached mail item.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.OL;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Microsoft.Office.Interop.Outlook;

namespace SmartContacts
{
    public partial class MainForm : ADXOlForm
    {
        #region Fields

        /// <summary>
        /// Cached mail item of the hosting inspector, filled on first read of InspectorMailItem and
        /// released in Cleanup.
        /// </summary>
        private MailItem currentItem;
        /// <summary>
        /// Holds the layout SetFormState last applied; Resize and minimizeButton_Click read it.
        /// </summary>
        private bool isMinimized;
        private MinimizedControl minimizedControlPane;
        private SearchControl searchControlPane;
        private bool isInline;

        #endregion

        #region Constructors

        /// <summary>
        /// Records the screen DPI on the add-in module before the controls are built, since the
        /// collapsed width is later scaled from it.
        /// </summary>
        public MainForm()
        {
            using (var graph = CreateGraphics()) { AddinModule.CurrentInstance.DpiX = Convert.ToInt32(graph.DpiX); }
            InitializeComponent();
            // Reflection is used because SetState is not public on the form.
            GetType().InvokeMember("SetState", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, this,
                                   new object[] {524288, false});
            Text = Consts.ProductName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter returns the first child of the center panel, or null when the panel is empty.
        /// </summary>
        internal Control CenterPanelControl
        {
            private get { return centerPanel.Controls.Count > 0 ? centerPanel.Controls[0] : null; }
            set
            {
                // A replaced contact card or blank page is not shown again, so it is disposed; the
                // search and collapsed panes are kept.
                Control shown = CenterPanelControl;
                centerPanel.Controls.Clear();
                if (shown != null && shown != value && shown != searchControlPane && shown != minimizedControlPane) { shown.Dispose(); }
                // Passing null shows the search pane after reloading its tree; any other value is
                // added as it is, with only a collapsed pane getting a tree reload first.
                if (value is MinimizedControl) { MinimizedControlPane.TreeListReload(); }
                if (value != null) { centerPanel.Controls.Add(value); }
                else
                {
                    SearchControlPane.TreeListReload();
                    centerPanel.Controls.Add(SearchControlPane);
                }
                centerPanel.Focus();
            }
        }

        /// <summary>
        /// Created on first read and never disposed by the setter, so the same instance comes back
        /// after each swap until Cleanup disposes it.
        /// </summary>
        public SearchControl SearchControlPane
        {
            get { return searchControlPane ?? (searchControlPane = new SearchControl {Dock = DockStyle.Fill}); }
        }

        /// <summary>
        /// Lazily reads the current item of the hosting inspector; with no inspector or a non-mail
        /// item it returns null and tries again on the next read. The setter lets callers replace
        /// or clear the cache.
        /// </summary>
        internal MailItem InspectorMailItem
        {
            get
            {
                if (currentItem == null)
                {
                    var inspector = InspectorObj;
                    if (inspector != null && ((Inspector)inspector).CurrentItem is MailItem)
                    {
                        currentItem = (MailItem)((Inspector)inspector).CurrentItem;
                    }
                }

                return currentItem;
            }
            set { currentItem = value; }
        }

        private MinimizedControl MinimizedControlPane
        {
            get { return minimizedControlPane ?? (minimizedControlPane = new MinimizedControl { Dock = DockStyle.Fill }); }
        }

        /// <summary>
        /// When true, the header stays visible even though an inspector mail item is present.
        /// </summary>
        public bool IsInline
        {
            get { return isInline; }
            set { isInline = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Defaults to reloading whatever the center panel shows; FormState reapplies the saved
        /// collapsed setting, and SearchControl reloads the search pane even when it is hidden.
        /// </summary>
        public void ContainerReload(ReloadType reload = ReloadType.Container)
        {
            if (reload == ReloadType.FormState) { SetFormState(Config.MinimizedForm); }
            if (reload == ReloadType.SearchControl) { SearchControlPane.TreeListReload(); }
            if (reload == ReloadType.Container)
            {
                if (CenterPanelControl is SearchControl) { SearchControlPane.TreeListReload(); }
                if (CenterPanelControl is MinimizedControl) { MinimizedControlPane.TreeListReload(); }
                if (CenterPanelControl is ContactControl)
                {
                    ContactControl contactControl = CenterPanelControl as ContactControl;
                    // ReSharper disable once PossibleNullReferenceException
                    contactControl.ControlReload();
                }
                // A blank page has no reload of its own here, so the search pane is reloaded
                // instead.
                if (CenterPanelControl is BlankControl) { SearchControlPane.TreeListReload(); }
            }
        }

        /// <summary>
        /// Clears the center panel before disposing the panes so neither is still parented when
        /// disposed. Because the pane properties create their panes on first read, both null checks
        /// below are always true.
        /// </summary>
        internal void Cleanup()
        {
            // Only a shown contact card gets its Cleanup call.
            var cont = CenterPanelControl as ContactControl;
            if (cont != null) { cont.Cleanup(); }
            centerPanel.Controls.Clear();
            if (SearchControlPane != null)
            {
                SearchControlPane.Cleanup();
                SearchControlPane.Dispose();
            }
            if (MinimizedControlPane != null)
            {
                MinimizedControlPane.Cleanup();
                MinimizedControlPane.Dispose();
            }
            // The mail item is a COM object, so it is released explicitly and the cache cleared; a
            // later InspectorMailItem read fetches it again.
            if (currentItem != null)
            {
                Utils.ReleaseComObject(currentItem);
                currentItem = null;
            }
        }

        /// <summary>
        /// Load applies the saved Config.ShowKeyButton value through this method.
        /// </summary>
        internal void KeyButtonSet(bool state)
        {
            keyButton.Visible = state;
        }

        /// <summary>
        /// Collapses or expands the pane and saves the result in Config.MinimizedForm. A first
        /// start or a failed database check forces the expanded layout; with no database the center
        /// shows a new blank page and the collapse button is hidden. Example: minimize true with
        /// CheckDB false gives the blank page at full width with no collapse button.
        /// </summary>
        internal void SetFormState(bool minimize)
        {
            var dbAvailable = AddinModule.CurrentInstance.ContactController.CheckDB();
            if (Config.FirstStart || !dbAvailable) { minimize = false; }
            if (minimize)
            {
                minimizeButton.Image = Properties.Resources.ArrowLeft;
                minimizeButton.ToolTip = "Expand";
                CenterPanelControl = MinimizedControlPane;
                minimizeButton.Dock = DockStyle.Fill;
                Config.MinimizedForm = true;
                nameLabel.Visible = false;
                IxneNexButton.Visible = false;
                isMinimized = true;
                // The collapsed width is scaled by the recorded DPI, while the expanded width
                // below is used unscaled.
                Width = Utils.GetSizeFromDpiInt(AddinModule.CurrentInstance.DpiX, Consts.MinimizedSize);
            }
            else
            {
                minimizeButton.Image = Properties.Resources.ArrowRight;
                minimizeButton.ToolTip = "Collapse";
                if (dbAvailable)
                {
                    CenterPanelControl = SearchControlPane;
                    minimizeButton.Visible = true;
                }
                else
                {
                    var blankControl = new BlankControl { Dock = DockStyle.Fill };
                    CenterPanelControl = blankControl;
                    minimizeButton.Visible = false;
                }
                minimizeButton.Dock = DockStyle.Right;
                nameLabel.Visible = true;
                IxneNexButton.Visible = true;
                Config.MinimizedForm = false;
                isMinimized = false;
                Width = Consts.MaximizedSize;
                // With an inspector mail item outside inline mode, the header is hidden in the
                // expanded layout.
                if (InspectorMailItem != null && !IsInline)
                {
                    headPanel.Visible = false;
                }
            }
        }

        private void IxneNexButton_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.addin-vendor.example/outlook-contacts/index.php?r1=visitsite&r2=ol-smart-contacts&r3=about");
        }

        /// <summary>
        /// Applies the saved visibility setting each time the host is about to show the form.
        /// </summary>
        private void MainForm_ADXBeforeFormShow()
        {
            Visible = Config.AddinVisible;
        }

        /// <summary>
        /// Back or Escape on a contact card returns to the search pane and activates its search;
        /// other views ignore these keys. The designer enables KeyPreview, so the form sees keys
        /// before its children.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (CenterPanelControl is ContactControl)
            {
                if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Escape)
                {
                    CenterPanelControl = SearchControlPane;
                    SearchControlPane.ActivateSearchControl();
                }
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Centers the title vertically in the header.
            nameLabel.Location = new Point(nameLabel.Location.X, headPanel.Height / 2 - nameLabel.Height / 2);
            SetFormState(Config.MinimizedForm);
            // For an inspector mail item the header and collapse button start hidden. On host
            // major version 15 a collapsed pane outside inline mode gets them back; below 15 a
            // collapsed pane is expanded instead.
            if (InspectorMailItem != null)
            {
                minimizeButton.Visible = false;
                headPanel.Visible = false;

                if (isMinimized && AddinModule.CurrentInstance.HostMajorVersion == 15 && !IsInline)
                {
                    minimizeButton.Visible = true;
                    headPanel.Visible = true;
                }
                if (isMinimized && AddinModule.CurrentInstance.HostMajorVersion < 15)
                {
                    // isMinimized is true here, so this call expands the pane.
                    SetFormState(!isMinimized);
                }
            }
            KeyButtonSet(Config.ShowKeyButton);
            // Cleared after the first load so later SetFormState calls may collapse the pane.
            Config.FirstStart = false;
        }

        /// <summary>
        /// Any resize while collapsed is undone to the DPI-scaled collapsed width; expanded widths
        /// are left as they are.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            int formSize = Utils.GetSizeFromDpiInt(AddinModule.CurrentInstance.DpiX, Consts.MinimizedSize);
            if (isMinimized && Width != formSize)
            {
                Width = formSize;
            }
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            Utils.adxHtmlHelp.ShowHelp("http://www.addin-vendor.example/outlook-contacts/outlook-contact-manager.php?r1=view-help&r2=ol-smart-contacts");
        }

        /// <summary>
        /// Acts only when the thread info reports no activated version; only a true result from
        /// Method2 hides the key button, saves that in Config.ShowKeyButton and opens the about
        /// form.
        /// </summary>
        private void keyButton_Click(object sender, EventArgs e)
        {
            using (var adxTI = new AdxThreadInfo())
            {
                if (!adxTI.ActivatedVersion)
                {
                    var helpfile = Path.Combine(Utils.GetAppDirectory(), Path.GetFileName("help.chm"));
                    if (((AdxSCOThread.IAdxSCOThread)adxTI.AppObject).Method2("Smart Contacts for Microsoft Outlook", helpfile, "Outlook"))
                    {
                        Config.ShowKeyButton = false;
                        KeyButtonSet(false);
                        var aboutForm = AddinModule.CurrentInstance.AboutForm;
                        aboutForm.Show();
                    }
                }
            }
        }

        /// <summary>
        /// SetFormState may still refuse to collapse on a first start or without a database.
        /// </summary>
        private void minimizeButton_Click(object sender, EventArgs e)
        {
            SetFormState(!isMinimized);
        }

        /// <summary>
        /// The settings dialog is modal and disposed when it closes.
        /// </summary>
        private void settingsButton_Click(object sender, EventArgs e)
        {
            using (var settingsForm = new SettingsForm())
            {
                settingsForm.ShowDialog();
            }
        }

        private void supportButton_Click(object sender, EventArgs e)
        {
            var aboutForm = AddinModule.CurrentInstance.AboutForm;
            aboutForm.Show();
        }

        /// <summary>
        /// Selects what ContainerReload refreshes.
        /// </summary>
        public enum ReloadType
        {
            Container,
            SearchControl,
            FormState
        }

        #endregion
    }
}
