using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Outlook 2010: the sidebar panel is placed in a custom task pane of the explorer or
    /// inspector window, made through the factory Outlook handed to MercedAddIn.
    /// </summary>
    public partial class OutlookUiExpander
    {
        private void ShowCustomUi2010()
        {
            if (_customizedUi || MercedAddIn.CTPFactoryInst == null)
                return;

            object window = IsExplorer ? (object)_explorer : ((InspectorWrapper)_eventSource).Inspector;
            CustomTaskPane = MercedAddIn.CTPFactoryInst.CreateCTP(TaskPaneHost.ProgIdName, Properties.Resources.ApplicationName, window);
            var userControl = (UserControl)CustomTaskPane.ContentControl;
            userControl.Controls.Add(_sideBarPanel);

            _customTaskPaneResizeHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnCustomTaskPaneResize).Invoke);
            userControl.Resize += _customTaskPaneResizeHandler;
            _prilatorCTPVisibleStateChangeHandler = GenericUtilities.EventHandler<Microsoft.Office.Core.CustomTaskPane>(OnPrilatorCTPVisibleStateChange).Invoke;
            CustomTaskPane.VisibleStateChange += _prilatorCTPVisibleStateChangeHandler;
            _sidebarEnablingHandler = GenericUtilities.EventHandler<bool>(OnSidebarEnabling).Invoke;
            _context.EventDispatcher.SidebarEnabling += _sidebarEnablingHandler;
            _sideBarPanelResizedHandler = GenericUtilities.EventHandler<SideBarPanelResizedEventArgs>(OnSideBarPanelResized).Invoke;
            _context.EventDispatcher.SideBarPanelResized += _sideBarPanelResizedHandler;
            if (IsExplorer)
                MercedRibbon.PrilatorCTP = CustomTaskPane;

            _customizedUi = true;
            _sideBarPanel.Show();
            ResizeOutlook2010Panels();
            // Showing the pane raises VisibleStateChange, which announces the enabled sidebar.
            CustomTaskPane.Visible = true;
        }
    }

    /// <summary>
    /// The control Outlook creates by its ProgId as the content of the sidebar's task pane.
    /// </summary>
    [ComVisible(true)]
    [ProgId(ProgIdName)]
    public class TaskPaneHost : UserControl
    {
        public const string ProgIdName = "Priberex.Merced.Outlook.TaskPaneHost";
    }
}
