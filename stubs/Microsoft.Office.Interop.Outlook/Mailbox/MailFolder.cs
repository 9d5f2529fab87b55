// Part of the Outlook stand-in's in-memory mailbox: a folder with its subfolders and items, and the
// events that adding, changing and removing them raise (on the thread that made the change).
using System;
using System.Collections.Generic;
using System.Linq;

namespace OutlookMailbox
{
    public class MailFolder
    {
        internal MailFolder(MailStore store, MailFolder parent, string name, MailFolderKind kind)
        {
            Store = store;
            Parent = parent;
            Name = name;
            Kind = kind;
            Folders = new List<MailFolder>();
            Items = new List<MailboxItem>();
            EntryID = store.Mailbox.Register(this, FolderPath);
        }

        public event Action<MailboxItem> ItemAdd;
        public event Action<MailboxItem> ItemChange;
        public event Action<MailboxItem> ItemRemove;
        public event Action<MailFolder> FolderAdd;
        public event Action<MailFolder> FolderChange;

        public string EntryID { get; private set; }

        public string Name { get; private set; }

        public MailFolderKind Kind { get; private set; }

        public MailStore Store { get; private set; }

        /// <summary>
        /// The folder above, or null for the store's root folder.
        /// </summary>
        public MailFolder Parent { get; private set; }

        public List<MailFolder> Folders { get; private set; }

        public List<MailboxItem> Items { get; private set; }

        /// <summary>
        /// The class of the items the folder holds: contacts, appointments, tasks… or mail.
        /// </summary>
        public string DefaultMessageClass
        {
            get
            {
                switch (Kind)
                {
                    case MailFolderKind.Contacts: return "IPM.Contact";
                    case MailFolderKind.Calendar: return "IPM.Appointment";
                    case MailFolderKind.Tasks: return "IPM.Task";
                    case MailFolderKind.Notes: return "IPM.StickyNote";
                    case MailFolderKind.Journal: return "IPM.Activity";
                    default: return "IPM.Note";
                }
            }
        }

        /// <summary>
        /// \\Store\Folder\Subfolder, as Outlook writes a folder's path.
        /// </summary>
        public string FolderPath => Parent == null ? "\\\\" + Store.Name : Parent.FolderPath + "\\" + Name;

        /// <summary>
        /// This folder and every folder below it.
        /// </summary>
        public IEnumerable<MailFolder> AllFolders => new[] { this }.Concat(Folders.ToArray().SelectMany(f => f.AllFolders));

        public MailFolder AddFolder(string name, MailFolderKind kind)
        {
            var folder = new MailFolder(Store, this, name, kind);
            lock (Store.Mailbox.SyncRoot)
            {
                Folders.Add(folder);
            }
            FolderAdd?.Invoke(folder);
            return folder;
        }

        public void Rename(string name)
        {
            Name = name;
            FolderChange?.Invoke(this);
        }

        /// <summary>
        /// Puts the item into this folder (out of the one it was in) and gives it an entry id (the
        /// same for the same key, see Mailbox.Register).
        /// </summary>
        public void Add(MailboxItem item, string key = null)
        {
            item.Parent?.Remove(item);
            lock (Store.Mailbox.SyncRoot)
            {
                item.Parent = this;
                item.EntryID = Store.Mailbox.Register(item, key);
                Items.Add(item);
            }
            ItemAdd?.Invoke(item);
        }

        public void Remove(MailboxItem item)
        {
            lock (Store.Mailbox.SyncRoot)
            {
                if (!Items.Remove(item))
                    return;
                Store.Mailbox.Unregister(item.EntryID);
                item.Parent = null;
                item.EntryID = string.Empty;
            }
            ItemRemove?.Invoke(item);
        }

        internal void RaiseItemChange(MailboxItem item)
        {
            ItemChange?.Invoke(item);
        }
    }
}
