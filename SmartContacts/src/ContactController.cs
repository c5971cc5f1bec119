/*
 * Keeps a local SQLite copy of Outlook contacts and of the addresses the user has mailed, and
 * answers favorite, frequent, recent and search queries from it. Outlook contact folders and sent
 * mail from the profile's own accounts are first staged in an in-memory DataTable, one row per
 * address. DataTableToDB then assigns contact ids and writes the contacts and emails rows in one
 * transaction. Each address carries a mail count and a last-sent date, from which RatingCount
 * derives the rating that orders the lists. The constructor opens the shared connection and builds
 * the Restrict filter that the mail-folder walks use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

#pragma warning disable 1591

namespace SmartContacts
{
    /// <summary>
    /// Owns the staging table and the account list. The SQLite connection belongs to
    /// AddinModule.CurrentInstance; it is opened in the constructor, and Cleanup does not close it.
    /// </summary>
    public class ContactController : IDisposable
    {
        /// <summary>
        /// Outlook Items.Restrict query built once by the constructor. CountMailFolder and
        /// MailFolderToDataTable apply it to every mail folder they visit.
        /// </summary>
        private readonly string _itemsRestrictFilter;
        /// <summary>
        /// Lowercased SMTP addresses of the profile's accounts. The filter is built from them, and
        /// MailFolderToDataTable checks each sender against them again.
        /// </summary>
        private readonly List<string> _profileAccounts;
        /// <summary>
        /// Set by Cleanup so the staging table is disposed only once, whichever of Dispose or the
        /// finalizer runs first.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Staging rows with the columns from CreateDataTable, one per contact address or per
        /// mailed address. The folder walks fill it and DataTableToDB empties it.
        /// </summary>
        private DataTable _emailDataTable;

        /// <summary>
        /// Values written to emails.favorite: Ignore is -1, Unfavorite is 0 and Favorite is 1.
        /// GetFavoriteEmailField filters on these same numbers.
        /// </summary>
        public enum EmailFavoriteState
        {
            Ignore = -1,
            Unfavorite,
            Favorite,
        }

        /// <summary>
        /// Progress callback, invoked once for each staged contact item and once for each processed
        /// sent mail.
        /// </summary>
        internal delegate void ProgressInc();

        /// <summary>
        /// The connection is opened first so that later queries can run. The filter is built after
        /// OutlookAccountsList because it is made from the account list.
        /// </summary>
        public ContactController()
        {
            AddinModule.CurrentInstance.SqLiteConnection.Open();
            CreateDataTable();
            _profileAccounts = OutlookAccountsList();

            // Make where clause
            List<string> emails = new List<string>();
            // With two accounts A and B the filter becomes ([SenderEmailAddress]="A" OR
            // [SenderEmailAddress]="B") AND [SentOn] > "date". The date is now minus 365 days, so
            // only mail sent by the profile within the last year is matched.
            _itemsRestrictFilter += "(";
            foreach (string account in _profileAccounts)
            {
                emails.Add(String.Format("[SenderEmailAddress]={0}{1}{0}", '"', account));
            }
            _itemsRestrictFilter += String.Join(" OR ", emails.ToArray());
            _itemsRestrictFilter += ")";
            // The {1:g} format writes the date using the current culture's short date and short
            // time pattern.
            _itemsRestrictFilter += String.Format(" AND [SentOn] > {0}{1:g}{0}", '"', DateTime.Now - TimeSpan.FromDays(365));
            Utils.Log("Restrict filter: " + _itemsRestrictFilter);
        }

        /// <summary>
        /// Finalizer path: only the staging table is released, and the connection is left as it is.
        /// </summary>
        ~ContactController()
        {
            Cleanup(false);
        }

        public void ContactDelete(long contactId)
        {
            using (var cmd = new SQLiteCommand("DELETE FROM emails WHERE contact=@Id; " +
                               "DELETE FROM contacts WHERE id=@Id;", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", contactId);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Maps the first contacts_view row for the id through DataReaderToContact. When no row
        /// matches, it returns the Contact created at the top, with its default values.
        /// </summary>
        public Contact ContactLoad(long contactId)
        {
            using (var contact = new Contact())
            {
                using (var cmd = new SQLiteCommand("SELECT id, first_name, last_name, email1, email2, email3, company, entry_id FROM contacts_view WHERE id=@Id;",
                                                   AddinModule.CurrentInstance.SqLiteConnection))
                {
                    cmd.Parameters.AddWithValue("@Id", contactId);
                    using (SQLiteDataReader dR = cmd.ExecuteReader())
                    {
                        // The body returns on the first row read, so the loop acts as an if.
                        while (dR != null && dR.Read())
                        {
                            return DataReaderToContact(dR);
                        }
                    }
                }
                return contact;
            }
        }

        /// <summary>
        /// Same lookup as above, keyed by the Outlook EntryID stored in contacts.entry_id. If
        /// several rows share that EntryID, the first one read wins.
        /// </summary>
        public Contact ContactLoad(string entryId)
        {
            using (var contact = new Contact())
            {
                using (var cmd = new SQLiteCommand("SELECT id, first_name, last_name, email1, email2, email3, company, entry_id FROM contacts_view WHERE entry_id=@entryId;",
                                                   AddinModule.CurrentInstance.SqLiteConnection))
                {
                    cmd.Parameters.AddWithValue("@entryId", entryId);
                    using (SQLiteDataReader dR = cmd.ExecuteReader())
                    {
                        while (dR != null && dR.Read())
                        {
                            return DataReaderToContact(dR);
                        }
                    }
                }
                return contact;
            }
        }

        /// <summary>
        /// Creates and saves a new Outlook contact from the given Contact and returns its EntryID.
        /// Returns null when CreateItem does not yield a ContactItem. Nothing is written to SQLite
        /// here.
        /// </summary>
        public string ContactSaveToOutlook(Contact contact)
        {
            var contactItem = AddinModule.CurrentInstance.OutlookApp.CreateItem(OlItemType.olContactItem) as ContactItem;
            if (contactItem != null)
            {
                contactItem.FirstName = contact.FirstName;
                contactItem.LastName = contact.LastName;
                contactItem.Email1Address = contact.Email1Address;
                contactItem.Email2Address = contact.Email2Address;
                contactItem.Email3Address = contact.Email3Address;
                contactItem.CompanyName = contact.CompanyName;
                contactItem.Save();
                // The EntryID is taken after Save and kept as a string, so the COM reference can
                // be released before returning.
                string entryId = contactItem.EntryID;
                Utils.ReleaseComObject(contactItem);
                return entryId;
            }
            return null;
        }

        /// <summary>
        /// Records one sent message. Every recipient address already in emails gets its count
        /// raised and a just-sent rating. Unknown addresses are staged and written at once as new
        /// contacts.
        /// </summary>
        public void ContactSendMail(MailItem mailItem)
        {
            using (var emails = new DataTable())
            {
                emails.Columns.Add("id");
                emails.Columns.Add("last_email");
                emails.Columns.Add("rating");
                emails.Columns.Add("mail_count");
                Utils.Log("Sended " + mailItem.Subject);
                // Outlook collections are 1-based, so the loop runs from 1 to Count.
                Recipients recipients = mailItem.Recipients;
                if (recipients != null)
                {
                    for (int i = 1; i <= recipients.Count; i++)
                    {
                        Recipient recipient = recipients[i];
                        var email = Utils.GetAddress(recipient);
                        var name = recipient.Name;

                        // The same table is reused for every recipient, so it is cleared before
                        // each fill.
                        emails.Clear();
                        // The address is compared case-insensitively for ASCII. Every matching
                        // row is updated.
                        using (var cmd = new SQLiteCommand("SELECT id, last_email, rating, mail_count FROM emails WHERE email = @Email COLLATE NOCASE;", AddinModule.CurrentInstance.SqLiteConnection))
                        {
                            cmd.Parameters.AddWithValue("@Email", email);
                            using (var adapter = new SQLiteDataAdapter(cmd))
                            {
                                adapter.Fill(emails);
                            }
                        }

                        // Example: a stored mail_count of 4 becomes 5. With both dates set to now,
                        // RatingCount gives 1000 * 5 / (0 + 7), about 714.3.
                        if (emails.Rows.Count > 0)
                        {
                            // All matching rows for this recipient are updated inside one
                            // transaction, committed after the loop.
                            SQLiteTransaction trans = AddinModule.CurrentInstance.SqLiteConnection.BeginTransaction();
                            using (var cmd = new SQLiteCommand("UPDATE emails SET mail_count=@Count, last_email=@LastEmail, rating=@Rating WHERE id=@Id; ", AddinModule.CurrentInstance.SqLiteConnection))
                            {
                                for (int r = 0; r < emails.Rows.Count; r++)
                                {
                                    int mailCount;
                                    // A NULL mail_count, as left by the insert in UpdateEmail, is
                                    // taken as no earlier mail, so the count starts at 1.
                                    if (!(emails.Rows[r]["mail_count"] is DBNull))
                                    {
                                        mailCount = Convert.ToInt32(emails.Rows[r]["mail_count"]) + 1;

                                    }
                                    else
                                    {
                                        mailCount = 1;
                                    }
                                    // Passing DateTime.Now for both dates makes the day gap zero,
                                    // which gives the highest rating this count can reach.
                                    double rating = RatingCount(mailCount, DateTime.Now, DateTime.Now);
                                    cmd.Parameters.AddWithValue("@Id", Convert.ToInt64(emails.Rows[r]["id"]));
                                    cmd.Parameters.AddWithValue("@LastEmail", DateTime.Now);
                                    cmd.Parameters.AddWithValue("@Count", mailCount);
                                    cmd.Parameters.AddWithValue("@Rating", rating);
                                    cmd.ExecuteNonQuery();
                                    Utils.Log("Update recipient " + email + ". Set rating " + rating + ", mail count now " + mailCount);
                                }
                            }
                            trans.Commit();
                        }
                        else
                        {
                            // save=true makes NewEmailToDataTable call DataTableToDB. That writes
                            // every row staged at the time, not only this one, and then clears the
                            // table.
                            NewEmailToDataTable(name, email, DateTime.Now, true);
                        }
                        if (recipient != null)
                        {
                            Utils.ReleaseComObject(recipient);
                        }
                    }
                    Utils.ReleaseComObject(recipients);
                }
            }
        }

        /// <summary>
        /// Dispose pattern: Cleanup releases the staging table, and the finalizer is suppressed
        /// because nothing is left for it to do.
        /// </summary>
        public void Dispose()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns contacts with an email whose favorite column is 1, highest rating first.
        /// Contacts flagged IgnoreBoth or IgnoreFavorite are skipped.
        /// </summary>
        public ContactList Favorites()
        {
            Stopwatch timer = Stopwatch.StartNew();
            ContactList contactList = new ContactList();
            // The join condition sits in WHERE, so only contacts with at least one email row
            // appear, one row per matching email. LIMIT counts these joined rows, not distinct
            // contacts, before AddUnique sees them.
            using (var cmd = new SQLiteCommand("SELECT contacts_view.id, first_name, last_name, email1, email2, email3, company, entry_id, emails.email " +
                                               "FROM contacts_view " +
                                               "LEFT JOIN emails " +
                                               "WHERE contacts_view.id=emails.contact and emails.favorite=1 and not contacts_view.ignore=@IgnoreBoth and not contacts_view.ignore=@IgnoreFavorite " +
                                               "ORDER BY emails.rating DESC " +
                                               "LIMIT @Limit;",
                                               AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Limit", Config.FavoritesContactsNumber);
                cmd.Parameters.AddWithValue("@IgnoreBoth", Contact.ContactIgnore.IgnoreBoth);
                cmd.Parameters.AddWithValue("@IgnoreFavorite", Contact.ContactIgnore.IgnoreFavorite);
                using (SQLiteDataReader dR = cmd.ExecuteReader())
                {
                    while (dR != null && dR.Read())
                    {
                        contactList.AddUnique(DataReaderToContact(dR));
                    }
                }
            }
            Utils.Log("Favorites " + timer.ElapsedMilliseconds + "ms");
            return contactList;
        }

        /// <summary>
        /// Word search: each distinct word narrows the result of the word before it, so every word
        /// must match some field of a contact.
        /// </summary>
        public ContactList Find(string inputString)
        {
            Stopwatch timer = Stopwatch.StartNew();
            // Example: "ann  lee ann" splits to ann, empty, lee, ann. Remove drops the first empty
            // entry, sorting gives ann, ann, lee, and the loop below leaves ann, lee.
            List<string> parsedInput = new List<string>(inputString.Split(' '));
            parsedInput.Remove(string.Empty);
            parsedInput.Sort();
            // i moves on only when the next entry differs, so after sorting each run of equal
            // words shrinks to one entry.
            for (int i = 0; i < parsedInput.Count - 1;)
                if (parsedInput[i] == parsedInput[i + 1])
                    parsedInput.RemoveAt(i);
                else
                    i++;
            bool andFlag = false;


            ContactList contacts = new ContactList();
            Utils.Log("\nFind " + inputString);
            foreach (string key in parsedInput)
            {
                StringBuilder query = new StringBuilder();
                // Names and company must start with the word (key%), while email addresses may
                // contain it anywhere (%key%).
                query.Append("SELECT contacts_view.id, first_name, last_name, email1, email2, email3, company, entry_id, emails.email FROM contacts_view LEFT JOIN emails ON contacts_view.id=emails.contact " +
                          "WHERE (first_name LIKE @Key OR last_name LIKE @Key OR email1 LIKE @FullKey OR email2 LIKE @FullKey OR email3 LIKE @FullKey OR company LIKE @Key)");

                // for next iter contains id in list
                if (andFlag)
                {
                    // From the second word on, the query is limited to the ids found so far, and
                    // the list is emptied to receive the narrowed rows. The ids are longs read
                    // from the database and joined into the SQL text.
                    query.Append(" AND contacts_view.id IN (" + string.Join(",", contacts.ContactIdArray()) + ")");
                    contacts.Clear();
                }

                query.Append(" ORDER BY emails.rating DESC");
                var cmd = new SQLiteCommand(query.ToString(), AddinModule.CurrentInstance.SqLiteConnection);
                // SQLite LIKE ignores case for ASCII letters by default, so "Ann" and "ann" match
                // the same rows.
                cmd.Parameters.AddWithValue("@Key", key + "%");
                cmd.Parameters.AddWithValue("@FullKey", "%" + key + "%");

                using (SQLiteDataReader dR = cmd.ExecuteReader())
                {
                    while (dR != null && dR.Read())
                    {
                        // Each joined row is appended with Add, one call per email row, unlike the
                        // AddUnique used by the list queries.
                        contacts.Add(DataReaderToContact(dR));
                    }
                }
                cmd.Dispose();
                // Set after the first pass so that every later word filters by the ids collected
                // so far.
                andFlag = true;
            }
            Utils.Log("Find " + timer.ElapsedMilliseconds + "ms");
            return contacts;
        }

        /// <summary>
        /// Returns the highest-rated addresses without checking the favorite flag. The ignore
        /// filter and the row limit work as in Favorites, with Config.FrequentContactsNumber as the
        /// limit.
        /// </summary>
        public ContactList Frequent()
        {
            Stopwatch timer = Stopwatch.StartNew();
            ContactList contactList = new ContactList();
            using (var cmd = new SQLiteCommand("SELECT contacts_view.id, first_name, last_name, email1, email2, email3, company, entry_id, emails.email " +
                                               "FROM emails LEFT JOIN contacts_view " +
                                               "WHERE contacts_view.id=emails.contact and not contacts_view.ignore=@IgnoreBoth and not contacts_view.ignore=@IgnoreFavorite " +
                                               "ORDER BY emails.rating DESC " +
                                               "LIMIT @Limit;",
                                               AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Limit", Config.FrequentContactsNumber);
                cmd.Parameters.AddWithValue("@IgnoreBoth", Contact.ContactIgnore.IgnoreBoth);
                cmd.Parameters.AddWithValue("@IgnoreFavorite", Contact.ContactIgnore.IgnoreFavorite);
                using (SQLiteDataReader dR = cmd.ExecuteReader())
                {
                    while (dR != null && dR.Read())
                    {
                        contactList.AddUnique(DataReaderToContact(dR));
                    }
                }
            }
            Utils.Log("Frequent " + timer.ElapsedMilliseconds + "ms");
            return contactList;
        }

        /// <summary>
        /// When no row has the id, ExecuteScalar returns null, which passes the DBNull check and
        /// becomes 0 through Convert.ToInt32. A stored value is cast straight to ContactIgnore.
        /// </summary>
        public Contact.ContactIgnore GetContactIgnore(long id)
        {
            using (var cmd = new SQLiteCommand("SELECT ignore from contacts WHERE id=@Id; ", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                object res = cmd.ExecuteScalar();
                if (!(res is DBNull))
                {
                    return (Contact.ContactIgnore) Convert.ToInt32(res);
                }
                return Contact.ContactIgnore.None;
            }
        }

        /// <summary>
        /// Returns the field (1 to 3) of the email whose favorite column is 1, or -1 when ignored
        /// is true. When no row matches, the null scalar converts to 0.
        /// </summary>
        public short GetFavoriteEmailField(long contactId, bool ignored = false)
        {
            using (var cmd = new SQLiteCommand("SELECT field FROM emails WHERE contact=@Id and favorite=@State", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", contactId);
                if (ignored)
                {
                    cmd.Parameters.AddWithValue("@State", -1);
                }
                else
                {
                    cmd.Parameters.AddWithValue("@State", 1);
                }
                return Convert.ToInt16(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Returns the most recently mailed addresses first, ordered by last_email and limited by
        /// Config.RecentContactsNumber. Contacts flagged IgnoreBoth or IgnoreRecent are left out.
        /// </summary>
        public ContactList Recent()
        {
            Stopwatch timer = Stopwatch.StartNew();
            ContactList contactList = new ContactList();
            using (var cmd = new SQLiteCommand("SELECT contacts_view.id, first_name, last_name, email1, email2, email3, company, entry_id, emails.email " +
                                               "FROM contacts_view LEFT JOIN emails " +
                                               "WHERE contacts_view.id=emails.contact and not contacts_view.ignore=@IgnoreBoth and not contacts_view.ignore=@IgnoreRecent " +
                                               "ORDER BY emails.last_email DESC " +
                                               "LIMIT @Limit;",
                                               AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Limit", Config.RecentContactsNumber);
                cmd.Parameters.AddWithValue("@IgnoreBoth", Contact.ContactIgnore.IgnoreBoth);
                cmd.Parameters.AddWithValue("@IgnoreRecent", Contact.ContactIgnore.IgnoreRecent);

                using (SQLiteDataReader dR = cmd.ExecuteReader())
                {
                    while (dR != null && dR.Read())
                    {
                        contactList.AddUnique(DataReaderToContact(dR));
                    }
                }
            }
            Utils.Log("Recent " + timer.ElapsedMilliseconds + "ms");
            return contactList;
        }

        /// <summary>
        /// Writes the enum into contacts.ignore. The list queries compare that column with
        /// IgnoreBoth and with the flag for their own list.
        /// </summary>
        public void SetContactIgnore(long id, Contact.ContactIgnore state)
        {
            using (var cmd = new SQLiteCommand("UPDATE contacts SET ignore=@Ignore WHERE id=@Id; ", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                cmd.Parameters.AddWithValue("@Ignore", state);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Clears the favorite mark on every email of the contact, then sets state on one field.
        /// The subquery has no ORDER BY, so the field comes from whichever row it returns first.
        /// </summary>
        public void SetFavoriteEmail(long id, EmailFavoriteState state)
        {
            // Clearing first leaves at most one field marked per contact once the second update
            // has run.
            using (var cmd = new SQLiteCommand("UPDATE emails SET favorite=NULL WHERE contact=@Id; ", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                cmd.ExecuteNonQuery();
            }

            using (var cmd = new SQLiteCommand("UPDATE emails SET favorite=@State WHERE field=(select field from emails where contact=@Id limit 1) and contact=@Id;", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                cmd.Parameters.AddWithValue("@State", state);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same two updates as the overload above, sent as one batched command, with the target
        /// field given by the caller.
        /// </summary>
        public void SetFavoriteEmail(long id, short field, EmailFavoriteState state)
        {
            using (var cmd = new SQLiteCommand("UPDATE emails SET favorite=NULL WHERE contact=@Id; " +
                                               "UPDATE emails SET favorite=@State WHERE field=@Field and contact=@Id;",
                                               AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                cmd.Parameters.AddWithValue("@Field", field);
                cmd.Parameters.AddWithValue("@State", state);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Recomputes the rating of every email with a positive rating from its stored count and
        /// the days since its last mail. Ratings therefore fall as time passes without new mail.
        /// </summary>
        public void UpdateRating()
        {
            Stopwatch timer = Stopwatch.StartNew();
            using (var emails = new DataTable())
            {
                emails.Columns.Add("id");
                emails.Columns.Add("last_email");
                emails.Columns.Add("rating");
                emails.Columns.Add("mail_count");

                // Rows with a rating of 0 or NULL are skipped, such as staged contact addresses
                // that were never mailed.
                using (var getCmd = new SQLiteCommand("SELECT id, last_email, rating, mail_count FROM emails WHERE rating > 0;", AddinModule.CurrentInstance.SqLiteConnection))
                {
                    using (var adapter = new SQLiteDataAdapter(getCmd))
                    {
                        adapter.Fill(emails);
                    }
                }

                // smaller rating for contacts with 0 recipient on latest month
                
                {
                    // One transaction around all updates stops SQLite from committing each UPDATE
                    // on its own.
                    SQLiteTransaction trans = AddinModule.CurrentInstance.SqLiteConnection.BeginTransaction();
                    using (var cmd = new SQLiteCommand("UPDATE emails SET rating=@Rating WHERE id=@Id; ", AddinModule.CurrentInstance.SqLiteConnection))
                    {
                        for (int r = 0; r < emails.Rows.Count; r++)
                        {
                            // Convert.ToInt32 and Convert.ToDateTime throw on DBNull, so a NULL
                            // count or date on a positively rated row stops the loop before
                            // Commit.
                            int mailCount = Convert.ToInt32(emails.Rows[r]["mail_count"]);
                            // Example: mail_count 10 with a last email 23 days ago gives 1000 * 10
                            // / (23 + 7), about 333.3. The same count mailed today gives about
                            // 1428.6.
                            double rating = RatingCount(mailCount, DateTime.Now, Convert.ToDateTime(emails.Rows[r]["last_email"]));
                            cmd.Parameters.AddWithValue("@Id", Convert.ToInt64(emails.Rows[r]["id"]));
                            cmd.Parameters.AddWithValue("@Rating", rating);
                            cmd.ExecuteNonQuery();
                            Utils.Log("Update rating for id " + emails.Rows[r]["id"] + ", mail count " + mailCount + ", last email at " + emails.Rows[r]["last_email"] + ", rating " + rating);
                        }
                    }
                    trans.Commit();
                }
            }

            Utils.Log("Update rating " + timer.ElapsedMilliseconds + "ms");
        }

        /// <summary>
        /// Adds an Outlook contact only when its EntryID is not stored yet. The item is staged and
        /// flushed at once, which also writes any other rows staged at the time.
        /// </summary>
        internal void ContactItemAdd(object item)
        {
            var contactItem = item as ContactItem;
            if ((contactItem != null) && !ContactItemExist(contactItem))
            {
                ContactItemToDataTable(contactItem);
                DataTableToDB();
            }
        }

        /// <summary>
        /// With no matching row, the null scalar becomes 0 through Convert.ToInt64, so the method
        /// returns false.
        /// </summary>
        private bool ContactItemExist(ContactItem contactItem)
        {
            using (var cmd = new SQLiteCommand("SELECT id FROM contacts WHERE entry_id=@EntryId", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@EntryId", contactItem.EntryID);
                if ((Convert.ToInt64(cmd.ExecuteScalar()) > 0))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Syncs an Outlook contact into SQLite. With id 0 the contact is looked up by EntryID, and
        /// if id is still 0 it is added as new. Otherwise names and company are rewritten, and
        /// address slots 1 to 3 are passed to UpdateEmail with their field numbers.
        /// </summary>
        internal void ContactUpdate(object item, long id = 0)
        {
            var contactItem = item as ContactItem;
            if (contactItem != null)
            {
                // Search by EntryId
                if (id == 0)
                {
                    using (var cmd = new SQLiteCommand("SELECT id FROM contacts WHERE entry_id=@EntryId", AddinModule.CurrentInstance.SqLiteConnection))
                    {
                        cmd.Parameters.AddWithValue("@EntryId", contactItem.EntryID);
                        // An EntryID that is not found yields null, so id stays 0.
                        id = Convert.ToInt64(cmd.ExecuteScalar());
                    }
                }
                // Update contact information
                if (id != 0)
                {
                    using (var cmd = new SQLiteCommand("UPDATE contacts SET first_name=@FirstName, last_name=@LastName, company=@Company, entry_id=@EntryId WHERE id=@Id; ", AddinModule.CurrentInstance.SqLiteConnection))
                    {
                        cmd.Parameters.AddWithValue("@Id", id);
                        cmd.Parameters.AddWithValue("@FirstName", contactItem.FirstName);
                        cmd.Parameters.AddWithValue("@LastName", contactItem.LastName);
                        cmd.Parameters.AddWithValue("@Company", contactItem.CompanyName);
                        cmd.Parameters.AddWithValue("@EntryId", contactItem.EntryID);
                        cmd.ExecuteNonQuery();
                    }

                    // Update or insert or delete email addresses
                    UpdateEmail(contactItem.Email1Address, id, 1);
                    UpdateEmail(contactItem.Email2Address, id, 2);
                    UpdateEmail(contactItem.Email3Address, id, 3);
                }
                else
                {
                    ContactItemAdd(item);
                }
            }
        }

        /// <summary>
        /// Counts restricted mail items across all stores, recursing through each store's mail
        /// folders. A store that throws is logged and skipped, so the total covers the remaining
        /// stores.
        /// </summary>
        internal int CountSentMails()
        {
            int allCount = 0;

            Stores stores = AddinModule.CurrentInstance.Session.Stores;
            if (stores != null)
            {
                for (int i = 1; i <= stores.Count; i++)
                {
                    try
                    {
                        Store store = stores[i];
                        if (store != null)
                        {
                            var theRootFolder = store.GetRootFolder() as Folder;
                            if (theRootFolder != null)
                            {
                                allCount += CountMailFolder(theRootFolder);
                                Utils.ReleaseComObject(theRootFolder);
                            }
                            Utils.ReleaseComObject(store);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.Log("CountSentMails exception: " + ex.Message);
                    }
                }
                Utils.ReleaseComObject(stores);
            }
            return allCount;
        }

        /// <summary>
        /// Rebuilds the schema from scratch by dropping the existing tables, view and indexes, so
        /// all stored contacts, counts and ratings are lost. The staging table is replaced
        /// afterwards.
        /// </summary>
        internal void CreateDB()
        {
            var cmd = AddinModule.CurrentInstance.SqLiteConnection.CreateCommand();

            StringBuilder sb = new StringBuilder();
            sb.Append("DROP TABLE IF EXISTS emails;");
            sb.Append("DROP TABLE IF EXISTS contacts;");
            sb.Append("DROP VIEW IF EXISTS contacts_view;");
            sb.Append("DROP INDEX IF EXISTS emails_contact_index;");
            sb.Append("DROP INDEX IF EXISTS emails_le_index;");
            sb.Append("DROP INDEX IF EXISTS emails_rating;");

            // ignore is NOT NULL with default 0, so each new contact starts at 0 until
            // SetContactIgnore changes it.
            sb.Append("CREATE TABLE contacts (" +
                            "id INTEGER PRIMARY KEY AUTOINCREMENT," +
                            "first_name VARCHAR(255)," +
                            "last_name VARCHAR(255)," +
                            "company VARCHAR(255)," +
                            "entry_id VARCHAR(64), " +
                            "ignore INTEGER NOT NULL DEFAULT 0 " +
                            ");");
            // One row per contact address. field holds the Outlook slot 1 to 3, and favorite holds
            // an EmailFavoriteState value or NULL.
            sb.Append("CREATE TABLE emails (" +
                            "id INTEGER PRIMARY KEY AUTOINCREMENT,"  +
                            "contact INTEGER NOT NULL," +
                            "email VARCHAR(255)," +
                            "field INTEGER," +
                            "mail_count INTEGER," +
                            "last_email DATETIME," +
                            "rating DOUBLE," +
                            "favorite BOOLEAN, " +
                            "FOREIGN KEY(contact) REFERENCES contacts(id)" +
                            ");");
            // Pivots up to three email rows per contact into email1, email2 and email3 by field. A
            // contact with two rows for the same field appears once per combination.
            sb.Append("CREATE VIEW contacts_view as " +
                            "SELECT contacts.first_name,contacts.last_name," +
                            "emails1.email as email1,emails2.email as email2,emails3.email as email3," +
                            "contacts.company,contacts.entry_id,contacts.id, contacts.ignore " +
                            "FROM contacts " +
                            "LEFT OUTER JOIN emails as emails1 ON contacts.id = emails1.contact and emails1.field=1 " +
                            "LEFT OUTER JOIN emails as emails2 ON contacts.id = emails2.contact and emails2.field=2 " +
                            "LEFT OUTER JOIN emails as emails3 ON contacts.id = emails3.contact and emails3.field=3;");
            // The indexes support contact lookups, the last_email ordering used by Recent and the
            // rating ordering used by Favorites and Frequent.
            sb.Append("CREATE INDEX emails_contact_index ON emails(contact);" +
                        "CREATE INDEX emails_le_index ON emails(last_email);" +
                        "CREATE INDEX emails_rating ON emails(rating);");

            cmd.CommandText = sb.ToString();
            cmd.ExecuteNonQuery();
            CreateDataTable();
        }

        /// <summary>
        /// Writes the staging table in one transaction. A first pass writes one contacts row per
        /// staged contact, a second pass writes one emails row per staged address, and the table is
        /// then cleared.
        /// </summary>
        internal void DataTableToDB()
        {
            // Ids are assigned here, counting up from the current maximum, so the second pass can
            // point email rows at contacts written in the first pass.
            long lastContactId = 0;

            using (var cmd = new SQLiteCommand("SELECT MAX(id) FROM contacts;", AddinModule.CurrentInstance.SqLiteConnection))
            {
                var res = cmd.ExecuteScalar();
                if (!(res is DBNull))
                {
                    lastContactId = Convert.ToInt64(res);
                }
            }

            // A single transaction covers both passes, so SQLite does not commit each insert on
            // its own.
            SQLiteTransaction trans = AddinModule.CurrentInstance.SqLiteConnection.BeginTransaction();
            SQLiteCommand cmdContacts = new SQLiteCommand(AddinModule.CurrentInstance.SqLiteConnection);
            cmdContacts.CommandText = "insert into contacts (id, entry_id, first_name, last_name, company) values (@id, @entry_id, @first_name, @last_name, @company);";
            SQLiteCommand cmdEmails = new SQLiteCommand(AddinModule.CurrentInstance.SqLiteConnection);
            cmdEmails.CommandText = "insert into emails (contact, email, field, mail_count, last_email, rating) values (@contact, @email, @field, @mail_count, @last_email, @rating);";

            int totalCount = _emailDataTable.Rows.Count;
            Dictionary<string, int> tmpContacts = new Dictionary<string, int>();

            // Example: MAX(id) is 10, with rows A1 and A2 for one contact with EntryID E and a
            // mailed address M. The rows get ids 11, 12 and 13: contact 11 is inserted for E, row
            // 12 inserts nothing, and M becomes contact 13 holding only a first name.
            for (int i = 0; i < totalCount; i++)
            {
                var idParam = cmdContacts.Parameters.Add("@id", DbType.Int32);
                var entryIdParam = cmdContacts.Parameters.Add("@entry_id", DbType.String);
                var firstNameParam = cmdContacts.Parameters.Add("@first_name", DbType.String);
                var lastNameParam = cmdContacts.Parameters.Add("@last_name", DbType.String);
                var companyParam = cmdContacts.Parameters.Add("@company", DbType.String);
                
                string entryId = Convert.ToString(_emailDataTable.Rows[i]["entry_id"]);
                // Every row takes an id even when it creates no contact, so the ids of contacts
                // written here can have gaps.
                lastContactId++;
                _emailDataTable.Rows[i]["id"] = lastContactId;
                Utils.Log("Add " + _emailDataTable.Rows[i]["id"] + " " + _emailDataTable.Rows[i]["entry_id"] + " " + _emailDataTable.Rows[i]["first_name"] + " " +
                          _emailDataTable.Rows[i]["last_name"] + " " + _emailDataTable.Rows[i]["company"] + " " + _emailDataTable.Rows[i]["email"] + " " + _emailDataTable.Rows[i]["last_email"] +
                          " " + _emailDataTable.Rows[i]["mail_count"] + " " + _emailDataTable.Rows[i]["rating"]);
                // Convert.ToString on a DBNull entry_id gives an empty string, so rows staged from
                // mail go to the else branch.
                if (entryId != string.Empty)
                {
                    // Only the first row for each EntryID creates the contact, and tmpContacts
                    // maps that EntryID to the id it used.
                    if (!tmpContacts.ContainsKey(entryId))
                    {
                        idParam.Value = _emailDataTable.Rows[i]["id"];
                        entryIdParam.Value = _emailDataTable.Rows[i]["entry_id"];
                        firstNameParam.Value = _emailDataTable.Rows[i]["first_name"];
                        lastNameParam.Value = _emailDataTable.Rows[i]["last_name"];
                        companyParam.Value = _emailDataTable.Rows[i]["company"];
                        cmdContacts.ExecuteNonQuery();
                        tmpContacts.Add(entryId, Convert.ToInt32(_emailDataTable.Rows[i][0]));
                    }
                }
                else
                {
                    // A row without an EntryID creates its own contact, with the recipient name as
                    // first_name and the other columns left unset.
                    idParam.Value = _emailDataTable.Rows[i]["id"];
                    firstNameParam.Value = _emailDataTable.Rows[i]["first_name"];
                    cmdContacts.ExecuteNonQuery();
                }
            }

            for (int i = 0; i < totalCount; i++)
            {
                var contactParam = cmdEmails.Parameters.Add("@contact", DbType.Int32);
                var emailParam = cmdEmails.Parameters.Add("@email", DbType.String);
                var fieldParam = cmdEmails.Parameters.Add("@field", DbType.Int32);
                var mailCountParam = cmdEmails.Parameters.Add("@mail_count", DbType.Int32);
                var lastEmailParam = cmdEmails.Parameters.Add("@last_email", DbType.DateTime);
                var ratingParam = cmdEmails.Parameters.Add("@rating", DbType.Double);

                string entryId = Convert.ToString(_emailDataTable.Rows[i]["entry_id"]);
                // Addresses of Outlook contacts attach to the id that tmpContacts holds for their
                // EntryID. An empty EntryID is never a key, so mailed addresses attach to their
                // own row id. Rows with no email add no emails row.
                if (tmpContacts.ContainsKey(entryId) && !(_emailDataTable.Rows[i]["email"] is DBNull))
                {
                    contactParam.Value = tmpContacts[entryId];
                    emailParam.Value = _emailDataTable.Rows[i]["email"];
                    // A DBNull email_field leaves the field parameter without a new value.
                    if (!(_emailDataTable.Rows[i]["email_field"] is DBNull))
                    {
                        fieldParam.Value = Convert.ToInt32(_emailDataTable.Rows[i]["email_field"]);
                    }
                    lastEmailParam.Value = Convert.ToDateTime(_emailDataTable.Rows[i]["last_email"]);
                    mailCountParam.Value = Convert.ToInt32(_emailDataTable.Rows[i]["mail_count"]);
                    ratingParam.Value = Convert.ToDouble(_emailDataTable.Rows[i]["rating"]);
                    cmdEmails.ExecuteNonQuery();
                }
                else
                {
                    if (!(_emailDataTable.Rows[i]["email"] is DBNull))
                    {
                        contactParam.Value = _emailDataTable.Rows[i]["id"];
                        emailParam.Value = _emailDataTable.Rows[i]["email"];
                        if (!(_emailDataTable.Rows[i]["email_field"] is DBNull))
                        {
                            fieldParam.Value = Convert.ToInt32(_emailDataTable.Rows[i]["email_field"]);
                        }
                        lastEmailParam.Value = Convert.ToDateTime(_emailDataTable.Rows[i]["last_email"]);
                        mailCountParam.Value = Convert.ToInt32(_emailDataTable.Rows[i]["mail_count"]);
                        ratingParam.Value = Convert.ToDouble(_emailDataTable.Rows[i]["rating"]);
                        cmdEmails.ExecuteNonQuery();
                    }
                }
            }

            trans.Commit();

            // Clearing the table keeps the next flush from inserting the same rows again.
            _emailDataTable.Clear();
        }

        /// <summary>
        /// Walks the session's top-level folders and stages contacts from their contact subfolders.
        /// An exception in one folder is logged and the others still run, and each folder is
        /// released in finally.
        /// </summary>
        internal void ProcessContactFolders(ProgressInc progressInc)
        {
            var stores = AddinModule.CurrentInstance.Session.Folders;
            if (stores != null)
            {
                for (int i = 1; i <= stores.Count; i++)
                {
                    MAPIFolder folder = stores[i];
                    try
                    {
                        IterContactFolders(folder, progressInc);
                    }
                    catch (Exception ex)
                    {
                        Utils.Log("ProcessContactFolder, IterContactFolder exception: " + ex.Message);
                    }
                    finally
                    {
                        if (folder != null)
                        {
                            Utils.ReleaseComObject(folder);
                        }
                    }
                }
                Utils.ReleaseComObject(stores);
            }
        }

        /// <summary>
        /// Returns the field of the contact's highest-rated email; ratings of 120 for field 1 and
        /// 300 for field 2 give 2. With no emails the max is NULL, the outer query finds no row,
        /// and the null scalar converts to 0.
        /// </summary>
        internal int RatingEmailField(long id)
        {
            using (var cmd = new SQLiteCommand("SELECT field FROM emails WHERE rating=(select max(rating) from emails where contact=@Id) and contact=@Id;", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                object result = cmd.ExecuteScalar();
                if (!(result is DBNull))
                {
                    return Convert.ToInt32(result);
                }
            }
            return 0; // Email1 field
        }

        /// <summary>
        /// Stages the recipients of the profile's own sent mail from every store. The rows stay in
        /// the staging table until DataTableToDB runs. A store that throws is logged and skipped.
        /// </summary>
        internal void ReadSentMails(ProgressInc progressInc)
        {
            Stores stores = AddinModule.CurrentInstance.Session.Stores;
            if (stores != null)
            {
                Utils.Log("Stores total: " + stores.Count);
                Stopwatch timer = Stopwatch.StartNew();
                for (int i = 1; i <= stores.Count; i++)
                {
                    try
                    {
                        Store store = stores[i];
                        if (store != null)
                        {
                            Utils.Log("+ Read store: " + store.DisplayName);
                            var theRootFolder = store.GetRootFolder() as Folder;
                            if (theRootFolder != null)
                            {
                                MailFolderToDataTable(theRootFolder, progressInc);
                                Utils.ReleaseComObject(theRootFolder);
                            }
                            Utils.ReleaseComObject(store);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utils.Log("ReadSentMails, exception in for" + ex.Message);
                    }
                }
                Utils.ReleaseComObject(stores);
                Utils.Log("Process Outbound mails total: " + timer.ElapsedMilliseconds + "ms");
            }
        }

        /// <summary>
        /// The disposing flag is not consulted, so both paths dispose the table, and only once.
        /// </summary>
        private void Cleanup(bool disposing)
        {
            if (!this._disposed && _emailDataTable != null)
            {
                _emailDataTable.Dispose();
            }
            _disposed = true;
        }

        /// <summary>
        /// Stages one row per non-empty address slot with last_email MinValue, count 0 and rating
        /// 0. A contact with no addresses gets one row with no email, so DataTableToDB still
        /// creates its contacts row. The COM item is released here, so callers must not use it
        /// afterwards.
        /// </summary>
        private void ContactItemToDataTable(ContactItem contactItem)
        {
            if (contactItem != null)
            {
                if (!String.IsNullOrEmpty(contactItem.Email1Address))
                    _emailDataTable.Rows.Add(null, contactItem.EntryID, contactItem.FirstName, contactItem.LastName, contactItem.CompanyName, contactItem.Email1Address, 1, DateTime.MinValue,
                                    0, 0d);
                if (!String.IsNullOrEmpty(contactItem.Email2Address))
                    _emailDataTable.Rows.Add(null, contactItem.EntryID, contactItem.FirstName, contactItem.LastName, contactItem.CompanyName, contactItem.Email2Address, 2, DateTime.MinValue,
                                    0, 0d);
                if (!String.IsNullOrEmpty(contactItem.Email3Address))
                    _emailDataTable.Rows.Add(null, contactItem.EntryID, contactItem.FirstName, contactItem.LastName, contactItem.CompanyName, contactItem.Email3Address, 3, DateTime.MinValue,
                                    0, 0d);
                if (String.IsNullOrEmpty(contactItem.Email3Address) && String.IsNullOrEmpty(contactItem.Email2Address) && String.IsNullOrEmpty(contactItem.Email1Address))
                    _emailDataTable.Rows.Add(null, contactItem.EntryID, contactItem.FirstName, contactItem.LastName, contactItem.CompanyName, null, null, DateTime.MinValue, 0, 0d);
                Utils.ReleaseComObject(contactItem);
            }
        }

        /// <summary>
        /// Counts the restricted items in a mail folder and, recursively, in its subfolders. A
        /// folder whose default item type is not mail returns 0 without visiting its subfolders.
        /// </summary>
        private int CountMailFolder(MAPIFolder theRootFolder)
        {
            if (theRootFolder.DefaultItemType != OlItemType.olMailItem)
            {
                return 0;
            }

            int count = 0;
            Items items = theRootFolder.Items;
            if (items != null)
            {
                Items resultItems = items.Restrict(_itemsRestrictFilter);
                if (resultItems != null)
                {
                    count = resultItems.Count;
                    // Subfolders are visited only when Restrict returned a collection.
                    for (int i = 1; i <= theRootFolder.Folders.Count; i++)
                    {
                        var folder = theRootFolder.Folders[i] as Folder;
                        if (folder != null)
                        {
                            count += CountMailFolder(folder);
                            Utils.ReleaseComObject(folder);
                        }
                    }
                    Utils.ReleaseComObject(resultItems);
                }
                Utils.ReleaseComObject(items);
            }
            return count;
        }

        /// <summary>
        /// Rows are added by position, so the column order must match ContactItemToDataTable and
        /// NewEmailToDataTable, and DataTableToDB reads column 0 as id. Columns.Add with only a
        /// name creates string columns, so dates and numbers are stored as text and parsed back
        /// with Convert.
        /// </summary>
        private void CreateDataTable()
        {
            _emailDataTable = new DataTable();
            _emailDataTable.Columns.Add("id");
            _emailDataTable.Columns.Add("entry_id");
            _emailDataTable.Columns.Add("first_name");
            _emailDataTable.Columns.Add("last_name");
            _emailDataTable.Columns.Add("company");
            _emailDataTable.Columns.Add("email");
            _emailDataTable.Columns.Add("email_field");
            _emailDataTable.Columns.Add("last_email");
            _emailDataTable.Columns.Add("mail_count");
            _emailDataTable.Columns.Add("rating");
        }

        /// <summary>
        /// Maps columns by position, matching the SELECT lists in this class: id, first_name,
        /// last_name, email1, email2, email3, company, entry_id and, in the list queries, the
        /// joined email as column 8. NULL columns fail the type checks and leave the Contact's
        /// defaults.
        /// </summary>
        private Contact DataReaderToContact(SQLiteDataReader dataReaderResult)
        {
            using (Contact contact = new Contact())
            {
                if (dataReaderResult.GetValue(0) is Int64)
                {
                    contact.ContactId = dataReaderResult.GetInt64(0);
                }
                if (dataReaderResult.GetValue(1) is string)
                {
                    contact.FirstName = dataReaderResult.GetString(1);
                }
                if (dataReaderResult.GetValue(2) is string)
                {
                    contact.LastName = dataReaderResult.GetString(2);
                }
                if (dataReaderResult.GetValue(3) is string)
                {
                    contact.Email1Address = dataReaderResult.GetString(3);
                }
                if (dataReaderResult.GetValue(4) is string)
                {
                    contact.Email2Address = dataReaderResult.GetString(4);
                }
                if (dataReaderResult.GetValue(5) is string)
                {
                    contact.Email3Address = dataReaderResult.GetString(5);
                }
                if (dataReaderResult.GetValue(6) is string)
                {
                    contact.CompanyName = dataReaderResult.GetString(6);
                }
                if (dataReaderResult.GetValue(7) is string)
                {
                    contact.EntryId = dataReaderResult.GetString(7);
                }
                // Only the nine-column queries carry the address that produced the row.
                if ((dataReaderResult.FieldCount == 9) && (dataReaderResult.GetValue(8) is string))
                {
                    contact.EmailAddress = dataReaderResult.GetString(8);
                }
                return contact;
            }
        }

        /// <summary>
        /// Scans the subfolders of the given folder, but not the folder's own items. Contact-type
        /// subfolders are read item by item and then searched recursively; other subfolders are
        /// neither read nor descended into.
        /// </summary>
        private void IterContactFolders(MAPIFolder folder, ProgressInc progressInc)
        {
            if (folder != null)
            {
                try
                {
                    Folders subFolders = null;
                    try
                    {
                        // Reading Folders can throw. The error is logged and the folder is treated
                        // as having no subfolders.
                        subFolders = folder.Folders;
                    }
                    catch (Exception ex)
                    {
                        Utils.Log("Exception in IterContactFolders: " + ex.Message);
                    }
                    if (subFolders != null)
                    {
                        for (int i = 1; i <= subFolders.Count; i++)
                        {
                            MAPIFolder subFolder = subFolders[i];
                            if ((subFolder != null) && (subFolder.DefaultItemType == OlItemType.olContactItem))
                            {
                                    Items items = subFolder.Items;
                                    if (items != null)
                                    {
                                        for (int j = 1; j <= items.Count; j++)
                                        {
                                            // A contact folder can hold items of other types, so
                                            // only ContactItem objects are staged.
                                            var sObj = items[j];
                                            //Cast the item as ContactItem
                                            if (sObj != null && sObj is ContactItem)
                                            {
                                                ContactItem contact = (ContactItem) sObj;
                                                ContactItemToDataTable(contact);
                                                // ContactItemToDataTable releases the item, so only
                                                // the progress call follows and the item is not used
                                                // again.
                                                progressInc();
                                            }
                                        }
                                        Utils.ReleaseComObject(items);
                                    }
                                    IterContactFolders(subFolder, progressInc);
                            }
                            if (subFolder != null)
                            {
                                Utils.ReleaseComObject(subFolder);
                            }
                        }
                        Utils.ReleaseComObject(subFolders);
                    }
                }
                catch (Exception ex)
                {
                    Utils.Log(ex);
                }
            }
        }

        /// <summary>
        /// Works like CountMailFolder, but stages the recipients of each restricted mail whose
        /// sender is one of the profile accounts, then recurses into subfolders.
        /// </summary>
        private void MailFolderToDataTable(MAPIFolder theRootFolder, ProgressInc progressInc)
        {
            if (theRootFolder.DefaultItemType != OlItemType.olMailItem)
            {
                return;
            }

            Items items = theRootFolder.Items;
            if (items != null)
            {
                Items resultItems = items.Restrict(_itemsRestrictFilter);
                if (resultItems != null)
                {
                    Utils.Log("Mail folder to datatable, folder " + theRootFolder.Name + ", items " + resultItems.Count);
                    for (int i = 1; i <= resultItems.Count; i++)
                    {
                        var mail = resultItems[i] as MailItem;
                        if (mail != null)
                        {
                            // Restrict has already filtered by sender. This second check compares
                            // the lowercased sender with the lowercased account list.
                            if (_profileAccounts.IndexOf(mail.SenderEmailAddress.ToLower()) != -1)
                            {
                                UpdateDataTableRecords(mail);
                                progressInc();
                            }
                            Utils.ReleaseComObject(mail);
                        }
                    }
                    for (int i = 1; i <= theRootFolder.Folders.Count; i++)
                    {
                        var folder = theRootFolder.Folders[i] as Folder;
                        if (folder != null)
                        {
                            MailFolderToDataTable(folder, progressInc);
                            Utils.ReleaseComObject(folder);
                        }
                    }
                    Utils.ReleaseComObject(resultItems);
                }
                Utils.ReleaseComObject(items);
            }
        }

        /// <summary>
        /// Stages a mailed address as a new row with count 1 and field 1. name must be non-empty,
        /// because its first character is read.
        /// </summary>
        private void NewEmailToDataTable(string name, string address, DateTime sentOn, bool save = false)
        {
          // A SentOn of 4501-01-01 is stored as DateTime.MinValue, which gives a rating close to
          // zero below.
          if (sentOn == new DateTime(4501, 1, 1))
          {
              sentOn = DateTime.MinValue;
          }
          
          // Example: 'Sales Team' in single quotes becomes Sales Team.
          if (name[0] == '\'' && name[name.Length - 1] == '\'')
          {
            name = name.Trim(new[] { '\'' });
          }

            // A display name equal to the address adds nothing, so it is dropped and the new
            // contact gets no first name.
            if (name == address)
            {
              name = null;
            }

            // Example: mail sent 3 days ago gets a rating of 1000 * 1 / (3 + 7) = 100.
            _emailDataTable.Rows.Add(null, null, name, null, null, address, 1, sentOn, 1, RatingCount(1, DateTime.Now, sentOn));

            if (save)
            {
                DataTableToDB();
            }
        }

        /// <summary>
        /// Accounts of types olOtherAccount and olHttp are left out. The others are lowercased so
        /// they compare equal to lowercased senders.
        /// </summary>
        private List<string> OutlookAccountsList()
        {
            List<string> list = new List<string>();
            var accounts = AddinModule.CurrentInstance.Session.Accounts;
            for (int i = 1; i <= accounts.Count; i++)
            {
                var account = accounts[i];
                Utils.Log("Account " + account.DisplayName + " type " + account.AccountType);
                if (account.AccountType != OlAccountType.olOtherAccount && account.AccountType != OlAccountType.olHttp)
                {
                    list.Add(account.SmtpAddress.ToLower());
                }

                Utils.ReleaseComObject(account);
            }
            Utils.ReleaseComObject(accounts);

            return list;
        }

        /// <summary>
        /// Rating = 1000 * mailCount / (days from lastEmail to firstDate + 7), and every caller
        /// passes DateTime.Now as firstDate. The 7 keeps the divisor from being zero when both
        /// dates are equal. For example, mailCount 3 with 7 days elapsed gives 3000 / 14, about
        /// 214.3.
        /// </summary>
        private double RatingCount(int mailCount, DateTime firstDate, DateTime lastEmail)
        {
            return 1000 * mailCount / ((firstDate - lastEmail).TotalDays + 7);
        }

        /// <summary>
        /// For each recipient, the first staging row whose address matches, ignoring case, gets
        /// count + 1, a newer last_email if there is one, and a rating computed against one
        /// timestamp taken per mail. Addresses with no match become new rows.
        /// </summary>
        private void UpdateDataTableRecords(MailItem mail)
        {
            //Update email counters
            DateTime now = DateTime.Now;
            Recipients recipients = mail.Recipients;
            for (int i = 1; i <= recipients.Count; i++)
            {
                Recipient recipient = recipients[i];
                var email = Utils.GetAddress(recipient);
                var name = recipient.Name;

                bool exist = false;
                // Linear scan of the whole staging table per recipient. A staged contact address
                // starts with count 0, so its first mail brings it to 1.
                for (int j = 0; j < _emailDataTable.Rows.Count; j++)
                {
                    if (email.ToLower() == _emailDataTable.Rows[j]["email"].ToString().ToLower())
                    {
                        int mailCount = Convert.ToInt32(_emailDataTable.Rows[j]["mail_count"]) + 1;
                        _emailDataTable.Rows[j]["mail_count"] = mailCount;
                        // last_email changes when it is empty, or when this SentOn is later and is
                        // not 4501-01-01. Staged contact rows start at MinValue, so any later
                        // valid SentOn replaces it.
                        if ((_emailDataTable.Rows[j]["last_email"] == System.DBNull.Value) || ((mail.SentOn != new DateTime(4501, 1, 1)) && (DateTime.Compare(mail.SentOn, Convert.ToDateTime(_emailDataTable.Rows[j]["last_email"])) > 0)))
                        {
                            _emailDataTable.Rows[j]["last_email"] = mail.SentOn;
                        }
                        double rating = RatingCount(mailCount, now, Convert.ToDateTime(_emailDataTable.Rows[j]["last_email"]));
                        _emailDataTable.Rows[j]["rating"] = rating;
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // Not found in _emailDataTable
                    NewEmailToDataTable(name, email, mail.SentOn);
                }
                if (recipient != null)
                {
                    Utils.ReleaseComObject(recipient);
                }
            }
            Utils.ReleaseComObject(recipients);
        }

        /// <summary>
        /// Brings one address slot in line with Outlook. A stored value that differs is replaced by
        /// a delete and an insert, which leaves count, date, rating and favorite NULL. An empty new
        /// value is then deleted again.
        /// </summary>
        private void UpdateEmail(string email, long id, short field)
        {
            using (var cmd = new SQLiteCommand("SELECT email FROM emails WHERE contact=@Id and field=@Field;", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", id);
                cmd.Parameters.AddWithValue("@Field", field);
                object res = cmd.ExecuteScalar();
                // With no row for the slot, ExecuteScalar gives null, which is not DBNull, so a
                // new non-empty address is inserted by the same branch. A stored NULL email skips
                // all changes.
                if (!(res is DBNull))
                {
                    if (email != (string) res)
                    {
                        // Update
                        using (
                            var updCmd =
                                new SQLiteCommand("DELETE FROM emails WHERE field=@Field and contact=@Id; INSERT INTO emails (contact, email, field) values (@Id, @Email, @Field);",
                                                  AddinModule.CurrentInstance.SqLiteConnection))
                        {
                            updCmd.Parameters.AddWithValue("@Id", id);
                            updCmd.Parameters.AddWithValue("@Field", field);
                            updCmd.Parameters.AddWithValue("@Email", email);
                            updCmd.ExecuteNonQuery();
                        }
                    }
                    // Example: stored "a", new value empty. The branch above swaps in an empty row
                    // and this delete removes it, leaving the slot with no row.
                    if (string.IsNullOrEmpty(email))
                    {
                        // Delete
                        using (var delCmd = new SQLiteCommand("DELETE FROM emails WHERE field=@Field and contact=@Id; ",
                                                              AddinModule.CurrentInstance.SqLiteConnection))
                        {
                            delCmd.Parameters.AddWithValue("@Id", id);
                            delCmd.Parameters.AddWithValue("@Field", field);
                            delCmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the field of the contact's most recently mailed address. With no emails, the
        /// null scalar becomes 0.
        /// </summary>
        internal int RecentEmailField(long contactId)
        {
            using (var cmd = new SQLiteCommand("SELECT field FROM emails WHERE contact=@Id order by last_email desc limit 1;", AddinModule.CurrentInstance.SqLiteConnection))
            {
                cmd.Parameters.AddWithValue("@Id", contactId);
                return Convert.ToInt16(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Counts the items in the default Contacts folder only; its subfolders and other stores
        /// are not included.
        /// </summary>
        public int CountContacts()
        {
            int contactsCount = 0;
            var folder = AddinModule.CurrentInstance.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            if (folder != null)
            {
                Items contactItems = folder.Items;
                if (contactItems != null)
                {
                    contactsCount = contactItems.Count;
                    Utils.ReleaseComObject(contactItems);
                }
                Utils.ReleaseComObject(folder);
            }
            return contactsCount;
        }

        /// <summary>
        /// Returns true only when the database file exists and a read from emails succeeds. Any
        /// exception, such as a missing table, is logged and gives false.
        /// </summary>
        public bool CheckDB()
        {
            if (File.Exists(Config.DBPath))
            {
                try
                {
                    using (var cmd = new SQLiteCommand("SELECT field FROM emails desc limit 1;", AddinModule.CurrentInstance.SqLiteConnection))
                    {
                        cmd.ExecuteScalar();
                    }
                }
                catch (Exception ex)
                {
                    Utils.Log("CheckDB fail, exception: " + ex.Message);
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
#pragma warning restore 1591
