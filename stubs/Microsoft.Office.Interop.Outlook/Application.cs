// Stand-in for Microsoft.Office.Interop.Outlook: the Application (reporting itself as Outlook 2010)
// and its NameSpace, over an in-memory OutlookMailbox.Mailbox.
using System;
using System.Runtime.InteropServices;
using OutlookMailbox;

namespace Microsoft.Office.Interop.Outlook
{
    public interface _Application
    {
        string Version { get; }
        NameSpace Session { get; }
        Explorers Explorers { get; }
        Inspectors Inspectors { get; }
        Explorer ActiveExplorer();
        object CreateItem(OlItemType ItemType);
    }

    public class ApplicationClass : _Application
    {
        public ApplicationClass(Mailbox mailbox)
        {
            Mailbox = mailbox;
            Version = "14.0.7015.1000";
            Session = new NameSpace(this);
            Explorers = new Explorers(this);
            Inspectors = new Inspectors(this);
            mailbox.Display = item => Inspectors.Add(OutlookItem.Wrap(this, item));
        }

        public Mailbox Mailbox { get; private set; }

        public string Version { get; set; }

        public NameSpace Session { get; private set; }

        public Explorers Explorers { get; private set; }

        public Inspectors Inspectors { get; private set; }

        /// <summary>
        /// The explorer activated last, else the first one; null when none is open.
        /// </summary>
        public Explorer ActiveExplorer() => Explorers.Active;

        /// <summary>
        /// A new unsaved item; Save puts it into its default folder.
        /// </summary>
        public object CreateItem(OlItemType ItemType)
        {
            string[] classes = { "IPM.Note", "IPM.Appointment", "IPM.Contact", "IPM.Task", "IPM.Activity", "IPM.StickyNote", "IPM.Post", "IPM.DistList" };
            var item = new MailboxItem(Mailbox, classes[(int)ItemType])
            {
                SenderName = Mailbox.UserName,
                SenderEmailAddress = Mailbox.UserAddress
            };
            return OutlookItem.Wrap(this, item);
        }
    }

    public class NameSpace
    {
        private readonly ApplicationClass _application;

        internal NameSpace(ApplicationClass application)
        {
            _application = application;
        }

        public string CurrentProfileName => _application.Mailbox.ProfileName;

        /// <summary>
        /// The mailbox itself: what a MAPI session object stands for here.
        /// </summary>
        public object MAPIOBJECT => _application.Mailbox;

        /// <summary>
        /// The item with this entry id, as its Outlook type; throws as Outlook does when there is none.
        /// </summary>
        public object GetItemFromID(string EntryIDItem, object EntryIDStore = null)
        {
            var item = _application.Mailbox.FindItem(EntryIDItem);
            if (item == null)
                throw new COMException("The operation failed. An object could not be found.", unchecked((int)0x8004010F));
            return OutlookItem.Wrap(_application, item);
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null)
        {
            var folder = _application.Mailbox.FindFolder(EntryIDFolder);
            if (folder == null)
                throw new COMException("The operation failed. An object could not be found.", unchecked((int)0x8004010F));
            return new MAPIFolder(folder);
        }
    }

    public class MAPIFolder
    {
        internal MAPIFolder(MailFolder folder)
        {
            Folder = folder;
        }

        internal MailFolder Folder { get; private set; }

        public string EntryID => Folder.EntryID;

        public string Name => Folder.Name;

        public string FolderPath => Folder.FolderPath;

        public object MAPIOBJECT => Folder;
    }
}
