// Stand-in for Redemption: RDOFolder(2), RDOFolders, RDOItems with their events, and MAPITable
// (ExecSQL runs its query over the folder's items), over the Outlook stand-in's in-memory mailbox.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OutlookMailbox;

namespace Redemption
{
    public enum rdoFolderKind
    {
        fkGeneric = 1
    }

    public delegate void IRDOItemsEvents_ItemAddEventHandler(RDOMail Item);

    public delegate void IRDOItemsEvents_ItemChangeEventHandler(RDOMail Item);

    public delegate void IRDOFoldersEvents_FolderAddEventHandler(RDOFolder Folder);

    public delegate void IRDOFoldersEvents_FolderChangeEventHandler(RDOFolder Folder);

    /// <summary>
    /// Only ItemAdd and ItemChange exist in this stub. Redemption's items collection also raises
    /// ItemRemove.
    /// </summary>
    public interface IRDOItemsEvents_Event
    {
        event IRDOItemsEvents_ItemAddEventHandler ItemAdd;

        event IRDOItemsEvents_ItemChangeEventHandler ItemChange;
    }

    /// <summary>
    /// Only FolderAdd and FolderChange exist in this stub. Redemption's folders collection also
    /// raises FolderRemove.
    /// </summary>
    public interface IRDOFoldersEvents_Event
    {
        event IRDOFoldersEvents_FolderAddEventHandler FolderAdd;

        event IRDOFoldersEvents_FolderChangeEventHandler FolderChange;
    }

    public class RDOFolder
    {
        internal RDOFolder(MailFolder folder)
        {
            Folder = folder;
        }

        internal MailFolder Folder { get; private set; }

        public string EntryID
        {
            get { return Folder.EntryID; }
        }

        public string Name
        {
            get { return Folder.Name; }
        }

        public string DefaultMessageClass
        {
            get { return Folder.DefaultMessageClass; }
        }

        /// <summary>
        /// This stub returns fkGeneric for every folder, including the store's root. Redemption
        /// reports the root and search folders as their own kinds.
        /// </summary>
        public rdoFolderKind FolderKind
        {
            get { return rdoFolderKind.fkGeneric; }
        }

        /// <summary>The folder above; null for the store's root folder.</summary>
        public RDOFolder Parent
        {
            get { return Wrap(Folder.Parent); }
        }

        public RDOFolders Folders
        {
            get { return new RDOFolders(Folder); }
        }

        public RDOItems Items
        {
            get { return new RDOItems(Folder, null); }
        }

        internal static RDOFolder Wrap(MailFolder folder)
        {
            return folder == null ? null : new RDOFolder2(folder);
        }
    }

    public class RDOFolder2 : RDOFolder
    {
        internal RDOFolder2(MailFolder folder)
            : base(folder)
        {
        }

        /// <summary>The appointments that overlap the time range.</summary>
        public RDOItems GetActivitiesForTimeRange(DateTime StartTime, DateTime EndTime, bool IncludeRecurrences)
        {
            // IncludeRecurrences is ignored here. Each stored appointment is matched once by its
            // own Start and End, and no occurrences of a recurring series are expanded, unlike in
            // Redemption.
            return new RDOItems(Folder, Folder.Items.Where(item => item.Start < EndTime && item.End > StartTime && item.MessageClass.StartsWith("IPM.Appointment", StringComparison.OrdinalIgnoreCase)));
        }
    }

    /// <summary>A folder's subfolders; FolderAdd and FolderChange come from the folder.</summary>
    public class RDOFolders : IEnumerable, IRDOFoldersEvents_Event
    {
        private readonly MailFolder _folder;
        private IRDOFoldersEvents_FolderAddEventHandler _folderAdd;
        private IRDOFoldersEvents_FolderChangeEventHandler _folderChange;

        internal RDOFolders(MailFolder folder)
        {
            _folder = folder;
        }

        public int Count
        {
            get { return _folder.Folders.Count; }
        }

        public event IRDOFoldersEvents_FolderAddEventHandler FolderAdd
        {
            add
            {
                if (_folderAdd == null)
                {
                    _folder.FolderAdd += OnFolderAdd;
                }

                _folderAdd += value;
            }
            remove
            {
                _folderAdd -= value;
                if (_folderAdd == null)
                {
                    _folder.FolderAdd -= OnFolderAdd;
                }
            }
        }

        public event IRDOFoldersEvents_FolderChangeEventHandler FolderChange
        {
            add
            {
                if (_folderChange == null)
                {
                    _folder.FolderChange += OnFolderChange;
                }

                _folderChange += value;
            }
            remove
            {
                _folderChange -= value;
                if (_folderChange == null)
                {
                    _folder.FolderChange -= OnFolderChange;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            lock (_folder.Store.Mailbox.SyncRoot)
            {
                return _folder.Folders.Select(RDOFolder.Wrap).ToArray().GetEnumerator();
            }
        }

        private void OnFolderAdd(MailFolder folder)
        {
            _folderAdd?.Invoke(RDOFolder.Wrap(folder));
        }

        private void OnFolderChange(MailFolder folder)
        {
            _folderChange?.Invoke(RDOFolder.Wrap(folder));
        }
    }

    /// <summary>
    /// The items of a folder (or those of a look-up in it); ItemAdd and ItemChange come from the
    /// folder.
    /// </summary>
    public class RDOItems : IEnumerable, IRDOItemsEvents_Event
    {
        private readonly MailFolder _folder;
        private readonly IEnumerable<MailboxItem> _items;
        private IRDOItemsEvents_ItemAddEventHandler _itemAdd;
        private IRDOItemsEvents_ItemChangeEventHandler _itemChange;

        internal RDOItems(MailFolder folder, IEnumerable<MailboxItem> items)
        {
            _folder = folder;
            _items = items ?? folder.Items;
        }

        public int Count
        {
            get { return Snapshot().Length; }
        }

        /// <summary>A MAPITable over these items.</summary>
        public object MAPITable
        {
            get { return new MAPITable(Snapshot); }
        }

        public event IRDOItemsEvents_ItemAddEventHandler ItemAdd
        {
            add
            {
                if (_itemAdd == null)
                {
                    _folder.ItemAdd += OnItemAdd;
                }

                _itemAdd += value;
            }
            remove
            {
                _itemAdd -= value;
                if (_itemAdd == null)
                {
                    _folder.ItemAdd -= OnItemAdd;
                }
            }
        }

        public event IRDOItemsEvents_ItemChangeEventHandler ItemChange
        {
            add
            {
                if (_itemChange == null)
                {
                    _folder.ItemChange += OnItemChange;
                }

                _itemChange += value;
            }
            remove
            {
                _itemChange -= value;
                if (_itemChange == null)
                {
                    _folder.ItemChange -= OnItemChange;
                }
            }
        }

        /// <summary>A new item of the message class; Save puts it into the folder.</summary>
        public object Add(object Type)
        {
            return RDOMail.Wrap(new MailboxItem(_folder.Store.Mailbox, Convert.ToString(Type)), _folder);
        }

        public IEnumerator GetEnumerator()
        {
            return Snapshot().Select(item => RDOMail.Wrap(item, null)).GetEnumerator();
        }

        private MailboxItem[] Snapshot()
        {
            lock (_folder.Store.Mailbox.SyncRoot)
            {
                return _items.ToArray();
            }
        }

        private void OnItemAdd(MailboxItem item)
        {
            _itemAdd?.Invoke(RDOMail.Wrap(item, null));
        }

        private void OnItemChange(MailboxItem item)
        {
            _itemChange?.Invoke(RDOMail.Wrap(item, null));
        }
    }
}
