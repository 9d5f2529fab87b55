/*
 * Builds the sidebar view for one person: a fixed info panel on top, then list panels for
 * appointments, conversations, attachments, links and web news, each given a node kind and
 * relation kind in the designer code. The constructor registers the panels with AddPanel in that
 * order and sets their default perspectives and sorting. When the view is ready, it asks the
 * sidebar controller for the current item's person info, with results sent to the view.
 * ActivateItem fills the info panel when a person is activated, and CreateHistoryItem records the
 * current person for navigation history.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Model;
using Exception = System.Exception;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Core;
using Priberex.Merced.UpdateService.Client;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public class PersonViewPanel : ViewPanel
    {
        #region Private Members
        private System.ComponentModel.IContainer components;
        private Priberex.Merced.Outlook.Ui.Panels.ConversationsPanel conversationsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.RelatedItemsListPanel relatedItemsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.LinksPanel linksPanel;
        private Priberex.Merced.Outlook.Ui.Panels.PersonInfoPanel personInfoPanel;
        private Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel attachmentsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.AppointmentsPanel appointmentsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.RssResultsPanel rssResultsPanel;
        /// <summary>
        /// Shared by every instance. Because it starts false, the related-items panel stays hidden
        /// unless this is set to true before a view is constructed and the debug UI option is also
        /// on.
        /// </summary>
        private static bool EnableRelatedItems = false;
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The child panels live in Controls, so the base Control.Dispose disposes them; this
            // step only covers the designer container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.conversationsPanel = new Priberex.Merced.Outlook.Ui.Panels.ConversationsPanel();
            this.relatedItemsPanel = new Priberex.Merced.Outlook.Ui.Panels.RelatedItemsListPanel();
            this.linksPanel = new Priberex.Merced.Outlook.Ui.Panels.LinksPanel();
            this.personInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.PersonInfoPanel();
            this.attachmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel();
            this.appointmentsPanel = new Priberex.Merced.Outlook.Ui.Panels.AppointmentsPanel();
            this.rssResultsPanel = new Priberex.Merced.Outlook.Ui.Panels.RssResultsPanel();
            this.SuspendLayout();
            // 
            // conversationsPanel
            // 
            this.conversationsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.conversationsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.conversationsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.conversationsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.conversationsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.conversationsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.conversationsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.conversationsPanel.BorderWidth = 1;
            this.conversationsPanel.CornerRadius = 4;
            this.conversationsPanel.DisplayName = "Conversations";
            this.conversationsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.conversationsPanel.EmptyListStatus = "No exchanged conversations";
            this.conversationsPanel.EnableCollapsing = false;
            this.conversationsPanel.EnableFeedback = false;
            this.conversationsPanel.EnableGradient = true;
            this.conversationsPanel.EnableHeader = true;
            this.conversationsPanel.EnableItemBadge = true;
            this.conversationsPanel.EnableItemIcons = true;
            this.conversationsPanel.EnableItemState = true;
            this.conversationsPanel.EnableMenu = true;
            this.conversationsPanel.EnableMultiPaging = true;
            this.conversationsPanel.EnablePopupPreviews = true;
            this.conversationsPanel.EnableResizing = true;
            this.conversationsPanel.EnableSubItemCountIndicator = true;
            this.conversationsPanel.EnableSubSearch = true;
            this.conversationsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.conversationsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.conversationsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.conversationsPanel.HeaderPrefix = "Conversations";
            this.conversationsPanel.IncludeInMinimizedView = false;
            this.conversationsPanel.LoadingListStatus = "Loading...";
            this.conversationsPanel.Location = new System.Drawing.Point(0, 222);
            this.conversationsPanel.Name = "conversationsPanel";
            this.conversationsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailConversation;
            this.conversationsPanel.OverrideKeyboardHandling = true;
            this.conversationsPanel.RelationKind = (Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.conversationsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.conversationsPanel.ScaleImageSize = true;
            this.conversationsPanel.SearchCriteria = "";
            this.conversationsPanel.SeparateFromPreviousPanel = true;
            this.conversationsPanel.ShowItemPreviews = false;
            this.conversationsPanel.ShowRelevanceInfo = false;
            this.conversationsPanel.Size = new System.Drawing.Size(251, 85);
            this.conversationsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.conversationsPanel.SortedByProperty = null;
            this.conversationsPanel.StyleName = "ListItemsPanel";
            this.conversationsPanel.TabIndex = 13;
            this.conversationsPanel.View = null;
            // 
            // relatedItemsPanel
            // 
            this.relatedItemsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.relatedItemsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.relatedItemsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.relatedItemsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.relatedItemsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.relatedItemsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.relatedItemsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.relatedItemsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.relatedItemsPanel.BorderWidth = 1;
            this.relatedItemsPanel.CornerRadius = 4;
            this.relatedItemsPanel.DisplayName = "Related items";
            this.relatedItemsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.relatedItemsPanel.EmptyListStatus = "There are no items in this list";
            this.relatedItemsPanel.EnableCollapsing = false;
            this.relatedItemsPanel.EnableCustomization = false;
            this.relatedItemsPanel.EnableFeedback = false;
            this.relatedItemsPanel.EnableGradient = true;
            this.relatedItemsPanel.EnableHeader = true;
            this.relatedItemsPanel.EnableItemBadge = false;
            this.relatedItemsPanel.EnableItemIcons = true;
            this.relatedItemsPanel.EnableItemState = false;
            this.relatedItemsPanel.EnableMenu = true;
            this.relatedItemsPanel.EnableMultiPaging = false;
            this.relatedItemsPanel.EnablePopupPreviews = true;
            this.relatedItemsPanel.EnableResizing = true;
            this.relatedItemsPanel.EnableSubItemCountIndicator = false;
            this.relatedItemsPanel.EnableSubSearch = false;
            this.relatedItemsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.relatedItemsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.relatedItemsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.relatedItemsPanel.HeaderPrefix = "Related items";
            this.relatedItemsPanel.IncludeInMinimizedView = false;
            this.relatedItemsPanel.LoadingListStatus = "Loading...";
            this.relatedItemsPanel.Location = new System.Drawing.Point(0, 574);
            this.relatedItemsPanel.Name = "relatedItemsPanel";
            this.relatedItemsPanel.NodeKind = Priberex.Merced.Core.NodeKind.Person | Priberex.Merced.Core.NodeKind.Document | Priberex.Merced.Core.NodeKind.Organization;
            this.relatedItemsPanel.OverrideKeyboardHandling = false;
            this.relatedItemsPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Related;
            this.relatedItemsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.relatedItemsPanel.ScaleImageSize = true;
            this.relatedItemsPanel.SearchCriteria = "";
            this.relatedItemsPanel.SeparateFromPreviousPanel = true;
            this.relatedItemsPanel.ShowItemPreviews = false;
            this.relatedItemsPanel.ShowRelevanceInfo = false;
            this.relatedItemsPanel.Size = new System.Drawing.Size(251, 85);
            this.relatedItemsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.relatedItemsPanel.SortedByProperty = null;
            this.relatedItemsPanel.StyleName = "ListItemsPanel";
            this.relatedItemsPanel.TabIndex = 13;
            this.relatedItemsPanel.View = null;
            // 
            // linksPanel
            // 
            this.linksPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linksPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.linksPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.linksPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.linksPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.linksPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.linksPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.linksPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.linksPanel.BorderWidth = 1;
            this.linksPanel.CornerRadius = 4;
            this.linksPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.linksPanel.DisplayName = "Links";
            this.linksPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.linksPanel.EmptyListStatus = "No exchanged links";
            this.linksPanel.EnableCollapsing = false;
            this.linksPanel.EnableFeedback = false;
            this.linksPanel.EnableFiltering = true;
            this.linksPanel.EnableGradient = true;
            this.linksPanel.EnableHeader = true;
            this.linksPanel.EnableItemBadge = false;
            this.linksPanel.EnableItemIcons = true;
            this.linksPanel.EnableItemState = false;
            this.linksPanel.EnableMultiPaging = true;
            this.linksPanel.EnablePopupPreviews = true;
            this.linksPanel.EnableResizing = true;
            this.linksPanel.EnableSubItemCountIndicator = false;
            this.linksPanel.EnableSubSearch = true;
            this.linksPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.linksPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.linksPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.linksPanel.HeaderPrefix = "Links";
            this.linksPanel.IncludeInMinimizedView = false;
            this.linksPanel.LoadingListStatus = "Loading...";
            this.linksPanel.Location = new System.Drawing.Point(0, 398);
            this.linksPanel.Name = "linksPanel";
            this.linksPanel.NodeKind = Priberex.Merced.Core.NodeKind.Url;
            this.linksPanel.OverrideKeyboardHandling = true;
            this.linksPanel.RelationKind = (Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.linksPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.SingleLine;
            this.linksPanel.ScaleImageSize = true;
            this.linksPanel.SearchCriteria = "";
            this.linksPanel.SeparateFromPreviousPanel = true;
            this.linksPanel.ShowItemPreviews = false;
            this.linksPanel.ShowRelevanceInfo = false;
            this.linksPanel.Size = new System.Drawing.Size(251, 85);
            this.linksPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.linksPanel.SortedByProperty = null;
            this.linksPanel.StyleName = "ListItemsPanel";
            this.linksPanel.TabIndex = 19;
            this.linksPanel.View = null;
            // 
            // personInfoPanel
            // 
            this.personInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.personInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.personInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.personInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.personInfoPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.personInfoPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.personInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.personInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.personInfoPanel.BorderWidth = 1;
            this.personInfoPanel.CornerRadius = 4;
            this.personInfoPanel.EnableGradient = true;
            this.personInfoPanel.EnableVoting = false;
            this.personInfoPanel.FeedbackActionsController = null;
            this.personInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.personInfoPanel.IncludeInMinimizedView = false;
            this.personInfoPanel.Location = new System.Drawing.Point(1, 0);
            this.personInfoPanel.Name = "personInfoPanel";
            this.personInfoPanel.SeparateFromPreviousPanel = true;
            this.personInfoPanel.Size = new System.Drawing.Size(250, 101);
            this.personInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.personInfoPanel.StyleName = "InfoPanel";
            this.personInfoPanel.TabIndex = 20;
            this.personInfoPanel.View = null;
            // 
            // attachmentsPanel
            // 
            this.attachmentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.attachmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.attachmentsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.attachmentsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.attachmentsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.attachmentsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.attachmentsPanel.BorderWidth = 1;
            this.attachmentsPanel.CornerRadius = 4;
            this.attachmentsPanel.Direction = Priberex.Merced.Outlook.Ui.Panels.DirectionalListItemsPanel.ItemDirection.Mixed;
            this.attachmentsPanel.DisplayName = "Attachments";
            this.attachmentsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.attachmentsPanel.EmptyListStatus = "No exchanged attachments";
            this.attachmentsPanel.EnableCollapsing = false;
            this.attachmentsPanel.EnableFeedback = false;
            this.attachmentsPanel.EnableFiltering = true;
            this.attachmentsPanel.EnableGradient = true;
            this.attachmentsPanel.EnableHeader = true;
            this.attachmentsPanel.EnableItemBadge = false;
            this.attachmentsPanel.EnableItemIcons = true;
            this.attachmentsPanel.EnableItemState = false;
            this.attachmentsPanel.EnableMenu = true;
            this.attachmentsPanel.EnableMultiPaging = true;
            this.attachmentsPanel.EnablePopupPreviews = true;
            this.attachmentsPanel.EnableResizing = true;
            this.attachmentsPanel.EnableSubItemCountIndicator = false;
            this.attachmentsPanel.EnableSubSearch = true;
            this.attachmentsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.attachmentsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.attachmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.attachmentsPanel.HeaderPrefix = "Attachments";
            this.attachmentsPanel.IncludeInMinimizedView = false;
            this.attachmentsPanel.LoadingListStatus = "Loading...";
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 310);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAttachment;
            this.attachmentsPanel.OverrideKeyboardHandling = true;
            this.attachmentsPanel.RelationKind = (Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.attachmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.attachmentsPanel.ScaleImageSize = true;
            this.attachmentsPanel.SearchCriteria = "";
            this.attachmentsPanel.SeparateFromPreviousPanel = true;
            this.attachmentsPanel.ShowItemPreviews = false;
            this.attachmentsPanel.ShowRelevanceInfo = false;
            this.attachmentsPanel.Size = new System.Drawing.Size(251, 85);
            this.attachmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.attachmentsPanel.SortedByProperty = null;
            this.attachmentsPanel.StyleName = "ListItemsPanel";
            this.attachmentsPanel.TabIndex = 19;
            this.attachmentsPanel.View = null;
            // 
            // appointmentsPanel
            // 
            this.appointmentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.appointmentsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.appointmentsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.appointmentsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.appointmentsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.appointmentsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.appointmentsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.appointmentsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.appointmentsPanel.BorderWidth = 1;
            this.appointmentsPanel.CornerRadius = 4;
            this.appointmentsPanel.DisplayName = "Upcoming Appointments";
            this.appointmentsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            this.appointmentsPanel.EmptyListStatus = "No scheduled meetings";
            this.appointmentsPanel.EnableCollapsing = false;
            this.appointmentsPanel.EnableFeedback = false;
            this.appointmentsPanel.EnableGradient = true;
            this.appointmentsPanel.EnableHeader = true;
            this.appointmentsPanel.EnableItemBadge = false;
            this.appointmentsPanel.EnableItemIcons = true;
            this.appointmentsPanel.EnableItemState = false;
            this.appointmentsPanel.EnableMenu = true;
            this.appointmentsPanel.EnableMultiPaging = false;
            this.appointmentsPanel.EnablePopupPreviews = true;
            this.appointmentsPanel.EnableResizing = true;
            this.appointmentsPanel.EnableSubItemCountIndicator = false;
            this.appointmentsPanel.EnableSubSearch = false;
            this.appointmentsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.appointmentsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.appointmentsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.appointmentsPanel.HeaderPrefix = "Upcoming Appointments";
            this.appointmentsPanel.IncludeInMinimizedView = false;
            this.appointmentsPanel.LoadingListStatus = "Loading...";
            this.appointmentsPanel.Location = new System.Drawing.Point(0, 136);
            this.appointmentsPanel.Name = "appointmentsPanel";
            this.appointmentsPanel.NodeKind = Priberex.Merced.Core.NodeKind.EmailAppointment;
            this.appointmentsPanel.OverrideKeyboardHandling = true;
            this.appointmentsPanel.RelationKind = (Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.appointmentsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.appointmentsPanel.ScaleImageSize = true;
            this.appointmentsPanel.SearchCriteria = "";
            this.appointmentsPanel.SeparateFromPreviousPanel = true;
            this.appointmentsPanel.ShowItemPreviews = false;
            this.appointmentsPanel.ShowRelevanceInfo = false;
            this.appointmentsPanel.Size = new System.Drawing.Size(251, 85);
            this.appointmentsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.appointmentsPanel.SortedByProperty = null;
            this.appointmentsPanel.StyleName = "ListItemsPanel";
            this.appointmentsPanel.TabIndex = 13;
            this.appointmentsPanel.View = null;
            // 
            // rssResultsPanel
            // 
            this.rssResultsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rssResultsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.rssResultsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.rssResultsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.rssResultsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.rssResultsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(179)))), ((int)(((byte)(221)))));
            this.rssResultsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.rssResultsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.rssResultsPanel.BorderWidth = 1;
            this.rssResultsPanel.CornerRadius = 4;
            this.rssResultsPanel.DisplayName = "On the Web";
            this.rssResultsPanel.EmptyListHandling = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.EmptyListHandlingOptions.HidePanel;
            this.rssResultsPanel.EmptyListStatus = "There are no items in this list";
            this.rssResultsPanel.EnableCollapsing = false;
            this.rssResultsPanel.EnableFeedback = false;
            this.rssResultsPanel.EnableGradient = true;
            this.rssResultsPanel.EnableHeader = true;
            this.rssResultsPanel.EnableItemBadge = false;
            this.rssResultsPanel.EnableItemIcons = true;
            this.rssResultsPanel.EnableItemState = false;
            this.rssResultsPanel.EnableMenu = true;
            this.rssResultsPanel.EnableMultiPaging = false;
            this.rssResultsPanel.EnablePopupPreviews = true;
            this.rssResultsPanel.EnableResizing = true;
            this.rssResultsPanel.EnableSubItemCountIndicator = false;
            this.rssResultsPanel.EnableSubSearch = false;
            this.rssResultsPanel.ExpandedForcedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.None;
            this.rssResultsPanel.ExpandedState = Priberex.Merced.Outlook.Ui.Panels.ItemsPanel.State.Normal;
            this.rssResultsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.rssResultsPanel.HeaderPrefix = "On the Web";
            this.rssResultsPanel.IncludeInMinimizedView = false;
            this.rssResultsPanel.LoadingListStatus = "Loading...";
            this.rssResultsPanel.Location = new System.Drawing.Point(0, 486);
            this.rssResultsPanel.Name = "rssResultsPanel";
            this.rssResultsPanel.NodeKind = Priberex.Merced.Core.NodeKind.NewsMessage;
            this.rssResultsPanel.OverrideKeyboardHandling = false;
            this.rssResultsPanel.RelationKind = (Priberex.Merced.Outlook.Model.RelationKind)(((Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct) 
            | Priberex.Merced.Outlook.Model.RelationKind.Related));
            this.rssResultsPanel.RowSize = Priberex.Merced.Outlook.Ui.Panels.ListItemsPanel.ItemSize.DoubleLine;
            this.rssResultsPanel.ScaleImageSize = false;
            this.rssResultsPanel.SearchCriteria = "";
            this.rssResultsPanel.SeparateFromPreviousPanel = true;
            this.rssResultsPanel.ShowItemPreviews = false;
            this.rssResultsPanel.ShowRelevanceInfo = false;
            this.rssResultsPanel.Size = new System.Drawing.Size(251, 85);
            this.rssResultsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicSnappable;
            this.rssResultsPanel.StyleName = "ListItemsPanel";
            this.rssResultsPanel.TabIndex = 21;
            this.rssResultsPanel.View = null;
            // 
            // PersonViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.rssResultsPanel);
            this.Controls.Add(this.personInfoPanel);
            this.Controls.Add(this.attachmentsPanel);
            this.Controls.Add(this.linksPanel);
            this.Controls.Add(this.appointmentsPanel);
            this.Controls.Add(this.relatedItemsPanel);
            this.Controls.Add(this.conversationsPanel);
            this.Name = "PersonViewPanel";
            this.Size = new System.Drawing.Size(251, 696);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion

        public PersonViewPanel()
        {
            // Must run first: the panel fields are only created here, so the AddPanel calls and
            // property settings below would hit null fields without it.
            InitializeComponent();

            // Set the style name
            this.StyleName = "PersonView";

            this.ViewIcon = Priberex.Merced.Outlook.Ui.Assets.Assets.PersonIcon;
            this.ViewTitle = "Person";
            // Read once per construction, so changing the option later does not add or remove the
            // related-items panel in an existing view.
            Boolean debugMode = MercedAddIn.Context.OptionsManager.EnableDebugUi;
            
            // The info panel is registered first, ahead of the list panels.
            AddPanel(this.PersonInfoPanel);

            AddPanel(this.AppointmentsPanel);
            AddPanel(this.ConversationsPanel);
            AddPanel(this.AttachmentsPanel);
            AddPanel(this.LinksPanel);
            AddPanel(this.RssResultsPanel);
            
            if (debugMode && PersonViewPanel.EnableRelatedItems)
            {
                AddPanel(this.RelatedItemsPanel);
            }
            else { 
                // InitializeComponent already put this panel in Controls, so it would still show
                // at its designer location (y = 574) unless it is hidden explicitly.
                RelatedItemsPanel.Visible = false;
            }

            linksPanel.EnableFiltering = true;
            AttachmentsPanel.EnableFiltering = true;
            // Attachments, links and conversations open on their date perspective, and
            // appointments are sorted by date.
            AttachmentsPanel.CurrentPerspective = AttachmentsPanel.DateProperty;
            LinksPanel.CurrentPerspective = LinksPanel.DateProperty;
            ConversationsPanel.CurrentPerspective = ConversationsPanel.DateProperty;
            ConversationsPanel.SortedByProperty = ConversationsPanel.DefaultSortedByProperty;
            AppointmentsPanel.SortedByProperty = AppointmentsPanel.DateProperty;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            // CurrentItem is passed as is. ResultsTarget.View sends the fetched person info back
            // to this view, not to another target.
            SideBarController.RequestPersonInfo(CurrentItem, OutlookSideBarController.ResultsTarget.View);
        }

        public override void ApplyStyle()
        {
            // With no style registered under "PersonView", the current colors stay. Otherwise each
            // GetColor call falls back to the present value when its key is missing.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(this.StyleName, "Color", ViewColor);
                this.BackColor = StyleManager.GetColor(this.StyleName, "ViewBackColor", this.BackColor);
            }
        }

        public Priberex.Merced.Outlook.Ui.Panels.PersonInfoPanel PersonInfoPanel
        {
            get { return this.personInfoPanel; }
        }

        public Priberex.Merced.Outlook.Ui.Panels.RelatedItemsListPanel RelatedItemsPanel
        {
            get { return this.relatedItemsPanel; }
        }

        public Priberex.Merced.Outlook.Ui.Panels.LinksPanel LinksPanel
        {
            get { return this.linksPanel; }
        }

        public Priberex.Merced.Outlook.Ui.Panels.AttachmentsPanel AttachmentsPanel
        {
            get { return this.attachmentsPanel; }
        }

        public Priberex.Merced.Outlook.Ui.Panels.ConversationsPanel ConversationsPanel
        {
            get { return this.conversationsPanel; }
        }

        public Priberex.Merced.Outlook.Ui.Panels.AppointmentsPanel AppointmentsPanel {
            get { return this.appointmentsPanel; }
        }

        public Priberex.Merced.Outlook.Ui.Panels.RssResultsPanel RssResultsPanel {
            get { return this.rssResultsPanel; }
        }

        #region View Management
        public override ViewHistoryItem CreateHistoryItem()
        {
            // If the current item is not a PersonItem, the history item is built with null.
            return new PersonViewHistoryItem(this, this.CurrentItem as PersonItem);
        }
        protected override bool ShouldInitializeData(NodeEnumerator nodeEnumerator)
        {
            // Data loading is skipped when no item is current, even if the base check allows it.
            return base.ShouldInitializeData(nodeEnumerator) 
                && this.CurrentItem != null;
        }

        public override void ActivateItem(Model.Item item, Model.Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            PersonItem personItem = item as PersonItem;

            // For items that are not people, the info panel keeps whatever details it showed
            // before.
            if (personItem != null)
            {
                PersonInfoPanel.ShowPersonDetails(personItem);
            }
        }
        #endregion
    }
}
