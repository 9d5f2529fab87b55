/*
 * History entry for the debug view. Activating it asks the sidebar controller to navigate to the
 * debug view, and its display text comes from a resource string.
 */
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    internal class DebugViewHistoryItem : ViewHistoryItem
    {
        public DebugViewHistoryItem(ViewPanel view)
            : base(view)
        {
        }

        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            View.SideBarController.NavigateToDebugView(arguments);
        }

        public override string ToString()
        {
            return Properties.Resources.Navigate_DebugView;
        }

        /// <summary>
        /// Only the type is checked, so any two debug-view entries compare equal, whatever view
        /// they were created with.
        /// </summary>
        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            return viewToCompare is DebugViewHistoryItem;
        }
    }
}
