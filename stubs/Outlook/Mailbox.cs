// Stand-in for the host's object model: the application object and its mailbox file loader.
//
// Mailbox file format (plain text, UTF-8). Lines starting with # are comments; blank lines separate blocks.
// A block is a header line, then Property=Value lines that use the object model's own property names:
//   [Account]  DisplayName, SmtpAddress, AccountType (olExchange, olImap, olPop3, olHttp, olEas, olOtherAccount).
//              Also makes the account's store, named by its SmtpAddress.
//   [Store]    DisplayName: a store without an account.
//              Every store has a root folder of its name with the folders Inbox, Sent Items and Contacts.
//              The first store holds the default folders.
//   [Folder]   Path=store/folder/.../new folder, Type=olFolderContacts (or olFolderInbox; default: the parent's kind).
//   [Contact]  Folder=path (default: the default Contacts folder), then ContactItem properties, e.g. FirstName,
//              LastName, CompanyName, JobTitle, Email1Address..Email3Address, MobileTelephoneNumber,
//              BusinessAddress, Birthday, Body; Picture=image file (relative to the mailbox file) becomes
//              the contact's picture.
//   [Mail]     Folder=path (default: the default Sent Items), To=Ann <ann@x.example>; "Lee, Kim" <kim@y.example>;
//              bob@z.example, Subject, SentOn. A loaded mail is sent; SenderEmailAddress (which may be given)
//              defaults to the address of the account owning the folder's store.
// Dates are written yyyy-MM-dd or yyyy-MM-dd HH:mm, or -Nd for N days ago. \n in a value is a line break.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application : _Application
    {
        private int _loaded;

        public static Application Load(string mailboxPath)
        {
            var app = new Application();
            string dir = Path.GetDirectoryName(Path.GetFullPath(mailboxPath));
            string[] lines = File.ReadAllLines(mailboxPath);
            string kind = null;
            int start = 0;
            var values = new Dictionary<string, string>();
            for (int i = 0; i <= lines.Length; i++)
            {
                string line = i < lines.Length ? lines[i].Trim() : "[]";
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    try
                    {
                        if (kind != null)
                        {
                            app.AddBlock(kind, values, dir);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException(string.Format("{0}:{1}: [{2}]: {3}", mailboxPath, start, kind, ex.Message), ex);
                    }
                    kind = line.Substring(1, line.Length - 2);
                    start = i + 1;
                    values = new Dictionary<string, string>();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (kind == null || eq < 1)
                {
                    throw new FormatException(string.Format("{0}:{1}: expected [Header] or Property=Value", mailboxPath, i + 1));
                }
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
            return app;
        }

        private void AddBlock(string kind, Dictionary<string, string> values, string dir)
        {
            NameSpace session = Session;
            string path = Take(values, "Folder");
            switch (kind)
            {
                case "Account":
                    var account = new Account();
                    Set(account, values);
                    account.DeliveryStore = session.AddStore(account.SmtpAddress);
                    session.Accounts.List.Add(account);
                    break;
                case "Store":
                    session.AddStore(Take(values, "DisplayName"));
                    Set(null, values);
                    break;
                case "Folder":
                    string full = Take(values, "Path") ?? "";
                    string type = Take(values, "Type");
                    Set(null, values);
                    int slash = full.LastIndexOf('/');
                    FindFolder(slash > 0 ? full.Substring(0, slash) : "").Folders.Add(full.Substring(slash + 1), type == null ? null : Enum.Parse(typeof(OlDefaultFolders), type));
                    break;
                case "Contact":
                    var contact = new ContactItem(this);
                    string picture = Take(values, "Picture");
                    if (picture != null)
                    {
                        contact.Attachments.List.Add(new Attachment("ContactPicture.jpg", File.ReadAllBytes(Path.Combine(dir, picture))));
                    }
                    Set(contact, values);
                    MAPIFolder contacts = path == null ? session.GetDefaultFolder(OlDefaultFolders.olFolderContacts) : FindFolder(path);
                    Identify(contact, contacts);
                    contacts.Add(contact);
                    break;
                case "Mail":
                    MAPIFolder folder = path == null ? session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail) : FindFolder(path);
                    Account owner = session.Accounts.List.Find(a => a.DeliveryStore == folder.Store) ?? (session.Accounts.Count > 0 ? session.Accounts[1] : null);
                    var mail = new MailItem(this) { Sent = true, SenderEmailAddress = owner != null ? owner.SmtpAddress : null };
                    Set(mail, values);
                    mail.Recipients.ResolveAll();
                    Identify(mail, folder);
                    folder.Add(mail);
                    break;
                default:
                    throw new FormatException("unknown block");
            }
        }

        // An item loaded without an EntryID gets one made from its store, folder and place among the file's items, the same at every load.
        private void Identify(OutlookItem item, MAPIFolder folder)
        {
            string key = folder.Store.DisplayName + "/" + folder.Name + "/" + ++_loaded;
            if (item.EntryID == null)
            {
                using (MD5 md5 = MD5.Create())
                {
                    item.EntryID = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(key))).Replace("-", "");
                }
            }
        }

        private static string Take(Dictionary<string, string> values, string key)
        {
            string value;
            if (values.TryGetValue(key, out value))
            {
                values.Remove(key);
            }
            return value;
        }

        // Sets each property by name; a name with no such property (or a read-only one, or any with no target) is refused.
        private static void Set(object target, Dictionary<string, string> values)
        {
            foreach (KeyValuePair<string, string> pair in values)
            {
                PropertyInfo property = target != null ? target.GetType().GetProperty(pair.Key) : null;
                if (property == null || !property.CanWrite)
                {
                    throw new FormatException("no property " + pair.Key + " to set");
                }
                Type type = property.PropertyType;
                object value = pair.Value;
                if (type == typeof(DateTime))
                {
                    value = pair.Value.StartsWith("-") && pair.Value.EndsWith("d")
                        ? DateTime.Now.AddDays(-int.Parse(pair.Value.Substring(1, pair.Value.Length - 2), CultureInfo.InvariantCulture))
                        : DateTime.ParseExact(pair.Value, new[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                }
                else if (type.IsEnum)
                {
                    value = Enum.Parse(type, pair.Value);
                }
                else if (type != typeof(string))
                {
                    value = Convert.ChangeType(pair.Value, type, CultureInfo.InvariantCulture);
                }
                property.SetValue(target, value, null);
            }
        }

        private MAPIFolder FindFolder(string path)
        {
            string[] names = path.Split('/');
            MAPIFolder folder = Session.Folders.Find(names[0]);
            for (int i = 1; i < names.Length && folder != null; i++)
            {
                folder = folder.Folders.Find(names[i]);
            }
            if (folder == null)
            {
                throw new FormatException("no folder " + path);
            }
            return folder;
        }
    }
}
