using System;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Utilities;
using Redemption;

namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Holds only the entry ID, subject and stable ID of a message, so it can be kept after the
    /// underlying mail object is gone; the live item is fetched again through CreateRdoMailItem.
    /// </summary>
    public class LightMailItem
    {
        public static LightMailItem CreateFromMailItem(MailItem mailItem)
        {
            LightMailItem lightMailItem = null;
            // Returns null for a null or invalid item rather than throwing, so callers must check
            // the result.
            if (mailItem != null && mailItem.IsValid())
            {
                lightMailItem = new LightMailItem(mailItem);    
            }
            return lightMailItem;
        }

        /// <summary>
        /// Creates a LightMailItem from an existing RDOMailItem.
        /// Make sure to pass (or keep) an up-to-date RDOMailItem.
        /// For example, if the email item has been deleted, the RDOMailItem is not valid.
        /// In such a case, creating a LightMailItem via this method fails
        /// in any query or lookup that relies on the EntryId.
        /// </summary>
        public static LightMailItem CreateFromMailItem(RDOMail rdoMailItem)
        {
            LightMailItem lightMailItem = null;
            if (rdoMailItem != null && rdoMailItem.IsValid())
            {
                lightMailItem = new LightMailItem(rdoMailItem);
            }
            return lightMailItem;
        }

        public static LightMailItem CreateFromEntryId(string entryId)
        {
            LightMailItem lightMailItem = null;
            // A null or empty entry ID gives null; such an instance could never be resolved back
            // to a message.
            if (!string.IsNullOrEmpty(entryId))
            {
                lightMailItem = new LightMailItem(entryId);
            }
            return lightMailItem;
        }

        public RDOMail CreateRdoMailItem()
        {
            // Looks the message up again by entry ID each time, so the result reflects the store
            // now and may fail if the message was deleted.
            var rdoMail = OutlookUtilities.GetMailItemFromEntryId(EntryId);
            return rdoMail;
        }

        /// <summary>
        /// Protected constructor which accepts an individual RDOMail object
        /// and creates a weakened version of it. The weakened version
        /// will refer to the RDOMail instance by its ID.
        /// </summary>
        /// <param name="mailItem">The item to be weakened</param>
        protected LightMailItem(RDOMail mailItem)
        {
            _entryId = mailItem.EntryID;
            _subject = mailItem.Subject;
            _stableId = MailItemHelper.CreateStableId(mailItem);
        }

        protected LightMailItem(MailItem mailItem)
        {
            _entryId = mailItem.EntryID;
            _subject = mailItem.Subject;
            _stableId = MailItemHelper.CreateStableId(mailItem);
        }

        /// <summary>
        /// Only the entry ID is set here; Subject and StableId stay null for instances built from
        /// an ID.
        /// </summary>
        protected LightMailItem(string entryId)
        {
            _entryId = entryId;
        }
     
        /// <summary>
        /// Gets the entry ID.
        /// </summary>
        public String EntryId
        {
            get { return _entryId; }
        }

        public String Subject
        {
            get { return _subject; }
        }

        public string StableId
        {
            get { return _stableId; }
        }
        
        private String _entryId;
        private String _subject;
        private String _stableId;
    }
}
