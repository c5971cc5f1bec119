// The rules the module and the pane rest on: rating order, search, ignore values, address updates, ids, names, settings, addresses picked.
using System;
using System.Data.SQLite;
using System.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;

namespace SmartContacts.Tests
{
    /// <summary>
    /// Most tests build their addresses from a ten-character Host.Unique value, so the queries
    /// below match only the rows made in that run.
    /// </summary>
    public class RuleTests
    {
        private static long ContactOf(string email)
        {
            return Convert.ToInt64(Host.Scalar("SELECT contact FROM emails WHERE email=@0;", email));
        }

        /// <summary>
        /// MAX over an empty contacts table yields NULL, which the check reads as DBNull, so the
        /// result is 0 and the first new contact is expected to get id 1.
        /// </summary>
        private static long MaxContactId()
        {
            object max = Host.Scalar("SELECT MAX(id) FROM contacts;");
            return max is DBNull ? 0 : Convert.ToInt64(max);
        }

        /// <summary>
        /// List order is kept, so Array.IndexOf on the result gives each contact's rank in Recent
        /// or Frequent.
        /// </summary>
        private static long[] Ids(ContactList list)
        {
            return list.Select(c => c.ContactId).ToArray();
        }

        // Runs the action with Recent and Frequent long enough to hold every contact, then puts the counts back.
        private static void WithLongLists(System.Action action)
        {
            // Both counts are read before the change so the finally block can restore them even
            // when the action throws.
            short recent = Host.Run(() => Config.RecentContactsNumber);
            short frequent = Host.Run(() => Config.FrequentContactsNumber);
            try
            {
                // 30000 still fits in a short; with lists this long, no test contact is dropped
                // for lack of room.
                Host.Run(() => { Config.RecentContactsNumber = 30000; Config.FrequentContactsNumber = 30000; });
                action();
            }
            finally
            {
                Host.Run(() => { Config.RecentContactsNumber = recent; Config.FrequentContactsNumber = frequent; });
            }
        }

        [Fact]
        public void RatingRanksMoreMailsHigherAndAnOlderLastMailLower()
        {
            Host.EnsureDatabase();
            string u = Host.Unique(length: 10);
            string two = "two" + u + "@rate.example", one = "one" + u + "@rate.example";
            string days = "days" + u + "@rate.example", months = "months" + u + "@rate.example";
            // two gets two mails, one gets one, days gets one and months gets two; each address
            // becomes its own contact, so ranks compare contacts.
            foreach (string to in new[] { two, two, one, days, months, months })
            {
                Host.Send(to);
            }
            WithLongLists(() => Host.Run(() =>
            {
                long idTwo = ContactOf(two), idOne = ContactOf(one), idDays = ContactOf(days), idMonths = ContactOf(months);
                long[] before = Ids(Host.Controller.Frequent());
                Assert.True(Array.IndexOf(before, idTwo) >= 0 && Array.IndexOf(before, idTwo) < Array.IndexOf(before, idOne), "two mails rank above one");
                // Both mails to months are still fresh, so its two mails beat one's single mail.
                Assert.True(Array.IndexOf(before, idMonths) < Array.IndexOf(before, idOne), "before re-rating, two months-old mails still rank above one");

                // Time passes since the last mails to "days" and "months", then a sync re-rates.
                foreach (var aged in new[] { Tuple.Create(days, -3), Tuple.Create(months, -60) })
                {
                    // last_email is backdated straight in the emails table through the module's
                    // connection: days by 3 days and months by 60.
                    using (var cmd = new SQLiteCommand("UPDATE emails SET last_email=@Date WHERE email=@Email;", Host.Module.SqLiteConnection))
                    {
                        cmd.Parameters.AddWithValue("@Date", DateTime.Now.AddDays(aged.Item2));
                        cmd.Parameters.AddWithValue("@Email", aged.Item1);
                        cmd.ExecuteNonQuery();
                    }
                }
                // Ranks are compared only after UpdateRating, the step that applies the new dates.
                Host.Controller.UpdateRating();
                long[] after = Ids(Host.Controller.Frequent());
                Assert.True(Array.IndexOf(after, idTwo) >= 0 && Array.IndexOf(after, idTwo) < Array.IndexOf(after, idOne));
                Assert.True(Array.IndexOf(after, idOne) < Array.IndexOf(after, idDays), "a mail three days old ranks below one sent now");
                // One mail sent now must outrank two mails whose last one is 60 days old, so the
                // age of the last mail weighs against the mail count.
                Assert.True(Array.IndexOf(after, idOne) < Array.IndexOf(after, idMonths), "two mails two months old rank below one sent now");
            }));
        }

        [Fact]
        public void FindAndsWordsAcrossNamesCompanyAndAddressesAndFindsNothingWithoutAMatch()
        {
            Host.EnsureDatabase();
            string u = Host.Unique(length: 10);
            // The four contacts are (w1, w2, both), which holds both words; (w1, Other) and (Last,
            // w2), which hold one word each; and a contact with company "w2 Ltd" and address "zz"
            // + w1, which holds both.
            string w1 = "fa" + u, w2 = "fb" + u;
            string both = "both" + u + "@find.example", company = "zz" + w1 + "@find.example";
            Host.SaveContact(w1, w2, both);
            Host.SaveContact(w1, "Other", "first" + u + "@find.example");
            // A contact with only a company and an address, matched by company prefix and by address inside the text.
            ContactItem companyOnly = Host.SaveContact(null, null, null, company, company: w2 + " Ltd");
            Host.SaveContact("Last", w2, "last" + u + "@find.example");
            Host.Run(() =>
            {
                long idBoth = ContactOf(both), idCompany = ContactOf(company);
                // The query puts w2 first and w1 in upper case, yet only the two contacts holding
                // both words come back, so the words are ANDed regardless of order and case.
                // Distinct lets one contact show up more than once without failing the check.
                Assert.Equal(new[] { idBoth, idCompany }.OrderBy(i => i), Ids(Host.Controller.Find(w2 + " " + w1.ToUpper())).Distinct().OrderBy(i => i));
                // The second word matches nothing, so the AND leaves no result.
                Assert.Empty(Host.Controller.Find(w1 + " aa" + u));
                // An empty query returns nothing rather than every contact.
                Assert.Empty(Host.Controller.Find(""));

                // Names stand in as the add-in shows them: no names means the first address, bare in a recipient.
                Contact named = Host.Controller.ContactLoad(idBoth);
                // With names present, the recipient reads "First Last <address>".
                Assert.Equal(w1 + " " + w2 + " <" + both + ">", named.Recipient());
                Contact nameless = Host.Controller.ContactLoad(companyOnly.EntryID);
                Assert.Equal(company, nameless.FullName);
                Assert.Equal(company, nameless.Recipient());
                // An address passed to Recipient comes back bare for a contact without names.
                Assert.Equal("x" + u + "@find.example", nameless.Recipient("x" + u + "@find.example"));
            });
        }

        [Fact]
        public void IgnoreHidesAContactOnlyInItsGroup()
        {
            Host.EnsureDatabase();
            string address = "ignore" + Host.Unique(length: 10) + "@ignore.example";
            Host.Send(address);
            WithLongLists(() => Host.Run(() =>
            {
                Contact contact = Host.Controller.ContactLoad(ContactOf(address));
                // The states end with None, so the contact is left unignored.
                foreach (var state in new[] { Contact.ContactIgnore.IgnoreRecent, Contact.ContactIgnore.IgnoreFavorite, Contact.ContactIgnore.IgnoreBoth, Contact.ContactIgnore.None })
                {
                    contact.Ignore = state;
                    Assert.Equal(state, contact.Ignore);
                    bool inRecent = Ids(Host.Controller.Recent()).Contains(contact.ContactId);
                    bool inFrequent = Ids(Host.Controller.Frequent()).Contains(contact.ContactId);
                    // IgnoreFavorite keeps the contact in Recent but removes it from Frequent,
                    // IgnoreRecent does the reverse, and IgnoreBoth removes it from both.
                    Assert.Equal(state == Contact.ContactIgnore.IgnoreFavorite || state == Contact.ContactIgnore.None, inRecent);
                    Assert.Equal(state == Contact.ContactIgnore.IgnoreRecent || state == Contact.ContactIgnore.None, inFrequent);
                }
            }));
        }

        [Fact]
        public void ContactFromFolderGetsTheNextIdAndAChangeReplacesAndDeletesAddresses()
        {
            Host.EnsureDatabase();
            string u = Host.Unique(length: 10);
            string first = "first" + u + "@change.example", second = "second" + u + "@change.example", renamed = "renamed" + u + "@change.example";
            // Contacts without an address take ids but no address rows, until contact ids run ahead of address ids.
            long max;
            // Blank contacts are added until the largest contact id passes the emails sequence.
            // For example, with contacts at 7 and emails at 9, blanks get ids 8, 9 and 10, and the
            // loop stops at 10. The next contact must then get 11, a value the emails sequence
            // would not give.
            while ((max = MaxContactId()) <= Convert.ToInt64(Host.Scalar("SELECT seq FROM sqlite_sequence WHERE name='emails';")))
            {
                ContactItem blank = Host.SaveContact("Blank", u, null);
                // Each blank takes the previous maximum plus one, so the id comes from the
                // contacts table even when the contact has no address row.
                Assert.Equal(max + 1, Host.Run(() => Host.Controller.ContactLoad(blank.EntryID).ContactId));
            }
            ContactItem item = Host.SaveContact("Change", u, first, second);
            long id = ContactOf(first);
            Assert.Equal(max + 1, id);
            Assert.Equal(id, ContactOf(second));
            // Both addresses are stored as rows under the same contact id.
            Assert.Equal(2L, Convert.ToInt64(Host.Scalar("SELECT COUNT(*) FROM emails WHERE contact=@0;", id)));

            Host.Run(() =>
            {
                // Email1 is replaced and Email2 is cleared on the folder item itself. Saving it
                // must rewrite the contact's address rows.
                item.Email1Address = renamed;
                item.Email2Address = "";
                item.Save();
            });
            // The cleared address's row is deleted rather than kept empty, and its field loads
            // back as null rather than "".
            Assert.Equal(1L, Convert.ToInt64(Host.Scalar("SELECT COUNT(*) FROM emails WHERE contact=@0;", id)));
            Contact changed = Host.Run(() => Host.Controller.ContactLoad(id));
            Assert.Equal(renamed, changed.Email1Address);
            Assert.Null(changed.Email2Address);
        }

        [Fact]
        public void UnknownAddressesFromSentMailBecomeContactsWithoutEntryIdAndTheirDisplayNames()
        {
            Host.EnsureDatabase();
            string u = Host.Unique(length: 10);
            string jane = "jane" + u + "@doe.example", ann = "ann" + u + "@quote.example", bare = "bare" + u + "@bare.example";
            long max = MaxContactId();
            // One recipient string holds a double-quoted name with a comma, a single-quoted name,
            // and a bare address, separated by semicolons.
            Host.Send("\"Doe, Jane\" <" + jane + ">; 'Ann Quote' <" + ann + ">; " + bare);
            Host.Run(() =>
            {
                long[] ids = { ContactOf(jane), ContactOf(ann), ContactOf(bare) };
                // Every id is above the maximum read before sending, so all three are new
                // contacts.
                Assert.All(ids, i => Assert.True(i > max));
                Assert.Equal(3, ids.Distinct().Count());
                Contact doe = Host.Controller.ContactLoad(ids[0]), quote = Host.Controller.ContactLoad(ids[1]), address = Host.Controller.ContactLoad(ids[2]);
                // The whole display name, comma included, goes into FirstName without quotes and
                // is not split into first and last. EntryId stays null because these contacts come
                // from mail, not from a folder.
                Assert.Equal(new[] { "Doe, Jane", null, jane, null }, new[] { doe.FirstName, doe.LastName, doe.Email1Address, doe.EntryId });
                Assert.Equal(new[] { "Ann Quote", null, ann, null }, new[] { quote.FirstName, quote.LastName, quote.Email1Address, quote.EntryId });
                Assert.Equal(new[] { null, null, bare, null }, new[] { address.FirstName, address.LastName, address.Email1Address, address.EntryId });
                // With no names, the bare address stands in as FullName and as the recipient.
                Assert.Equal(bare, address.FullName);
                Assert.Equal(bare, address.Recipient());
            });
        }

        [Fact]
        public void ConfigGivesDefaultsForAbsentValuesAndClampsNegativeCounts()
        {
            string[] names = { "AddinVisible", "RecentContactsNumber", "FrequentContactsNumber", "FavoritesContactsNumber", "ContactPicture", "DefaultExplorerAction", "MinimizedView" };
            // pictureCache is the private contactPictureState field. It is set to its zero enum
            // value before ContactPicture is read and again at the end, so a value held there
            // neither decides the assertion nor outlasts the test.
            var pictureCache = typeof(Config).GetField("contactPictureState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // Config's own key handle: under Mono a second handle to the key, once closed, leaves Config's marked as deleted.
            var key = (RegistryKey)typeof(Config).GetField("RegKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Host.Run(() =>
            {
                {
                    // The values are snapshotted first; an absent value is saved as null so it can
                    // be deleted again afterwards.
                    object[] saved = names.Select(n => key.GetValue(n)).ToArray();
                    try
                    {
                        foreach (string name in names)
                        {
                            key.DeleteValue(name, false);
                        }
                        pictureCache.SetValue(null, Enum.ToObject(pictureCache.FieldType, 0));
                        Assert.True(Config.AddinVisible);
                        // With the values deleted, every count defaults to 5, the add-in is
                        // visible, pictures are shown, the default action is on, and the collapsed
                        // pane shows Recent.
                        Assert.Equal(new short[] { 5, 5, 5 }, new[] { Config.RecentContactsNumber, Config.FrequentContactsNumber, Config.FavoritesContactsNumber });
                        Assert.True(Config.ContactPicture);
                        Assert.True(Config.DefaultAction);
                        Assert.Equal(Consts.ContactGroup.Recent, Config.MinimizedView);

                        // Indexes 1 to 3 are the three contact counts; each is set to -3, and each
                        // must read back as 0.
                        for (int i = 1; i <= 3; i++)
                        {
                            key.SetValue(names[i], -3, RegistryValueKind.DWord);
                        }
                        Assert.Equal(new short[] { 0, 0, 0 }, new[] { Config.RecentContactsNumber, Config.FrequentContactsNumber, Config.FavoritesContactsNumber });
                    }
                    finally
                    {
                        // Each saved value is written back as a DWord, and any value that was
                        // absent before is deleted again.
                        for (int i = 0; i < names.Length; i++)
                        {
                            if (saved[i] == null)
                                key.DeleteValue(names[i], false);
                            else
                                key.SetValue(names[i], saved[i], RegistryValueKind.DWord);
                        }
                        pictureCache.SetValue(null, Enum.ToObject(pictureCache.FieldType, 0));
                    }
                }
            });
        }

        [Fact]
        public void ContactActionsPickTheGroupsAddressInTheListAndInTheCollapsedPane()
        {
            Host.EnsureDatabase();
            string u = Host.Unique(length: 10);
            string favourite = "fav" + u + "@pick.example", frequent = "freq" + u + "@pick.example", recent = "recent" + u + "@pick.example";
            // A single contact holds three addresses. Frequent is then mailed twice and recent
            // once, and recent is mailed last.
            Host.SaveContact("Pick", u, favourite, frequent, recent);
            Host.Send(frequent);
            Host.Send(frequent);
            Host.Send(recent);
            Host.Run(() =>
            {
                Contact contact = Host.Controller.ContactLoad(ContactOf(favourite));
                // Email1, the favourite address, is marked favourite so the Favorites group can
                // pick it.
                contact.SetFavoriteEmail(Contact.EmailField.Email1, ContactController.EmailFavoriteState.Favorite);
                ContactActions actions = Host.Module.ContactActions;
                using (var tree = new TreeList())
                {
                    // The builder makes a child node tagged with the contact under a parent node
                    // tagged with the group, so NodeEmailSearch gets the group from the parent.
                    Func<object, TreeListNode> row = group => tree.AppendNode(new object[1], tree.AppendNode(new object[1], null, group), contact);
                    // Each group picks a different address: Recent takes the one mailed last,
                    // Frequent the one mailed most, and Favorites the flagged one.
                    Assert.Equal(recent, actions.NodeEmailSearch(row(Consts.ContactGroup.Recent)));
                    Assert.Equal(frequent, actions.NodeEmailSearch(row(Consts.ContactGroup.Frequent)));
                    Assert.Equal(favourite, actions.NodeEmailSearch(row(Consts.ContactGroup.Favorites)));

                    // This node has no parent group, so NodeEmailMinimized must take the group
                    // from Config.MinimizedView.
                    TreeListNode collapsed = tree.AppendNode(new object[1], null, contact);
                    Consts.ContactGroup view = Config.MinimizedView;
                    try
                    {
                        Config.MinimizedView = Consts.ContactGroup.Recent;
                        Assert.Equal(recent, actions.NodeEmailMinimized(collapsed));
                        Config.MinimizedView = Consts.ContactGroup.Frequent;
                        Assert.Equal(frequent, actions.NodeEmailMinimized(collapsed));
                        Config.MinimizedView = Consts.ContactGroup.Favorites;
                        Assert.Equal(favourite, actions.NodeEmailMinimized(collapsed));
                    }
                    finally
                    {
                        // The pane setting is restored and the favourite flag removed so neither
                        // outlasts the test.
                        Config.MinimizedView = view;
                        contact.SetFavoriteEmail(Contact.EmailField.Email1, ContactController.EmailFavoriteState.Unfavorite);
                    }
                }
            });
        }
    }
}
