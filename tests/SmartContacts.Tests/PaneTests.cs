// The pane behind the licence check: the first-run build and its rerun from the settings, the grouped view, search,
// the default action and the context menu of a contact row, each driven through the controls' own clicks, keys and
// menu items.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace SmartContacts.Tests
{
    /// <summary>
    /// Exercises the pane's contact list end to end: the first-run build from an emptied database,
    /// stopping that build, rebuilding from the settings, the Recent, Frequent and Favorites
    /// groups, search, the default action and each context-menu command. Mouse input is raised on
    /// the tree at x = 40 through Click, and Menu right-clicks a row and performs one item of the
    /// popup by caption. Reads and writes of the controls go through Host.Run. WaitFor polls on
    /// that thread until a condition holds or five seconds pass. Results are checked in the tree,
    /// the emails and contacts tables, Outlook's session and the add-in's log.
    /// </summary>
    public class PaneTests
    {
        private static void WaitFor(Func<bool> done)
        {
            // Polls every 20 ms and fails with "timed out" once five seconds have passed without
            // the condition holding.
            var watch = Stopwatch.StartNew();
            while (!Host.Run(done))
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
                Thread.Sleep(20);
            }
        }

        // The contact rows under a group header, or at the root (search results) for null.
        private static TreeListNode[] Rows(Host.Pane pane, Consts.ContactGroup? group)
        {
            TreeListNodes nodes = Host.Tree(pane).Nodes;
            if (group != null)
            {
                // A group whose header is absent yields no rows rather than throwing.
                TreeListNode header = nodes.FirstOrDefault(n => Equals(n.Tag, group.Value));
                if (header == null) return new TreeListNode[0];
                nodes = header.Nodes;
            }
            // Keeps only rows tagged with a Contact, so hint rows and headers are not counted as
            // contacts.
            return nodes.Where(n => n.Tag is Contact).ToArray();
        }

        private static TreeListNode Row(Host.Pane pane, Consts.ContactGroup? group, string name)
        {
            // Returns null when no row has that name, which tests use to assert a removal.
            return Host.Run(() => Rows(pane, group).FirstOrDefault(n => ((Contact)n.Tag).FullName == name));
        }

        private static string[] Names(Host.Pane pane, Consts.ContactGroup? group)
        {
            return Host.Run(() => Rows(pane, group).Select(n => ((Contact)n.Tag).FullName).ToArray());
        }

        // Presses, releases and clicks (or double-clicks) a mouse button on the node's row, left of its row buttons.
        private static void Click(TreeList tree, TreeListNode node, MouseButtons button, bool twice = false)
        {
            // Steps down x = 40 in 5 px increments (0 to 9995) to the first y on the node's row,
            // then adds 2 to land inside it. First throws if the row is not on screen.
            int y = Enumerable.Range(0, 2000).Select(i => i * 5).First(i => tree.CalcHitInfo(new Point(40, i)).Node == node) + 2;
            var once = new MouseEventArgs(button, 1, 40, y, 0);
            Host.Raise(tree, "OnMouseDown", once);
            Host.Raise(tree, "OnMouseUp", once);
            Host.Raise(tree, "OnMouseClick", once);
            if (twice)
            {
                // The second press carries a click count of 2 and raises double-click between down
                // and up, as a real double-click does.
                var again = new MouseEventArgs(button, 2, 40, y, 0);
                Host.Raise(tree, "OnMouseDown", again);
                Host.Raise(tree, "OnMouseDoubleClick", again);
                Host.Raise(tree, "OnMouseUp", again);
            }
        }

        // Right-clicks the row (with nothing selected, as after a reload) and returns the context menu on screen.
        private static ContextMenuStrip RightClick(Host.Pane pane, TreeListNode node)
        {
            // Clearing the selection first makes the right-click act on this row alone.
            Host.Tree(pane).Selection.Clear();
            Click(Host.Tree(pane), node, MouseButtons.Right);
            // Reads the strip the private popup menu is showing; a null strip means the
            // right-click opened no menu.
            ContextMenuStrip menu = Host.Field<PopupMenu>(pane.Form.SearchControlPane, "popupMenu").ShownMenu;
            Assert.NotNull(menu);
            return menu;
        }

        // Clicks the context menu item of that caption on the contact's row.
        private static void Menu(Host.Pane pane, Consts.ContactGroup? group, string name, string caption)
        {
            Host.Run(() =>
            {
                ContextMenuStrip menu = RightClick(pane, Row(pane, group, name));
                // The caption must appear exactly once, and the item must be enabled, or the test
                // fails with the caption as its message.
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == caption);
                Assert.True(item.Enabled, caption);
                // Closes the strip before performing the item, as a real click on the item would.
                menu.Close();
                item.PerformClick();
            });
        }

        private static void Search(Host.Pane pane, string text)
        {
            Host.Run(() => Host.Field<ButtonEdit>(pane.Form.SearchControlPane, "searchEdit").Text = text);
            // Waits until no group header remains at the root, meaning the results view has
            // replaced the groups. Clearing the box therefore can't go through this helper; it
            // would time out.
            WaitFor(() => !Host.Tree(pane).Nodes.Any(n => n.Tag is Consts.ContactGroup));
        }

        // Lengthens Frequent and Favorites so the test's contacts are listed whatever else is in them.
        private static void WithLongGroups(Action action)
        {
            short frequent = Host.Run(() => Config.FrequentContactsNumber), favorites = Host.Run(() => Config.FavoritesContactsNumber);
            // 500 is large enough that contacts created by one test appear even if the database
            // already holds many others.
            Host.Run(() => Config.FrequentContactsNumber = Config.FavoritesContactsNumber = 500);
            try { action(); }
            finally { Host.Run(() => { Config.FrequentContactsNumber = frequent; Config.FavoritesContactsNumber = favorites; }); }
        }

        private static bool InDb(string email)
        {
            // Counts rows in the emails table for that address; any match counts as present.
            return Convert.ToInt64(Host.Scalar("SELECT COUNT(*) FROM emails WHERE email='" + email + "'")) > 0;
        }

        // How often the first-run form has saved the data it gathered, as its log tells.
        private static int Saves()
        {
            // Writes the add-in log to a temporary file and deletes it after reading, counting
            // only lines that end with the save message.
            string file = Path.GetTempFileName();
            AddinExpress.OL.Log.Save(file);
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            return lines.Count(line => line.EndsWith("Trying to save collected data."));
        }

        // Drops the tables so the database is unusable, as before the first run, and opens the pane on BlankControl.
        private static Host.Pane OpenBlankPane()
        {
            Host.EnsureDatabase();
            // Readers the add-in leaves open keep their tables locked until they are finalized.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Drops the view before the tables it reads from. The batch ends with SELECT 0 so it
            // yields a scalar for Scalar.
            Host.Scalar("DROP VIEW contacts_view; DROP TABLE emails; DROP TABLE contacts; SELECT 0;");
            var pane = Host.OpenPane();
            // With the tables gone, the pane must open on the blank first-run control rather than
            // the list.
            Assert.IsType<BlankControl>(Host.Run(() => Host.Center(pane.Form)));
            return pane;
        }

        [Fact]
        public void FirstRunBuildsFromContactFoldersAndLastYearsSentMail()
        {
            using (var pane = OpenBlankPane())
            {
                // A build that runs to completion must not log the save-collected-data message, so
                // the count is unchanged afterwards.
                int saves = Saves();
                Host.Run(() => Host.Field<SimpleButton>(Host.Center(pane.Form), "buildButton").PerformClick());
                Assert.Equal(saves, Saves());
                Assert.Same(pane.Form.SearchControlPane, Host.Run(() => Host.Center(pane.Form)));
                // The completed build clears FirstStart, so the next start skips the first-run
                // control.
                Assert.False(Host.Run(() => Config.FirstStart));
                // The list is the UI thread's: a click selects a row and typing searches.
                Host.Run(() => Click(Host.Tree(pane), Rows(pane, Consts.ContactGroup.Frequent)[0], MouseButtons.Left));
                Assert.Equal(1, Host.Run(() => Host.Tree(pane).Selection.Count));
                // "kim" must find the contact read from the default contacts folder.
                Search(pane, "kim");
                Assert.Contains("kim@lee.example", Host.Run(() => Rows(pane, null).Select(n => ((Contact)n.Tag).EmailAddress).ToArray()));
            }
            // Checked after the pane is disposed: both contact folders and mail sent 40 days ago
            // are imported, while mail sent 400 days ago is left out.
            Assert.True(InDb("kim@lee.example"), "default contacts folder");
            Assert.True(InDb("tina@team.example"), "its subfolder");
            Assert.True(InDb("jane@doe.example"), "mail sent 40 days ago");
            Assert.False(InDb("old@past.example"), "mail sent 400 days ago");
        }

        [Fact]
        public void StopSavesWhatWasGatheredAndCloses()
        {
            using (var pane = OpenBlankPane())
            {
                int saves = Saves();
                // Stays null until the timer sees the second stage, so the NotNull check proves
                // Stop was pressed at that point and not earlier or later.
                Stopwatch seen = null;
                // A UI timer ticks while buildButton's click is still running, so it can press
                // Stop on the build form from the same thread.
                var timer = new System.Windows.Forms.Timer { Interval = 20 };
                timer.Tick += (s, e) =>
                {
                    // In the pause after the contacts are read, before the sent mail is.
                    var form = System.Windows.Forms.Application.OpenForms.OfType<FirstStartForm>().FirstOrDefault();
                    if (form == null || !Host.Field<LabelControl>(form, "progressLabel").Text.StartsWith("(2/5)")) return;
                    // Waits a further 200 ms after first seeing stage 2 before pressing Stop.
                    seen = seen ?? Stopwatch.StartNew();
                    if (seen.ElapsedMilliseconds < 200) return;
                    timer.Dispose();
                    Host.Field<SimpleButton>(form, "cancelButton").PerformClick();
                };
                Host.Run(() =>
                {
                    timer.Start();
                    Host.Field<SimpleButton>(Host.Center(pane.Form), "buildButton").PerformClick();
                });
                Assert.NotNull(seen);
                Assert.Empty(Host.Run(() => System.Windows.Forms.Application.OpenForms.OfType<FirstStartForm>().ToArray()));
                Assert.Same(pane.Form.SearchControlPane, Host.Run(() => Host.Center(pane.Form)));
                Assert.False(Host.Run(() => Config.FirstStart));
                // Stop logs exactly one save of what was gathered, unlike a completed build.
                Assert.Equal(saves + 1, Saves());
            }
            // Stopping during stage 2 keeps contacts already read from folders but no sent-mail
            // addresses.
            Assert.True(InDb("tina@team.example"), "contacts gathered before Stop are saved");
            Assert.False(InDb("jane@doe.example"), "sent mail was not read yet");
        }

        [Fact]
        public void SettingsReloadRebuildsTheListAndLeavesItUsable()
        {
            Host.EnsureDatabase();
            using (var pane = Host.OpenPane())
            {
                var errors = new List<Exception>();
                // Collects exceptions the UI thread reports, which would otherwise not fail the
                // test.
                ThreadExceptionEventHandler caught = (s, e) => errors.Add(e.Exception);
                // The list keeps repainting while the database is rebuilt, as it does when a window closes over it.
                var repaint = new System.Windows.Forms.Timer { Interval = 1 };
                // Each 1 ms tick refreshes the tree 20 times, so painting runs throughout the
                // rebuild.
                repaint.Tick += (s, e) => { for (int i = 0; i < 20; i++) Host.Tree(pane).Refresh(); };
                Host.Run(() =>
                {
                    System.Windows.Forms.Application.ThreadException += caught;
                    repaint.Start();
                    // The settings answer itself registers the confirm answer before pressing
                    // reload, because the confirmation opens while the settings dialog is still
                    // modal. Cancel then closes settings without saving.
                    Host.AnswerNextDialog(settings =>
                    {
                        Host.AnswerNextDialog(confirm => confirm.DialogResult = DialogResult.OK);
                        Host.Field<SimpleButton>(settings, "reloadButton").PerformClick();
                        settings.DialogResult = DialogResult.Cancel;
                    });
                    try { Host.Raise(Host.Field<Control>(pane.Form, "settingsButton"), "OnClick", EventArgs.Empty); }
                    finally
                    {
                        // The timer and handler are removed even if the click throws, so they
                        // can't disturb later tests.
                        repaint.Dispose();
                        System.Windows.Forms.Application.ThreadException -= caught;
                    }
                });
                Assert.Empty(errors);
                Assert.Empty(Host.Run(() => System.Windows.Forms.Application.OpenForms.OfType<FirstStartForm>().ToArray()));
                // After the rebuild the list must be back to its three headers in order: Recent,
                // Frequent, Favorites.
                Assert.Equal(new object[] { Consts.ContactGroup.Recent, Consts.ContactGroup.Frequent, Consts.ContactGroup.Favorites },
                    Host.Run(() => Host.Tree(pane).Nodes.Select(n => n.Tag).ToArray()));
                Host.Run(() => Click(Host.Tree(pane), Rows(pane, Consts.ContactGroup.Frequent)[0], MouseButtons.Left));
                Assert.Equal(1, Host.Run(() => Host.Tree(pane).Selection.Count));
            }
        }

        [Fact]
        public void GroupsListRecentFrequentFavoritesAndKeepTheirCollapseState()
        {
            Host.EnsureDatabase();
            string id = Host.Unique("Q"), mailed = "Rita " + id, favourite = "Fay " + id;
            Host.SaveContact("Rita", id, id + "r@pane.example");
            ContactItem fay = Host.SaveContact("Fay", id, id + "f@pane.example");
            // Sending to Rita puts her in Recent and Frequent. Fay is made a favourite but is
            // never mailed.
            Host.Send(mailed + " <" + id + "r@pane.example>");
            Host.Run(() => Host.Controller.SetFavoriteEmail(
                Host.Controller.ContactLoad(fay.EntryID).ContactId, 1, ContactController.EmailFavoriteState.Favorite));
            // Holds the three Config flags in the same order as the headers, so index i pairs each
            // header with its saved state.
            Func<bool>[] collapsed = { () => Config.CollapsedRecent, () => Config.CollapsedFrequent, () => Config.CollapsedFavorites };
            WithLongGroups(() =>
            {
                using (var pane = Host.OpenPane())
                {
                    Assert.Equal(new object[] { Consts.ContactGroup.Recent, Consts.ContactGroup.Frequent, Consts.ContactGroup.Favorites },
                        Host.Run(() => Host.Tree(pane).Nodes.Select(n => n.Tag).ToArray()));
                    Assert.Equal(mailed, Names(pane, Consts.ContactGroup.Recent)[0]);
                    Assert.Contains(mailed, Names(pane, Consts.ContactGroup.Frequent));
                    Assert.Contains(favourite, Names(pane, Consts.ContactGroup.Favorites));
                    Assert.DoesNotContain(mailed, Names(pane, Consts.ContactGroup.Favorites));
                    for (int i = 0; i < 3; i++)
                    {
                        // A click on the header toggles it and saves the state; a reload keeps it; a second click restores it.
                        bool expanded = Host.Run(() => Host.Tree(pane).Nodes[i].Expanded);
                        Host.Run(() => Click(Host.Tree(pane), Host.Tree(pane).Nodes[i], MouseButtons.Left));
                        // The saved collapsed flag equals the state before the click. An expanded
                        // Recent header, clicked, sets CollapsedRecent to true.
                        Assert.Equal(expanded, Host.Run(collapsed[i]));
                        // Reloads the container so the header state is read back from Config
                        // rather than kept by the tree.
                        Host.Run(() => Host.Module.InstanceReload(MainForm.ReloadType.Container));
                        Assert.Equal(!expanded, Host.Run(() => Host.Tree(pane).Nodes[i].Expanded));
                        Host.Run(() => Click(Host.Tree(pane), Host.Tree(pane).Nodes[i], MouseButtons.Left));
                        // The second click restores both the node and its flag, so each loop
                        // leaves Config as it found it.
                        Assert.Equal(!expanded, Host.Run(collapsed[i]));
                    }
                }
            });
        }

        [Fact]
        public void EmptyFavoritesShowTheirHintAcrossTheRow()
        {
            Host.EnsureDatabase();
            // Clearing every favourite makes the Favorites group hold only its hint row.
            Host.Scalar("UPDATE emails SET favorite=NULL; SELECT 0;");
            using (var pane = Host.OpenPane())
            {
                Rectangle ink = Host.Run(() =>
                {
                    TreeList tree = Host.Tree(pane);
                    // Expanding only Favorites keeps other rows from crowding out the hint.
                    foreach (TreeListNode group in tree.Nodes) group.Expanded = Equals(group.Tag, Consts.ContactGroup.Favorites);
                    TreeListNode hint = tree.Nodes.Single(n => Equals(n.Tag, Consts.ContactGroup.Favorites)).Nodes.Single();
                    using (var bitmap = new Bitmap(tree.Width, tree.Height))
                    {
                        tree.DrawToBitmap(bitmap, new Rectangle(0, 0, tree.Width, tree.Height));
                        // The dark pixels of the hint's text, within its row.
                        var dark = (from y in Enumerable.Range(0, tree.Height)
                                    where tree.CalcHitInfo(new Point(40, y)).Node == hint
                                    from x in Enumerable.Range(0, tree.Width)
                                    where bitmap.GetPixel(x, y).GetBrightness() < 0.3
                                    select new Point(x, y)).ToList();
                        Assert.NotEmpty(dark);
                        return Rectangle.FromLTRB(dark.Min(p => p.X), dark.Min(p => p.Y), dark.Max(p => p.X), dark.Max(p => p.Y));
                    }
                });
                // Requires the ink box to be more than twice as wide as it is tall. For example,
                // 150×14 passes, while text wrapped into a narrow column fails.
                Assert.True(ink.Width > 2 * ink.Height, "the hint runs in lines across its row: " + ink);
            }
        }

        [Fact]
        public void SearchAndsTheWordsAndClearOrEscapeRestoreTheGroups()
        {
            Host.EnsureDatabase();
            string id = Host.Unique("Q");
            // Both contacts share the id in their last names, so only the word "ulla" tells them
            // apart.
            Host.SaveContact("Ulla", id + "a", id + "u@pane.example");
            Host.SaveContact("Vera", id + "b", id + "v@pane.example");
            using (var pane = Host.OpenPane())
            {
                var edit = Host.Run(() => Host.Field<ButtonEdit>(pane.Form.SearchControlPane, "searchEdit"));
                Func<bool> grouped = () => Host.Tree(pane).Nodes.Any(n => n.Tag is Consts.ContactGroup);
                // The search runs after a pause in typing; the list is touched on the UI thread alone.
                int ui = Host.Run(() => Thread.CurrentThread.ManagedThreadId);
                var threads = new List<int>();
                // Records the thread of every invalidation of the tree while the search runs.
                InvalidateEventHandler touched = (s, e) => { lock (threads) threads.Add(Thread.CurrentThread.ManagedThreadId); };
                Host.Run(() => Host.Tree(pane).Invalidated += touched);
                Search(pane, "ulla " + id);
                // Focus moving to the first result signals that the search has finished updating
                // the list.
                WaitFor(() => Host.Tree(pane).FocusedNode == Host.Tree(pane).Nodes.FirstNode);
                Host.Run(() => Host.Tree(pane).Invalidated -= touched);
                lock (threads) Assert.All(threads, thread => Assert.Equal(ui, thread));
                // Words are ANDed: the id matches both contacts, but "ulla" keeps only Ulla's.
                Assert.Equal(new[] { "Ulla " + id + "a" }, Names(pane, null));
                // The first button of the edit is its clear button, which must bring the groups
                // back.
                Host.Run(() => edit.PerformClick(edit.Properties.Buttons[0]));
                Assert.True(Host.Run(grouped), "clear button");
                // Text of only spaces counts as empty and shows the groups at once, without a
                // search.
                Host.Run(() => edit.Text = "   ");
                Assert.True(Host.Run(grouped), "only spaces");
                // Vera's id+"b" together with "ulla" matches no contact, leaving an empty result
                // list.
                Search(pane, "ulla " + id + "b");
                Assert.Empty(Names(pane, null));
                Host.Run(() => Host.Raise(edit, "OnKeyDown", new KeyEventArgs(Keys.Escape)));
                Assert.True(Host.Run(grouped), "Escape");
            }
        }

        [Fact]
        public void DefaultActionOpensAMailOrTheContactCard()
        {
            Host.EnsureDatabase();
            string id = Host.Unique("Q"), name = "Dora " + id, address = id + "d@pane.example";
            Host.SaveContact("Dora", id, address);
            bool saved = Host.Run(() => Config.DefaultAction);
            try
            {
                using (var pane = Host.OpenPane())
                {
                    Search(pane, id);
                    Host.Run(() => Config.DefaultAction = true);
                    // With the default action on, a double-click on the row must open one mail to
                    // the contact's address.
                    object[] opened = Host.Opened(() => Click(Host.Tree(pane), Row(pane, null, name), MouseButtons.Left, true));
                    Assert.Equal(address, Assert.IsType<MailItem>(Assert.Single(opened)).Recipients[1].Address);
                    Host.Run(() => Config.DefaultAction = false);
                    // With it off, Enter on the tree opens the card for the row just clicked.
                    Host.Run(() => Host.Raise(Host.Tree(pane), "OnKeyDown", new KeyEventArgs(Keys.Return)));
                    Assert.Equal(name, Host.Run(() => Host.Field<Contact>(Assert.IsType<ContactControl>(Host.Center(pane.Form)), "contact").FullName));
                }
            }
            finally
            {
                Host.Run(() => Config.DefaultAction = saved);
            }
        }

        [Fact]
        public void MenuMailsCallsAndShowsTheContact()
        {
            Host.EnsureDatabase();
            string id = Host.Unique("Q"), name = "Carl " + id, address = id + "c@pane.example";
            // The mobile number gives the Call item a number to dial.
            ContactItem item = Host.SaveContact("Carl", id, address, mobile: "+1 555 0199");
            using (var pane = Host.OpenPane())
            {
                Search(pane, id);
                // Each menu item is checked enabled and performed by Menu. New E-mail must open
                // exactly one mail to Carl.
                object[] opened = Host.Opened(() => Menu(pane, null, name, "New E-mail"));
                Assert.Equal(address, Assert.IsType<MailItem>(Assert.Single(opened)).Recipients[1].Address);
                Menu(pane, null, name, "Call");
                Assert.Same(item, Host.Run(() => Host.App.Session.DialledContacts.Last()));
                Menu(pane, null, name, "Contact Info");
                Assert.Equal(name, Host.Run(() => Host.Field<Contact>(Assert.IsType<ContactControl>(Host.Center(pane.Form)), "contact").FullName));
            }
        }

        [Fact]
        public void MenuAddsAndRemovesFavoritesAndHidesAndRestoresInGroups()
        {
            Host.EnsureDatabase();
            string id = Host.Unique("Q"), name = "Gus " + id;
            Host.SaveContact("Gus", id, id + "g@pane.example");
            // One sent mail puts Gus in Recent and Frequent, with the groups lengthened to list
            // him.
            Host.Send(name + " <" + id + "g@pane.example>");
            WithLongGroups(() =>
            {
                using (var pane = Host.OpenPane())
                {
                    Menu(pane, Consts.ContactGroup.Recent, name, "Add to Favorites");
                    Assert.Contains(name, Names(pane, Consts.ContactGroup.Favorites));
                    Menu(pane, Consts.ContactGroup.Favorites, name, "Remove from Favorites");
                    Assert.DoesNotContain(name, Names(pane, Consts.ContactGroup.Favorites));
                    // Removing him from Frequent leaves Recent untouched; he stays first there.
                    Menu(pane, Consts.ContactGroup.Frequent, name, "Remove from Frequent");
                    Assert.DoesNotContain(name, Names(pane, Consts.ContactGroup.Frequent));
                    Assert.Equal(name, Names(pane, Consts.ContactGroup.Recent)[0]);
                    Menu(pane, Consts.ContactGroup.Recent, name, "Remove from Recent");
                    Assert.DoesNotContain(name, Names(pane, Consts.ContactGroup.Recent));
                    // Once he is in no group, he can only be reached through a search.
                    Search(pane, id);
                    Menu(pane, null, name, "Restore in Recent and Frequent");
                    // Clears the box directly, since Search waits for the groups to disappear and
                    // would time out on empty text.
                    Host.Run(() => Host.Field<ButtonEdit>(pane.Form.SearchControlPane, "searchEdit").Text = "");
                    Assert.Equal(name, Names(pane, Consts.ContactGroup.Recent)[0]);
                    Assert.Contains(name, Names(pane, Consts.ContactGroup.Frequent));
                }
            });
        }

        [Fact]
        public void MenuAddsAContactForAnAddressAndDeletesItAfterConfirmation()
        {
            Host.EnsureDatabase();
            // Lowercased because the address is the row's name in Recent and is compared with the
            // saved item's Email1Address.
            string address = Host.Unique("Q").ToLowerInvariant() + "@nobody.example";
            Host.Send(address);
            using (var pane = Host.OpenPane())
            {
                object[] opened = Host.Opened(() => Menu(pane, Consts.ContactGroup.Recent, address, "Add contact"));
                var item = Assert.IsType<ContactItem>(Assert.Single(opened));
                Assert.Equal(address, item.Email1Address);
                Assert.Same(item, Host.Run(() => Host.App.Session.GetItemFromID(item.EntryID)));
                // Adding must also store the new item's entry id in exactly one contacts row.
                Assert.Equal(1, Convert.ToInt64(Host.Scalar("SELECT COUNT(*) FROM contacts WHERE entry_id='" + item.EntryID + "'")));
                // Registers OK for the modal confirmation before the delete item opens it.
                Host.Run(() => Host.AnswerNextDialog(form => form.DialogResult = DialogResult.OK));
                Menu(pane, Consts.ContactGroup.Recent, address, "Delete contact");
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => Host.Run(() => Host.App.Session.GetItemFromID(item.EntryID)));
                // Deletion removes the Outlook item, the address from the emails table and the row
                // from Recent.
                Assert.False(InDb(address));
                Assert.Null(Row(pane, Consts.ContactGroup.Recent, address));
            }
        }
    }
}
