/*
 * Handles Outlook folder events for the add-in module. When a folder is added, a new items-events
 * handler is connected to it and stored in the module's eventsList.
 */
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace SmartContacts
{
    public class OutlookFoldersEventsClass : ADXOutlookFoldersEvents
    {
        public OutlookFoldersEventsClass(ADXAddinModule module)
            : base(module)
        {
        }

        public override void ProcessFolderAdd(object folder)
        {
            Utils.Log(" #### ProcessFolderAdd");
            MAPIFolder mapiFolder = folder as MAPIFolder;
            if (mapiFolder != null)
            {
                OutlookItemsEventsClass ofe = new OutlookItemsEventsClass(AddinModule.CurrentInstance);
                ofe.ConnectTo(mapiFolder, true);
                AddinModule.CurrentInstance.eventsList.Add(ofe);
                Utils.Log("Attached to " + mapiFolder.Name);
            }
        }

        /// <summary>
        /// Folder changes and removals are ignored, and handlers added earlier stay in eventsList.
        /// </summary>
        public override void ProcessFolderChange(object folder)
        {
        }

        public override void ProcessFolderRemove()
        {
        }
    }
}
