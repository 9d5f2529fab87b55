/*
 * Lists attachments from a message's conversation so that attachments of the message in the view
 * come first. The constructor registers the conversation perspective and selects it. BaseMessageId
 * is read fresh from the view's current message node on each access. CreateItemFromNode stamps
 * that id onto every AttachmentItem it builds, and SortItems captures it once in an
 * AttachmentOriginComparer so that a whole sort uses one value. Within each group the comparer
 * falls back to a date comparison marked descending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Core;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class MessageAttachmentsPanel : AttachmentsPanel
    {
        #region Public Classes

        /// <summary>
        /// Splits attachments into two groups, those whose MessageId equals the base id and all
        /// others. The base group sorts ahead, and the secondary comparer, if any, orders items
        /// within a group.
        /// </summary>
        public class AttachmentOriginComparer : IComparer
        {
            #region Private Fields

            private IComparer _secondaryComparer;

            private string _baseMessageId;

            #endregion Private Fields

            #region Public Constructors

            public AttachmentOriginComparer(string baseMessageId, IComparer secondaryComparer)
            {
                _secondaryComparer = secondaryComparer;

                _baseMessageId = baseMessageId;
            }

            #endregion Public Constructors

            #region Public Properties

            public string BaseMessageId
            {
                get
                {
                    return _baseMessageId;
                }
            }
            #endregion Public Properties

            #region Public Methods

            /// <summary>
            /// Returns 0 when either argument is not an AttachmentItem, or when both are the same
            /// instance. Example with base id "42": X from "42" and Y from "7" gives -1, so X sorts
            /// first. When the base id is empty, only attachments whose MessageId is also empty
            /// count as base ones.
            /// </summary>
            public int Compare(Object x, Object y)
            {
                AttachmentItem attachmentX = x as AttachmentItem;
                AttachmentItem attachmentY = y as AttachmentItem;

                int result = 0;

                if (attachmentX != null && attachmentY != null)
                {
                    if (object.ReferenceEquals(attachmentX, attachmentY))
                    {
                        result = 0;
                    }
                    else if ((attachmentX.MessageId == this.BaseMessageId) == (attachmentY.MessageId == this.BaseMessageId))
                    {
                        if (_secondaryComparer != null)
                        {
                            result = _secondaryComparer.Compare(x, y);
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else if (attachmentX.MessageId == this.BaseMessageId)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }

                return result;
            }
            #endregion Public Methods
        }

        #endregion Public Classes

        #region Private Fields

        private const string HEADER_PREFIX = "Attachments";

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The conversation perspective is both added and made current, so the panel starts grouped
        /// by conversation.
        /// </summary>
        public MessageAttachmentsPanel() : base()
        {
            ItemProperty conversationProperty = ItemProperty.FromString(ItemPropertyUtilities.ConversationPropertyName);

            this.AddPerspective(conversationProperty);

            this.CurrentPerspective = conversationProperty;
        }
        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// Empty unless the view's current item is a MessageItem with a node, in which case it is
        /// that node's id as text.
        /// </summary>
        private string BaseMessageId
        {
            get
            {
                string result = String.Empty;

                if (this.View != null && this.View.CurrentItem is MessageItem)
                {
                    MessageItem message = this.View.CurrentItem as MessageItem;

                    if(message.Node != null)
                    {
                        result = message.Node.Id.ToString();
                    }
                }

                return result;
            }
        }
        #endregion Private Properties

        #region Protected Methods

        /// <summary>
        /// Items are only stamped when a base id exists, so they keep their existing value when no
        /// message is shown.
        /// </summary>
        protected override Item CreateItemFromNode(INode node)
        {
            Item result = base.CreateItemFromNode(node);

            if (!String.IsNullOrEmpty(this.BaseMessageId) && result is AttachmentItem)
            {
                AttachmentItem message = result as AttachmentItem;

                message.BaseMessageId = this.BaseMessageId;
            }

            return result;
        }
        
        /// <summary>
        /// A new comparer is built on every call, so it picks up whatever message is current at
        /// sort time.
        /// </summary>
        protected override void SortItems(ArrayList itemsToSort)
        {
            ItemProperty originProperty = ItemProperty.FromString(ItemPropertyUtilities.DateTimePropertyName);
            originProperty.Ascending = false;

            IComparer itemComparer = new ItemComparer(false, originProperty);

            AttachmentOriginComparer comparer = new AttachmentOriginComparer(this.BaseMessageId, itemComparer);

            itemsToSort.Sort(comparer);
        }
        #endregion Protected Methods
    }
}
