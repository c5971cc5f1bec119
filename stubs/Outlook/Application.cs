// Stand-in for the host's object model: the application with its explorer and inspector windows, in memory.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    // The host's collections are 1-based.
    public class OlCollection<T>
    {
        internal readonly List<T> List = new List<T>();

        internal OlCollection()
        {
        }

        public int Count
        {
            get { return List.Count; }
        }

        public T this[int index]
        {
            // An index outside 1 to Count throws ArgumentOutOfRangeException from the list in this
            // stub, while the host raises a COMException.
            get { return List[index - 1]; }
        }
    }

    public class _Application
    {
        private int _officeTheme;

        internal _Application()
        {
            Session = new NameSpace();
            Explorers = new Explorers();
            Inspectors = new Inspectors();
            LanguageSettings = new LanguageSettings();
        }

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event ApplicationEvents_11_QuitEventHandler Quit;
        public event SyncObjectEvents_SyncStartEventHandler SyncStart;
        public event EventHandler OfficeThemeChanged;

        public string Version
        {
            // This stub returns a fixed string, while the host reports the version of the
            // installed build.
            get { return "16.0.0.0"; }
        }

        public string Name
        {
            get { return "Outlook"; }
        }

        public NameSpace Session { get; private set; }
        public Explorers Explorers { get; private set; }
        public Inspectors Inspectors { get; private set; }
        public LanguageSettings LanguageSettings { get; private set; }

        public int OfficeTheme
        {
            get { return _officeTheme; }
            set
            {
                _officeTheme = value;
                if (OfficeThemeChanged != null)
                {
                    OfficeThemeChanged(this, EventArgs.Empty);
                }
            }
        }

        // The most recently opened explorer, or null without one.
        public Explorer ActiveExplorer()
        {
            // The host returns the topmost explorer window instead, which need not be the one
            // opened last.
            return Explorers.Count > 0 ? Explorers[Explorers.Count] : null;
        }

        public object CreateItem(OlItemType ItemType)
        {
            switch (ItemType)
            {
                case OlItemType.olMailItem:
                    return new MailItem(this);
                case OlItemType.olContactItem:
                    return new ContactItem(this);
                case OlItemType.olTaskItem:
                    return new TaskItem(this);
                // Any other item type gives an AppointmentItem in this stub, while the host
                // creates an item of the requested kind.
                default:
                    return new AppointmentItem(this);
            }
        }

        public Explorer OpenExplorer()
        {
            var explorer = new Explorer(Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
            Explorers.List.Add(explorer);
            Explorers.OnNewExplorer(explorer);
            return explorer;
        }

        public void RaiseQuit()
        {
            if (Quit != null)
            {
                Quit();
            }
        }

        public void StartSync()
        {
            if (SyncStart != null)
            {
                SyncStart();
            }
        }

        internal bool OnItemSend(object item)
        {
            bool cancel = false;
            if (ItemSend != null)
            {
                ItemSend(item, ref cancel);
            }
            return !cancel;
        }
    }

    public class Explorer
    {
        internal MailItem InlineItem;

        internal Explorer(MAPIFolder folder)
        {
            CurrentFolder = folder;
            Window = new Form { Text = (folder != null ? folder.Name + " - " + folder.Store.DisplayName + " - " : "") + "Outlook", Width = 1000, Height = 700 };
        }

        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;

        public MAPIFolder CurrentFolder { get; set; }
        public Form Window { get; private set; }

        public void OpenInlineResponse(MailItem item)
        {
            InlineItem = item;
            if (InlineResponse != null)
            {
                InlineResponse(item);
            }
        }

        public void CloseInlineResponse()
        {
            InlineItem = null;
            if (InlineResponseClose != null)
            {
                InlineResponseClose();
            }
        }
    }

    public class Explorers : OlCollection<Explorer>
    {
        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        internal void OnNewExplorer(Explorer explorer)
        {
            if (NewExplorer != null)
            {
                NewExplorer(explorer);
            }
        }
    }

    public class Inspector
    {
        private readonly _Application _app;

        internal Inspector(_Application app, OutlookItem item)
        {
            _app = app;
            CurrentItem = item;
            Window = new Form { Text = item.Caption, Width = 800, Height = 600 };
            Window.FormClosed += (sender, e) =>
            {
                if (Close != null)
                {
                    Close();
                }
                _app.Inspectors.List.Remove(this);
                item.Inspector = null;
            };
        }

        public event InspectorEvents_10_CloseEventHandler Close;

        public object CurrentItem { get; private set; }
        public Form Window { get; private set; }

        public bool IsCompose
        {
            get
            {
                var mail = CurrentItem as MailItem;
                return mail != null && !mail.Sent;
            }
        }

        // Opens the inspector the first time (it joins Inspectors, NewInspector is raised, the window shows),
        // later brings its window to the front.
        public void Activate()
        {
            if (_app.Inspectors.List.Contains(this))
            {
                Window.Activate();
                return;
            }
            _app.Inspectors.List.Add(this);
            _app.Inspectors.OnNewInspector(this);
            Window.Show();
        }
    }

    public class Inspectors : OlCollection<Inspector>
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal void OnNewInspector(Inspector inspector)
        {
            if (NewInspector != null)
            {
                NewInspector(inspector);
            }
        }
    }
}
