/*
 * Records an attachment shown in an attachment-variants view so that the view can be revisited
 * from history. Activating the entry asks the view's side-bar controller to search that attachment
 * again, and Compare matches entries by the Id of their attachments' nodes.
 */
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Ui.Views
{
    class AttachmentVariantViewHistoryItem : ViewHistoryItem
    {
        public AttachmentVariantViewHistoryItem(ViewPanel view, AttachmentItem attachmentItem)
            :
            base(view)
        {
            AttachmentItem = attachmentItem;
        }

        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            View.SideBarController.SearchAttachment(AttachmentItem, arguments);
        }

        private AttachmentItem AttachmentItem
        {
            get;
            set;
        }

        public override string ToString()
        {
            // An entry without an attachment displays as an empty string.
            string name = "";
            if (AttachmentItem != null)
            {
                name = AttachmentItem.ToString();
            }
            return name;
        }

        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            AttachmentVariantViewHistoryItem viewHistoryItem = viewToCompare as AttachmentVariantViewHistoryItem;

            // A missing node on either side yields false, so entries without nodes never count as
            // equal.
            bool equal = viewHistoryItem != null && AttachmentItem.Node != null && viewHistoryItem.AttachmentItem.Node != null 
                && viewHistoryItem.AttachmentItem.Node.Id == AttachmentItem.Node.Id;

            return equal;
        }
    }
}
