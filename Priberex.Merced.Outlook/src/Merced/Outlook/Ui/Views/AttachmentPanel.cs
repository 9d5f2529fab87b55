using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Core;
using Telerik.WinControls;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Core;


namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// A view for showing Attachment items.
    /// </summary>
    public partial class AttachmentViewPanel : ViewPanel
    {
        private EventHandler _previewDoubleClickHandler;
        private AttachmentItem _attachmentItem;

        public AttachmentViewPanel() : base()
        {
            InitializeComponent();

            SubscribeToEvents();

            StyleName = "AttachmentView";

            ViewIcon = Assets.Assets.AttachmentIcon;
            ViewTitle = Resources.ViewTitleAttachment;

            AddPanel(AttachmentInfoPanel);
            AddPanel(AttachmentActionsPanel);
            AddPanel(ImagePreviewPanel);

            AddPanel(MessagesPanel);
            // When variants are disabled the panel is never added to the view and is hidden, so it
            // still exists as a designer control but shows nothing.
            if (Context.OptionsManager.EnableAttachmentVariants)
            {
                AddPanel(AttachmentVariantsPanel);
                // Variants are ordered by relevance, highest first, so the most similar
                // attachments appear at the top.
                ItemProperty sortPropertyVariants = new ItemProperty(ItemPropertyUtilities.RelevancePropertyName);
                sortPropertyVariants.Ascending = false;
                AttachmentVariantsPanel.SortedByProperty = sortPropertyVariants;
            }
            else
            {
                AttachmentVariantsPanel.Visible = false;
            }

            // Styles the actions panel once its place among the panels has been set up by the
            // calls above.
            AttachmentActionsPanel.ApplyStyle();
        }

        /// <summary>
        /// Notifies the ViewPanel that it is ready to receive content and will become visible after the initial data is rendered.
        /// </summary>
        public override void OnViewReady()
        {
            base.OnViewReady();

            // Data for the panels is requested only once the view is ready; results go to the view
            // target rather than elsewhere in the side bar.
            SideBarController.RequestAttachmentInfo(CurrentItem, OutlookSideBarController.ResultsTarget.View);
        }

        /// <summary>
        /// Implementation of the view's dispose method.
        /// Called while the view is being disposed.
        /// </summary>
        private void DisposeImpl()
        {
            UnsubscribeFromEvents();
        }

        private void SubscribeToEvents()
        {
            // The wrapped delegate is kept in a field so that UnsubscribeFromEvents can remove
            // exactly the same instance; a freshly built delegate would not match and the handler
            // would stay attached.
            _previewDoubleClickHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnPreviewDoubleClick).Invoke);
            imagePreviewPanel.DoubleClick += _previewDoubleClickHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // Guards against a second dispose: the handler is removed once and the field cleared,
            // so later calls do nothing.
            if (_previewDoubleClickHandler != null)
            {
                imagePreviewPanel.DoubleClick -= _previewDoubleClickHandler;
                _previewDoubleClickHandler = null;
            }
        }

        /// <summary>
        /// Apply the style of this view.
        /// </summary>
        public override void ApplyStyle()
        {
            // Without a registered style the designer colors remain; each lookup falls back to the
            // current value when the key is missing.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                this.BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", this.BackColor);
            }
        }

        /// <summary>
        /// Gets the attachment info panel.
        /// </summary>
        /// <value>The attachment info panel.</value>
        public AttachmentInfoPanel AttachmentInfoPanel
        {
            get { return attachmentInfoPanel; }
        }

        /// <summary>
        /// Gets the messages panel.
        /// </summary>
        /// <value>The messages panel.</value>
        public MessagesPanel MessagesPanel
        {
            get { return messagesPanel; }
        }

        /// <summary>
        /// Gets the image preview panel.
        /// </summary>
        /// <value>The image preview panel.</value>
        public ImagePreviewPanel ImagePreviewPanel
        {
            get { return imagePreviewPanel; }
        }

        /// <summary>
        /// Gets the related attachments panel.
        /// </summary>
        /// <value>The related attachments panel.</value>
        public AttachmentsPanel AttachmentVariantsPanel
        {
            get { return attachmentVariantsPanel; }
        }

        /// <summary>
        /// Gets the attachment actions panel.
        /// </summary>
        /// <value>The attachment actions panel.</value>
        public AttachmentActionsPanel AttachmentActionsPanel
        {
            get { return attachmentActionsPanel; }
        }


        /// <summary>
        /// Activates an item
        /// </summary>
        /// <param name="item">The item to activate.</param>
        /// <param name="initiatingItem">The item that initiated the item activation. The initiating item may differ from
        /// the selected item when item activation is done via item navigation.</param>
        public override void ActivateItem(Item item, Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            AttachmentItem attachmentItem = item as AttachmentItem;
            // Stored even when the item is not an attachment, so a null here stops pending image
            // callbacks, launch and history for the previous attachment.
            _attachmentItem = attachmentItem;

            // show attachment details
            if (attachmentItem != null)
            {
                AttachmentInfoPanel.ShowAttachmentDetails(attachmentItem);
                AttachmentActionsPanel.ShowAttachmentDetails(attachmentItem);
                InitializeAttachmentPreview(attachmentItem);
            }
        }

        /// <summary>
        /// Initializes the attachment preview by requesting it and also setting the placeholder preview meanwhile.
        /// </summary>
        private void InitializeAttachmentPreview(AttachmentItem attachmentItem)
        {
            // Get the attachment image. This may request the image and return null if we don't have it
            // yet.
            Image attachmentImage = attachmentItem.GetAttachmentImage(AttachmentImageRequestCallback);
            // A null image means the image is not cached yet and a request is pending; the loading
            // placeholder is shown until the callback delivers it.
            if (attachmentImage != null)
            {
                SetAttachmentImagePreview(attachmentImage, attachmentItem);
            }
            else
            {
                // set attachment image as a placeholder meanwhile
                SetAttachmentImagePreview(Assets.Assets.AttachmentPlaceholderLoading, attachmentItem);
            }
        }

        /// <summary>
        /// Called when the actual attachment image has been loaded and is ready.
        /// </summary>
        /// <param name="attachmentItem">The attachment item the image belongs to.</param>
        /// <param name="attachmentImage">The attachment image.</param>
        /// <remarks>Please note: This method is called on a thread-pool task. Control operations need to be dispatched again to the Ui thread.</remarks>
        private void AttachmentImageRequestCallback(AttachmentItem attachmentItem, Image attachmentImage)
        {            
            // The callback can arrive after the user has moved to another attachment; reference
            // equality with the current field drops images for items no longer shown. This runs
            // off the UI thread, so the read of _attachmentItem is unsynchronized and
            // SetAttachmentImagePreview checks again on the UI thread.
            if (attachmentItem == _attachmentItem)
            {
                SafeSetAttachmentImagePreview(attachmentImage, attachmentItem);
            }
        }

        /// <summary>
        /// Called when the image has been loaded. This method is called on a thread-pool thread and dispatches the
        /// call to the UI thread.
        /// </summary>
        /// <param name="attachmentImage">The attachment image.</param>
        /// <param name="attachmentItem">The attachment item.</param>
        private void SafeSetAttachmentImagePreview(Image attachmentImage, AttachmentItem attachmentItem)
        {
            // Controls may only be touched from the UI thread, so the update is marshalled there;
            // the node check inside runs after dispatch, when the view may have changed again.
            UiUtilities.Invoke(() => SetAttachmentImagePreview(attachmentImage, attachmentItem));
        }       

        /// <summary>
        /// Creates a view history item.
        /// </summary>
        /// <returns>ViewHistoryItem the history item that describes the current state of this view. </returns>
        public override ViewHistoryItem CreateHistoryItem()
        {
            AttachmentViewHistoryItem viewHistoryItem = null;
            // Returns null when no attachment is shown, so no history entry is recorded for an
            // empty view.
            if (_attachmentItem != null)
            {
                viewHistoryItem = new AttachmentViewHistoryItem(this, _attachmentItem);
            }
            return viewHistoryItem;
        }

        /// <summary>
        /// Sets the attachment image preview.
        /// </summary>
        /// <param name="attachmentImage">The attachment image.</param>
        /// <param name="attachmentItem">The attachment item.</param>
        private void SetAttachmentImagePreview(Image attachmentImage, AttachmentItem attachmentItem)
        {
            // Double check that the current item in this view is still the same as for the attachment
            if (CurrentNode != null && CurrentNode.Id == attachmentItem.Node.Id)
            {
                if (attachmentImage != null)
                {
                    ImagePreviewPanel.ShowImagePreview(attachmentImage);
                }
                else
                {
                    ImagePreviewPanel.ShowImagePreview(Assets.Assets.AttachmentPlaceholder);
                }
            }
        }

        /// <summary>
        /// Invoked when the user double clicks the preview panel. 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnPreviewDoubleClick(object sender, EventArgs e)
        {
            // Launch the currently shown attachment
            if (_attachmentItem != null)
            {
                _attachmentItem.Launch();
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup, including removing the preview handler, happens only on an explicit
            // Dispose, not from a finalizer.
            if (disposing)
            {
                DisposeImpl();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A history item for AttachmentViews.
    /// </summary>
    class AttachmentViewHistoryItem : ViewHistoryItem
    {
        private AttachmentItem _attachmentItem;

        /// <summary>
        /// Creates a history item for AttachmentViews.
        /// </summary>
        public AttachmentViewHistoryItem(ViewPanel view, AttachmentItem attachmentItem) : base(view)
        {
            _attachmentItem = attachmentItem;
        }

        /// <summary>
        /// Activates the view and navigates to the item of this history entry.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            // Restoring goes through the side bar controller rather than this view instance, so
            // the entry still navigates when the view has been replaced.
            View.SideBarController.NavigateToAttachment(AttachmentItem, arguments);
        }

        /// <summary>
        /// Gets the attachment item.
        /// </summary>
        /// <value>The attachment item.</value>
        public AttachmentItem AttachmentItem
        {
            get { return _attachmentItem; }
        }

        /// <summary>
        /// Returns a String that represents the history item.
        /// </summary>
        /// <returns>
        /// A String that represents the history item.
        /// </returns>
        public override string ToString()
        {
            // Returns an empty title when the entry holds no attachment.
            string title = "";
            if (AttachmentItem != null)
            {
                title = AttachmentItem.ToString();
            }
            return title;
        }

        /// <summary>
        /// Compares the entry to another viewToCompare entry.
        /// </summary>
        /// <param name="viewToCompare">The ViewHistoryEntry to compare it to.</param>
        /// <returns>True if the HistoryEntries are considered equal.</returns>
        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            AttachmentViewHistoryItem itemToCompare = viewToCompare as AttachmentViewHistoryItem;
            // Entries are equal only when both refer to the same node id; a null node on either
            // side makes them unequal, so such entries never merge. AttachmentItem itself is
            // assumed non-null here, unlike in ToString.
            bool isEqual = (itemToCompare != null) && (AttachmentItem.Node != null) && (itemToCompare.AttachmentItem.Node != null) &&
                (itemToCompare.AttachmentItem.Node.Id == AttachmentItem.Node.Id);
            return isEqual;
        }
    }
}
