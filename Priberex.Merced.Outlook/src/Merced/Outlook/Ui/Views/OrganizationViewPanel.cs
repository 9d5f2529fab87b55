using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Core;

#pragma warning disable 1591

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// View that displays information about an organization.
    /// </summary>
    public partial class OrganizationViewPanel : ViewPanel
    {
        public OrganizationViewPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            this.StyleName = "OrganizationView";

            this.ViewIcon = Assets.Assets.OrganizationIcon;
            this.ViewTitle = "Organization";

            bool debugMode = MercedAddIn.Context.OptionsManager.EnableDebugUi;

            this.AddPanel(OrganizationInfoPanel);
            this.AddPanel(OrganizationPeoplePanel);
            this.AddPanel(ConversationsPanel);
            this.AddPanel(AttachmentsPanel);
            this.AddPanel(RssResultsPanel);

            // The related-items panel joins the view only when the debug UI option and the static
            // EnableRelatedItems flag are both on. Otherwise it is hidden, because the designer
            // has already added it to Controls and it would still appear at its designer location.
            if (debugMode && OrganizationViewPanel.EnableRelatedItems)
            {
                this.AddPanel(this.RelatedItemsPanel);
            }
            else
            {
                this.RelatedItemsPanel.Visible = false;
            }

            // This replaces the designer's Direct | Metadata | Related setting with Direct only,
            // so the people list shows only directly related people.
            this.OrganizationPeoplePanel.RelationKind = RelationKind.Direct;
            // The designer leaves SortedByProperty null, so the people list is sorted by name only
            // from this point on.
            ItemProperty sortBy = new ItemProperty(ItemPropertyUtilities.NamePropertyName);
            this.OrganizationPeoplePanel.SortedByProperty = sortBy;

            // Attachments and conversations open in their date perspective rather than whatever
            // the panel default is.
            this.AttachmentsPanel.CurrentPerspective = AttachmentsPanel.DateProperty;
            this.ConversationsPanel.CurrentPerspective = ConversationsPanel.DateProperty;
        }

        /// <summary>
        /// This method is invoked when the panel host is ready to be arranged and
        /// it signals the shell that it is ready to load and initialize information.
        /// It will ask the side-bar providers to provide organization information for the 
        /// current organization that is being focused on by the view.
        /// </summary>
        public override void OnViewReady()
        {
            base.OnViewReady();

            // The base preparation runs first, and only then are the providers asked for details
            // of the focused item, with results sent to this view.
            SideBarController.RequestOrganizationInfo(this.CurrentItem, OutlookSideBarController.ResultsTarget.View);
        }

        #region Style
        /// <summary>
        /// Applies style information to instance of the class.
        /// </summary>
        public override void ApplyStyle()
        {
            // Without a registered style, both colors keep their current values. The current
            // values are also passed as fallbacks for missing style keys.
            if (Priberex.Merced.Outlook.Utilities.StyleManager.HasStyle(this.StyleName))
            {
                this.ViewColor = Priberex.Merced.Outlook.Utilities.StyleManager.GetColor(this.StyleName, "Color", this.ViewColor);
                this.BackColor = Priberex.Merced.Outlook.Utilities.StyleManager.GetColor(this.StyleName, "ViewBackColor", this.BackColor);
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the top section of View that displays information about an organization
        /// </summary>
        public OrganizationInfoPanel OrganizationInfoPanel
        {
            get { return this.organizationInfoPanel; }
        }

        /// <summary>
        /// Gets the people panel that displays the people related to the organization in focus.
        /// </summary>
        public PeoplePanel OrganizationPeoplePanel
        {
            get { return this.organizationPeoplePanel; }
        }

        /// <summary>
        /// Gets the ListItemsPanel that displays the attachments.
        /// </summary>
        public AttachmentsPanel AttachmentsPanel
        {
            get { return this.attachmentsPanel; }
        }

        /// <summary>
        /// Gets the ListItemsPanel that displays the conversations.
        /// </summary>
        public ConversationsPanel ConversationsPanel
        {
            get { return this.conversationsPanel; }
        }

        /// <summary>
        /// Gets the RSS results panel.
        /// </summary>
        public RssResultsPanel RssResultsPanel
        {
            get { return this.rssResultsPanel; }
        }

        /// <summary>
        /// Gets the ListItemsPanel that displays the related items.
        /// </summary>
        public RelatedItemsListPanel RelatedItemsPanel
        {
            get { return this.relatedItemsPanel; }
        }
        #endregion

        #region Misc
        /// <summary>
        /// Creates an organization view history item
        /// </summary>
        public override ViewHistoryItem CreateHistoryItem()
        {
            // If the current item is not an OrganizationItem, the history item receives null.
            return new OrganizationViewHistoryItem(this, this.CurrentItem as OrganizationItem);
        }

        protected override bool ShouldInitializeData(NodeEnumerator nodeEnumerator)
        {
            // Data loading is skipped while no item is in focus, even when the base class would
            // allow it.
            return base.ShouldInitializeData(nodeEnumerator) && this.CurrentItem != null;
        }

        public override void ActivateItem(Item item, Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            // Any item kind still goes through base activation, but only an OrganizationItem
            // refreshes the details section.
            OrganizationItem organizationItem = item as OrganizationItem;
            if (organizationItem != null)
            {
                this.OrganizationInfoPanel.ShowOrganizationDetails(organizationItem);
            }
        }
        #endregion
    }
}

#pragma warning restore 1591
