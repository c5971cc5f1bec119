// Stand-in for the host's object model: the items (mail, contact, task, appointment), their recipients and attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    // What every item shares: its EntryID, its folder, its inspector, saving and deleting.
    public class OutlookItem
    {
        // The host's "no date".
        internal static readonly DateTime Unset = new DateTime(4501, 1, 1);
        internal readonly _Application App;
        internal MAPIFolder Folder;
        internal Inspector Inspector;

        internal OutlookItem(_Application app)
        {
            App = app;
        }

        public string EntryID { get; internal set; }

        public Inspector GetInspector
        {
            get { return Inspector ?? (Inspector = new Inspector(App, this)); }
        }

        internal virtual string Caption
        {
            get { return "Untitled - " + GetType().Name.Replace("Item", ""); }
        }

        public void Display(object Modal = null)
        {
            // Modal is ignored in this stub and the window always opens modeless, while the host
            // with Modal true blocks until the inspector closes.
            GetInspector.Activate();
        }

        // A new item gets its EntryID; a new contact is filed in the default Contacts folder (ItemAdd there).
        // An item already filed raises ItemChange in its folder.
        public void Save()
        {
            if (Folder != null)
            {
                Folder.Items.OnItemChange(this);
                return;
            }
            MAPIFolder folder = this is ContactItem ? App.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts) : null;
            if (folder != null)
            {
                folder.Add(this);
            }
            else
            {
                // Other new items stay in no folder here, while the host files a saved mail in
                // Drafts, a task in Tasks and an appointment in Calendar.
                App.Session.Register(this);
            }
        }

        public void Delete()
        {
            // The item is dropped outright here, while the host's Delete moves an item to Deleted
            // Items unless it is already there.
            App.Session.Unregister(this);
            if (Folder != null)
            {
                Folder.Remove(this);
            }
        }

        // Files the item (saved or not) in the folder: ItemRemove in its old folder, ItemAdd in the new one.
        public object Move(MAPIFolder DestFldr)
        {
            if (Folder != null)
            {
                Folder.Remove(this);
            }
            DestFldr.Add(this);
            // The same object comes back here, while the host returns the moved item as a separate
            // object.
            return this;
        }
    }

    public class MailItem : OutlookItem
    {
        internal MailItem(_Application app)
            : base(app)
        {
            Recipients = new Recipients();
            SentOn = Unset;
        }

        public string Subject { get; set; }
        public Recipients Recipients { get; private set; }
        public Account SendUsingAccount { get; set; }
        public string SenderEmailAddress { get; internal set; }
        public DateTime SentOn { get; internal set; }
        public bool Sent { get; internal set; }

        // The display names of the To recipients; setting it replaces them with the "; "-separated entries.
        public string To
        {
            get { return string.Join("; ", Recipients.List.FindAll(r => r.Type == (int)OlMailRecipientType.olTo).ConvertAll(r => r.Name)); }
            set
            {
                Recipients.List.RemoveAll(r => r.Type == (int)OlMailRecipientType.olTo);
                foreach (string entry in (value ?? "").Split(';'))
                {
                    if (entry.Trim().Length > 0)
                    {
                        Recipients.Add(entry.Trim());
                    }
                }
            }
        }

        internal override string Caption
        {
            get { return (string.IsNullOrEmpty(Subject) ? "Untitled" : Subject) + " - Message"; }
        }

        // Resolves the recipients and raises the application's ItemSend; unless cancelled the mail is sent from SendUsingAccount (or the
        // first account), closes its window and inline response, and is filed in that account's Sent Items.
        // A recipient that does not resolve refuses the send before ItemSend: it throws and the mail stays unsent.
        public void Send()
        {
            // With no recipients ResolveAll gives true and the mail is sent here, while the host
            // refuses a send without any To, Cc or Bcc recipient.
            if (!Recipients.ResolveAll())
            {
                throw new COMException("The name \"" + Recipients.List.Find(r => !r.Resolved).Name + "\" could not be resolved.");
            }
            if (!App.OnItemSend(this))
            {
                return;
            }
            NameSpace session = App.Session;
            Account account = SendUsingAccount ?? (session.Accounts.Count > 0 ? session.Accounts[1] : null);
            SenderEmailAddress = account != null ? account.SmtpAddress : null;
            SentOn = DateTime.Now;
            Sent = true;
            if (Inspector != null && Inspector.Window.Visible)
            {
                Inspector.Window.Close();
            }
            foreach (Explorer explorer in App.Explorers.List)
            {
                if (explorer.InlineItem == this)
                {
                    explorer.CloseInlineResponse();
                }
            }
            if (Folder != null)
            {
                Folder.Remove(this);
            }
            Store store = account != null ? account.DeliveryStore : session.Stores.Count > 0 ? session.Stores[1] : null;
            if (store != null)
            {
                store.DefaultFolder(OlDefaultFolders.olFolderSentMail).Add(this);
            }
        }
    }

    public class ContactItem : OutlookItem
    {
        internal ContactItem(_Application app)
            : base(app)
        {
            Attachments = new Attachments();
            Birthday = Unset;
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public string IMAddress { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string HomeFaxNumber { get; set; }
        public string BusinessAddress { get; set; }
        public string HomeAddress { get; set; }
        public string OtherAddress { get; set; }
        public string Body { get; set; }
        public DateTime Birthday { get; set; }
        public Attachments Attachments { get; private set; }

        public string FullName
        {
            // This stub's FullName is read-only and built from FirstName and LastName, while the
            // host's FullName can also be set.
            get { return ((FirstName ?? "") + " " + (LastName ?? "")).Trim(); }
        }

        // The host keeps a contact's picture as the attachment ContactPicture.jpg.
        public bool HasPicture
        {
            get { return Attachments.List.Exists(a => a.FileName == "ContactPicture.jpg"); }
        }

        internal override string Caption
        {
            get { return (FullName.Length == 0 ? "Untitled" : FullName) + " - Contact"; }
        }
    }

    public class TaskItem : OutlookItem
    {
        private bool _assigned;

        internal TaskItem(_Application app)
            : base(app)
        {
            // As in the host, a task takes recipients only once it is assigned.
            Recipients = new Recipients { CanAdd = () => _assigned };
        }

        public Recipients Recipients { get; private set; }

        // Makes the task a task request to its recipients.
        public TaskItem Assign()
        {
            _assigned = true;
            return this;
        }

        internal override string Caption
        {
            get { return _assigned ? "Untitled - Task Request" : "Untitled - Task"; }
        }
    }

    public class AppointmentItem : OutlookItem
    {
        internal AppointmentItem(_Application app)
            : base(app)
        {
            Recipients = new Recipients();
        }

        public Recipients Recipients { get; private set; }
    }

    public class Recipients : OlCollection<Recipient>
    {
        internal Func<bool> CanAdd = () => true;

        // Adds an unresolved To recipient from "Name <address>" or a bare address.
        public Recipient Add(string Name)
        {
            if (!CanAdd())
            {
                throw new COMException("The operation failed: assign the task before adding recipients.");
            }
            var recipient = new Recipient(this, Name);
            List.Add(recipient);
            return recipient;
        }

        public void Remove(int Index)
        {
            List.RemoveAt(Index - 1);
        }

        public bool ResolveAll()
        {
            bool all = true;
            foreach (Recipient recipient in List)
            {
                all &= recipient.Resolve();
            }
            return all;
        }
    }

    public class Recipient
    {
        private readonly Recipients _owner;

        internal Recipient(Recipients owner, string text)
        {
            _owner = owner;
            Name = text;
            Address = "";
            Type = (int)OlMailRecipientType.olTo;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public bool Resolved { get; private set; }
        public int Type { get; set; }

        public int Index
        {
            get { return _owner.List.IndexOf(this) + 1; }
        }

        public AddressEntry AddressEntry
        {
            get { return Resolved ? new AddressEntry(Address) : null; }
        }

        // Splits "Name <address>" (name quotes dropped) or a bare address (which is also the name).
        public bool Resolve()
        {
            if (Resolved)
            {
                return true;
            }
            // This stub only checks the form of the text and looks nothing up in an address book
            // as the host does, so a bare name without @ never resolves.
            string text = (Name ?? "").Trim(), name = text, address = text;
            int open = text.LastIndexOf('<');
            if (open >= 0 && text.EndsWith(">"))
            {
                address = text.Substring(open + 1, text.Length - open - 2).Trim();
                name = text.Substring(0, open).Trim().Trim('"').Trim();
            }
            if (address.IndexOf('@') <= 0 || address.IndexOfAny(new[] { ' ', '<', '>', ';' }) >= 0)
            {
                return false;
            }
            Name = name.Length > 0 ? name : address;
            Address = address;
            Resolved = true;
            return true;
        }
    }

    public class AddressEntry
    {
        internal AddressEntry(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }

        public string Type
        {
            // Always SMTP in this stub, while the host reports EX for Exchange address entries.
            get { return "SMTP"; }
        }
    }

    public class Attachments : OlCollection<Attachment>
    {
    }

    public class Attachment
    {
        private readonly byte[] _data;

        internal Attachment(string fileName, byte[] data)
        {
            FileName = fileName;
            _data = data;
        }

        public string FileName { get; private set; }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, _data);
        }
    }
}
