using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Panels
{
	public class AttachmentsPanel : DirectionalListItemsPanel
	{
        private const string HEADER_PREFIX = "Attachments";

        private ItemPropertyDisplay _senderProperty;
		private ItemPropertyDisplay _dateProperty;
		private ItemPropertyDisplay _roleProperty;
        private ItemPropertyDisplay _documentTypeProperty;

        // Rank each item held after its name weighting was applied.
        private readonly ConditionalWeakTable<Item, object> _weightedRanks = new ConditionalWeakTable<Item, object>();

		public AttachmentsPanel()
		{
			// Init flags
			EnableItemIcons = true;
			EnableMenu = true;

			//
			// Define item properties
			//
			Icon = Assets.Assets.ListAttachments;
            HeaderPrefix = HEADER_PREFIX;
			NodeKind = NodeKind.EmailAttachment;
			RowSize = ItemSize.DoubleLine;

			_senderProperty = ItemPropertyDisplay.FromString(ItemPropertyUtilities.SenderPropertyName);
			_senderProperty.TextAlign = HorizontalAlignment.Left;
			_senderProperty.Width = 150;
			_senderProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);

			_dateProperty = ItemPropertyDisplay.FromString(ItemPropertyUtilities.DateTimePropertyName);
			_dateProperty.Ascending = false;
			_dateProperty.TextAlign = HorizontalAlignment.Right;
			_dateProperty.Width = 60;
			_dateProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);

			_roleProperty = ItemPropertyDisplay.FromString(ItemPropertyUtilities.PersonRolePropertyName);

			_documentTypeProperty = ItemPropertyDisplay.FromString(ItemPropertyUtilities.DocumentTypePropertyName);

			AddProperty(_senderProperty);
			AddProperty(_dateProperty);

			// Define sortable properties
			AddSortableProperty(_dateProperty);
			AddSortableProperty(_senderProperty);
			// This sets the active sort rather than the default, so SortedByProperty starts
			// non-null and the relevance branch in SortItems is skipped until it is cleared.
			SortedByProperty = _dateProperty;

			//
			//	Add perspectives
			//
			AddPerspective(_dateProperty);
            AddPerspective(_documentTypeProperty);
			AddPerspective(_roleProperty);

			// Configure item layout
			ListView.ItemLayout = ListViewItemLayout.HorizontalDoubleLine;
		}

		public ItemPropertyDisplay SenderProperty
		{
			get { return _senderProperty; }
		}

		public ItemPropertyDisplay DateProperty
		{
			get { return _dateProperty; }
		}

		public ItemPropertyDisplay RoleProperty
		{
			get { return _roleProperty; }
		}

        public ItemPropertyDisplay DocumentTypeProperty
        {
            get { return _documentTypeProperty; }
        }

        protected override void SortItems(System.Collections.ArrayList itemsToSort)
        {
            // Check for the special case where we are looking for items by relevance but we don't have any items sorted by any property.
            // In this case sort it using the DefaultSortedByProperty in case it happens to be the property Relevance
            if (SortedByProperty == null && DefaultSortedByProperty != null && DefaultSortedByProperty.Name == ItemPropertyUtilities.RelevancePropertyName)
            {
                // Assign a higher weight to passages with names
                foreach (Item item in itemsToSort)
                {
                    // Doubling RankValue here changes the stored item, so items already weighted
                    // at their current rank are skipped when the same items are sorted again.
                    if (item.SearchSnippet.NameSnippet != null)
                    {
                        object weightedRank;
                        if (_weightedRanks.TryGetValue(item, out weightedRank) && weightedRank.Equals(item.RankValue))
                            continue;
                        item.RankValue *= 2;
                        _weightedRanks.Remove(item);
                        _weightedRanks.Add(item, item.RankValue);
                    }
                }

                {
                    // Items tied on the weighted relevance rank are ordered by date.
                    var comparer = ItemPropertyUtilities.CreateComparer(DefaultSortedByProperty);
                    comparer.SecondaryComparer = ItemPropertyUtilities.CreateComparer(new ItemProperty(ItemPropertyUtilities.DateTimePropertyName));
                    itemsToSort.Sort(comparer);
                }
            }
            else
                base.SortItems(itemsToSort);
        }

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// OrganizationsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "OrganizationsPanel";
			this.ResumeLayout(false);

		}
	    #endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	}
}
