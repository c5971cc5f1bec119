/*
 * Runs an Outlook add-in that hosts a contacts pane (MainForm) in explorer windows and in mail
 * compose inspectors. The constructor inflates and loads the SQLite library next to the add-in
 * assembly. AddinInitialize then sets the connection string, and AddinStartupComplete applies the
 * skin, checks activation and trial state through AdxThreadInfo, enables or disables the panes,
 * and subscribes to contact folder events. Sent mail goes to ContactController, and every pane is
 * reloaded afterwards. Session, Inspectors, ContactController and the SQLite connection are
 * created lazily and shared, and AddinBeginShutdown closes or releases them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using ComAddIn;
using DevExpress.Skins;
using DevExpress.UserSkins;
using Microsoft.Office.Interop.Outlook;

namespace SmartContacts
{
    [ProgId("SmartContacts.AddinModule")]
    [Guid("24719C7C-3B77-482F-9CA5-2D7C4D11C500")]
    public partial class AddinModule : ADXAddinModule
    {
        internal ContactActions ContactActions = new ContactActions();
        /// <summary>
        /// Backing field for the ContactController property, created on first access.
        /// </summary>
        private ContactController contactController;
        /// <summary>
        /// Watches the default Contacts folder. It is created in ConnectEvents and disposed in
        /// AddinBeginShutdown.
        /// </summary>
        private OutlookFoldersEventsClass ADXOutlookFoldersEventseventObject;

        /// <summary>
        /// Holds one event object for each contact subfolder found by ProcessFolders. It stays null
        /// until ConnectEvents runs, and shutdown calls RemoveConnection on each entry.
        /// </summary>
        internal List<OutlookItemsEventsClass> eventsList;
        /// <summary>
        /// Top-level folders of the session, kept from ConnectEvents until they are released at
        /// shutdown.
        /// </summary>
        private Folders folders;
        private SQLiteConnection sqLiteConnection;

        public AddinModule()
        {
            // Registers the skin assembly so the skin name "SmartContactsMetro" used in
            // DoColorSchemeChanged can be found.
            SkinManager.Default.RegisterAssembly(typeof(SmartContactsMetro).Assembly);
            // Runs before InitializeComponent and before AddinInitialize creates the
            // SQLiteConnection, so the SQLite types can be resolved from the add-in folder.
            LoadSQLite();
            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeComponent();
        }

        /// <summary>
        /// Finds this assembly's folder and, if System.Data.SQLite.dll is not there, inflates the
        /// deflate-compressed file System.Data.SQLite.x64 into it, then loads the dll. Any
        /// exception is only logged, and the add-in keeps running without the assembly being loaded
        /// by this path.
        /// </summary>
        private void LoadSQLite()
        {
            try
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                // CodeBase is a file URI with escaped characters, so a "%20" in the path is turned
                // back into a space before it is used as a file path.
                string path = Uri.UnescapeDataString(uri.Path);
                string dir = Path.GetDirectoryName(path);

                // GetDirectoryName returns null for a root path; in that case nothing is extracted
                // or loaded.
                if (dir != null)
                {
                    string sqlitePath = Path.Combine(dir, @"System.Data.SQLite.dll");

                    // Extraction happens only when the dll is absent, so an existing dll is reused
                    // on later starts.
                    if (!File.Exists(sqlitePath))
                    {

                        // FileMode.Open throws if the compressed file is missing. The catch below
                        // logs it, and LoadFrom is skipped.
                        using (FileStream originalFileStream = new FileStream(
                            Path.Combine(dir, @"System.Data.SQLite.x64"), FileMode.Open))
                        {
                            using (FileStream decompressedFileStream = new FileStream(
                                 Path.Combine(dir, @"System.Data.SQLite.dll"), FileMode.Create))
                            {
                                using (DeflateStream decompressionStream = new DeflateStream(
                                                                                    originalFileStream,
                                                                                    CompressionMode.Decompress)
                                )
                                {
                                    int theByte;
                                    byte[] buffer = new byte[4096];
                                    // Read returns how many bytes it produced and 0 at the end, so
                                    // only that count is written. For example, 10000 inflated
                                    // bytes are written as 4096, 4096 and 1808.
                                    while ((theByte = decompressionStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        decompressedFileStream.Write(buffer, 0, theByte);
                                    }
                                }
                            }
                        }
                    }
                    // Loads the dll from the add-in folder, whether it was just inflated or
                    // already present.
                    Assembly.LoadFrom(sqlitePath);
                }
            }
            catch (Exception ex)
            {
                Utils.Log(@"Load SQL exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Null if the running module is not an AddinModule.
        /// </summary>
        public static AddinModule CurrentInstance
        {
            get { return ADXAddinModule.CurrentInstance as AddinModule; }
        }

        /// <summary>
        /// Null when the host application does not implement the Outlook _Application interface.
        /// </summary>
        public _Application OutlookApp
        {
            get { return HostApplication as _Application; }
        }

        private NameSpace _session;
        private Inspectors _inspectors;
        private System.Windows.Forms.ImageList imageList16;
        private System.Windows.Forms.ImageList imageList32;
        internal int DpiX;
        private AboutForm _aboutForm;

        /// <summary>
        /// Each read hides and disposes the previous form and returns a new one, so two reads give
        /// different objects. A caller must keep the reference it got.
        /// </summary>
        public AboutForm AboutForm
        {
            get
            {
                if (_aboutForm != null)
                {
                    _aboutForm.Hide();
                    _aboutForm.Dispose();
                }
                _aboutForm = new AboutForm();
                return _aboutForm;

            }
        }


        /// <summary>
        /// Never returns null once read, so the null check in AddinBeginShutdown always passes and
        /// will create a controller if none existed.
        /// </summary>
        internal ContactController ContactController
        {
            get
            {
                if (contactController != null)
                {
                    return contactController;
                }
                contactController = new ContactController();
                return contactController;
            }
        }

        /// <summary>
        /// Cached after the first read. AddinBeginShutdown releases it and resets the field.
        /// </summary>
        internal NameSpace Session
        {
            get
            {
                if (_session != null)
                {
                    return _session;
                }
                _session = OutlookApp.Session;
                return _session;
            }
        }

        /// <summary>
        /// Cached like Session and released at shutdown.
        /// </summary>
        internal Inspectors Inspectors
        {
            get
            {
                if (_inspectors != null)
                {
                    return _inspectors;
                }
                _inspectors = OutlookApp.Inspectors;
                return _inspectors;
            }
        }

        /// <summary>
        /// Returns the first explorer pane form. If no pane exists, it returns a new MainForm that
        /// the forms manager does not host, and each such call makes another one.
        /// </summary>
        internal Form MainForm
        {
            get
            {
                if (ExplorerCollectionItem.FormInstanceCount > 0)
                {
                    return ExplorerCollectionItem.FormInstances(0);
                }

                return new MainForm();
            }
        }

        /// <summary>
        /// Created without a connection string; AddinInitialize sets it from Config.DBPath.
        /// </summary>
        internal SQLiteConnection SqLiteConnection
        {
            get
            {
                if (sqLiteConnection !=
                    null)
                {
                    return sqLiteConnection;
                }
                sqLiteConnection = new SQLiteConnection();
                return sqLiteConnection;
            }
        }


        #region Add-in Express automatic code

        // automatic registration support - do not modify
        [ComRegisterFunction()]
        public static void AddinRegister(System.Type t)
        {
            ADXRegister(t);
        }

        // automatic unregistration support - do not modify
        [ComUnregisterFunction()]
        public static void AddinUnregister(System.Type t)
        {
            ADXUnregister(t);
        }

        // required method for Add-in Express - do not remove it, do not add any code to it!
        public override System.ComponentModel.IContainer GetContainer()
        {
            // Creates the container on demand if InitializeComponent has not made it yet.
            if (components == null)
            {
                components = new Container();
            }
            return components;
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }
        #endregion

        /// <summary>
        /// Keeps the ribbon toggle and the legacy command bar button showing the same pressed
        /// state. Does nothing when there is no Outlook host.
        /// </summary>
        internal void ChangeButtonsState(bool pressed)
        {
            if (OutlookApp == null)
            {
                return;
            }
            ShowHideRibbonButton.Pressed = pressed;
            if (pressed)
            {
                AppCommandBarButton.State = ADXMsoButtonState.adxMsoButtonDown;
            }
            else
            {
                AppCommandBarButton.State = ADXMsoButtonState.adxMsoButtonUp;
            }
        }

        /// <summary>
        /// Calls ContainerReload with the given type on every MainForm in explorer panes, then on
        /// every MainForm in inspector panes. An exception stops the loop, so the remaining forms
        /// are not reloaded, and it is logged.
        /// </summary>
        internal void InstanceReload(MainForm.ReloadType reload = SmartContacts.MainForm.ReloadType.Container)
        {
            try
            {
                for (int i = 0; i < ExplorerCollectionItem.FormInstanceCount; i++)
                {
                    var mainForm = ExplorerCollectionItem.FormInstances(i) as MainForm;
                    if (mainForm != null)
                    {
                        mainForm.ContainerReload(reload);
                    }
                }

                for (int i = 0; i < InspectorCollectionItem.FormInstanceCount; i++)
                {
                    var mainForm = InspectorCollectionItem.FormInstances(i) as MainForm;
                    if (mainForm != null)
                    {
                        mainForm.ContainerReload(reload);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.Log("Instance reload exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Compares the display name of the active explorer folder's store with each account's SMTP
        /// address and returns the first match, which the caller then owns. Returns null if nothing
        /// matches. Account indexes start at 1.
        /// </summary>
        internal Account UsingAccount()
        {
            var path = CurrentInstance.OutlookApp.ActiveExplorer().CurrentFolder.Store.DisplayName;
            Accounts accs = Session.Accounts;
            for (int i = 1; i <= accs.Count; i++)
            {
                Account temp = accs[i];
                if (temp.SmtpAddress == path)
                {
                    Utils.ReleaseComObject(accs);
                    return temp;
                }
                // Non-matching accounts are released on each pass so only the returned one stays
                // referenced.
                Utils.ReleaseComObject(temp);
            }
            Utils.ReleaseComObject(accs);

            return null;
        }

        /// <summary>
        /// Disables the command bar, then closes the connection, disposes the controller and the
        /// folder events, cleans up the pane, and releases the session, item event connections,
        /// folders, inspectors and about form. The first exception skips every later step and is
        /// logged.
        /// </summary>
        private void AddinModule_AddinBeginShutdown(object sender, EventArgs e)
        {
            Utils.Log(" #### AddinBeginShutdown");
            adxOlExplorerCommandBar.Enabled = false;
            try
            {
                // The getter creates a connection if none exists, so this check is always true.
                if (SqLiteConnection != null)
                {
                    SqLiteConnection.Close();
                }

                if (ContactController != null)
                {
                    ContactController.Dispose();
                }
                if (ADXOutlookFoldersEventseventObject != null)
                {
                    ADXOutlookFoldersEventseventObject.Dispose();
                }
                // With no explorer pane, this creates a fresh MainForm only to call Cleanup on it.
                if (MainForm != null)
                {
                    ((MainForm)MainForm).Cleanup();
                }
                if (_session != null)
                {
                    Utils.ReleaseComObject(_session);
                    _session = null;
                }
                if (eventsList != null)
                {
                    foreach (OutlookItemsEventsClass outlookItemsEventsClass in eventsList)
                    {
                        if (outlookItemsEventsClass != null)
                        {
                            outlookItemsEventsClass.RemoveConnection();
                        }
                    }
                }
                if (folders != null)
                {
                    Utils.ReleaseComObject(folders);
                }
                if (_inspectors != null)
                {
                    Utils.ReleaseComObject(_inspectors);
                    _inspectors = null;
                }
                if (_aboutForm != null)
                {
                    _aboutForm.Hide();
                    _aboutForm.Dispose();
                }
            }
            catch (Exception ex)
            {
                Utils.Log("AddinBeginshutdown exception " + ex.Message);
            }
        }

        /// <summary>
        /// Outlook 2010 and later (major version 14 and up) show the ribbon, so the command bar is
        /// disabled and not mapped onto it. Older versions use the command bar. Reading
        /// SqLiteConnection here creates the shared connection.
        /// </summary>
        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            Utils.Log(" #### AddinInitialize");

            if (HostMajorVersion >= 14)
            {
                adxOlExplorerCommandBar.UseForRibbon = false;
                adxOlExplorerCommandBar.Enabled = false;
            }
            else
            {
                adxOlExplorerCommandBar.Enabled = true;
            }
            SqLiteConnection.ConnectionString = "Data Source=" + Config.DBPath;
        }

        /// <summary>
        /// Enables DevExpress form skins, applies the current scheme and checks licensing. Without
        /// an AppObject the panes and shortcuts are turned off and no folder events are connected.
        /// Otherwise, on first start, the about form is shown, followed by the help page if the
        /// copy is activated or trial days remain.
        /// </summary>
        private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
        {
            Utils.Log(" #### AddinStartupComplete");
            SkinManager.EnableFormSkins();
            SkinManager.EnableMdiFormSkins();
            DoColorSchemeChanged(CurrentInstance.OfficeColorScheme);
            using (var info = new AdxThreadInfo())
            {
                if (info.AppObject == null)
                {
                    InstanceFormEnabled(false);
                    HandleShortcuts = false;
                    return;
                }

                if (Config.FirstStart)
                {
                    info.ShowAboutForm();
                    if (info.ActivatedVersion || info.TrialDays > 0)
                    {
                        Utils.adxHtmlHelp.ShowHelp(
                        "http://www.contacts-help.example/outlook-contacts/outlook-contact-manager.php?r1=view-help&r2=ol-smart-contacts");
                    }
                }
                // Not activated with 3 trial days on a later start shows the about form. With 0
                // days it shows the form and also disables the panes below, while events are still
                // connected.
                if (!info.ActivatedVersion && info.TrialDays <= 5 && !Config.FirstStart)
                {
                    info.ShowAboutForm();
                }
                if (!info.ActivatedVersion && info.TrialDays <= 0)
                {
                    InstanceFormEnabled(false);
                    HandleShortcuts = false;
                }
                // The key button is shown only to copies that are not activated.
                Config.ShowKeyButton = !info.ActivatedVersion;

                ConnectEvents();
            }
        }

        /// <summary>
        /// Enables or disables both pane definitions and syncs the buttons. When enabling, it
        /// applies the panes to every explorer and inspector already open so they show at once, and
        /// releases each window object after use. COM collection indexes start at 1.
        /// </summary>
        internal void InstanceFormEnabled(bool state)
        {
            ExplorerCollectionItem.Enabled = state;
            InspectorCollectionItem.Enabled = state;

            ShowHideRibbonButton.ToggleButton = state;
            ChangeButtonsState(state);

            if (!state)
            {
                return;
            }
            {
                Explorers explorers = OutlookApp.Explorers;
                if (explorers != null)
                {
                    for (int i = 1; i <= explorers.Count; i++)
                    {
                        Explorer expl = explorers[i];
                        {
                            if (expl != null)
                            {
                                ExplorerCollectionItem.ApplyTo(expl);
                                Utils.ReleaseComObject(expl);
                            }
                        }
                    }
                    Utils.ReleaseComObject(explorers);
                }
            }
            {
                Inspectors inspectors = OutlookApp.Inspectors;
                if (inspectors != null)
                {
                    for (int i = 1; i <= inspectors.Count; i++)
                    {
                        Inspector insp = inspectors[i];
                        if (insp != null)
                        {
                            InspectorCollectionItem.ApplyTo(insp);
                            Utils.ReleaseComObject(insp);
                        }
                    }
                    Utils.ReleaseComObject(inspectors);
                }
            }
        }

        /// <summary>
        /// Subscribes to the default Contacts folder; a failure there is logged and the folder scan
        /// still runs. The list is created before ProcessFolders because IterContactFolders adds to
        /// it.
        /// </summary>
        private void ConnectEvents()
        {
            Utils.Log(@"Connect Evets");
            ADXOutlookFoldersEventseventObject = new OutlookFoldersEventsClass(this);
            try
            {
                ADXOutlookFoldersEventseventObject.ConnectTo(Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts), true);
            }
            catch (Exception ex)
            {

                Utils.Log("Connect to olFolderContacts: " + ex.Message);

            }

            eventsList = new List<OutlookItemsEventsClass>();

            if (OutlookApp.Session != null)
            {
                folders = OutlookApp.Session.Folders;
                if (folders != null) ProcessFolders();
            }
        }

        private void AddinModule_OfficeColorSchemeChanged(object sender, OfficeColorScheme theme)
        {
            Utils.Log(" #### OfficeColorSchemeChanged");
            DoColorSchemeChanged(theme);
        }

        /// <summary>
        /// Flips the stored visibility, then AddinButtonClick applies it after the license checks.
        /// </summary>
        private void AppCommandBarButton_Click(object sender)
        {
            Config.AddinVisible = !Config.AddinVisible;
            AddinButtonClick();
        }


        /// <summary>
        /// Only MailItem objects are handled. The mail goes to ContactController.ContactSendMail
        /// and is released, then every pane's search control is reloaded, followed by its
        /// container.
        /// </summary>
        private void ItemSendAction(object item)
        {
            {
                var mailItem = item as MailItem;
                if (mailItem != null)
                {
                    Utils.Log("Item send " + mailItem.Subject);
                    ContactController.ContactSendMail(mailItem);
                    Utils.ReleaseComObject(mailItem);
                    InstanceReload(SmartContacts.MainForm.ReloadType.SearchControl);
                    InstanceReload(SmartContacts.MainForm.ReloadType.Container);
                }
            }
        }


        /// <summary>
        /// Always applies the registered "SmartContactsMetro" skin, then reloads every pane
        /// container.
        /// </summary>
        private void DoColorSchemeChanged(OfficeColorScheme theme)
        {
            Utils.Log(@"DoColorSchemeChange");
            defaultLookAndFeel.LookAndFeel.SetSkinStyle("SmartContactsMetro");
            InstanceReload(SmartContacts.MainForm.ReloadType.Container);
        }

        /// <summary>
        /// Recursion only goes into subfolders whose default item type is contacts, so contact
        /// folders nested under other kinds of folders are not found. The folder passed in stays
        /// the caller's: a watched subfolder is kept for its event object, and the others are
        /// released here.
        /// </summary>
        private void IterContactFolders(MAPIFolder folder)
        {
            // The inner try lets a store whose subfolders can't be read be logged and skipped. The
            // outer try logs failures during the loop.
            try
            {
                Folders subFolders = null;
                try
                {
                    subFolders = folder.Folders;
                }
                catch (Exception ex)
                {
                    Utils.Log("IterContactFolders, Subfolders exception " + ex.Message);
                }

                if (subFolders == null)
                {
                    return;
                }

                // Folder indexes start at 1. A contact subfolder stays referenced by its event
                // object, and any other subfolder is released at once.
                for (var i = 1; i <= subFolders.Count; i++)
                {
                    MAPIFolder subFolder = subFolders[i];
                    if (subFolder.DefaultItemType == OlItemType.olContactItem)
                    {
                        var evClass = new OutlookItemsEventsClass(this);
                        evClass.ConnectTo(subFolder, true);
                        Utils.Log("Connected to folder " + subFolder.Name);
                        eventsList.Add(evClass);
                        try
                        {
                            // A failure deeper in the tree is logged so the scan goes on with the
                            // next sibling.
                            IterContactFolders(subFolder);
                        }

                        catch (Exception ex)
                        {
                            Utils.Log("IterContactFolders ex: " + ex.Message);
                        }
                    }
                    else
                    {
                        Utils.ReleaseComObject(subFolder);
                    }
                }
                if (subFolders != null) Utils.ReleaseComObject(subFolders);
            }
            catch (Exception ex)
            {
                Utils.Log(ex);
            }
        }

        /// <summary>
        /// Walks the session's top-level folders and scans each one's subfolders. The top-level
        /// folder itself is never connected, and the finally block releases it even when the scan
        /// throws.
        /// </summary>
        private void ProcessFolders()
        {
            for (var i = 1; i <= folders.Count; i++)
            {
                MAPIFolder folder = folders[i];
                if (folder != null)
                    try
                    {
                        try
                        {
                            IterContactFolders(folder);
                        }

                        catch (Exception ex)
                        {
                            Utils.Log("IterContactFolders ex: " + ex.Message);
                        }
                    }
                    finally
                    {
                        Utils.ReleaseComObject(folder);
                    }
            }
        }

        /// <summary>
        /// Does the same as the command bar button: flips the stored visibility and applies it.
        /// </summary>
        private void ShowHideRibbonButton_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Config.AddinVisible = !Config.AddinVisible;
            AddinButtonClick();
        }

        /// <summary>
        /// Checks licensing again on every click. Without an AppObject the panes are disabled. An
        /// expired, non-activated copy also turns off shortcuts and shows the about form. Otherwise
        /// the key button follows activation and the panes follow Config.AddinVisible.
        /// </summary>
        private void AddinButtonClick()
        {
            using (var info = new AdxThreadInfo())
            {
                if (info.AppObject == null)
                {
                    InstanceFormEnabled(false);
                }
                else if (!info.ActivatedVersion && info.TrialDays <= 0)
                {
                    InstanceFormEnabled(false);
                    HandleShortcuts = false;
                    info.ShowAboutForm();
                }
                else
                {
                    Config.ShowKeyButton = !info.ActivatedVersion;
                    InstanceFormEnabled(Config.AddinVisible);
                }
            }
        }

        private void adxOutlookEvents_ItemSend(object sender, ADXOlItemSendEventArgs e)
        {
            Utils.Log(" #### ItemSend");
            // The send is never cancelled, and the contact update runs synchronously before the
            // send goes on.
            e.Cancel = false;
            ItemSendAction(e.Item);
        }

        /// <summary>
        /// Skipped on first start. Otherwise it refreshes ratings and reloads every pane container,
        /// and errors are only logged.
        /// </summary>
        private void adxOutlookEvents_SyncStart(object sender, object syncObject)
        {
            Utils.Log(" #### SyncStart");
            try
            {
                if (!Config.FirstStart)
                {
                    ContactController.UpdateRating();
                    InstanceReload();
                }
            }
            catch (Exception ex)
            {
                Utils.Log("SyncStart exception: " + ex.Message);
            }
        }

        private void adxOutlookEvents_Quit(object sender, EventArgs e)
        {
            Utils.Log(" #### Quit");
            // Writes the log file into Config.AppFolder when Outlook quits.
            Log.Save(Path.Combine(Config.AppFolder, @"adxlog.txt"));
            Utils.Log("Log saved");
        }

        /// <summary>
        /// Shows or hides the key button on every hosted MainForm, in the same order as
        /// InstanceReload, and logs any exception.
        /// </summary>
        internal void InstanceKeyButtonSet(bool show)
        {
            try
            {
                for (int i = 0; i < ExplorerCollectionItem.FormInstanceCount; i++)
                {
                    var mainForm = ExplorerCollectionItem.FormInstances(i) as MainForm;
                    if (mainForm != null)
                    {
                        mainForm.KeyButtonSet(show);
                    }
                }

                for (int i = 0; i < InspectorCollectionItem.FormInstanceCount; i++)
                {
                    var mainForm = InspectorCollectionItem.FormInstances(i) as MainForm;
                    if (mainForm != null)
                    {
                        mainForm.KeyButtonSet(show);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.Log("InstanceKeyButton set exception: " + ex.Message);
            }
        }

        /// <summary>
        /// For an inline reply in the reading pane, the reply is attached to the first explorer
        /// pane form (or a new unhosted one) and the container is reloaded. The cast throws if the
        /// item is not a MailItem.
        /// </summary>
        private void adxOutlookEvents_ExplorerInlineResponseEx(object sender, object itemObject, object sourceObject)
        {
            var item = (MainForm)MainForm;
            item.InspectorMailItem = (MailItem)itemObject;
            item.ContainerReload();
        }

        /// <summary>
        /// Only when a reply was stored is it released, cleared, and the pane reloaded.
        /// </summary>
        private void adxOutlookEvents_ExplorerInlineResponseCloseEx(object sender, object sourceObject)
        {
            var item = (MainForm)MainForm;
            if (item.InspectorMailItem != null)
            {
                Utils.ReleaseComObject(item.InspectorMailItem);
                item.InspectorMailItem = null;
                item.ContainerReload();
            }
        }
    }
}
