/*
 * Shows a selected attachment as a stack of panels: details, actions, an image preview, related
 * messages and, when the option is on, attachment variants. ActivateItem records the attachment,
 * fills the info and action panels, then asks the item for its image. If no image comes back at
 * once, a loading placeholder is shown and the callback later supplies the image, routed through
 * UiUtilities.Invoke. Two checks keep a late image off the wrong item: the callback ignores any
 * attachment other than the recorded one, and the final setter requires the current node's id to
 * match the attachment's node id.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Ui.Assets;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class AttachmentPreviewPanel : PreviewPanel
    {

        #region Private Fields

        /// <summary>
        /// Last activated attachment, or null for any other item type.
        /// AttachmentImageRequestCallback compares against it by reference.
        /// </summary>
        private AttachmentItem _attachmentItem;

        #endregion Private Fields

        #region Public Constructors

        public AttachmentPreviewPanel(bool allowPreviews)
        {
            InitializeComponent();

            this.StyleName = "AttachmentView";
            this.ViewIcon = Assets.Assets.AttachmentIcon;
            this.ViewTitle = Properties.Resources.ViewTitleAttachment;

            this.MessagesPanel.EnablePopupPreviews = allowPreviews;

            this.AddPanel(this.AttachmentInfoPanel);
            this.AddPanel(this.AttachmentActionsPanel);

            this.AddPanel(this.ImagePreviewPanel);

            this.AddPanel(this.MessagesPanel);

            // The variants panel is only added when the option is enabled, and it then sorts by
            // relevance, highest first. Otherwise it stays hidden.
            if (Context.OptionsManager.EnableAttachmentVariants)
            {
                this.AddPanel(this.AttachmentVariantsPanel);

                ItemProperty relevanceProperty = ItemProperty.FromString(ItemPropertyUtilities.RelevancePropertyName);
                relevanceProperty.Ascending = false;
                this.AttachmentVariantsPanel.EnablePopupPreviews = allowPreviews;
                this.AttachmentVariantsPanel.SortedByProperty = relevanceProperty;
            }
            else
            {
                AttachmentVariantsPanel.Visible = false;
            }

            this.AttachmentActionsPanel.ApplyStyle();
        }
        #endregion Public Constructors

        #region Public Properties

        public AttachmentInfoPanel AttachmentInfoPanel
        {
            get
            {
                return this.attachmentInfoPanel;
            }
        }

        public MessagesPanel MessagesPanel
        {
            get
            {
                return this.messagesPanel;
            }
        }
        public ImagePreviewPanel ImagePreviewPanel
        {
            get
            {
                return this.imagePreviewPanel;
            }
        }
        public AttachmentsPanel AttachmentVariantsPanel
        {
            get
            {
                return this.attachmentVariantsPanel;
            }
        }
        public AttachmentActionsPanel AttachmentActionsPanel
        {
            get
            {
                return this.attachmentActionsPanel;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Each value falls back to its current one when the style lacks that key. Only the
        /// minimized height is scaled, and the cast truncates: a height of 400 with a factor of
        /// 1.25 becomes 500, while the width stays the same.
        /// </summary>
        public override void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);

                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);

                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize", MinimizedSize);

                MinimizedSize = new Size(MinimizedSize.Width, (int)(MinimizedSize.Height * StyleManager.VerticalScalingFactor));

                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize", MaximizedSize);
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void UpdateHighlightedText()
        {
            base.UpdateHighlightedText();

            // Passes the text on after the base update so the info panel highlights the same text.
            AttachmentInfoPanel.TextToHighlight = TextToHighlight;
        }

        #endregion Protected Methods
        #region Public Methods

        /// <summary>
        /// The item is recorded even when it is not an attachment, which clears the reference and
        /// makes pending image callbacks drop their results.
        /// </summary>
        public override void ActivateItem(Item item, Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            AttachmentItem attachmentItem = item as AttachmentItem;

            this._attachmentItem = attachmentItem;

            if (attachmentItem != null)
            {
                AttachmentInfoPanel.ShowAttachmentDetails(attachmentItem);
                AttachmentActionsPanel.ShowAttachmentDetails(attachmentItem);

                this.InitializeAttachmentPreview(attachmentItem);
            }
        }

        /// <summary>
        /// The handler passed here is what delivers an image later when none is returned at once.
        /// </summary>
        private void InitializeAttachmentPreview(AttachmentItem attachmentItem)
        {
            Image attachmentImage = attachmentItem.GetAttachmentImage(new AttachmentItem.AttachmentImageReceivedHandler(AttachmentImageRequestCallback));

            if (attachmentImage != null)
            {
                SetAttachmentImagePreview(attachmentImage, attachmentItem);
            }
            else
            {
                SetAttachmentImagePreview(Assets.Assets.AttachmentPlaceholderLoading, attachmentItem);
            }
        }

        /// <summary>
        /// Reference equality drops images for an attachment that has since been replaced by
        /// another activation.
        /// </summary>
        private void AttachmentImageRequestCallback(AttachmentItem attachmentItem, Image attachmentImage)
        {
            if (object.ReferenceEquals(attachmentItem, this._attachmentItem))
            {
                this.SafeSetAttachmentImagePreview(attachmentImage, attachmentItem);
            }
        }

        private void SafeSetAttachmentImagePreview(Image attachmentImage, AttachmentItem attachmentItem)
        {
            Action setPartImagePreviewAction = delegate()
            {
                this.SetAttachmentImagePreview(attachmentImage, attachmentItem);
            };
            UiUtilities.Invoke(setPartImagePreviewAction);
        }

        /// <summary>
        /// A null image shows the plain placeholder instead of the loading one, so a finished
        /// request never leaves the loading image in place.
        /// </summary>
        private void SetAttachmentImagePreview(Image attachmentImage, AttachmentItem attachmentItem)
        {
            if (this.CurrentNode != null && this.CurrentNode.Id == attachmentItem.Node.Id)
            {
                if (attachmentImage != null)
                {
                    this.ImagePreviewPanel.ShowImagePreview(attachmentImage);
                }
                else
                {
                    this.ImagePreviewPanel.ShowImagePreview(Assets.Assets.AttachmentPlaceholder);
                }
            }
        }

        #endregion Public Methods

    }
}
