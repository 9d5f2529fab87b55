using Priberex.Merced.Core.Indexer;
using Redemption;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Checks and look-ups on Outlook and Redemption objects, called as their own members. Validity
    /// is OutlookUtilities' check; items and folders are also reopened by entry id unless the
    /// caller passes false.
    /// </summary>
    public static class RDOTypeExtensions
    {
        public static bool IsValid(this RDOMail mailItem, bool deepCheck = true)
        {
            return OutlookUtilities.IsValidMailItem(mailItem, deepCheck);
        }

        public static bool IsValid(this Microsoft.Office.Interop.Outlook.MailItem mailItem, bool deepCheck = true)
        {
            return OutlookUtilities.IsValidMailItem(mailItem, deepCheck);
        }

        public static bool IsValid(this Microsoft.Office.Interop.Outlook.PostItem postItem, bool deepCheck = true)
        {
            return OutlookUtilities.IsValidPostItem(postItem, deepCheck);
        }

        public static bool IsValid(this RDOFolder folder, bool deepCheck = true)
        {
            return OutlookUtilities.IsValidFolder(folder, deepCheck);
        }

        public static bool IsValid(this Microsoft.Office.Interop.Outlook.MAPIFolder folder, bool deepCheck = true)
        {
            return OutlookUtilities.IsValidFolder(folder, deepCheck);
        }

        public static bool IsValid(this RDOStore store)
        {
            return OutlookUtilities.IsValidStore(store);
        }

        public static bool IsValid(this RDOAddressEntry address)
        {
            return OutlookUtilities.IsValidAddress(address);
        }

        public static bool IsValid(this RDOAttachment attachment)
        {
            return OutlookUtilities.IsValidAttachment(attachment);
        }

        public static RDOFolder ParentFolder(this RDOMail mailItem)
        {
            return OutlookUtilities.GetMailItemFolder(mailItem);
        }

        /// <summary>
        /// Folder names from the store's root down to this folder, each after a backslash.
        /// </summary>
        public static string FullFolderPath(this RDOFolder folder)
        {
            var parent = folder.Parent as RDOFolder;
            return (parent != null ? parent.FullFolderPath() : string.Empty) + "\\" + folder.Name;
        }

        /// <summary>
        /// Only the type "EX" is Exchange; any other sender type counts as SMTP.
        /// </summary>
        public static AddressType SenderAddressType(this RDOMail mailItem)
        {
            return mailItem.SenderEmailType == "EX" ? AddressType.Exchange : AddressType.Smtp;
        }

        public static bool IsRssItem(this RDOMail mailItem)
        {
            return mailItem is RDORssItem;
        }
    }
}
