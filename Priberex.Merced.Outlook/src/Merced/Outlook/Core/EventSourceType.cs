namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    ///     enum to denote the source of event
    /// </summary>
    public enum EventSourceType
    {
        /// <summary>
        /// Default value, so an uninitialized or unmapped source can be detected.
        /// </summary>
        Unknown, // for catching invalid arguments
        SidebarInitialization, //not a part of panel ui - a form with a background color to resemble sidebar
        
        /// <summary>
        /// Item in the sidebar (but not a part of panel ui)
        /// </summary>

        ActionPanelClick,
        /// <summary>
        /// Members below belong to the sidebar group; the Preview ones mirror them for the preview
        /// pane.
        /// </summary>
        ActionClick,
        ItemClick,
        InfoLabelClick,
        ContextMenu,
        SearchBar,
        
        /// <summary>
        /// Preview pane
        /// </summary>
        
        PreviewActionClick,
        PreviewItemClick,
        PreviewInfoLabelClick,
        PreviewContextMenu,
        PreviewSearchBar,
        
        /// <summary>
        /// Outlook port; these are for the Outlook itself not the Sidebar
        /// </summary>
        OutlookStartupComplete,
        /// <summary>
        /// These values describe Outlook host events, not user actions in the sidebar.
        /// </summary>
        OutlookInitializationComplete,
        OutlookSelectionChanged,
        OutlookSyncFinished,
        OutlookInspectorActivated,
        OutlookItemIndexingFinished,

    }
}
