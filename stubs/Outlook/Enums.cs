// Stand-in for the host's object model (Microsoft.Office.Interop.Outlook): enumerations and event delegates.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Only four item types exist here, while the host's enumeration also has journal, note, post
    /// and distribution list items.
    /// </summary>
    public enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olContactItem = 2,
        olTaskItem = 3
    }

    public enum OlDefaultFolders
    {
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderContacts = 10
    }

    public enum OlAccountType
    {
        olExchange = 0,
        olImap = 1,
        olPop3 = 2,
        olHttp = 3,
        olEas = 4,
        olOtherAccount = 5
    }

    public enum OlMailRecipientType
    {
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void SyncObjectEvents_SyncStartEventHandler();
    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);
    public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();
    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();
    public delegate void FoldersEvents_FolderAddEventHandler(MAPIFolder Folder);
    public delegate void FoldersEvents_FolderChangeEventHandler(MAPIFolder Folder);
    public delegate void FoldersEvents_FolderRemoveEventHandler();
}
