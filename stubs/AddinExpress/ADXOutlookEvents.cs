// Replacement of the add-in framework: forwarding of the host's application, explorer, item and folder events.
using System;
using System.ComponentModel;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);

    public delegate void ADXOlSyncObjectStart_EventHandler(object sender, object syncObject);

    public delegate void ADXOlExplorerInlineResponseEx_EventHandler(object sender, object itemObject, object sourceObject);

    public delegate void ADXOlExplorerInlineResponseCloseEx_EventHandler(object sender, object sourceObject);

    public class ADXOlItemSendEventArgs : EventArgs
    {
        public ADXOlItemSendEventArgs(object item, bool cancel)
        {
            Item = item;
            Cancel = cancel;
        }

        public object Item { get; private set; }

        public bool Cancel { get; set; }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXOlItemSend_EventHandler ItemSend;
        public event EventHandler Quit;
        public event ADXOlSyncObjectStart_EventHandler SyncStart;
        public event ADXOlExplorerInlineResponseEx_EventHandler ExplorerInlineResponseEx;
        public event ADXOlExplorerInlineResponseCloseEx_EventHandler ExplorerInlineResponseCloseEx;

        internal void Connect(ADXAddinModule module, _Application app)
        {
            ApplicationEvents_11_ItemSendEventHandler itemSend = DoItemSend;
            ApplicationEvents_11_QuitEventHandler quit = () => ADXAddinModule.CallHandler("Quit", () => Quit?.Invoke(this, EventArgs.Empty));
            // This host has no separate sync object.
            SyncObjectEvents_SyncStartEventHandler syncStart = () => ADXAddinModule.CallHandler("SyncStart", () => SyncStart?.Invoke(this, null));
            ExplorersEvents_NewExplorerEventHandler newExplorer = explorer => HookExplorer(module, explorer);
            app.ItemSend += itemSend;
            app.Quit += quit;
            app.SyncStart += syncStart;
            app.Explorers.NewExplorer += newExplorer;
            module.Unhooks.Add(() =>
            {
                app.ItemSend -= itemSend;
                app.Quit -= quit;
                app.SyncStart -= syncStart;
                app.Explorers.NewExplorer -= newExplorer;
            });
            for (int i = 1; i <= app.Explorers.Count; i++)
            {
                HookExplorer(module, app.Explorers[i]);
            }
        }

        private void DoItemSend(object item, ref bool cancel)
        {
            ADXOlItemSendEventArgs e = new ADXOlItemSendEventArgs(item, cancel);
            ADXAddinModule.CallHandler("ItemSend", () => ItemSend?.Invoke(this, e));
            cancel = e.Cancel;
        }

        private void HookExplorer(ADXAddinModule module, Explorer explorer)
        {
            ExplorerEvents_10_InlineResponseEventHandler open = item =>
                ADXAddinModule.CallHandler("InlineResponse", () => ExplorerInlineResponseEx?.Invoke(this, item, explorer));
            ExplorerEvents_10_InlineResponseCloseEventHandler close = () =>
                ADXAddinModule.CallHandler("InlineResponseClose", () => ExplorerInlineResponseCloseEx?.Invoke(this, explorer));
            explorer.InlineResponse += open;
            explorer.InlineResponseClose += close;
            module.Unhooks.Add(() =>
            {
                explorer.InlineResponse -= open;
                explorer.InlineResponseClose -= close;
            });
        }
    }

    // Watches one folder's items.
    public abstract class ADXOutlookItemsEvents : IDisposable
    {
        private Items items;

        protected ADXOutlookItemsEvents(ADXAddinModule module)
        {
        }

        /// <summary>
        /// The eventClassReleasesComObject argument is ignored, and neither the folder nor its
        /// Items collection is ever released. In the framework, passing true makes the event class
        /// release the folder COM object it was given.
        /// </summary>
        public void ConnectTo(MAPIFolder folder, bool eventClassReleasesComObject)
        {
            RemoveConnection();
            items = folder.Items;
            items.ItemAdd += CallItemAdd;
            items.ItemChange += CallItemChange;
            items.ItemRemove += CallItemRemove;
        }

        public void RemoveConnection()
        {
            if (items != null)
            {
                items.ItemAdd -= CallItemAdd;
                items.ItemChange -= CallItemChange;
                items.ItemRemove -= CallItemRemove;
                items = null;
            }
        }

        public void Dispose()
        {
            RemoveConnection();
        }

        private void CallItemAdd(object item) => ADXAddinModule.CallHandler("ItemAdd", () => ProcessItemAdd(item));

        private void CallItemChange(object item) => ADXAddinModule.CallHandler("ItemChange", () => ProcessItemChange(item));

        private void CallItemRemove() => ADXAddinModule.CallHandler("ItemRemove", ProcessItemRemove);

        public abstract void ProcessItemAdd(object item);

        public abstract void ProcessItemChange(object item);

        public abstract void ProcessItemRemove();
    }

    // Watches one folder's subfolders.
    public abstract class ADXOutlookFoldersEvents : IDisposable
    {
        private Folders folders;

        protected ADXOutlookFoldersEvents(ADXAddinModule module)
        {
        }

        /// <summary>
        /// As in the items class, eventClassReleasesComObject has no effect in this stub, and
        /// neither the folder nor its Folders collection is released. In the framework, true hands
        /// the folder's release to the event class.
        /// </summary>
        public void ConnectTo(MAPIFolder folder, bool eventClassReleasesComObject)
        {
            RemoveConnection();
            folders = folder.Folders;
            folders.FolderAdd += CallFolderAdd;
            folders.FolderChange += CallFolderChange;
            folders.FolderRemove += CallFolderRemove;
        }

        public void RemoveConnection()
        {
            if (folders != null)
            {
                folders.FolderAdd -= CallFolderAdd;
                folders.FolderChange -= CallFolderChange;
                folders.FolderRemove -= CallFolderRemove;
                folders = null;
            }
        }

        public void Dispose()
        {
            RemoveConnection();
        }

        private void CallFolderAdd(object folder) => ADXAddinModule.CallHandler("FolderAdd", () => ProcessFolderAdd(folder));

        private void CallFolderChange(object folder) => ADXAddinModule.CallHandler("FolderChange", () => ProcessFolderChange(folder));

        private void CallFolderRemove() => ADXAddinModule.CallHandler("FolderRemove", ProcessFolderRemove);

        public abstract void ProcessFolderAdd(object folder);

        public abstract void ProcessFolderChange(object folder);

        public abstract void ProcessFolderRemove();
    }
}
