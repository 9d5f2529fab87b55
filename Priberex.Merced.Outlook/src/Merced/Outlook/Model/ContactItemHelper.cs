/*
 * Wraps a Redemption contact item so the indexing base class can read its entry id, stable id,
 * folder id and message class from it. Every read goes through the ContactItem property, which
 * calls CheckDisposed before returning the wrapped item. The stable id is the sender address
 * followed by the creation time converted to UTC, so the same contact yields the same id across
 * sessions even if its entry id changes. Disposal runs the base cleanup first and then releases
 * the COM object.
 */
using System;
using System.Runtime.InteropServices;

using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Redemption;


namespace Priberex.Merced.Outlook.Model
{
    public class ContactItemHelper : IndexedItem
    {
        #region Constructors and Destructors

        public ContactItemHelper(RDOContactItem contactItem, ApplicationContext context)
            : base(context)
        {
            _contactItem = contactItem;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Static form lets callers compute the same id as CreateStableId() without constructing a
        /// helper.
        /// </summary>
        public static string CreateStableId(RDOContactItem contactItem)
        {
            return CreateStableId(contactItem.SenderEmailAddress, contactItem.CreationTime);
        }

        public static string CreateStableId(string senderEmailAddress, DateTime creationTime)
        {
            return senderEmailAddress + creationTime.ToUniversalTime();
        }

        #endregion

        #region Public Members

        public RDOContactItem ContactItem
        {
            get
            {
                CheckDisposed();

                return _contactItem;
            }
        }

        #endregion

        #region Private Members

        private RDOContactItem _contactItem;

        #endregion

        protected override string CreateEntryId()
        {
            return ContactItem.EntryID;
        }

        protected override string CreateStableId()
        {
            return CreateStableId(ContactItem.SenderEmailAddress, ContactItem.CreationTime);
        }

        /// <summary>
        /// Yields an empty string when there is no wrapped item or its parent is not an RDOFolder.
        /// </summary>
        protected override string CreateFolderId()
        {
            string folderId = string.Empty;
            if (ContactItem != null)
            {
                RDOFolder folder = ContactItem.Parent as RDOFolder;
                if (folder != null)
                {
                    folderId = folder.EntryID;
                }
            }
            return folderId;
        }

        protected override string CreateMessageClass()
        {
            string messageClass = string.Empty;
            if (ContactItem != null)
            {
                messageClass = ContactItem.MessageClass;
            }
            return messageClass;
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (isDisposing)
            {
                // Nulling the field after release keeps a second Dispose(true) from releasing the
                // COM object twice.
                if (_contactItem != null)
                {
                    Priberex.Merced.Utilities.ComUtilities.ReleaseComObject(_contactItem);
                    _contactItem = null;
                }
            }
        }
    }
}
