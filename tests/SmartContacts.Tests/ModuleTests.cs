// The module's work, driven through the host's own events as the framework forwards them, and the skin library.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using ComAddIn;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace SmartContacts.Tests
{
    public class ModuleTests
    {
        private static MAPIFolder ContactsFolder
        {
            get { return Host.App.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts); }
        }

        private static void Send(params string[] to)
        {
            Host.Run(() =>
            {
                var mail = (MailItem)Host.App.CreateItem(OlItemType.olMailItem);
                mail.Subject = "module test";
                foreach (string recipient in to) mail.Recipients.Add(recipient);
                mail.Send();
            });
        }

        private static string FirstNameOf(string entryId)
        {
            return Host.Scalar("SELECT first_name FROM contacts WHERE entry_id=@0", entryId) as string;
        }

        private static IEnumerable<Contact> Rows(IEnumerable<TreeListNode> nodes)
        {
            return nodes.SelectMany(n => (n.Tag is Contact ? new[] { (Contact)n.Tag } : new Contact[0]).Concat(Rows(n.Nodes)));
        }

        // The explorer window's toolbar, where the framework places the ribbon and command bar buttons.
        private static ToolStrip Toolbar()
        {
            return Host.Explorer.Window.Controls.OfType<ToolStrip>().Single(s => s.Dock == DockStyle.Top);
        }

        [Fact]
        public void StartUpWithRefusedLicence()
        {
            Host.EnsureDatabase();
            Host.Run(() =>
            {
                AddinModule module = Host.Module;
                Assert.False(Host.Field<ADXOlFormsCollectionItem>(module, "ExplorerCollectionItem").Enabled);
                Assert.False(Host.Field<ADXOlFormsCollectionItem>(module, "InspectorCollectionItem").Enabled);
                Assert.Empty(Host.Explorer.Window.Controls.OfType<MainForm>());
                Assert.False(Host.Field<ADXRibbonButton>(module, "ShowHideRibbonButton").ToggleButton);
                // A ribbon host (version 16) does not show the old command bar button.
                string tag = Host.Field<ADXCommandBarButton>(module, "AppCommandBarButton").ControlTag;
                Assert.False(Toolbar().Items[tag].Available);
                Assert.Single(Host.StartForms.OfType<AboutForm>());
            });
            MAPIFolder team = Host.Run(() => ContactsFolder.Folders[1]);
            Assert.Equal("Team", team.Name);
            string first = Host.Unique("Sub");
            ContactItem contact = Host.SaveContact(first, "Module", first + "@team.example", folder: team);
            Assert.Equal(first, FirstNameOf(contact.EntryID));
        }

        [Fact]
        public void RibbonButtonShowsAboutAndKeepsPaneOff()
        {
            Host.EnsureDatabase();
            string id = Host.Run(() => Host.Field<ADXRibbonButton>(Host.Module, "ShowHideRibbonButton").Id);
            ToolStripItem button = Host.Run(() => Toolbar().Items[id]);
            bool visible = Host.Run(() => Config.AddinVisible);
            for (int click = 1; click <= 2; click++)
            {
                AboutForm[] before = Host.AboutForms();
                Host.Run(() => button.PerformClick());
                Host.Run(() =>
                {
                    Assert.False(Host.Field<ADXOlFormsCollectionItem>(Host.Module, "ExplorerCollectionItem").Enabled);
                    Assert.Empty(Host.Explorer.Window.Controls.OfType<MainForm>());
                    Assert.Contains(Host.AboutForms(), f => !before.Contains(f));
                    // Each click flips the stored visibility, so two clicks leave it as it was.
                    Assert.Equal(click == 1 ? !visible : visible, Config.AddinVisible);
                });
            }
        }

        [Fact]
        public void SentMailRaisesKnownAddressAndAddsUnknown()
        {
            Host.EnsureDatabase();
            string known = Host.Unique("known") + "@mod.example", unknown = Host.Unique("new") + "@mod.example";
            Host.SaveContact("Known", "Module", known);
            long countBefore = Convert.ToInt64(Host.Scalar("SELECT mail_count FROM emails WHERE email=@0", known));
            double ratingBefore = Convert.ToDouble(Host.Scalar("SELECT rating FROM emails WHERE email=@0", known));
            Send("Known Module <" + known + ">", "Una New <" + unknown + ">");
            Assert.Equal(countBefore + 1, Convert.ToInt64(Host.Scalar("SELECT mail_count FROM emails WHERE email=@0", known)));
            Assert.True(Convert.ToDouble(Host.Scalar("SELECT rating FROM emails WHERE email=@0", known)) > ratingBefore);
            Assert.Equal(1L, Convert.ToInt64(Host.Scalar("SELECT mail_count FROM emails WHERE email=@0", unknown)));
            Assert.Equal("Una New", Host.Scalar("SELECT first_name FROM contacts_view WHERE email1=@0", unknown));
        }

        [Fact]
        public void ContactSavedChangedAndRemoved()
        {
            Host.EnsureDatabase();
            string first = Host.Unique("Saved"), email = first + "@mod.example";
            ContactItem contact = Host.SaveContact(first, "Module", email);
            Assert.Equal(first, FirstNameOf(contact.EntryID));

            string changed = Host.Unique("Changed"), newEmail = changed + "@mod.example";
            Host.Run(() =>
            {
                contact.FirstName = changed;
                contact.Email1Address = newEmail;
                contact.Save();
            });
            Assert.Equal(changed, FirstNameOf(contact.EntryID));
            Assert.Equal(newEmail, Host.Scalar("SELECT email1 FROM contacts_view WHERE entry_id=@0", contact.EntryID));

            // Mailed now, the contact heads Recent in the pane; a name changed behind the pane shows after the removal.
            Send(newEmail);
            using (var pane = Host.OpenPane())
            {
                Assert.Contains(Host.Run(() => Rows(Host.Tree(pane).Nodes).ToArray()), c => c.FirstName == changed);
                string renamed = Host.Unique("Renamed");
                Host.Scalar("UPDATE contacts SET first_name=@1 WHERE entry_id=@0", contact.EntryID, renamed);
                Assert.DoesNotContain(Host.Run(() => Rows(Host.Tree(pane).Nodes).ToArray()), c => c.FirstName == renamed);
                Host.Run(() => contact.Delete());
                Assert.Contains(Host.Run(() => Rows(Host.Tree(pane).Nodes).ToArray()), c => c.FirstName == renamed);
            }
        }

        // Rule: a contact's changed address replaces the old one among the recipients of an open compose window.
        [Fact]
        public void ChangedContactAddressRewritesOpenMail()
        {
            Host.EnsureDatabase();
            string first = Host.Unique("Rcpt"), old = first + "@old.example", renewed = first + "@new.example";
            ContactItem contact = Host.SaveContact(first, "Module", old);
            MailItem mail = Host.Run(() =>
            {
                var m = (MailItem)Host.App.CreateItem(OlItemType.olMailItem);
                m.Recipients.Add(first + " Module <" + old + ">");
                m.Recipients.ResolveAll();
                m.Display();
                return m;
            });
            try
            {
                Host.Run(() =>
                {
                    contact.Email1Address = renewed;
                    contact.Save();
                    Assert.Equal(new[] { renewed }, Enumerable.Range(1, mail.Recipients.Count).Select(i => mail.Recipients[i].Address));
                });
            }
            finally
            {
                Host.Run(() => mail.GetInspector.Window.Close());
            }
        }

        [Fact]
        public void NewContactFolderIsWatched()
        {
            Host.EnsureDatabase();
            MAPIFolder folder = Host.Run(() => ContactsFolder.Folders.Add(Host.Unique("Folder"), OlDefaultFolders.olFolderContacts));
            string first = Host.Unique("InNew");
            ContactItem contact = Host.SaveContact(first, "Module", first + "@mod.example", folder: folder);
            Assert.Equal(first, FirstNameOf(contact.EntryID));
        }

        [Fact]
        public void SyncStartReRates()
        {
            Host.EnsureDatabase();
            string address = Host.Unique("sync") + "@mod.example";
            Send(address);
            double atSend = Convert.ToDouble(Host.Scalar("SELECT rating FROM emails WHERE email=@0", address));
            Host.Scalar("UPDATE emails SET last_email=@1 WHERE email=@0", address, DateTime.Now.AddDays(-30));
            Host.Run(() => Host.App.StartSync());
            Assert.True(Convert.ToDouble(Host.Scalar("SELECT rating FROM emails WHERE email=@0", address)) < atSend);
        }

        [Fact]
        public void QuitWritesLog()
        {
            string log = Path.Combine(Config.AppFolder, "adxlog.txt");
            File.Delete(log);
            Host.Run(() => Host.App.RaiseQuit());
            Assert.Contains("#### Quit", File.ReadAllText(log));
        }

        [Fact]
        public void InlineReplyPutsPaneInComposeMode()
        {
            Host.EnsureDatabase();
            string address = Host.Unique("inline") + "@mod.example";
            Send("Ina Line <" + address + ">");
            using (var pane = Host.OpenPane())
            {
                var mail = Host.Run(() => (MailItem)Host.App.CreateItem(OlItemType.olMailItem));
                Host.Run(() => Host.Explorer.OpenInlineResponse(mail));
                Assert.Same(mail, Host.Run(() => pane.Form.InspectorMailItem));
                // In compose mode a press on a contact row adds it to the reply.
                Host.Run(() =>
                {
                    TreeList tree = Host.Tree(pane);
                    Point p = Enumerable.Range(0, tree.Height).Select(y => new Point(tree.Width / 2, y))
                        .First(q => tree.CalcHitInfo(q).Node?.Tag is Contact c && c.FirstName == "Ina Line");
                    Point pointer = Cursor.Position;
                    Cursor.Position = tree.PointToScreen(p);
                    Host.Raise(tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                    Cursor.Position = pointer;
                    Assert.Equal(address, mail.Recipients[1].Address);
                });
                Host.Run(() => Host.Explorer.CloseInlineResponse());
                Assert.Null(Host.Run(() => pane.Form.InspectorMailItem));
            }
        }

        [Fact]
        public void ColourSchemeChangeReappliesSkin()
        {
            int theme = Host.Run(() => Host.App.OfficeTheme);
            Host.Run(() =>
            {
                UserLookAndFeel.Default.SetSkinStyle("Metropolis");
                Host.App.OfficeTheme = (int)OfficeColorScheme.Black;
            });
            Assert.Equal("SmartContactsMetro", Host.Run(() => UserLookAndFeel.Default.SkinName));
            Host.Run(() => Host.App.OfficeTheme = theme);
        }

        [Fact]
        public void SkinLibraryRegisteredAndSelected()
        {
            var skins = new SmartContactsMetro();
            string[] names = skins.GetType().GetProperties().Where(p => p.Name.StartsWith("SkinInfo"))
                .Select(p => ((string[])p.GetValue(skins, null))[0]).ToArray();
            Assert.Contains("SmartContactsMetro", names);
            Host.Run(() =>
            {
                Assert.Subset(new HashSet<string>(SkinManager.Default.Skins), new HashSet<string>(names));
                Assert.Equal("SmartContactsMetro", UserLookAndFeel.Default.SkinName);
            });
        }
    }
}
