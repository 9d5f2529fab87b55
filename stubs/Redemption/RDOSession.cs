// Stand-in for Redemption: RDOSession, RDOStore(s), MAPIUtils and the enums they take, over the
// Outlook stand-in's in-memory mailbox. A session is logged on by setting MAPIOBJECT to Outlook's
// Session.MAPIOBJECT (the mailbox itself).
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using OutlookMailbox;

namespace Redemption
{
    public enum rdoDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderOutbox = 4,
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderJournal = 11,
        olFolderNotes = 12,
        olFolderTasks = 13,
        olFolderDrafts = 16,
        olPublicFoldersAllPublicFolders = 18,
        olFolderConflicts = 19,
        olFolderSyncIssues = 20,
        olFolderLocalFailures = 21,
        olFolderServerFailures = 22,
        olFolderJunk = 23,
        olFolderToDo = 28,
        olFolderManagedEmail = 29,
        olFolderSuggestedContacts = 30
    }

    public enum TxStoreKind
    {
        skUnknown = 0,
        skPstUnicode = 2,
        skPublicFolders = 5
    }

    [ProgId("OutlookConnectorAPI.OutlookRDOSession")]
    public class RDOSession
    {
        /// <summary>The mailbox of the session logged on last: MAPI's current profile.</summary>
        internal static Mailbox Current { get; private set; }

        private Mailbox _mailbox;

        public string AuthKey { get; set; }

        /// <summary>Setting the mailbox (Outlook's Session.MAPIOBJECT) logs the session on to it.</summary>
        public object MAPIOBJECT
        {
            get { return _mailbox; }
            set { Current = _mailbox = (Mailbox)value; }
        }

        public bool LoggedOn
        {
            get { return _mailbox != null; }
        }

        /// <summary>Logs on to the current profile's mailbox; there is none before a session took one.</summary>
        public void Logon(object ProfileName, object Password, object ShowDialog, object NewSession, object ParentWindowHandle, object NoMailbox)
        {
            if (Current == null)
            {
                throw new COMException("MAPI_E_LOGON_FAILED", unchecked((int)0x80040111));
            }

            _mailbox = Current;
        }

        public RDOStores Stores
        {
            get { return new RDOStores(Mailbox); }
        }

        public RDOAddressEntry CurrentUser
        {
            get { return new RDOAddressEntry(Mailbox.UserName, Mailbox.UserAddress); }
        }

        /// <summary>The Windows user is the mailbox's owner here.</summary>
        public RDOAddressEntry CurrentWindowsUser
        {
            get { return CurrentUser; }
        }

        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType)
        {
            return new RDOStore(Mailbox.DefaultStore).GetDefaultFolder(FolderType);
        }

        public RDOFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null, object Flags = null)
        {
            return RDOFolder.Wrap(Find<MailFolder>(EntryIDFolder));
        }

        public RDOMail GetMessageFromID(string EntryIDMessage, object EntryIDStore = null, object Flags = null)
        {
            return RDOMail.Wrap(Find<MailboxItem>(EntryIDMessage), null);
        }

        private Mailbox Mailbox
        {
            get
            {
                if (_mailbox == null)
                {
                    throw new COMException("MAPI_E_NOT_INITIALIZED", unchecked((int)0x80040605));
                }

                return _mailbox;
            }
        }

        private T Find<T>(string entryId) where T : class
        {
            T entry = Mailbox.Find(entryId) as T;
            if (entry == null)
            {
                throw new COMException("MAPI_E_NOT_FOUND", unchecked((int)0x8004010F));
            }

            return entry;
        }
    }

    public class RDOStores : IEnumerable
    {
        private readonly Mailbox _mailbox;

        internal RDOStores(Mailbox mailbox)
        {
            _mailbox = mailbox;
        }

        public IEnumerator GetEnumerator()
        {
            return _mailbox.Stores.Select(store => new RDOStore(store)).ToArray().GetEnumerator();
        }
    }

    public class RDOStore
    {
        internal RDOStore(MailStore store)
        {
            Store = store;
        }

        internal MailStore Store { get; private set; }

        public string EntryID
        {
            get { return Store.EntryID; }
        }

        public string Name
        {
            get { return Store.Name; }
        }

        /// <summary>The mailbox's stores are personal folders files.</summary>
        public TxStoreKind StoreKind
        {
            get { return TxStoreKind.skPstUnicode; }
        }

        public RDOFolder IPMRootFolder
        {
            get { return RDOFolder.Wrap(Store.RootFolder); }
        }

        /// <summary>The store's folder of that kind; throws MAPI_E_NOT_FOUND when it has none.</summary>
        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType)
        {
            MailFolderKind kind;
            string name = FolderType.ToString();
            MailFolder folder = name.StartsWith("olFolder") && Enum.TryParse(name.Substring("olFolder".Length), out kind) ? Store.GetDefaultFolder(kind) : null;
            if (folder == null)
            {
                throw new COMException("MAPI_E_NOT_FOUND", unchecked((int)0x8004010F));
            }

            return RDOFolder.Wrap(folder);
        }
    }

    /// <summary>MAPI helpers of the current profile's session.</summary>
    [ProgId("OutlookConnectorAPI.OutlookMAPIUtils")]
    public class MAPIUtils
    {
        private const int PR_CLIENT_SUBMIT_TIME = 0x00390040;

        public string AuthKey { get; set; }

        public string CurrentProfileName
        {
            get { return RDOSession.Current.ProfileName; }
        }

        /// <summary>
        /// A property of a mailbox item (an RDO or Outlook item's MAPIOBJECT) by tag; null when the
        /// item does not have it. The submit time is the sent time of a sent message.
        /// </summary>
        public object HrGetOneProp(object MAPIProp, int PropTag)
        {
            MailboxItem item = (MailboxItem)MAPIProp;
            object value;
            if (item.Properties.TryGetValue(PropTag, out value))
            {
                return value;
            }

            return PropTag == PR_CLIENT_SUBMIT_TIME && item.Sent ? (object)item.SentOn : null;
        }
    }
}
