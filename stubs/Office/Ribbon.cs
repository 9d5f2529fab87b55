// Stand-in for Microsoft.Office.Core ribbon and custom task pane interfaces: what an add-in
// implements (IRibbonExtensibility, ICustomTaskPaneConsumer) and what the host hands it
// (IRibbonUI, IRibbonControl, ICTPFactory, CustomTaskPane); the host program implements the latter.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        /// <summary>
        /// Returns the customUI XML for the ribbon ribbonID, or an empty string for none.
        /// </summary>
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        /// <summary>
        /// Makes the host ask the add-in's callbacks again for this control's state.
        /// </summary>
        void InvalidateControl(string ControlID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
    }

    public interface ICustomTaskPaneConsumer
    {
        void CTPFactoryAvailable(ICTPFactory CTPFactoryInst);
    }

    public interface ICTPFactory
    {
        /// <summary>
        /// Creates the control registered as CTPAxID and shows it in a task pane of the window
        /// CTPParentWindow (the active explorer when missing).
        /// </summary>
        CustomTaskPane CreateCTP(string CTPAxID, string CTPTitle, object CTPParentWindow);
    }

    public delegate void _CustomTaskPaneEvents_VisibleStateChangeEventHandler(CustomTaskPane CustomTaskPaneInst);

    public interface CustomTaskPane
    {
        string Title { get; }

        object Window { get; }

        object ContentControl { get; }

        bool Visible { get; set; }

        event _CustomTaskPaneEvents_VisibleStateChangeEventHandler VisibleStateChange;

        void Delete();
    }
}
