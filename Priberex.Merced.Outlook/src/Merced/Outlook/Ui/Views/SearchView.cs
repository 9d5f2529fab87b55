/*
 * Builds the search-results view and keeps its result panels tied to one search string. The
 * constructor sets up the designer-made panels, gives messages and attachments a relevance sort
 * and registers the panels in display order, with Topics only when the debug UI is on. Setting
 * SearchCriteria pushes the string to each ItemsPanel in Panels. ShouldInitializeData loads data
 * only for an enumerator with the same criteria. CreateHistoryItem stores the criteria in a
 * SearchViewHistoryItem, which runs the search again when it is reactivated.
 */
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
	public partial class SearchViewPanel : ViewPanel
	{
		public SearchViewPanel()
		{
			// This must run first, because the panel properties below return designer-created
			// fields that are null until it has run.
			InitializeComponent();

			StyleName = "SearchView";

			// Set the image/icon and header text
            ViewIcon = Assets.Assets.ViewIconSearch;
			ViewTitle = "Search Results";

            bool debugEnabled = MercedAddIn.Context.OptionsManager.EnableDebugUi;

            MessagesPanel.DefaultSortedByProperty = new ItemProperty(ItemPropertyUtilities.RelevancePropertyName);
            // With Ascending false, the highest-relevance items come first.
            MessagesPanel.DefaultSortedByProperty.Ascending = false;
            
            AttachmentsPanel.DefaultSortedByProperty = new ItemProperty(ItemPropertyUtilities.RelevancePropertyName);
            AttachmentsPanel.DefaultSortedByProperty.Ascending = false;

            // Only the defaults carry the relevance sort; the active perspective and sort start
            // out empty.
            MessagesPanel.CurrentPerspective = ItemProperty.Empty;
            MessagesPanel.SortedByProperty = null;
            AttachmentsPanel.CurrentPerspective = ItemProperty.Empty;
            AttachmentsPanel.SortedByProperty = null;

            ItemProperty namePerspective = new ItemProperty(ItemPropertyUtilities.NamePropertyName);
            // Both panels share this one ItemProperty instance, so changing it through one panel
            // also affects the other.
            PeoplePanel.SortedByProperty = namePerspective;
            OrganizationsPanel.SortedByProperty = namePerspective;
			
            // Add the panels- order: Messages, Organizations, People, Attachments, Links, (Topics)
            this.AddPanel(MessagesPanel);
            this.AddPanel(OrganizationsPanel);
            this.AddPanel(PeoplePanel);
            this.AddPanel(AttachmentsPanel);
            this.AddPanel(LinksPanel);
            if (debugEnabled)
                this.AddPanel(TopicsPanel);


            // When debug is off, Topics is neither registered nor shown, although the designer
            // still adds it to Controls.
            TopicsPanel.Visible = debugEnabled;

            LinksPanel.EnableFiltering = false;
            AttachmentsPanel.EnableFiltering = false;
        }

        /// <summary>
        /// Apply the current ViewStyle to the panel.
        /// </summary>
        public override void ApplyStyle()
        {
            // Panel color
            if (StyleManager.HasStyle(this.StyleName))
            {
                this.ViewColor = StyleManager.GetColor(StyleName, "Color", this.ViewColor);
                this.BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", this.BackColor);
            }
        }

        public override void PreInitializeData(AsyncQueryState state)
        {
            // This is read from the options before each data load, so a change to attachment
            // indexing takes effect at the next load.
            AttachmentsPanel.Visible = Context.OptionsManager.EnableAttachmentsIndexing;
            base.PreInitializeData(state);
        }

        public PeoplePanel PeoplePanel
        {
            get { return peoplePanel; }
        }

        public TopicsPanel TopicsPanel
        {
            get { return topicsPanel; }
        }

        public LinksPanel LinksPanel
        {
            get { return linksPanel; }
        }

        public OrganizationsPanel OrganizationsPanel
        {
            get { return organizationsPanel; }
        }

        public MessagesPanel MessagesPanel
        {
            get { return messagesPanel; }
        }

        public AttachmentsPanel AttachmentsPanel
        {
            get { return attachmentsPanel; }
        }

        public override ViewHistoryItem CreateHistoryItem()
        {
            // Stores the criteria current at this moment, so the history entry does not follow
            // later edits to the search.
            return  new SearchViewHistoryItem(this, _searchCriteria);
        }

        protected override bool ShouldInitializeData(NodeEnumerator nodeEnumerator)
        {
            // The criteria are compared as exact, case-sensitive strings. A result set from an
            // earlier search is not loaded after the criteria have changed.
            return base.ShouldInitializeData(nodeEnumerator) &&
                nodeEnumerator.SearchCriteria == SearchCriteria;
        }

        private void UpdateSearchCriteria()
        {
            foreach (DataPanel panel in Panels)
            {
                // Panels that are not ItemsPanel have no criteria to receive and are skipped.
                if (panel is ItemsPanel)
                {           
                    ItemsPanel itemsPanel = panel as ItemsPanel;
                    itemsPanel.SearchCriteria = _searchCriteria;
                }
            }
        }

        string _searchCriteria = string.Empty;
        public string SearchCriteria
        {
            get { return _searchCriteria; }
            set 
            { 
                // There is no check for a changed value, so assigning the same string again still
                // pushes it to every panel.
                _searchCriteria = value;
                UpdateSearchCriteria();
            }
        }
	}

    internal class SearchViewHistoryItem : ViewHistoryItem
    {
        string _searchCriteria = string.Empty;

        public SearchViewHistoryItem(ViewPanel view, string searchCriteria)
            : base(view)
        {
            _searchCriteria = searchCriteria;
        }

        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            SearchEventArgs searchArgs = new SearchEventArgs();
            searchArgs.Source = arguments.Source;
            searchArgs.SourceType = arguments.SourceType;
            // Instead of restoring the old results, this runs the stored search again and carries
            // over the source details of the activation.
            View.SideBarController.SearchInteractively(SearchCriteria, searchArgs);
        }
        
        public string SearchCriteria
        {
            get { return _searchCriteria; }
        }

        public override string ToString()
        {
            // The label is the same for every search, whatever the criteria.
            return Properties.Resources.Search;          
        }

        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            // Equality depends only on the criteria string, not on the view. For example, "budget"
            // and "Budget" count as different entries.
            return viewToCompare is SearchViewHistoryItem &&
                (viewToCompare as SearchViewHistoryItem).SearchCriteria == this.SearchCriteria;
        }
    }
}
