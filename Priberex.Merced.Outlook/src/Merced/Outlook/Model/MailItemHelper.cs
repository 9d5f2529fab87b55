/*
 * Adapts a Redemption RDOMail message to the indexer's IEmailMessage view, exposing subject, body,
 * sender, recipients, attachments, direction and conversation and message identities. An instance
 * is built either from a live RDOMail or from ids read from the index, in which case MailItem
 * stays null until a caller assigns it. Each IEmailMessage member first calls BeforeNextApiCall,
 * which waits on the context's Outlook throttler only when EnableTrottling is set. The static
 * CreateStableId overloads hash subject, submit time, sender and message id into a stable id, and
 * the IndexedItem overrides derive entry id, stable id, folder id and message class from MailItem.
 */
using Redemption;
using System;
using System.Collections.Generic;
using System.Xml;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Reporting;
using System.Runtime.InteropServices;
using Priberex.Merced.Utilities;
using Microsoft.Office.Interop.Outlook;

namespace Priberex.Merced.Outlook.Model
{
    #region MailItem

    public class MailItemHelper : IndexedItem, IEmailMessage
    {
        #region Member Variables

        private string _indexId = string.Empty;
        private string _entryId = string.Empty;
        private string _body = string.Empty;
        /// <summary>
        /// Length of the ConversationIndex prefix used as the Outlook conversation id; shorter
        /// indexes yield no id at all.
        /// </summary>
        private static int MinimumOutlookConversationIndexLength = 44;

        private RDOMail _mailItem;
        private ApplicationContext _context;

        /// <summary>
        /// Off by default; when set, each IEmailMessage member and each attachment step waits on
        /// the context's throttler before touching the message.
        /// </summary>
        private bool _enableTrottling;
        /// <summary>
        /// Starts as None and is filled on the first Direction read, then reused on later reads.
        /// </summary>
        private EmailMessageDirection _direction;

        // Keep a list of cached attachments so we can release them during Dispose.
        private List<RDOAttachment> _cachedAttachments = new List<RDOAttachment>();

        #endregion

        #region Constructors

        public MailItemHelper(RDOMail mailItem, ApplicationContext context)
            : base(context)
        {
            _mailItem = mailItem;
            // The entry id is captured from the live item once, at construction.
            _entryId = mailItem.EntryID;
            _context = context;
        }

        public MailItemHelper(string entryId, string indexId, ApplicationContext context)
            : base(context, entryId)
        {
            // No RDOMail is attached here, so MailItem is null and the IndexedItem overrides below
            // return empty strings until MailItem is set.
            _entryId = entryId;
            _indexId = indexId;
            _context = context;
        }

        #endregion

        #region Disposal

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (isDisposing)
            {
                // Release any cached attachments.
                foreach (RDOAttachment attachment in _cachedAttachments)
                {
                    // A failed release is swallowed so the remaining attachments are still
                    // released.
                    try
                    {
                        ComUtilities.ReleaseComObject(attachment);
                    }
                    catch (System.Exception)
                    {
                        // Ignore...
                    }
                }
            }

            // Cleared on every Dispose call, whether or not isDisposing is set; enumerating
            // Attachments afterwards would throw on the Add into this list.
            _cachedAttachments = null;
        }

        #endregion
        #region Throttling

        public bool EnableTrottling
        {
            get { return _enableTrottling; }
            set { _enableTrottling = value; }
        }

        private void BeforeNextApiCall()
        {
            // Both the flag and a throttler on the context are needed; with either missing the
            // method returns at once.
            if (this.EnableTrottling)
            {
                if (_context != null && _context.OutlookThrottler != null)
                {
                    _context.OutlookThrottler.BeforeNextCall();
                }
            }
        }
        #endregion

        #region Constructors

        public static MailItemHelper CreateFromIndexId(string entryId, string indexId, ApplicationContext context)
        {
            MailItemHelper mailItem = new MailItemHelper(entryId, indexId, context);
            return mailItem;
        }

        public static MailItemHelper CreateFromIndexId(string entryId, string indexId, string entryIdFromIndex, ApplicationContext context)
        {
            // entryIdFromIndex goes to CachedEntryId, kept apart from the entryId passed to the
            // constructor.
            return new MailItemHelper(entryId, indexId, context) { CachedEntryId = entryIdFromIndex };
        }

        public static MailItemHelper CreateFromStableId(string entryId, string stableId, string entryIdFromIndex, ApplicationContext context)
        {
            // The index id is left empty, and StableId and CachedEntryId are assigned from the
            // caller's values.
            return new MailItemHelper(entryId, string.Empty, context) { StableId = stableId, CachedEntryId = entryIdFromIndex };
        }

        public static string CreateStableId(string subject, DateTime clientSubmitTime, string sender, string internetMessageId)
        {
            // Stays empty if anything below throws; the exception is reported, not rethrown.
            string stableId = string.Empty;
            try
            {
                // Only non-empty parts are added, in a fixed order, so a message with no subject
                // hashes just its submit time, sender and message id.
                List<object> items = new List<object>();

                if (!string.IsNullOrEmpty(subject))
                {
                    items.Add(subject);
                }

                if (clientSubmitTime != DateTime.MinValue)
                {
                    // The submit time is converted to UTC in XML string form, so the same instant
                    // gives the same text whatever the local time zone.
                    items.Add(XmlConvert.ToString(clientSubmitTime, XmlDateTimeSerializationMode.Utc));
                }

                if (!string.IsNullOrEmpty(sender))
                {
                    items.Add(sender.ToLowerInvariant());
                }

                if (!string.IsNullOrEmpty(internetMessageId))
                {
                    items.Add(internetMessageId.ToLowerInvariant());
                }

                stableId = Identity.Hash(items.ToArray()).ToString();
            }
            catch (System.Exception excp)
            {
                ReportingUtilities.ReportException(excp);
            }

            return stableId;
        }

        /// <summary>
        /// Used to compute a stable id for a mail item object.
        /// </summary>
        public static string CreateStableId(RDOMail mailItem)
        {
            string stableId = string.Empty;
            try
            {
                if (mailItem != null)
                {
                    object mapiObject = mailItem.MAPIOBJECT;
                    
                    string messageId = string.Empty;
                    // RSS items use their ItemGuid as the message id in place of the internet
                    // message id.
                    if (mailItem.IsRssItem())
                    {
                        RDORssItem rssItem = mailItem as RDORssItem;
                        messageId = rssItem.ItemGuid;
                    }
                    else
                    {
                        messageId = mapiObject.GetInternetMessageId();
                    }

                    stableId = CreateStableId(mailItem.Subject, mapiObject.GetClientSubmitTime(), mailItem.SenderEmailAddress, messageId);
                }
            }
            catch (System.Exception excp)
            {
                ReportingUtilities.ReportException(excp);
            }

            return stableId;
        }

        public static string CreateStableId(MailItem mailItem)
        {
            string stableId = string.Empty;
            try
            {
                if (mailItem != null)
                {
                    object mapiObject = mailItem.MAPIOBJECT;

                    // This Outlook object model overload has no RSS branch and always takes the
                    // internet message id from the MAPI object.
                    stableId = CreateStableId(mailItem.Subject, mapiObject.GetClientSubmitTime(), mailItem.SenderEmailAddress, mapiObject.GetInternetMessageId());
                }
            }
            catch (System.Exception excp)
            {
                ReportingUtilities.ReportException(excp);
            }

            return stableId;
        }



        #endregion

        #region IndexedItem Overrides

        protected override string CreateEntryId()
        {
            string entryId = (MailItem != null) ? MailItem.EntryID : string.Empty;
            return entryId;
        }

        protected override string CreateStableId()
        {
            // Hashes the current MailItem; with MailItem null the overload returns an empty
            // string.
            string stableId = CreateStableId(MailItem);
            return stableId;
        }

        protected override string CreateFolderId()
        {
            string folderId = String.Empty;

            // IsValid is checked on both the item and its parent, so an invalid item, or a parent
            // that is not a valid RDOFolder, gives an empty id.
            if (MailItem != null && MailItem.IsValid())
            {
                RDOFolder folder = MailItem.Parent as RDOFolder;

                if (folder != null && folder.IsValid())
                {
                    folderId = folder.EntryID;
                }
            }

            return folderId;
        }

        protected override string CreateMessageClass()
        {
            string messageClass = string.Empty;
            if (MailItem != null)
            {
                messageClass = MailItem.MessageClass;
            }
            return messageClass;
        }

        #endregion

        #region Properties

        public RDOMail MailItem
        {
            get { return _mailItem; }
            set { _mailItem = value; }
        }

        private string CurrentUserAddress
        {
            get { return OutlookUtilities.CurrentUserAddress; }
        }

        private string SenderAddress
        {
            get
            {
                string senderAddress = string.Empty;
                if (MailItem != null && MailItem.IsValid() )
                {
                    // A sent-on-behalf-of address takes precedence over the sender's; a null or
                    // invalid item yields an empty string.
                    if (MailItem.SentOnBehalfOf != null)
                    {
                        senderAddress = MailItem.SentOnBehalfOf.SMTPAddress;
                    }
                    else if (MailItem.Sender != null)
                    {
                        senderAddress = MailItem.Sender.SMTPAddress;
                    }
                }

                return senderAddress;			
            }
        }

        private string OutlookConversationId
        {
            get
            {
                string conversationId = string.Empty;
                // Only indexes at least 44 characters long count: a 60-character index gives its
                // first 44 characters, a 30-character one gives an empty id.
                if (MailItem != null && MailItem.IsValid() && !String.IsNullOrEmpty(MailItem.ConversationIndex) && MailItem.ConversationIndex.Length >= MinimumOutlookConversationIndexLength)
                {
                    conversationId = MailItem.ConversationIndex.Substring(0, MinimumOutlookConversationIndexLength);
                }

                return conversationId;
            }
        }
        #endregion

        #region IEmailMessage Members

        public Identity Id
        {
            get
            {
                BeforeNextApiCall();
                // Parses the base class's StableId string into an Identity after the throttle
                // wait.
                return Identity.FromString(StableId);
            }
        }

        public Identity ConversationId
        {
            get
            {
                BeforeNextApiCall();
                
                // Prefer the conversation subject when available.
                string conversationSubject = ConversationSubject;
                if (!String.IsNullOrEmpty(conversationSubject))
                {
                    return Identity.Hash(Identity.Hash(conversationSubject)); // 2nd hash is required so the value does not conflict with a different mail item conversation hash.
                }
                
                // Fallback on outlook conversation id.
                string outlookConversationId = OutlookConversationId;
                if (!String.IsNullOrEmpty(outlookConversationId))
                {
                    return Identity.Hash(outlookConversationId);
                }

                // If all else fails default to the message id.
                return Identity.Hash(StableId);
            }
        }

        public EmailMessageDirection Direction
        {
            get
            {
                BeforeNextApiCall();
                // Computed once: after the first read _direction holds Sent or Received, so the
                // address comparison is not repeated.
                if (_direction == EmailMessageDirection.None)
                {
                    if (!String.IsNullOrEmpty(SenderAddress) && !String.IsNullOrEmpty(CurrentUserAddress) && CurrentUserAddress.Equals(SenderAddress, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _direction |= EmailMessageDirection.Sent;
                    }
                    else
                    {
                        _direction |= EmailMessageDirection.Received;
                    }
                }

                return _direction;
            }
        }

        public IEnumerable<KeyValuePair<string, string>> SourceAttributes
        {
            get
            {
                // As an iterator, this body, including the throttle wait, runs only when the
                // sequence is enumerated, not when the property is read.
                BeforeNextApiCall();
                yield return new KeyValuePair<string, string>(IndexerUtilities.EntryIdProperty, EntryId);
                yield return new KeyValuePair<string, string>(IndexerUtilities.FolderIdProperty, FolderEntryId);
                yield return new KeyValuePair<string, string>(IndexerUtilities.MessageClassProperty, this.MessageClass);
            }
        }

        public string ConversationSubject
        {
            get
            {
                BeforeNextApiCall();
                // MailItem is not null-checked here or in the members below, so they need a
                // message attached.
                return MailItem.ConversationTopic;
            }
        }

        public string Subject
        {
            get 
            {
                BeforeNextApiCall();
                return MailItem.Subject;
            }
        }

        public string Body
        {
            get
            {
                BeforeNextApiCall();
                return MailItem.Body;
            }
        }

        public DateTime DateTime
        {
            // The received time is converted to UTC before it is returned.
            get { BeforeNextApiCall(); return MailItem.ReceivedTime.ToUniversalTime(); }
        }

        public IEmailContact Sender
        {
            get
            {
                BeforeNextApiCall();
                // A new PersonItem is built from the message on each read.
                PersonItem personItem = PersonItem.CreateFromMailItem(MailItem);
                return personItem;
            }
        }

        public string FolderName
        {
            get
            {
                BeforeNextApiCall();
                string folderName = String.Empty;
                // A parent that is not an RDOFolder leaves the name empty.
                RDOFolder folder = MailItem.Parent as RDOFolder;
                if (folder != null)
                {
                    folderName = folder.Name;
                }

                return folderName;
            }
        }

        public IEnumerable<IEmailContact> ToList 
        {
            get
            {
                BeforeNextApiCall();
                RDORecipients mailRecipients = MailItem.Recipients;

                // Recipients are indexed from 1 to Count, and each one is released after it is
                // examined, whether or not it matched.
                for (int i = 1; i <= mailRecipients.Count; ++i)
                {
                    RDORecipient mailRecipient = mailRecipients[i];

                    // Only olTo recipients are kept here; CcList and BccList run the same loop for
                    // olCC and olBCC.
                    if (mailRecipient.Type == (int)OlMailRecipientType.olTo)
                    {
                        PersonItem personItem = PersonItem.CreateFromRecipientItem(mailRecipient);
                        if (personItem != null)
                        {
                            yield return personItem;
                        }
                    }

                    ComUtilities.ReleaseComObject(mailRecipient);
                }

                ComUtilities.ReleaseComObject(mailRecipients);
            }
        }

        public IEnumerable<IEmailContact> CcList
        {
            get
            {
                BeforeNextApiCall();
                RDORecipients mailRecipients = MailItem.Recipients;

                for (int i = 1; i <= mailRecipients.Count; ++i)
                {
                    RDORecipient mailRecipient = mailRecipients[i];

                    if (mailRecipient.Type == (int)OlMailRecipientType.olCC)
                    {
                        PersonItem personItem = PersonItem.CreateFromRecipientItem(mailRecipient);
                        if (personItem != null)
                        {
                            yield return personItem;
                        }
                    }

                    ComUtilities.ReleaseComObject(mailRecipient);
                }

                ComUtilities.ReleaseComObject(mailRecipients);
            }
        }

        public IEnumerable<IEmailContact> BccList
        {
            get
            {
                BeforeNextApiCall();
                RDORecipients mailRecipients = MailItem.Recipients;

                for (int i = 1; i <= mailRecipients.Count; ++i)
                {
                    RDORecipient mailRecipient = mailRecipients[i];

                    if (mailRecipient.Type == (int)OlMailRecipientType.olBCC)
                    {
                        PersonItem personItem = PersonItem.CreateFromRecipientItem(mailRecipient);
                        if (personItem != null)
                        {
                            yield return personItem;
                        }
                    }

                    ComUtilities.ReleaseComObject(mailRecipient);
                }

                ComUtilities.ReleaseComObject(mailRecipients);
            }
        }

        public IEnumerable<IEmailAttachment> Attachments
        {
            get
            {
                BeforeNextApiCall();
                RDOAttachments mailAttachments = MailItem.Attachments;
                // The collection is held in a ComObjectScope for the loop, while each attachment
                // goes into _cachedAttachments for Dispose to release.
                using (ComObjectScope comObjectScope = ComObjectScope.Create(mailAttachments))
                {
                    for (int i = 1; i <= mailAttachments.Count; ++i)
                    {
                        RDOAttachment mailAttachment = mailAttachments[i];
                        // Each attachment is cached before AttachmentItem.Create runs, so one that
                        // yields no item is still released at Dispose.
                        _cachedAttachments.Add(mailAttachment);

                        BeforeNextApiCall();
                        // The 1-based position i is passed along with the message entry id and
                        // stable id; a null result is skipped.
                        AttachmentItem attachmentItem = AttachmentItem.Create(mailAttachment, MailItem.EntryID, this.StableId, i);
                        if (attachmentItem != null)
                        {
                            yield return attachmentItem;
                        }
                    }
                }
            }
        }

        #endregion
    }

    #endregion
}
