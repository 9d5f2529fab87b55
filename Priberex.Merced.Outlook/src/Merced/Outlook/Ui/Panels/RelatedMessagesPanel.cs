/*
 * Lists messages that are related to the message currently shown in the view, grouped by
 * conversation, with unrelated items filtered out. As each node becomes an item, the message is
 * tagged with the current message's conversation id. Messages in the same conversation switch to
 * the preview perspective for their display name. When the list rows are built, the row for the
 * current message itself is highlighted.
 */
namespace Priberex.Merced.Outlook.Ui.Panels
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Priberex.Merced.Core;
    using Priberex.Merced.Outlook.Model;
    using Priberex.Merced.Outlook.Ui.Controls;
    using Priberex.Merced.Outlook.Ui.Views;

    public class RelatedMessagesPanel : MessagesPanel
    {
        private const string HEADER_PREFIX = "Related messages";

        private IContainer components;

        /// <summary>
        /// Conversation is both added as a perspective and made the current one, so the list is
        /// grouped by conversation from the start.
        /// </summary>
        public RelatedMessagesPanel()
        {
            ItemProperty conversationPerspective = ItemProperty.FromString(ItemPropertyUtilities.ConversationPropertyName);
            this.AddPerspective(conversationPerspective);
            this.CurrentPerspective = conversationPerspective;

            this.FilterUnrelatedItems = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "MessagesPanel";
            this.ResumeLayout(false);
        }

        private string BaseConversationId
        {
            get
            {
                string baseConversationId = string.Empty;

                if (this.View != null && this.View.CurrentItem is MessageItem)
                {
                    MessageItem messageItem = this.View.CurrentItem as MessageItem;
                    baseConversationId = messageItem.ConversationId;
                }

                return baseConversationId;
            }
        }

        /// <summary>
        /// The base conversation id is set on every message created while the view shows a message,
        /// not only on those in the same conversation.
        /// </summary>
        protected override Item CreateItemFromNode(INode node)
        {
            var messageItem = base.CreateItemFromNode(node);

            if (this.View.CurrentItem is MessageItem && messageItem is MessageItem)
            {
                var otherMessageItem = messageItem as MessageItem;
                var baseMessageItem = this.View.CurrentItem as MessageItem;

                otherMessageItem.BaseConversationId = baseMessageItem.ConversationId;

                var sameConversationAsCurrent = baseMessageItem.ConversationId == otherMessageItem.ConversationId;
                if (sameConversationAsCurrent)
                {
                    // Example: if both messages have conversation id "C1", the related message
                    // displays its preview perspective; with "C1" and "C2" it keeps its default
                    // display name.
                    otherMessageItem.DisplayNamePerspective = ItemPerspective.PreviewPerspective;
                }
            }

            return messageItem;
        }

        protected override ListViewItemEx CreateListViewItem(Item item)
        {
            var listViewItemEx = base.CreateListViewItem(item);
            if (this.View.CurrentItem is MessageItem && item is MessageItem)
            {
                var baseMessageItem = this.View.CurrentItem as MessageItem;
                var messageItem = item as MessageItem;

                // Matches by node id, so only the row for the message currently in view is
                // highlighted, not every message in its conversation.
                listViewItemEx.Highlighted = messageItem.Node.Id == baseMessageItem.Node.Id;
            }

            return listViewItemEx;
        }
    }
}
