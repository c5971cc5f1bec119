// Stand-in for the host's object model: the session with its accounts, stores, folders and item lists, in memory.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.Office.Interop.Outlook
{
    public class NameSpace
    {
        private readonly Dictionary<string, OutlookItem> _items = new Dictionary<string, OutlookItem>();

        // The calls the host would have placed, in order.
        public readonly List<ContactItem> DialledContacts = new List<ContactItem>();

        internal NameSpace()
        {
            Accounts = new Accounts();
            Stores = new Stores();
            Folders = new Folders(null);
        }

        public Accounts Accounts { get; private set; }
        public Stores Stores { get; private set; }

        // The root folders of the stores.
        public Folders Folders { get; private set; }

        // Default folders are those of the first store; null without a store.
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return Stores.Count > 0 ? Stores[1].DefaultFolder(FolderType) : null;
        }

        public object GetItemFromID(string EntryIDItem, object EntryIDStore = null)
        {
            OutlookItem item;
            if (EntryIDItem == null || !_items.TryGetValue(EntryIDItem, out item))
            {
                throw new COMException("The operation failed. An object could not be found.");
            }
            return item;
        }

        public void Dial(object ContactItem)
        {
            DialledContacts.Add((ContactItem)ContactItem);
        }

        internal Store AddStore(string displayName)
        {
            var store = new Store(displayName);
            Stores.List.Add(store);
            Folders.List.Add(store.GetRootFolder());
            return store;
        }

        internal void Register(OutlookItem item)
        {
            if (item.EntryID == null)
            {
                item.EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            }
            _items[item.EntryID] = item;
        }

        internal void Unregister(OutlookItem item)
        {
            if (item.EntryID != null)
            {
                _items.Remove(item.EntryID);
            }
        }
    }

    public class Account
    {
        internal Store DeliveryStore;

        internal Account()
        {
        }

        public string DisplayName { get; internal set; }
        public string SmtpAddress { get; internal set; }
        public OlAccountType AccountType { get; internal set; }
    }

    public class Accounts : OlCollection<Account>
    {
    }

    // A store holds a root folder (a mail folder named like the store) with Inbox, Sent Items and Contacts.
    public class Store
    {
        private readonly Folder _root;

        internal Store(string displayName)
        {
            DisplayName = displayName;
            _root = new Folder(displayName, OlItemType.olMailItem, this);
            _root.Folders.Add("Inbox", OlDefaultFolders.olFolderInbox);
            _root.Folders.Add("Sent Items", OlDefaultFolders.olFolderSentMail);
            _root.Folders.Add("Contacts", OlDefaultFolders.olFolderContacts);
        }

        public string DisplayName { get; private set; }

        public MAPIFolder GetRootFolder()
        {
            return _root;
        }

        internal MAPIFolder DefaultFolder(OlDefaultFolders type)
        {
            return _root.Folders[type == OlDefaultFolders.olFolderInbox ? 1 : type == OlDefaultFolders.olFolderSentMail ? 2 : 3];
        }
    }

    public class Stores : OlCollection<Store>
    {
    }

    public class MAPIFolder
    {
        internal MAPIFolder(string name, OlItemType type, Store store)
        {
            Name = name;
            DefaultItemType = type;
            Store = store;
            Folders = new Folders(this);
            Items = new Items();
        }

        public string Name { get; private set; }
        public OlItemType DefaultItemType { get; private set; }
        public Folders Folders { get; private set; }
        public Items Items { get; private set; }
        public Store Store { get; private set; }

        // Files an item here: it gets an EntryID and the folder's items raise ItemAdd.
        internal void Add(OutlookItem item)
        {
            item.App.Session.Register(item);
            item.Folder = this;
            Items.List.Add(item);
            Items.OnItemAdd(item);
        }

        internal void Remove(OutlookItem item)
        {
            Items.List.Remove(item);
            item.Folder = null;
            Items.OnItemRemove();
        }
    }

    public class Folder : MAPIFolder
    {
        internal Folder(string name, OlItemType type, Store store)
            : base(name, type, store)
        {
        }
    }

    public class Folders : OlCollection<MAPIFolder>
    {
        private readonly MAPIFolder _parent;

        internal Folders(MAPIFolder parent)
        {
            _parent = parent;
        }

        public event FoldersEvents_FolderAddEventHandler FolderAdd;
        public event FoldersEvents_FolderChangeEventHandler FolderChange;
        public event FoldersEvents_FolderRemoveEventHandler FolderRemove;

        // Type is an OlDefaultFolders value; contacts folders hold contacts, the others mail. Without it the
        // new folder holds what its parent holds.
        public MAPIFolder Add(string Name, object Type = null)
        {
            OlItemType itemType = _parent.DefaultItemType;
            if (Type is OlDefaultFolders || Type is int)
            {
                itemType = (OlDefaultFolders)Convert.ToInt32(Type) == OlDefaultFolders.olFolderContacts ? OlItemType.olContactItem : OlItemType.olMailItem;
            }
            var folder = new Folder(Name, itemType, _parent.Store);
            List.Add(folder);
            if (FolderAdd != null)
            {
                FolderAdd(folder);
            }
            return folder;
        }

        internal MAPIFolder Find(string name)
        {
            return List.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    // Each folder keeps one Items, so event handlers stay attached; Restrict returns a snapshot without events.
    public class Items : OlCollection<object>
    {
        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

        public Items Restrict(string Filter)
        {
            Predicate<object> match = Outlook.Filter.Parse(Filter);
            var result = new Items();
            result.List.AddRange(List.FindAll(match));
            return result;
        }

        // Like the host's, raised from the message loop once the call that filed the item has returned (at once on a thread without one).
        internal void OnItemAdd(object item)
        {
            ItemsEvents_ItemAddEventHandler handler = ItemAdd;
            SynchronizationContext loop = SynchronizationContext.Current;
            if (handler != null && loop != null)
            {
                loop.Post(state => handler(item), null);
            }
            else if (handler != null)
            {
                handler(item);
            }
        }

        internal void OnItemChange(object item)
        {
            if (ItemChange != null)
            {
                ItemChange(item);
            }
        }

        internal void OnItemRemove()
        {
            if (ItemRemove != null)
            {
                ItemRemove();
            }
        }
    }
}
