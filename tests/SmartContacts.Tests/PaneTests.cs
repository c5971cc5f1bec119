// The pane behind the licence check: the first-run build, the grouped view, search, the default action and the
// context menu of a contact row, each driven through the controls' own clicks, keys and menu items.
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
    public class PaneTests
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        // Raises a protected handler (OnMouseDown, OnKeyDown...) of a control, as its window would.
        private static void Raise(object target, string method, EventArgs args)
        {
            try { target.GetType().GetMethod(method, Any, null, new[] { args.GetType() }, null).Invoke(target, new object[] { args }); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        private static Control Shown(Host.Pane pane)
        {
            Control center = Get<Control>(pane.Form, "centerPanel");
            return center.Controls.Count > 0 ? center.Controls[0] : null;
        }

        private static TreeList Tree(Host.Pane pane)
        {
            return Get<TreeList>(pane.Form.SearchControlPane, "treeList");
        }

        private static string Uid()
        {
            return "Q" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // A contact saved in the host's default contacts folder, which the add-in's item events put in the database.
        private static ContactItem NewContact(string first, string last, string email, string phone = null)
        {
            return Host.Run(() =>
            {
                var item = (ContactItem)Host.App.CreateItem(OlItemType.olContactItem);
                item.FirstName = first;
                item.LastName = last;
                item.Email1Address = email;
                item.MobileTelephoneNumber = phone;
                item.Save();
                return item;
            });
        }

        private static void Send(string to)
        {
            Host.Run(() =>
            {
                var mail = (MailItem)Host.App.CreateItem(OlItemType.olMailItem);
                mail.To = to;
                mail.Send();
            });
        }

        private static void WaitFor(Func<bool> done)
        {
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
            TreeListNodes nodes = Tree(pane).Nodes;
            if (group != null)
            {
                TreeListNode header = nodes.FirstOrDefault(n => Equals(n.Tag, group.Value));
                if (header == null) return new TreeListNode[0];
                nodes = header.Nodes;
            }
            return nodes.Where(n => n.Tag is Contact).ToArray();
        }

        private static TreeListNode Row(Host.Pane pane, Consts.ContactGroup? group, string name)
        {
            return Host.Run(() => Rows(pane, group).FirstOrDefault(n => ((Contact)n.Tag).FullName == name));
        }

        private static string[] Names(Host.Pane pane, Consts.ContactGroup? group)
        {
            return Host.Run(() => Rows(pane, group).Select(n => ((Contact)n.Tag).FullName).ToArray());
        }

        // Presses, releases and clicks (or double-clicks) a mouse button on the node's row, left of its row buttons.
        private static void Click(TreeList tree, TreeListNode node, MouseButtons button, bool twice = false)
        {
            int y = Enumerable.Range(0, 2000).Select(i => i * 5).First(i => tree.CalcHitInfo(new Point(40, i)).Node == node) + 2;
            var once = new MouseEventArgs(button, 1, 40, y, 0);
            Raise(tree, "OnMouseDown", once);
            Raise(tree, "OnMouseUp", once);
            Raise(tree, "OnMouseClick", once);
            if (twice)
            {
                var again = new MouseEventArgs(button, 2, 40, y, 0);
                Raise(tree, "OnMouseDown", again);
                Raise(tree, "OnMouseDoubleClick", again);
                Raise(tree, "OnMouseUp", again);
            }
        }

        // Right-clicks the row (with nothing selected, as after a reload) and returns the context menu on screen.
        private static ContextMenuStrip RightClick(Host.Pane pane, TreeListNode node)
        {
            Tree(pane).Selection.Clear();
            Click(Tree(pane), node, MouseButtons.Right);
            ContextMenuStrip menu = Get<PopupMenu>(pane.Form.SearchControlPane, "popupMenu").ShownMenu;
            Assert.NotNull(menu);
            return menu;
        }

        // Clicks the context menu item of that caption on the contact's row.
        private static void Menu(Host.Pane pane, Consts.ContactGroup? group, string name, string caption)
        {
            Host.Run(() =>
            {
                ContextMenuStrip menu = RightClick(pane, Row(pane, group, name));
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == caption);
                Assert.True(item.Enabled, caption);
                menu.Close();
                item.PerformClick();
            });
        }

        private static void Search(Host.Pane pane, string text)
        {
            Host.Run(() => Get<ButtonEdit>(pane.Form.SearchControlPane, "searchEdit").Text = text);
            WaitFor(() => !Tree(pane).Nodes.Any(n => n.Tag is Consts.ContactGroup));
        }

        // Lengthens Frequent and Favorites so the test's contacts are listed whatever else is in them.
        private static void WithLongGroups(Action action)
        {
            short frequent = Host.Run(() => Config.FrequentContactsNumber), favorites = Host.Run(() => Config.FavoritesContactsNumber);
            Host.Run(() => Config.FrequentContactsNumber = Config.FavoritesContactsNumber = 500);
            try { action(); }
            finally { Host.Run(() => { Config.FrequentContactsNumber = frequent; Config.FavoritesContactsNumber = favorites; }); }
        }

        // The items of the inspectors the action opens; their windows are closed again.
        private static object[] Opened(Action action)
        {
            Func<Inspector[]> open = () => Enumerable.Range(1, Host.App.Inspectors.Count).Select(i => Host.App.Inspectors[i]).ToArray();
            Inspector[] before = Host.Run(open);
            action();
            return Host.Run(() =>
            {
                Inspector[] opened = open().Except(before).ToArray();
                foreach (Inspector inspector in opened) inspector.Window.Close();
                return opened.Select(i => i.CurrentItem).ToArray();
            });
        }

        private static long Scalar(string sql)
        {
            using (var cmd = new SQLiteCommand(sql, Host.Module.SqLiteConnection))
            {
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        private static bool InDb(string email)
        {
            return Host.Run(() => Scalar("SELECT COUNT(*) FROM emails WHERE email='" + email + "'")) > 0;
        }

        // Drops the tables so the database is unusable, as before the first run, and opens the pane on BlankControl.
        private static Host.Pane OpenBlankPane()
        {
            Host.EnsureDatabase();
            Host.Run(() => Scalar("DROP VIEW contacts_view; DROP TABLE emails; DROP TABLE contacts; SELECT 0;"));
            var pane = Host.OpenPane();
            Assert.IsType<BlankControl>(Host.Run(() => Shown(pane)));
            return pane;
        }

        [Fact]
        public void FirstRunBuildsFromContactFoldersAndLastYearsSentMail()
        {
            using (var pane = OpenBlankPane())
            {
                Host.Run(() => Get<SimpleButton>(Shown(pane), "buildButton").PerformClick());
                Assert.Same(pane.Form.SearchControlPane, Host.Run(() => Shown(pane)));
                Assert.False(Host.Run(() => Config.FirstStart));
            }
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
                Stopwatch seen = null;
                var timer = new System.Windows.Forms.Timer { Interval = 20 };
                timer.Tick += (s, e) =>
                {
                    // In the pause after the contacts are read, before the sent mail is.
                    var form = System.Windows.Forms.Application.OpenForms.OfType<FirstStartForm>().FirstOrDefault();
                    if (form == null || !Get<LabelControl>(form, "progressLabel").Text.StartsWith("(2/5)")) return;
                    seen = seen ?? Stopwatch.StartNew();
                    if (seen.ElapsedMilliseconds < 200) return;
                    timer.Dispose();
                    Get<SimpleButton>(form, "cancelButton").PerformClick();
                };
                Host.Run(() =>
                {
                    timer.Start();
                    Get<SimpleButton>(Shown(pane), "buildButton").PerformClick();
                });
                Assert.NotNull(seen);
                Assert.Empty(Host.Run(() => System.Windows.Forms.Application.OpenForms.OfType<FirstStartForm>().ToArray()));
                Assert.Same(pane.Form.SearchControlPane, Host.Run(() => Shown(pane)));
                Assert.False(Host.Run(() => Config.FirstStart));
            }
            Assert.True(InDb("tina@team.example"), "contacts gathered before Stop are saved");
            Assert.False(InDb("jane@doe.example"), "sent mail was not read yet");
        }

        [Fact]
        public void GroupsListRecentFrequentFavoritesAndKeepTheirCollapseState()
        {
            Host.EnsureDatabase();
            string id = Uid(), mailed = "Rita " + id, favourite = "Fay " + id;
            NewContact("Rita", id, id + "r@pane.example");
            ContactItem fay = NewContact("Fay", id, id + "f@pane.example");
            Send(mailed + " <" + id + "r@pane.example>");
            Host.Run(() => Host.Module.ContactController.SetFavoriteEmail(
                Host.Module.ContactController.ContactLoad(fay.EntryID).ContactId, 1, ContactController.EmailFavoriteState.Favorite));
            Func<bool>[] collapsed = { () => Config.CollapsedRecent, () => Config.CollapsedFrequent, () => Config.CollapsedFavorites };
            WithLongGroups(() =>
            {
                using (var pane = Host.OpenPane())
                {
                    Assert.Equal(new object[] { Consts.ContactGroup.Recent, Consts.ContactGroup.Frequent, Consts.ContactGroup.Favorites },
                        Host.Run(() => Tree(pane).Nodes.Select(n => n.Tag).ToArray()));
                    Assert.Equal(mailed, Names(pane, Consts.ContactGroup.Recent)[0]);
                    Assert.Contains(mailed, Names(pane, Consts.ContactGroup.Frequent));
                    Assert.Contains(favourite, Names(pane, Consts.ContactGroup.Favorites));
                    Assert.DoesNotContain(mailed, Names(pane, Consts.ContactGroup.Favorites));
                    for (int i = 0; i < 3; i++)
                    {
                        // A click on the header toggles it and saves the state; a reload keeps it; a second click restores it.
                        bool expanded = Host.Run(() => Tree(pane).Nodes[i].Expanded);
                        Host.Run(() => Click(Tree(pane), Tree(pane).Nodes[i], MouseButtons.Left));
                        Assert.Equal(expanded, Host.Run(collapsed[i]));
                        Host.Run(() => Host.Module.InstanceReload(MainForm.ReloadType.Container));
                        Assert.Equal(!expanded, Host.Run(() => Tree(pane).Nodes[i].Expanded));
                        Host.Run(() => Click(Tree(pane), Tree(pane).Nodes[i], MouseButtons.Left));
                        Assert.Equal(!expanded, Host.Run(collapsed[i]));
                    }
                }
            });
        }

        [Fact]
        public void SearchAndsTheWordsAndClearOrEscapeRestoreTheGroups()
        {
            Host.EnsureDatabase();
            string id = Uid();
            NewContact("Ulla", id + "a", id + "u@pane.example");
            NewContact("Vera", id + "b", id + "v@pane.example");
            using (var pane = Host.OpenPane())
            {
                var edit = Host.Run(() => Get<ButtonEdit>(pane.Form.SearchControlPane, "searchEdit"));
                Func<bool> grouped = () => Tree(pane).Nodes.Any(n => n.Tag is Consts.ContactGroup);
                Search(pane, "ulla " + id);
                Assert.Equal(new[] { "Ulla " + id + "a" }, Names(pane, null));
                Host.Run(() => edit.PerformClick(edit.Properties.Buttons[0]));
                Assert.True(Host.Run(grouped), "clear button");
                Search(pane, "ulla " + id + "b");
                Assert.Empty(Names(pane, null));
                Host.Run(() => Raise(edit, "OnKeyDown", new KeyEventArgs(Keys.Escape)));
                Assert.True(Host.Run(grouped), "Escape");
            }
        }

        [Fact]
        public void DefaultActionOpensAMailOrTheContactCard()
        {
            Host.EnsureDatabase();
            string id = Uid(), name = "Dora " + id, address = id + "d@pane.example";
            NewContact("Dora", id, address);
            bool saved = Host.Run(() => Config.DefaultAction);
            try
            {
                using (var pane = Host.OpenPane())
                {
                    Search(pane, id);
                    Host.Run(() => Config.DefaultAction = true);
                    object[] opened = Opened(() => Host.Run(() => Click(Tree(pane), Row(pane, null, name), MouseButtons.Left, true)));
                    Assert.Equal(address, Assert.IsType<MailItem>(Assert.Single(opened)).Recipients[1].Address);
                    Host.Run(() => Config.DefaultAction = false);
                    Host.Run(() => Raise(Tree(pane), "OnKeyDown", new KeyEventArgs(Keys.Return)));
                    Assert.Equal(name, Host.Run(() => Get<Contact>(Assert.IsType<ContactControl>(Shown(pane)), "contact").FullName));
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
            string id = Uid(), name = "Carl " + id, address = id + "c@pane.example";
            ContactItem item = NewContact("Carl", id, address, "+1 555 0199");
            using (var pane = Host.OpenPane())
            {
                Search(pane, id);
                object[] opened = Opened(() => Menu(pane, null, name, "New E-mail"));
                Assert.Equal(address, Assert.IsType<MailItem>(Assert.Single(opened)).Recipients[1].Address);
                Menu(pane, null, name, "Call");
                Assert.Same(item, Host.Run(() => Host.App.Session.DialledContacts.Last()));
                Menu(pane, null, name, "Contact Info");
                Assert.Equal(name, Host.Run(() => Get<Contact>(Assert.IsType<ContactControl>(Shown(pane)), "contact").FullName));
            }
        }

        [Fact]
        public void MenuAddsAndRemovesFavoritesAndHidesAndRestoresInGroups()
        {
            Host.EnsureDatabase();
            string id = Uid(), name = "Gus " + id;
            NewContact("Gus", id, id + "g@pane.example");
            Send(name + " <" + id + "g@pane.example>");
            WithLongGroups(() =>
            {
                using (var pane = Host.OpenPane())
                {
                    Menu(pane, Consts.ContactGroup.Recent, name, "Add to Favorites");
                    Assert.Contains(name, Names(pane, Consts.ContactGroup.Favorites));
                    Menu(pane, Consts.ContactGroup.Favorites, name, "Remove from Favorites");
                    Assert.DoesNotContain(name, Names(pane, Consts.ContactGroup.Favorites));
                    Menu(pane, Consts.ContactGroup.Frequent, name, "Remove from Frequent");
                    Assert.DoesNotContain(name, Names(pane, Consts.ContactGroup.Frequent));
                    Assert.Equal(name, Names(pane, Consts.ContactGroup.Recent)[0]);
                    Menu(pane, Consts.ContactGroup.Recent, name, "Remove from Recent");
                    Assert.DoesNotContain(name, Names(pane, Consts.ContactGroup.Recent));
                    Search(pane, id);
                    Menu(pane, null, name, "Restore in Recent and Frequent");
                    Host.Run(() => Get<ButtonEdit>(pane.Form.SearchControlPane, "searchEdit").Text = "");
                    Assert.Equal(name, Names(pane, Consts.ContactGroup.Recent)[0]);
                    Assert.Contains(name, Names(pane, Consts.ContactGroup.Frequent));
                }
            });
        }

        [Fact]
        public void MenuAddsAContactForAnAddressAndDeletesItAfterConfirmation()
        {
            Host.EnsureDatabase();
            string address = Uid().ToLowerInvariant() + "@nobody.example";
            Send(address);
            using (var pane = Host.OpenPane())
            {
                object[] opened = Opened(() => Menu(pane, Consts.ContactGroup.Recent, address, "Add contact"));
                var item = Assert.IsType<ContactItem>(Assert.Single(opened));
                Assert.Equal(address, item.Email1Address);
                Assert.Same(item, Host.Run(() => Host.App.Session.GetItemFromID(item.EntryID)));
                Assert.Equal(1, Host.Run(() => Scalar("SELECT COUNT(*) FROM contacts WHERE entry_id='" + item.EntryID + "'")));
                Host.Run(() => Host.AnswerNextDialog(form => form.DialogResult = DialogResult.OK));
                Menu(pane, Consts.ContactGroup.Recent, address, "Delete contact");
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => Host.Run(() => Host.App.Session.GetItemFromID(item.EntryID)));
                Assert.False(InDb(address));
                Assert.Null(Row(pane, Consts.ContactGroup.Recent, address));
            }
        }
    }
}
