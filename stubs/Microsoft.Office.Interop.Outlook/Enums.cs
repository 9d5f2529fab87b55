// Stand-in for Microsoft.Office.Interop.Outlook: the enumerations and event delegates the add-in uses.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olContactItem = 2,
        olTaskItem = 3,
        olJournalItem = 4,
        olNoteItem = 5,
        olPostItem = 6,
        olDistributionListItem = 7
    }

    /// <summary>
    /// Outlook's OlAttachmentType also has olOLE, which this stub leaves out.
    /// </summary>
    public enum OlAttachmentType
    {
        olByValue = 1,
        olByReference = 4,
        olEmbeddeditem = 5
    }

    public enum OlMailRecipientType
    {
        olOriginator = 0,
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    public enum OlMeetingRecipientType
    {
        olOrganizer = 0,
        olRequired = 1,
        olOptional = 2,
        olResource = 3
    }

    /// <summary>
    /// Outlook's OlMeetingStatus also has olMeetingReceived, olMeetingCanceled and
    /// olMeetingReceivedAndCanceled; this stub has only these two values.
    /// </summary>
    public enum OlMeetingStatus
    {
        olNonMeeting = 0,
        olMeeting = 1
    }

    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void ExplorerEvents_ActivateEventHandler();
    public delegate void ExplorerEvents_CloseEventHandler();
    public delegate void ExplorerEvents_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_SelectionChangeEventHandler();
    public delegate void InspectorEvents_ActivateEventHandler();
    public delegate void InspectorEvents_CloseEventHandler();

    public interface ExplorersEvents_Event
    {
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    public interface InspectorsEvents_Event
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public interface ExplorerEvents_Event
    {
        event ExplorerEvents_ActivateEventHandler Activate;
        event ExplorerEvents_CloseEventHandler Close;
        event ExplorerEvents_FolderSwitchEventHandler FolderSwitch;
        event ExplorerEvents_SelectionChangeEventHandler SelectionChange;
    }

    public interface InspectorEvents_Event
    {
        event InspectorEvents_ActivateEventHandler Activate;
        event InspectorEvents_CloseEventHandler Close;
    }
}
