/*
 * Lists email messages as double-line rows showing sender and date. The rows can be sorted by
 * either column, newest first by default, and dragged out of the list. After
 * SetFilterByConversation is called, the query also excludes one conversation's messages by adding
 * a filter to those supplied by the base panel. When HighlightOnHover is on, hovering a message
 * asks the side bar controller to highlight that message's entities, and leaving all items clears
 * the highlighting. The hover handler is attached in the constructor and detached in Dispose.
 */
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Panels
{
	public class MessagesPanel : ListItemsPanel
	{
		private const string HEADER_PREFIX = "Related messages";

		private readonly ItemPropertyDisplay _senderProperty;
		private readonly ItemPropertyDisplay _dateProperty;
		private readonly ItemPropertyDisplay _roleProperty;

		/// <summary>
		/// The handler is stored because removal needs the same delegate instance that was added.
		/// </summary>
		private ListViewEx.HoveredItemChangedHandler _hoveredItemChangedHandle;
		/// <summary>
		/// Off by default, so hovering does nothing until a caller turns it on.
		/// </summary>
		private bool _highlightOnHover = false;

		public MessagesPanel()
		{
			// Init flags
			EnableItemIcons = true;
			EnableItemState = true;
			EnableItemBadge = true;

			//
			// Define item properties
			//
			Icon = Assets.Assets.ListMessages;
			HeaderPrefix = HEADER_PREFIX;
			NodeKind = NodeKind.EmailMessage;
			RowSize = ItemSize.DoubleLine;

			_senderProperty = ItemPropertyDisplay.FromString(ItemPropertyUtilities.SenderPropertyName);
			_senderProperty.TextAlign = HorizontalAlignment.Left;
			_senderProperty.Width = 150;
			_senderProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);

			_dateProperty = ItemPropertyDisplay.FromString(ItemPropertyUtilities.DateTimePropertyName);
			// Descending order puts the newest messages first.
			_dateProperty.Ascending = false;
			_dateProperty.TextAlign = HorizontalAlignment.Right;
			_dateProperty.Width = 60;
			_dateProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);

			_roleProperty = ItemPropertyDisplay.FromString(ItemPropertyUtilities.PersonRolePropertyName);

			AddProperty(_senderProperty);
			AddProperty(_dateProperty);

			//
			// Define sortable properties
			//
			AddSortableProperty(_dateProperty);
			AddSortableProperty(_senderProperty);
			// Only the default is set here, and SortedByProperty is left to the base panel.
			// SortItems checks both.
			DefaultSortedByProperty = _dateProperty;

			//
			//	Add perspectives
			//
			AddPerspective(_dateProperty);
			AddPerspective(_senderProperty);
			AddPerspective(_roleProperty);

			// Configure item layout
			ListView.ItemLayout = ListViewItemLayout.HorizontalDoubleLine;

			// Allow drag&drop
			ListView.AllowDragItems = true;

			SubscribeToEvents();
		}

		private void SubscribeToEvents()
		{
			// The generic wrapper's Invoke method is converted into the list view's
			// HoveredItemChangedHandler delegate type.
			_hoveredItemChangedHandle = GenericUtilities.EventHandler<ListViewItem>(OnListViewHoveredItemChanged).Invoke;
			ListView.HoveredItemChanged += _hoveredItemChangedHandle;
		}

		private void UnsubscribeFromEvents()
		{
			// The null check and reset make a second call do nothing, for example when Dispose
			// runs twice.
			if (_hoveredItemChangedHandle != null)
			{
				ListView.HoveredItemChanged -= _hoveredItemChangedHandle;
				_hoveredItemChangedHandle = null;
			}
		}

		public ItemPropertyDisplay DateProperty
		{
			get { return _dateProperty; }
		}
		
		public bool HighlightOnHover
		{
			get { return _highlightOnHover; }
			set { _highlightOnHover = value; }
		}

		/// <summary>
		/// Gets and sets a boolean indicating whether this message panel should filter all the messages that belong to a specified Conversation
		/// so they are not shown
		/// </summary>
		private bool FilterConversationMessages { get; set; }

		/// <summary>
		/// Gets and sets the Identity of the conversation that will be filtered by this panel
		/// </summary>
		private Identity ConversationId { get; set; }

		internal void SetFilterByConversation(string conversationId)
		{
			SetFilterByConversation(Identity.FromString(conversationId));
		}

		internal void SetFilterByConversation(Identity conversationId)
		{
			// No shown code turns this flag back off once it is set.
			FilterConversationMessages = true;
			ConversationId = conversationId;
		}

		protected override IEnumerable<IFilter> GetCurrentFilters()
		{
			var itemFilters = base.GetCurrentFilters();
			if (!FilterConversationMessages)
				return itemFilters;

			// The base filters are copied into a new list and the conversation exclusion is
			// appended last. For example, two base filters produce a list of three.
			var filters = new List<IFilter>();
			foreach (var itemFilter in itemFilters)
				filters.Add(itemFilter);
			filters.Add(Context.QueryService.CreateMessageNotInConversationFilter(ConversationId));

			return filters;
		}

		protected override void SortItems(ArrayList itemsToSort)
		{
			// Check for the special case where we are looking for items by relevance but we don't have any items sorted by any property.
			// In this case sort it using the DefaultSortedByProperty in case it happens to be the property Relevance
			if (SortedByProperty == null && DefaultSortedByProperty != null && DefaultSortedByProperty.Name == ItemPropertyUtilities.RelevancePropertyName)
			{
				var comparer = ItemPropertyUtilities.CreateComparer(DefaultSortedByProperty);
				// Among items with equal relevance, the date comparer decides the order.
				comparer.SecondaryComparer = ItemPropertyUtilities.CreateComparer(new ItemProperty(ItemPropertyUtilities.DateTimePropertyName));
				itemsToSort.Sort(comparer);
			}
			else
				base.SortItems(itemsToSort);
		}

		private void OnListViewHoveredItemChanged(ListViewItem item)
		{
			// Highlight entity
			if (!HighlightOnHover)
				return;

			// When the hover leaves all items, or the item is not a ListViewItemEx, itemEx is null
			// and the else branch clears the highlighting.
			var itemEx = item as ListViewItemEx;
			if (itemEx != null)
				SideBarController.HighlightMessageEntities(itemEx.Item);
			else
				SideBarController.SideBar.SearchPad.UnHighlightEntities();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The list view handler is removed before base.Dispose runs.
				UnsubscribeFromEvents();

				if (components != null)
				{
						components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagesPanel));
			this.contentPane.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonSearch
			// 
			this.buttonSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
			// 
			// contentPane
			// 
			this.contentPane.Location = new System.Drawing.Point(2, 26);
			// 
			// MessagesPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MessagesPanel";
			this.contentPane.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	}
}
