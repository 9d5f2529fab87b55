/*
 * A view-history entry that remembers an organization and returns the side bar to it when
 * activated. Two entries count as the same only when both are organization entries whose nodes
 * have equal Ids.
 */
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Ui.Views
{
	internal class OrganizationViewHistoryItem : ViewHistoryItem
	{
		private OrganizationItem _organization;

		public OrganizationViewHistoryItem(ViewPanel view, OrganizationItem organization)
			: base(view)
		{
			_organization = organization;
		}

	    public override void ActivateView(ViewActivatedEventArgs arguments)
	    {
	        View.SideBarController.NavigateToOrganization(Organization, arguments);
	    }

	    public OrganizationItem Organization
		{
			get { return _organization; }
		}

		public override string ToString()
		{
			return _organization.ToString();
		}

		public override bool Compare(ViewHistoryItem viewToCompare)
		{
			// Type is checked first, so an entry of any other history type is never equal to this
			// one.
			return
				viewToCompare is OrganizationViewHistoryItem &&
				(viewToCompare as OrganizationViewHistoryItem).Organization.Node.Id == Organization.Node.Id;
		}
	}
}
