/*
 * History entry whose activation sends the owning view's side bar controller back to the dashboard
 * with the activation arguments, and whose label is the dashboard navigation resource string.
 */
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// History entry for the dashboard; going back reloads the dashboard's content.
    /// </summary>
    internal class DashboardViewHistoryItem : ViewHistoryItem
    {
        public DashboardViewHistoryItem(ViewPanel view)
            : base(view)
        {
        }

        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            View.SideBarController.NavigateToDashboard(arguments);
        }

        public override string ToString()
        {
            return Properties.Resources.Navigate_Dashboard;
        }

        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            // Any two dashboard entries count as equal, whatever view they were created with.
            return viewToCompare is DashboardViewHistoryItem;
        }
    }
}
