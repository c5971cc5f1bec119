/*
 * Reacts to item events in an Outlook folder. An added item goes to the contact controller, and
 * its COM reference is released afterwards. A changed item refreshes the recipient list in the
 * search pane when an inspector is open and the main form exists, then updates the contact and
 * reloads the search and container views. A removal only reloads the container.
 */
namespace SmartContacts
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using System.Security.Permissions;
	using AddinExpress.MSO;
	using AddinExpress.OL;
	using Microsoft.Office.Interop.Outlook;
	#region OutlookItemsEventsClass
	public class OutlookItemsEventsClass: AddinExpress.MSO.ADXOutlookItemsEvents
	{
		public OutlookItemsEventsClass(AddinExpress.MSO.ADXAddinModule module):base(module)
		{
		}
		public override void ProcessItemAdd (object item)
		{
			Utils.Log(" #### ProcessFolderAdd");
			AddinModule.CurrentInstance.ContactController.ContactItemAdd(item);

			if (item != null)
			{
				// The release comes after the controller call, so the controller has finished
				// using the item.
				Utils.ReleaseComObject(item);
			}
		}

		public override void ProcessItemChange (object item)
		{
			Utils.Log(" #### ProcessItemChange");
			if (AddinModule.CurrentInstance.Inspectors.Count > 0)
			{
				MainForm mainForm = AddinModule.CurrentInstance.MainForm as MainForm;
				
				if (mainForm != null)
				{
					mainForm.SearchControlPane.InspectorRecipientsUpdate(item);

				}
			}
			AddinModule.CurrentInstance.ContactController.ContactUpdate(item, 0L);

			AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.SearchControl);
			AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
		}

		public override void ProcessItemRemove()
		{
			Utils.Log(" #### ProcessItemRemove");
			// No removed item is passed in, so there is no contact to update and only the
			// container view is refreshed.
			AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
		}
	}
	#endregion
}
