/*
 * Turns the contacts selected in a tree list into Outlook items: a mail, task or meeting addressed
 * to them, or one edit window per contact. Each selected node whose Tag is a Contact with a first
 * email adds one recipient. NodeEmailSearch picks that address from the node's parent group, or
 * NodeEmailMinimized picks it from the configured minimized view. Recipients are resolved in one
 * pass, COM references are released, and the item is displayed.
 */
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;

using DevExpress.XtraTreeList.Nodes;
using AddinExpress.MSO;
using DevExpress.XtraTreeList;

namespace SmartContacts
{
	public class ContactActions
	{
		/// <summary>
		/// Does nothing unless form is a MainForm. If that form already holds a mail item, the
		/// recipients are added to it and it is not displayed again. Otherwise a new mail is
		/// created and shown.
		/// </summary>
		internal void GroupNewEmail(Form form, TreeList treeList, bool minimized = false)
		{
			MainForm mainForm = form as MainForm;
			if (mainForm != null)
			{
				MailItem newMail = mainForm.InspectorMailItem;
				if (newMail == null)
				{
					newMail = (MailItem)AddinModule.CurrentInstance.OutlookApp.CreateItem(OlItemType.olMailItem);
				}
				if (newMail != null)
				{
					Recipients recipients = newMail.Recipients;
					if (recipients != null)
					{
						foreach (TreeListNode node in treeList.Selection)
						{
							Contact contact = node.Tag as Contact;
							// Nodes without a Contact tag, such as group headers, and contacts
							// with no first email are skipped.
							if (contact != null && contact.FirstEmail != null)
							{
								if (minimized)
									recipients.Add(contact.Recipient(NodeEmailMinimized(node)));
								else
									recipients.Add(contact.Recipient(NodeEmailSearch(node)));
							}
						}
						// Resolution runs once, after all recipients are added, and then the
						// collection's COM reference is released.
						recipients.ResolveAll();
						Utils.ReleaseComObject(recipients);
					}

					// When an account is chosen, the mail is sent from it; otherwise the item
					// keeps Outlook's default account.
					if (AddinModule.CurrentInstance.UsingAccount() != null)
						newMail.SendUsingAccount = AddinModule.CurrentInstance.UsingAccount();
					// Only a mail created here is displayed; one taken from the form is left as it
					// is.
					if (mainForm.InspectorMailItem == null)
						newMail.Display(Missing.Value);
					Utils.ReleaseComObject(newMail);
				}
			}
		}

		internal void GroupEdit(TreeList treeList)
		{
			bool goOn = true;
			// More than five selected contacts ask for confirmation first: six prompts, five does
			// not. Answering No cancels the whole edit.
			if (treeList.Selection.Count > 5)
			{
				var result = System.Windows.Forms.MessageBox.Show(Consts.EditManyContactsDialogText, Consts.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

				if (result == DialogResult.No)
				{
					goOn = false;
				}
			}

			if (goOn)
			{
				foreach (TreeListNode node in treeList.Selection)
				{
					Contact contact = node.Tag as Contact;
					if (contact != null)
					{
						contact.EditInspector();
					}
				}
			}
		}

		internal void GroupTask(TreeList treeList, bool minimized = false)
		{
			TaskItem newTask = AddinModule.CurrentInstance.OutlookApp.CreateItem(OlItemType.olTaskItem) as TaskItem;
			if (newTask != null)
			{
				Recipients recipients = newTask.Recipients;
				if (recipients != null)
				{
					// The task is assigned before the recipients are added, as only an assigned task
					// takes recipients.
					newTask.Assign();
					foreach (TreeListNode node in treeList.Selection)
					{
						Contact contact = node.Tag as Contact;
						if (contact != null && contact.FirstEmail != null)
						{
							if (minimized)
								recipients.Add(contact.Recipient(NodeEmailMinimized(node)));
							else
								recipients.Add(contact.Recipient(NodeEmailSearch(node)));
						}
					}
					recipients.ResolveAll();
					Utils.ReleaseComObject(recipients);
				}
				newTask.Display(Missing.Value);
				Utils.ReleaseComObject(newTask);
			}
		}

		internal void GroupMeeting(TreeList treeList, bool minimized = false)
		{
			// Recipients are handled as for the task, but without an Assign step.
			AppointmentItem newMeeting = AddinModule.CurrentInstance.OutlookApp.CreateItem(OlItemType.olAppointmentItem) as AppointmentItem;
			if (newMeeting != null)
			{
				Recipients recipients = newMeeting.Recipients;
				if (recipients != null)
				{
					foreach (TreeListNode node in treeList.Selection)
					{
						Contact contact = node.Tag as Contact;
						if (contact != null && contact.FirstEmail != null)
						{
							if (minimized)
								recipients.Add(contact.Recipient(NodeEmailMinimized(node)));
							else
								recipients.Add(contact.Recipient(NodeEmailSearch(node)));
						}
					}
					recipients.ResolveAll();
					Utils.ReleaseComObject(recipients);
				}
				newMeeting.Display(Missing.Value);
				Utils.ReleaseComObject(newMeeting);
			}
		}

		/// <summary>
		/// Returns null for a null node and an empty string when the tag is not a Contact.
		/// Otherwise it uses the contact's EmailAddress, unless the parent node is tagged with a
		/// group: Recent gives RecentEmail, Frequent gives FrequentEmail and Favorites gives
		/// FirstEmail. For example, a contact listed under Frequent yields FrequentEmail.
		/// </summary>
		internal string NodeEmailSearch(TreeListNode node)
		{
			if (node != null)
			{
				string search = string.Empty;
				Contact contact = node.Tag as Contact;
				if (contact != null)
				{
					search = contact.EmailAddress;
					if (node.ParentNode != null && node.ParentNode.Tag is Consts.ContactGroup)
					{
						Consts.ContactGroup group = (Consts.ContactGroup)node.ParentNode.Tag;
						if (group == Consts.ContactGroup.Recent)
							search = contact.RecentEmail;
						if (group == Consts.ContactGroup.Frequent)
							search = contact.FrequentEmail;
						if (group == Consts.ContactGroup.Favorites)
							search = contact.FirstEmail;
					}
				}
				return search;
			}
			return null;
		}

		/// <summary>
		/// Follows the same null and empty-string rules as NodeEmailSearch, but the group comes
		/// from Config.MinimizedView rather than from the tree. Recent and Frequent choose those
		/// addresses, and any other view keeps FirstEmail.
		/// </summary>
		internal string NodeEmailMinimized(TreeListNode node)
		{
			if (node != null)
			{
				string search = string.Empty;
				Contact contact = node.Tag as Contact;
				if (contact != null)
				{
					search = contact.FirstEmail;
					var minimizedView = Config.MinimizedView;
					if (minimizedView == Consts.ContactGroup.Recent)
						search = contact.RecentEmail;
					if (minimizedView == Consts.ContactGroup.Frequent)
						search = contact.FrequentEmail;
				}
				return search;
			}
			return null;
		}
	}
}
