// The pane's actions behind the licence check: group actions, compose mode, the contact card, collapse and expand,
// the settings, about and key buttons.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComAddIn;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace SmartContacts.Tests
{
    /// <summary>
    /// Drives the contact pane's buttons, rows and dialogs the way a user would, by raising the
    /// controls' protected On… methods and reaching private fields through Host. Each test then
    /// checks the Outlook items, database rows or Config values that result. Search types a unique
    /// word and polls for the matching rows, At finds a row's on-screen centre by hit-testing, and
    /// Press moves the pointer there and raises a full left click. Tests that change favourites or
    /// Config save the old values first and put them back in finally blocks. Tests that leave text
    /// in the search box clear it before the pane is disposed.
    /// </summary>
    public class PaneActionTests
    {
        /// <summary>
        /// Reflection flags for instance members of either visibility, used to reach fields and
        /// properties the controls keep private.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Raises the named private control's OnClick directly, so the control's handlers run
        /// without a real mouse event or focus change.
        /// </summary>
        private static void Click(object o, string name) { Host.Raise(Host.Field<Control>(o, name), "OnClick", EventArgs.Empty); }

        // The middle of the node's row (of its cell in the given column), in tree coordinates.
        private static Point At(TreeList tree, TreeListNode node, int column = 0)
        {
            var points = new List<Point>();
            // Samples every second pixel of the tree and keeps the points whose hit info names
            // both this node and this column; the cost grows with the tree's area.
            for (int y = 0; y < tree.Height; y += 2)
                for (int x = 0; x < tree.Width; x += 2)
                {
                    TreeListHitInfo hit = tree.CalcHitInfo(new Point(x, y));
                    if (hit.Node == node && hit.Column != null && hit.Column.AbsoluteIndex == column) points.Add(new Point(x, y));
                }
            // Takes the midpoint of the matching points' bounding box. For example, hits spanning
            // x 10..90 and y 40..56 give (50, 48). If the row is scrolled out of view nothing
            // matches, and Min throws on the empty list.
            return new Point((points.Min(p => p.X) + points.Max(p => p.X)) / 2, (points.Min(p => p.Y) + points.Max(p => p.Y)) / 2);
        }

        // A left click at the point: the pointer moves there, then press, release and click reach the tree.
        private static void Press(TreeList tree, Point p)
        {
            // Moves the real pointer as well, so any handler that reads Cursor.Position rather
            // than the event's coordinates sees the same point.
            Cursor.Position = tree.PointToScreen(p);
            var e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
            // Down, up, then click is the order a real left click produces, and the tree's
            // selection and row actions depend on seeing all three.
            foreach (string method in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" }) Host.Raise(tree, method, e);
        }

        /// <summary>
        /// Only sets the private edit's text on the UI thread; the search it starts completes
        /// later, which is why Search polls.
        /// </summary>
        private static void Type(SearchControl search, string text)
        {
            Host.Run(() => Host.Field<Control>(search, "searchEdit").Text = text);
        }

        // Types the word into the pane's search box and waits for the contact rows it finds.
        private static List<TreeListNode> Search(SearchControl search, string word, int rows)
        {
            // Polls up to 101 times, 50 ms apart (about five seconds). It returns whatever matched
            // even if there are fewer than rows, leaving the caller's assertions to fail.
            Type(search, word);
            for (int i = 0; ; i++)
            {
                // Keeps only root rows that carry a Contact and whose name starts with the word,
                // so group headers and other people's contacts are excluded. The word is unique
                // per test.
                List<TreeListNode> nodes = Host.Run(() => Host.Tree(search).Nodes.Where(n => n.Tag is Contact && ((Contact)n.Tag).FullName.StartsWith(word)).ToList());
                if (nodes.Count >= rows || i == 100) return nodes;
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Collects the item's resolved recipients of one type, sorted, so comparisons with
        /// expected arrays don't depend on the order recipients were added.
        /// </summary>
        private static string[] Addresses(object item, OlMailRecipientType type = OlMailRecipientType.olTo)
        {
            return Host.Run(() =>
            {
                // Anything that is neither a mail nor a task is cast to an appointment, so another
                // item type throws InvalidCastException.
                Recipients recipients = item is MailItem ? ((MailItem)item).Recipients
                    : item is TaskItem ? ((TaskItem)item).Recipients : ((AppointmentItem)item).Recipients;
                // Outlook's Recipients collection is 1-based, hence the range starts at 1 and runs
                // Count items.
                return Enumerable.Range(1, recipients.Count).Select(i => recipients[i])
                    .Where(r => r.Type == (int)type && r.Resolved).Select(r => r.Address).OrderBy(a => a).ToArray();
            });
        }

        [Fact]
        public void GroupActionsAddressTheSelectedContacts()
        {
            // Two contacts share one unique first name, so one search returns exactly both.
            // Selecting both must bring up the selection panel that holds the group buttons.
            Host.EnsureDatabase();
            string word = Host.Unique("Grp", lettersOnly: true);
            string[] both = { word + "1@group.example", word + "2@group.example" };
            ContactItem a = Host.SaveContact(word, "One", both[0]), b = Host.SaveContact(word, "Two", both[1]);
            using (var pane = Host.OpenPane())
            {
                SearchControl search = Host.Run(() => pane.Form.SearchControlPane);
                List<TreeListNode> nodes = Search(search, word, 2);
                // Both rows are selected inside one Host.Run so the selection panel sees them
                // together.
                Host.Run(() => { foreach (TreeListNode n in nodes) n.Selected = true; });
                Assert.True(Host.Run(() => Host.Field<Control>(search, "SelectionPanelControl").Visible));

                // Each group button must open exactly one item (Single), addressed in its To field
                // to both contacts.
                Assert.Equal(both, Addresses((MailItem)Host.Opened(() => Click(search, "groupNewMailButton")).Single()));
                Assert.Equal(both, Addresses((AppointmentItem)Host.Opened(() => Click(search, "groupMeetingButton")).Single()));
                Assert.Equal(both, Addresses((TaskItem)Host.Opened(() => Click(search, "groupTaskButton")).Single()));
                // The edit button opens each contact itself. OrderBy(c => c == b) sorts a first
                // (false sorts before true), so the check ignores the order the pane opened them
                // in.
                Assert.Equal(new object[] { a, b }, Host.Opened(() => Click(search, "groupEditButton")).OrderBy(c => c == b));
                // Clears the search so the pane goes back to its groups before it is disposed.
                Type(search, "");
            }
        }

        // The recipient field the inspector's focus selects (read there through GetFocus, which the win32
        // stand-in never reports) is set the way UpdateFieldState sets it.
        private static void Field(SearchControl search, OlMailRecipientType type)
        {
            // Writes the private field directly because the pane decides which recipient field to
            // fill from this value. It must be set before each press.
            typeof(SearchControl).GetField("activeInspectorField", Any).SetValue(search, type);
        }

        [Fact]
        public void ComposeModeClicksAddMoveAndRemoveRecipients()
        {
            Host.EnsureDatabase();
            // Two contacts with one unique first name give two search rows to click, one per last
            // name.
            string word = Host.Unique("Cmp", lettersOnly: true), one = word + "1@compose.example", two = word + "2@compose.example";
            Host.SaveContact(word, "One", one);
            Host.SaveContact(word, "Two", two);
            using (Host.OpenPane())
            {
                // Records the open inspectors first, so the one created by Display can be picked
                // out as the single new entry.
                Inspector[] before = Host.Inspectors();
                var mail = Host.Run(() => (MailItem)Host.App.CreateItem(OlItemType.olMailItem));
                Host.Run(() => mail.Display());
                Inspector inspector = Host.Inspectors().Except(before).Single();
                // The pane hosted in that compose window, not the pane opened by OpenPane, is the
                // one that edits the mail's recipients.
                SearchControl search = Host.Run(() => inspector.Window.Controls.OfType<MainForm>().Single().SearchControlPane);
                List<TreeListNode> nodes = Search(search, word, 2);
                TreeList tree = Host.Tree(search);
                // Sets the focused field and presses the row in one UI-thread call, so nothing can
                // reset the field between the two steps.
                Action<string, OlMailRecipientType> click = (last, field) => Host.Run(() =>
                {
                    Field(search, field);
                    Press(tree, At(tree, nodes.Single(n => ((Contact)n.Tag).LastName == last)));
                });

                click("One", OlMailRecipientType.olTo);
                Assert.Equal(new[] { one }, Addresses(mail));
                // Clicking a contact that is already in To while CC is focused moves it: To
                // becomes empty and CC holds the address.
                click("One", OlMailRecipientType.olCC);
                Assert.Empty(Addresses(mail));
                Assert.Equal(new[] { one }, Addresses(mail, OlMailRecipientType.olCC));
                click("Two", OlMailRecipientType.olBCC);
                Assert.Equal(new[] { two }, Addresses(mail, OlMailRecipientType.olBCC));
                // Clicking a contact that is already in the focused field removes it, leaving only
                // Two in BCC, hence the count of 1.
                click("One", OlMailRecipientType.olCC);
                Assert.Empty(Addresses(mail, OlMailRecipientType.olCC));
                Assert.Equal(1, Host.Run(() => mail.Recipients.Count));
                Host.Run(() => inspector.Window.Close());
            }
        }

        private static string Row(TreeListNode node)
        {
            // Values is a non-public property, read through reflection; it holds the row's column
            // values.
            var values = (object[])node.GetType().GetProperty("Values", Any).GetValue(node);
            // Skips null columns, so a caption-only row reads "E-mail" and a row with a value
            // reads "Mobile telephone number=+1 555 0199".
            return string.Join("=", values.Where(v => v != null));
        }

        private static ContactControl OpenCard(MainForm form, string word)
        {
            SearchControl search = Host.Run(() => form.SearchControlPane);
            // Takes the first row the search finds; the unique word makes it the test's own
            // contact.
            TreeListNode node = Search(search, word, 1)[0];
            return Host.Run(() =>
            {
                TreeList tree = Host.Tree(search);
                // Pressing the row selects it, which the contact-info bar item acts on.
                Press(tree, At(tree, node));
                Host.Field<DevExpress.XtraBars.BarItem>(search, "contactInfoBarButtonItem").PerformClick();
                // The cast throws if the centre of the form is not the contact card.
                return (ContactControl)Host.Center(form);
            });
        }

        [Fact]
        public void ContactCardShowsFieldsAndActs()
        {
            Host.EnsureDatabase();
            string word = Host.Unique("Card", lettersOnly: true);
            // The contact has two addresses, a mobile number and a company, so the card's rows can
            // be checked against known values.
            ContactItem item = Host.SaveContact(word, "Person", word + "@card.example", word + "@home.example", mobile: "+1 555 0199", company: "Acme");
            long id = Host.Run(() => Host.Controller.ContactLoad(item.EntryID).ContactId);
            using (var pane = Host.OpenPane())
            {
                ContactControl card = OpenCard(pane.Form, word);
                TreeList tree = Host.Tree(card);
                List<TreeListNode> rows = Host.Run(() => tree.Nodes.ToList());
                Assert.Equal(word + " Person", Host.Run(() => Host.Field<Control>(card, "contactName").Text));
                // The root rows come first, then the children of the fourth root row, the Company
                // header. That gives four root rows plus one nested company value.
                Assert.Equal(new[] { "E-mail", "E-mail 2", "Mobile telephone number=+1 555 0199", "Company", "Company=Acme" },
                    Host.Run(() => rows.Concat(rows[3].Nodes).Select(Row).ToArray()));

                // The star on the second address makes it the favourite, a second click clears it (each reloads the rows).
                Func<TreeListNode> second = () => tree.Nodes.First(n => Row(n) == "E-mail 2");
                // Reads the stored favourite e-mail field number for the contact from the
                // controller: 2 for the second address, 0 for none.
                Func<short> favourite = () => Host.Run(() => Host.Controller.GetFavoriteEmailField(id));
                Func<Point> star = () => Host.Run(() =>
                {
                    // Refresh first, because each star click reloads the rows and the old cell
                    // bounds would be stale.
                    tree.Refresh();
                    Rectangle cell = ((TreeListHitTest)tree.CalcHitInfo(At(tree, second(), 1))).CellInfo.Bounds;
                    // Aims at a point 18 px left of the right edge and 8 px below the top of the
                    // address cell in column 1, where the star is drawn.
                    return new Point(cell.Right - 18, cell.Top + 8);
                });
                Host.Run(() => Press(tree, star()));
                Assert.Equal(2, favourite());
                Host.Run(() => Press(tree, star()));
                Assert.Equal(0, favourite());

                // Pressing the second address row must open one mail addressed to the home
                // address, the contact's second one.
                var mail = (MailItem)Host.Opened(() => Press(tree, At(tree, second()))).Single();
                Assert.Equal(new[] { word + "@home.example" }, Addresses(mail));
                Host.Run(() => Click(card, "callBtn"));
                // The call button must record this very contact item as the session's last dialled
                // contact.
                Assert.Same(item, Host.Run(() => Host.App.Session.DialledContacts.Last()));
                Assert.Same(item, Host.Opened(() => Click(card, "editBtn")).Single());
                // Back returns the centre of the form to the search list.
                Host.Run(() => Click(card, "backButton"));
                Assert.IsType<SearchControl>(Host.Run(() => Host.Center(pane.Form)));

                card = OpenCard(pane.Form, word);
                Host.Run(() =>
                {
                    // The delete confirmation is modal, so its OK answer is registered before the
                    // click that opens it.
                    Host.AnswerNextDialog(f => f.DialogResult = DialogResult.OK);
                    Click(card, "contactDeleteBtn");
                });
                Assert.IsType<SearchControl>(Host.Run(() => Host.Center(pane.Form)));
                // A ContactId of 0 from ContactLoad shows the database row is gone. GetItemFromID
                // throwing shows the Outlook item was deleted too.
                Assert.Equal(0, Host.Run(() => Host.Controller.ContactLoad(id).ContactId));
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => Host.Run(() => Host.App.Session.GetItemFromID(item.EntryID)));
                Type(Host.Run(() => pane.Form.SearchControlPane), "");
            }
        }

        [Fact]
        public void ContactCardAddsAContactKnownOnlyFromSentMail()
        {
            Host.EnsureDatabase();
            string word = Host.Unique("Add", lettersOnly: true), address = word + "@sent.example";
            // Sending mail is the only way this address becomes known, so the card opens for a
            // contact with no Outlook item.
            Host.Send(word + " Sent <" + address + ">");
            using (var pane = Host.OpenPane())
            {
                ContactControl card = OpenCard(pane.Form, word);
                long id = Host.Run(() => Host.Controller.Find(word).Cast<Contact>().Single().ContactId);
                Assert.True(Host.Run(() => Host.Field<Control>(card, "addBtn").Visible));
                // Add opens one new ContactItem filled with the sent-to address.
                var added = (ContactItem)Host.Opened(() => Click(card, "addBtn")).Single();
                Assert.Equal(address, Host.Run(() => added.Email1Address));
                // The database row found before the add must now point at the new item's EntryID,
                // rather than a second row being created.
                Assert.Equal(Host.Run(() => added.EntryID), Host.Run(() => Host.Controller.ContactLoad(id).EntryId));
                Assert.True(Host.Run(() => Host.Field<Control>(card, "editBtn").Visible));
                // Distinct ids from Find must be just the original one, proving the add linked the
                // existing row instead of duplicating it.
                Assert.Equal(new[] { id }, Host.Run(() => Host.Controller.Find(word).Cast<Contact>().Select(c => c.ContactId).Distinct().ToArray()));
                Type(Host.Run(() => pane.Form.SearchControlPane), "");
            }
        }

        [Fact]
        public void MinimizeButtonCollapsesToTheMinimizedViewAndBack()
        {
            Host.EnsureDatabase();
            ContactItem item = Host.SaveContact(Host.Unique("Min", lettersOnly: true), "Fav", Host.Unique("min", lettersOnly: true) + "@min.example");
            // The current minimized view is saved so the finally block can restore it.
            Consts.ContactGroup view = Host.Run(() => Config.MinimizedView);
            long id = Host.Run(() => Host.Controller.ContactLoad(item.EntryID).ContactId);
            try
            {
                Host.Run(() =>
                {
                    // Marks the contact's first e-mail field as favourite, so the Favorites view
                    // is not empty.
                    Host.Controller.SetFavoriteEmail(id, 1, ContactController.EmailFavoriteState.Favorite);
                    Config.MinimizedView = Consts.ContactGroup.Favorites;
                });
                using (var pane = Host.OpenPane())
                {
                    Host.Run(() => Click(pane.Form, "minimizeButton"));
                    var collapsed = Host.Run(() => Host.Center(pane.Form)) as MinimizedControl;
                    // The collapsed list must show the controller's favourites in the same order.
                    Assert.Equal(Host.Run(() => Host.Controller.Favorites().Cast<Contact>().Select(c => c.ContactId).ToArray()),
                        Host.Run(() => Host.Tree(collapsed).Nodes.Select(n => ((Contact)n.Tag).ContactId).ToArray()));
                    // Collapsed width is 74 scaled by the module's horizontal DPI through
                    // GetSizeFromDpiInt.
                    Assert.Equal(Host.Run(() => Utils.GetSizeFromDpiInt(Host.Module.DpiX, 74)), Host.Run(() => pane.Form.Width));
                    Assert.True(Host.Run(() => Config.MinimizedForm));

                    Host.Run(() => Click(pane.Form, "minimizeButton"));
                    Assert.IsType<SearchControl>(Host.Run(() => Host.Center(pane.Form)));
                    // Expanding restores a fixed width of 260, compared without DPI scaling.
                    Assert.Equal(260, Host.Run(() => pane.Form.Width));
                    Assert.False(Host.Run(() => Config.MinimizedForm));
                }
            }
            finally
            {
                Host.Run(() =>
                {
                    Config.MinimizedView = view;
                    // Clears the favourite set above, so later tests see the Favorites group as it
                    // was.
                    Host.Controller.SetFavoriteEmail(id, 1, ContactController.EmailFavoriteState.Unfavorite);
                });
            }
        }

        private static string Settings()
        {
            // Joins the six settings into one string, so a single assertion compares them all and
            // its message shows every value.
            return Host.Run(() => string.Join(" ", Config.RecentContactsNumber, Config.FrequentContactsNumber, Config.FavoritesContactsNumber,
                Config.ContactPicture, Config.DefaultAction, Config.MinimizedView));
        }

        [Fact]
        public void SettingsDialogSavesOnOkAndKeepsOnCancel()
        {
            Host.EnsureDatabase();
            // All six settings are saved here and restored in finally, because the dialog writes
            // them globally.
            short[] numbers = Host.Run(() => new[] { Config.RecentContactsNumber, Config.FrequentContactsNumber, Config.FavoritesContactsNumber });
            bool picture = Host.Run(() => Config.ContactPicture), action = Host.Run(() => Config.DefaultAction);
            Consts.ContactGroup view = Host.Run(() => Config.MinimizedView);
            try
            {
                using (var pane = Host.OpenPane())
                {
                    // Registers the dialog's answer before clicking settings, because the dialog
                    // is modal and the click does not return until it closes.
                    Action<Action<Form>> dialog = answer => Host.Run(() =>
                    {
                        Host.AnswerNextDialog(answer);
                        Click(pane.Form, "settingsButton");
                    });
                    dialog(f =>
                    {
                        Host.Field<NumericUpDown>(f, "recentEdit").Value = 1;
                        Host.Field<NumericUpDown>(f, "frequentEdit").Value = 2;
                        Host.Field<NumericUpDown>(f, "favoritesEdit").Value = 3;
                        Host.Field<CheckBox>(f, "pictureCheckBox").Checked = !picture;
                        // Index 1 is chosen when DefaultAction is true and index 0 when it is
                        // false, and the expected value is !action. For action = true, index 1
                        // must save false.
                        Host.Field<ComboBox>(f, "defaultActionComboBox").SelectedIndex = action ? 1 : 0;
                        // Index 2 of the minimized-view list must save as Favorites, as the
                        // expected string states.
                        Host.Field<ComboBox>(f, "minimizedViewComboBox").SelectedIndex = 2;
                        Click(f, "okButton");
                    });
                    // Expected after OK: limits 1, 2 and 3, flipped picture and action, and
                    // Favorites.
                    string saved = string.Join(" ", 1, 2, 3, !picture, !action, Consts.ContactGroup.Favorites);
                    Assert.Equal(saved, Settings());
                    // The pane was reloaded: its Recent group now holds one contact.
                    Assert.Equal(1, Host.Run(() => Host.Tree(pane.Form.SearchControlPane).Nodes.First(n => Equals(n.Tag, Consts.ContactGroup.Recent)).Nodes.Count));

                    dialog(f =>
                    {
                        Host.Field<NumericUpDown>(f, "recentEdit").Value = 7;
                        Host.Field<CheckBox>(f, "pictureCheckBox").Checked = picture;
                        Click(f, "cancelButton");
                    });
                    // Cancel must discard the edits to recentEdit and the picture box, leaving the
                    // saved string unchanged.
                    Assert.Equal(saved, Settings());
                }
            }
            finally
            {
                Host.Run(() =>
                {
                    Config.RecentContactsNumber = numbers[0]; Config.FrequentContactsNumber = numbers[1]; Config.FavoritesContactsNumber = numbers[2];
                    Config.ContactPicture = picture; Config.DefaultAction = action; Config.MinimizedView = view;
                });
            }
        }

        [Fact]
        public void SupportButtonShowsTheRefusedLicenceInTheAboutBox()
        {
            Host.EnsureDatabase();
            using (var pane = Host.OpenPane())
            {
                AboutForm[] before = Host.AboutForms();
                Host.Run(() => Click(pane.Form, "supportButton"));
                // The About box is found as the one AboutForm that did not exist before the click.
                AboutForm about = Host.AboutForms().Except(before).Single();
                // With the licence refused, the About box shows the trial-ended text and offers
                // the buy button.
                Assert.Equal("The trial period has ended", Host.Run(() => Host.Field<Control>(about, "licenceLabel").Text));
                Assert.True(Host.Run(() => Host.Field<Control>(about, "buyButton").Visible));
                Host.Run(() => about.Close());
            }
        }

        [Fact]
        public void KeyButtonIsRefused()
        {
            Host.EnsureDatabase();
            using (var pane = Host.OpenPane())
            {
                AboutForm[] before = Host.AboutForms();
                // A key click on the refused pane changes nothing: the button stays, ShowKeyButton
                // stays true and no About box opens.
                Host.Run(() => Click(pane.Form, "keyButton"));
                Assert.True(Host.Run(() => Host.Field<Control>(pane.Form, "keyButton").Visible));
                Assert.True(Host.Run(() => Config.ShowKeyButton));
                Assert.Empty(Host.AboutForms().Except(before));
            }
        }
    }
}
