using System;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// Describes one concreate Item in the HistoryList of the <c>MainWindow</c>
    /// </summary>
    internal class DocumentViewHistoryItem : ViewHistoryItem
    {
        #region Private Fields

        // The message item for the view
        private MessageItem _messageItem;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a instance of <see cref="DocumentViewHistoryItem"/>
        /// </summary>
        /// <param name="view">the Contained view of this item</param>
        /// <param name="messageItem">The message shown by the view.</param>
        public DocumentViewHistoryItem(ViewPanel view, MessageItem messageItem)
            : base(view)
        {
            // Stored as given; ActivateView and Compare read EntryId from it without a null check.
            _messageItem = messageItem;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Activats a view.
        /// </summary>
        /// <param name="arguments">Neccesary information needed to activate a view.</param>
        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            // Look up the mail item for the stored entry id and let the
            // side bar navigate to it.
            Redemption.RDOMail mailItem = OutlookUtilities.GetMailItemFromEntryId(_messageItem.EntryId);
            // The scope ends when the block exits, including when navigation throws, so the mail
            // item must not be kept beyond this block.
            using (ComObjectScope.Create(mailItem))
            {
                // A light copy is built inside the scope so the side bar never holds on to the raw
                // mail object.
                LightMailItem lightMailItem = LightMailItem.CreateFromMailItem(mailItem);
                this.View.SideBarController.NavigateToMail(lightMailItem, arguments);
            }
        }

        /// <summary>
        /// Gets the message item.
        /// </summary>
        /// <value>The message.</value>
        public MessageItem Message
        {
            get
            {
                return _messageItem;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string text = string.Empty;

            // A null message yields an empty string rather than throwing.
            if (_messageItem != null)
            {
                text = _messageItem.ToString();
            }

            return text;
        }

        #endregion

        #region IHistoryItem Members

        /// <summary>
        /// Compares the specified view to compare.
        /// </summary>
        /// <param name="viewToCompare">The view to compare.</param>
        /// <returns>True if the other item shows the same message.</returns>
        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            // Items match by entry id only, so two entries for the same message count as equal
            // even if their views differ; a null Message on either side throws here.
            return viewToCompare is DocumentViewHistoryItem && ((viewToCompare as DocumentViewHistoryItem).Message.EntryId == this.Message.EntryId);            
        }

        #endregion
   }
}
