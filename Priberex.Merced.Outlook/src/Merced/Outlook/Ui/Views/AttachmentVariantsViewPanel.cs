/*
 * A view panel hosting a single attachments list, configured in InitializeComponent, that shows
 * email-attachment items sorted by relevance, highest first. ActivateItem remembers the activated
 * attachment, and CreateHistoryItem wraps it in a history entry for the view history.
 */
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Panels;
using System.ComponentModel;
using System.Drawing;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
	public sealed class AttachmentVariantsViewPanel : ViewPanel
	{
		private AttachmentItem _attachmentItem;

		public AttachmentVariantsViewPanel()
		{
			InitializeComponent();
			StyleName = "AttachmentView";
			ViewIcon = Assets.Assets.AttachmentIcon;
			ViewTitle = "Attachment Variants";
			AddPanel(AttachmentsPanel);
			// Set after InitializeComponent, which assigns SortedByProperty null; placing it
			// earlier would lose the relevance sort.
			AttachmentsPanel.SortedByProperty = new ItemProperty(ItemPropertyUtilities.RelevancePropertyName) { Ascending = false };
		}

		public override void ApplyStyle()
		{
			// Without an AttachmentView style the current colours stay; otherwise each lookup
			// passes the current colour as the fallback.
			if (!StyleManager.HasStyle(StyleName))
			{
				return;
			}

			ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
			BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", BackColor);
		}

		private Ui.Panels.AttachmentsPanel AttachmentsPanel
		{
			get { return attachmentsPanel; }
		}

		public override void ActivateItem(Item item, Item initiatingItem)
		{
			base.ActivateItem(item, initiatingItem);

			// A non-attachment item casts to null and clears the remembered attachment.
			AttachmentItem attachmentItem = item as AttachmentItem;
			_attachmentItem = attachmentItem;
		}

        public override ViewHistoryItem CreateHistoryItem()
        {
            AttachmentVariantViewHistoryItem viewHistoryItem = null;

            // Returns null until an attachment has been activated, so no history entry is made for
            // a view with no attachment.
            if (_attachmentItem != null)
            {
                viewHistoryItem = new AttachmentVariantViewHistoryItem(this, _attachmentItem);
            }

            return viewHistoryItem;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			RectangleColors rectangleColors1 = new RectangleColors();
			this.attachmentsPanel = new global::Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
			this.SuspendLayout();
			// 
			// attachmentsPanel
			// 
			this.attachmentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.attachmentsPanel.Animating = false;
			this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
			this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
			this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
			this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
			this.attachmentsPanel.BorderColors = rectangleColors1;
			this.attachmentsPanel.BorderCorner = global::Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
			this.attachmentsPanel.BorderSide = global::Priberex.Merced.Outlook.Utilities.RectangleSide.All;
			this.attachmentsPanel.BorderWidth = 1;
			this.attachmentsPanel.CornerRadius = 0;
			this.attachmentsPanel.CornerRadiusLeftBottom = 0;
			this.attachmentsPanel.CornerRadiusLeftTop = 0;
			this.attachmentsPanel.CornerRadiusRightBottom = 0;
			this.attachmentsPanel.CornerRadiusRightTop = 0;
			this.attachmentsPanel.DefaultSortedByProperty = null;
			this.attachmentsPanel.Direction = global::Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
			this.attachmentsPanel.DisplayName = "Attachment Variants";
			this.attachmentsPanel.EmptyListHandling = global::Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
			this.attachmentsPanel.EmptyListStatus = "There are no items in this list";
			this.attachmentsPanel.EnableCollapsing = false;
			this.attachmentsPanel.EnableFeedback = false;
			this.attachmentsPanel.EnableFiltering = false;
			this.attachmentsPanel.EnableGradient = true;
			this.attachmentsPanel.EnableHeader = false;
			this.attachmentsPanel.EnableItemBadge = false;
			this.attachmentsPanel.EnableItemIcons = true;
			this.attachmentsPanel.EnableItemState = false;
			this.attachmentsPanel.EnableMenu = false;
			this.attachmentsPanel.EnableMultiPaging = false;
			this.attachmentsPanel.EnablePopupPreviews = true;
			this.attachmentsPanel.EnableResizing = false;
			this.attachmentsPanel.EnableSubItemCountIndicator = false;
			this.attachmentsPanel.EnableSubSearch = false;
			this.attachmentsPanel.ExpandedForcedState = global::Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
			this.attachmentsPanel.ExpandedState = global::Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
			this.attachmentsPanel.FilterUnrelatedItems = false;
			this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.attachmentsPanel.HeaderPrefix = "Attachment Variants";
			this.attachmentsPanel.IncludeInMinimizedView = false;
			this.attachmentsPanel.ItemStyle = "ItemProperty";
			this.attachmentsPanel.LoadingListStatus = "Loading...";
			this.attachmentsPanel.Location = new System.Drawing.Point(0, 0);
			this.attachmentsPanel.Name = "attachmentsPanel";
			this.attachmentsPanel.NodeKind = global::Priberex.Merced.Core.NodeKind.EmailAttachment;
			this.attachmentsPanel.OverrideKeyboardHandling = true;
			this.attachmentsPanel.RelationKind = ((global::Priberex.Merced.Outlook.Model.RelationKind)(((global::Priberex.Merced.Outlook.Model.RelationKind.Metadata | global::Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | global::Priberex.Merced.Outlook.Model.RelationKind.Related)));
			this.attachmentsPanel.RowSize = global::Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
			this.attachmentsPanel.ScaleImageSize = true;
			this.attachmentsPanel.SearchCriteria = "";
			this.attachmentsPanel.SeparateFromPreviousPanel = true;
			this.attachmentsPanel.ShowItemPreviews = false;
			this.attachmentsPanel.ShowRelevanceInfo = true;
			this.attachmentsPanel.Size = new System.Drawing.Size(297, 611);
			this.attachmentsPanel.SizeMode = global::Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
			this.attachmentsPanel.SortedByProperty = null;
			this.attachmentsPanel.StyleName = "ListItemsPanel";
			this.attachmentsPanel.TabIndex = 24;
			this.attachmentsPanel.View = null;
			// 
			// AttachmentVariantsViewPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.attachmentsPanel);
			this.Name = "AttachmentVariantsViewPanel";
			this.Size = new System.Drawing.Size(297, 611);
			this.ResumeLayout(false);

		}

		#endregion

		private Ui.Panels.AttachmentsPanel attachmentsPanel;

		private IContainer components;
	}
}
