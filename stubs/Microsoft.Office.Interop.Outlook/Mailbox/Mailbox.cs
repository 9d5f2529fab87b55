// Part of the Outlook stand-in: the plain in-memory mailbox that the Outlook and Redemption
// stand-ins both read and write. A mailbox holds stores, a store a tree of folders, a folder its
// items; every store, folder and saved item has an entry id the mailbox finds it by.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace OutlookMailbox
{
    public enum MailFolderKind
    {
        Generic,
        Inbox,
        SentMail,
        Outbox,
        Drafts,
        DeletedItems,
        Junk,
        Contacts,
        Calendar,
        Tasks,
        Notes,
        Journal
    }

    public class Mailbox
    {
        private readonly Dictionary<string, object> _entries = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private long _lastEntryNumber;

        public Mailbox()
        {
            ProfileName = "Outlook";
            Stores = new List<MailStore>();
        }

        /// <summary>
        /// The mail profile's name (Outlook's Session.CurrentProfileName).
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// The mailbox owner: the sender of new mail and the one left out of reply-all.
        /// </summary>
        public string UserName { get; set; }

        public string UserAddress { get; set; }

        public List<MailStore> Stores { get; private set; }

        public MailStore DefaultStore => Stores.FirstOrDefault();

        public object SyncRoot { get; } = new object();

        /// <summary>
        /// Opens an item in the program that shows the mailbox (set by Outlook's Application; used by
        /// the Redemption stand-in's Display).
        /// </summary>
        public Action<MailboxItem> Display { get; set; }

        public MailStore AddStore(string name)
        {
            var store = new MailStore(this, name);
            lock (SyncRoot)
            {
                Stores.Add(store);
            }
            return store;
        }

        /// <summary>
        /// The store, folder or item with this entry id, or null.
        /// </summary>
        public object Find(string entryId)
        {
            lock (SyncRoot)
            {
                object entry;
                return entryId != null && _entries.TryGetValue(entryId, out entry) ? entry : null;
            }
        }

        public MailFolder FindFolder(string entryId) => Find(entryId) as MailFolder;

        public MailboxItem FindItem(string entryId) => Find(entryId) as MailboxItem;

        public IEnumerable<MailFolder> AllFolders => Stores.SelectMany(s => s.RootFolder.AllFolders);

        /// <summary>
        /// Gives the entry an id. One made from a key (where and what the entry is in the mailbox
        /// file) is the same at every load of the file, as Outlook keeps ids from one session to the next.
        /// </summary>
        internal string Register(object entry, string key = null)
        {
            lock (SyncRoot)
            {
                // Entry ids look like MAPI's: long upper-case hex strings, unique in the mailbox.
                string entryId;
                int repeat = 0;
                do
                    entryId = "00000000" + (key == null ? Guid.NewGuid().ToString("N").ToUpperInvariant() + (++_lastEntryNumber).ToString("X8") : Hash(key) + (repeat++).ToString("X8"));
                while (_entries.ContainsKey(entryId));
                _entries[entryId] = entry;
                return entryId;
            }
        }

        internal static string Hash(string key)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(key))).Replace("-", string.Empty);
        }

        internal void Unregister(string entryId)
        {
            lock (SyncRoot)
            {
                _entries.Remove(entryId);
            }
        }

        public static Mailbox Load(string path) => MailboxFile.Read(path);
    }

    public class MailStore
    {
        internal MailStore(Mailbox mailbox, string name)
        {
            Mailbox = mailbox;
            Name = name;
            EntryID = mailbox.Register(this, "store:" + name);
            RootFolder = new MailFolder(this, null, "Top of Personal Folders", MailFolderKind.Generic);
        }

        public Mailbox Mailbox { get; private set; }

        public string EntryID { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// The folder above Inbox, Sent Items and the others (Redemption's IPMRootFolder).
        /// </summary>
        public MailFolder RootFolder { get; private set; }

        /// <summary>
        /// The first folder of this kind in the store, or null.
        /// </summary>
        public MailFolder GetDefaultFolder(MailFolderKind kind) => RootFolder.AllFolders.FirstOrDefault(f => f.Kind == kind);
    }
}
