/*
 * Decides which Outlook folders and mail items may be indexed. It combines built-in default
 * folders with user white and black lists, which are kept as registry values under the current
 * user. The white and black lists are reread from the registry on every access. The
 * default-include folders, the never-include folders and the Outbox entry ID are worked out lazily
 * and cached, each under its own lock. IsFolderIndexable lets the black list override everything
 * else, and a folder with no direct match takes its indexability from its generic ancestors.
 * Redemption folders fetched here are released through ComUtilities or ComObjectScope once their
 * entry IDs have been read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Utilities;
using Redemption;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Holds the context it was built with and a disposed flag. Only SuperFoldersToInclude and
    /// IsFolderInFolderList test that flag; every other method keeps working after Dispose.
    /// </summary>
    public class FolderSettingsManager : IDisposable
    {
        #region Private Members

        /// <summary>
        /// Each value under this key is one white-listed folder: the value name is the folder's
        /// entry ID and the data is its display name, as written by SaveFolderToWhiteList.
        /// </summary>
        const string WhiteListRoot = @"Software\PRIBEREX\Prilator\FolderSettings\WhiteList";
        /// <summary>
        /// Same layout as the white-list key: the value name is the entry ID and the data is the
        /// folder name.
        /// </summary>
        const string BlackListRoot = @"Software\PRIBEREX\Prilator\FolderSettings\BlackList";

        ApplicationContext _context;

        /// <summary>
        /// Set by Dispose; the scanning loops check it between iterations so a long scan stops
        /// early and returns what it has gathered so far.
        /// </summary>
        bool _isDisposed = false;

        /// <summary>
        /// Replaced with a fresh dictionary on every read of WhiteList, so it is a snapshot of the
        /// registry, not a cache.
        /// </summary>
        Dictionary<string, string> _whiteList = new Dictionary<string, string>();

        Dictionary<string, string> _blackList = new Dictionary<string, string>();

        /// <summary>
        /// Separate locks let white-list and black-list reloads run without blocking each other.
        /// </summary>
        object _whiteListLockObj = new object();
        object _blackListLockObj = new object();

        /// <summary>
        /// Lazy cache mapping entry ID to name for the default folders that CanFolderBeIndexable
        /// rejects; it is filled on the first read that finds it empty.
        /// </summary>
        private IDictionary<string, string> _foldersToNeverInclude = new Dictionary<string, string>();
        
        private readonly object _foldersToNeverIncludeGuard = new object();

        /// <summary>
        /// Lazy cache of the Inbox and Sent Items entry IDs. An empty dictionary counts as not yet
        /// loaded, so if no folder could be added, the load runs again on the next read.
        /// </summary>
        private Dictionary<string, string> _foldersToIncludeByDefault = new Dictionary<string, string>();
        
        private readonly object _foldersToIncludeByDefaultGuard = new object();
        
        private readonly object _outboxEntryIdGuard = new object();
        /// <summary>
        /// Null means not yet read; once set it is kept for the life of the instance.
        /// </summary>
        private string _outboxEntryId;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Stores the context only; no registry or Outlook access happens until a property or check
        /// is used.
        /// </summary>
        public FolderSettingsManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context; 
            }
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Only marks the instance disposed; caches and registry values are left untouched.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                _isDisposed = true; 
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Returns a list of Super Folders whose messages, also in any subfolders, can be indexed
        /// </summary>
        public List<RDOFolder> SuperFoldersToInclude
        {
            // Builds a new list on every read in three passes: the default folders, minus
            // black-listed entry IDs, plus white-listed ones. For example, defaults {Inbox, Sent
            // Items}, black list {Sent Items} and white list {Archive} give {Inbox, Archive}. The
            // caller receives the RDOFolder objects in the list; a manager disposed mid-scan
            // returns a partial or empty list.
            get
            {
                List<RDOFolder> superFoldersToInclude = new List<RDOFolder>();

                if (!_isDisposed)
                {
                    // First add the default
                    foreach (string folderEntryId in FoldersToIncludeByDefault.Keys)
                    {
                        if (_isDisposed) break;

                        // An entry ID that no longer resolves yields null and is skipped, so a
                        // folder that has gone silently drops out.
                        RDOFolder folder = OutlookUtilities.GetFolderFromEntryId(folderEntryId);
                        if (folder != null)
                        {
                            superFoldersToInclude.Add(folder);
                        }
                    }

                    // Remove any folders in the black list
                    foreach (string folderEntryId in BlackList.Keys)
                    {
                        if (_isDisposed) break;

                        // Resolving the entry ID confirms the folder still exists before the list
                        // is searched for it.
                        RDOFolder folder = OutlookUtilities.GetFolderFromEntryId(folderEntryId);

                        if (folder != null)
                        {
                            if (IsFolderInFolderList(superFoldersToInclude, folder))
                            {
                                RemoveFolderFromListByEntryId(superFoldersToInclude, folderEntryId);
                            }
                        }
                    }

                    // Add any folders in the white list
                    foreach (string folderEntryId in WhiteList.Keys)
                    {
                        if (_isDisposed) break;

                        // Because this pass runs after the black-list pass, an entry ID on both
                        // lists ends up in the result.
                        RDOFolder folder = OutlookUtilities.GetFolderFromEntryId(folderEntryId);
                        if (folder != null)
                        {
                            // The membership check keeps a white-listed default folder from
                            // appearing twice, so entry IDs in the list stay unique.
                            if (!IsFolderInFolderList(superFoldersToInclude, folder))
                            {
                                superFoldersToInclude.Add(folder);
                            }
                        }
                    }
                }

                return superFoldersToInclude;
            }
        }

        /// <summary>
        /// Linear scan comparing entry IDs with ordinal string equality. It returns false if the
        /// manager is disposed before a match is reached.
        /// </summary>
        bool IsFolderInFolderList(List<RDOFolder> folderList, RDOFolder folder)
        {
            bool retVal = false;

            foreach (RDOFolder folderToCheck in folderList)
            {
                if (_isDisposed) break;

                if (folder.EntryID.Equals(folderToCheck.EntryID))
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Removes the first folder with that entry ID and releases its COM object; since the list
        /// holds unique entry IDs, one removal is enough. Does nothing when no entry matches.
        /// </summary>
        void RemoveFolderFromListByEntryId(List<RDOFolder> folderList, string folderEntryId)
        {
            RDOFolder foundFolder = null;
            
            foreach (RDOFolder folderToCheck in folderList)
            {
                if (folderToCheck.EntryID.Equals(folderEntryId))
                {
                    foundFolder = folderToCheck;
                    break;
                }
            }

            if (foundFolder != null)
            {
                folderList.Remove(foundFolder);
                ComUtilities.ReleaseComObject(foundFolder);
            }
        }

        /// <summary>
        /// Determines if any parent folders of the input folder can be indexed
        /// </summary>
        /// <param name="folderEntryId"></param>
        /// <returns></returns>
        public bool SuperFolderCanBeIndexed(string folderEntryId)
        {
            // The scope releases the resolved folder when it ends; an entry ID that resolves to
            // nothing gives false.
            using (ComObjectScope<RDOFolder> folder = new ComObjectScope<RDOFolder>(OutlookUtilities.GetFolderFromEntryId(folderEntryId)))
            {
                return folder.Object != null && SuperFolderCanBeIndexed(folder.Object); 
            }
        }

        /// <summary>
        /// Determines if any parent folders of the input folder can be indexed
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public bool SuperFolderCanBeIndexed(RDOFolder folder)
        {
            // Walks up the ancestors, returning false at the first black-listed one and true at
            // the first that IsFolderIndexable accepts. The loop needs the parent to have a parent
            // of its own, so the topmost folder of the chain is never tested, and it stops at the
            // first non-generic folder. IsFolderIndexable calls back into this method for that
            // parent, so the check recurses up the chain as well as looping. Example: for
            // Inbox/Projects/A with Projects white-listed, the first iteration returns true.
            bool retVal = false;

            // Pull the first parent folder
            RDOFolder parentFolder = folder.Parent;
            RDOFolder grandParentFolder = parentFolder != null ? parentFolder.Parent : null;

            // Work our way up the food chain till we are at the root
            while ((parentFolder != null) && (grandParentFolder != null) && (parentFolder.FolderKind == rdoFolderKind.fkGeneric))
            {
                // See if we are on the black list
                if (IsFolderOnBlackList(parentFolder))
                {
                    retVal = false;
                    break;
                }
                // See if we are on the white list
                else if (IsFolderIndexable(parentFolder))
                {
                    retVal = true;
                    break;
                }

                // Clean up parent folder
                ComUtilities.ReleaseComObject(parentFolder);
                
                // Move on to next folder
                parentFolder = grandParentFolder;
                grandParentFolder = parentFolder != null ? parentFolder.Parent : null;
            }

            // Cleanup
            if (parentFolder != null)
            {
                ComUtilities.ReleaseComObject(parentFolder);
            }
            if (grandParentFolder != null)
            {
                ComUtilities.ReleaseComObject(grandParentFolder); 
            }
            return retVal;
        }

        /// <summary>
        /// Determines if a folder can be indexed
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public bool IsFolderIndexable(RDOFolder folder)
        {
            // Null or invalid folders are never indexable. Precedence is: black list first, then
            // the default-include or white list, then any generic ancestor via
            // SuperFolderCanBeIndexed. Example: a subfolder of a white-listed folder is indexable
            // through its parent, but black-listing the subfolder itself makes it false.
            bool retVal = false;

            if ((folder != null) && folder.IsValid())
            {
                // First make sure folder isn't on the black list.  This is the most important 
                // check since the black list takes precedence 
                if (IsFolderOnBlackList(folder))
                {
                    retVal = false;
                }
                    // Next check the default
                else if (IsFolderOnIncludeByDeafultList(folder.EntryID) || IsFolderOnWhiteList(folder))
                {
                    retVal = true;
                }
                    // Finally check to see if the parent folder is either in the default or on the white list.
                else if (SuperFolderCanBeIndexed(folder))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines if a folder can be indexed
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public bool CanFolderBeIndexable(RDOFolder folder)
        {
            // Unlike IsFolderIndexable, this ignores the white and black lists. It only rejects
            // null or invalid folders, the built-in never-include folders and folders whose
            // default message class OutlookUtilities does not support. Evaluation short-circuits,
            // so FoldersToNeverInclude is only built for a valid folder.
            bool retVal = (folder != null) &&
                       folder.IsValid() &&
                           !FoldersToNeverInclude.ContainsKey(folder.EntryID) &&
                               OutlookUtilities.IsSupportedFolderMessageClass(folder.DefaultMessageClass);

            return retVal;
        }

        /// <summary>
        /// Determines if a mail item is indexable based on the folder it resides in
        /// </summary>
        /// <param name="mailItem"></param>
        /// <returns></returns>
        public bool IsMailItemIdexable(RDOMail mailItem)
        {
            // A mail item counts as indexable when its parent folder passes IsFolderIndexable;
            // null, invalid or parentless items give false.
            bool retVal = false;

            if ((mailItem != null) && mailItem.IsValid())
            {
                // Get the parent folder
                RDOFolder folder = mailItem.ParentFolder();

                // Evaluate if the parent is indexable
                if (folder != null)
                {
                    retVal = IsFolderIndexable(folder);
                }
            }

            return retVal;

        }
        
        /// <summary>
        /// Dictionary of folders that are included by default
        /// </summary>
        private Dictionary<string, string> FoldersToIncludeByDefault
        {
            // The first read fills the cache under the lock. With IndexAllStores on, it takes the
            // Inbox and Sent Items of every accessible store; otherwise it takes those of the
            // default store, and only when the session is accessible. Folders that cannot be
            // fetched come back null from GetDefaultFolder and are skipped. The cached dictionary
            // itself is returned after the lock is released.
            get
            {
                lock (_foldersToIncludeByDefaultGuard)
                {
                    if (_foldersToIncludeByDefault.Count == 0)
                    {
                        if (MercedAddIn.AddinContext.OptionsManager.IndexAllStores)
                        {
                            using (var storesScopedObject = new ComObjectScope<RDOStores>(OutlookUtilities.RedemptionSession.Stores))
                            {
                                // Each store is wrapped in a scope so it is released even when a
                                // default-folder lookup inside it returns null.
                                foreach (RDOStore store in storesScopedObject.Object)
                                {
                                    using (var scopedStore = new ComObjectScope<RDOStore>(store))
                                    {
                                        if (scopedStore.Object.IsAccessible())
                                        {
                                            AddFolderToDictionarySafe(_foldersToIncludeByDefault, GetDefaultFolder(scopedStore.Object, rdoDefaultFolders.olFolderInbox));
                                            AddFolderToDictionarySafe(_foldersToIncludeByDefault, GetDefaultFolder(scopedStore.Object, rdoDefaultFolders.olFolderSentMail));
                                        }
                                    }
                                }
                            }
                        }
                        else if (OutlookUtilities.RedemptionSession.IsAccessible())
                        {
                            AddFolderToDictionarySafe(_foldersToIncludeByDefault, GetDefaultFolder(rdoDefaultFolders.olFolderInbox));
                            AddFolderToDictionarySafe(_foldersToIncludeByDefault, GetDefaultFolder(rdoDefaultFolders.olFolderSentMail));
                        }
                    }
                }

                return _foldersToIncludeByDefault;
            }
        }

        public IDictionary<string, string> FoldersToNeverInclude
        {
            get
            {
                // Filled once, under its guard, from the default store's special folders such as
                // Calendar, Contacts, Deleted Items, Drafts, Junk and Outbox; any that cannot be
                // fetched are skipped. This list comes from the session's default store only,
                // whatever IndexAllStores says.
                lock (_foldersToNeverIncludeGuard)
                {
                    if (_foldersToNeverInclude.Count == 0)
                    {
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderCalendar));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderConflicts));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderContacts));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderDeletedItems));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderDrafts));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderJournal));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderJunk));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderLocalFailures));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderManagedEmail));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderNotes));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderOutbox));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderServerFailures));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderSyncIssues));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderTasks));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderToDo));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olPublicFoldersAllPublicFolders));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder((rdoDefaultFolders) 9029));
                        AddFolderToDictionarySafe(_foldersToNeverInclude, GetDefaultFolder(rdoDefaultFolders.olFolderSuggestedContacts));
                    }
                }

                return _foldersToNeverInclude;
            }
        }

        public string OutboxEntryId
        {
            get
            {
                // The Outbox is fetched from the default store on the first read and its entry ID
                // cached; the scope releases the folder once the ID is copied.
                lock (_outboxEntryIdGuard)
                {
                    if (_outboxEntryId == null)
                    {
                        using (var scopedFolder = new ComObjectScope<RDOFolder>(GetDefaultFolder(rdoDefaultFolders.olFolderOutbox)))
                        {
                            _outboxEntryId = scopedFolder.Object.EntryID;
                        }
                    }
                }

                return _outboxEntryId;
            }
        }

        #endregion

        #region Registry Helpers

        /// <summary>
        /// Opens the white-list key under HKEY_CURRENT_USER with write access, creating it when
        /// missing, so callers get a key rather than null. Every caller disposes the key it
        /// receives.
        /// </summary>
        RegistryKey CreateWhiteListKey()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(WhiteListRoot, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(WhiteListRoot, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            return key;
        }

        /// <summary>
        /// Same open-or-create behaviour for the black-list key.
        /// </summary>
        RegistryKey CreateBlackListKey()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(BlackListRoot, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(BlackListRoot, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            return key;
        }

        /// <summary>
        /// Rebuilds the dictionary from the registry on every read, so entries saved by
        /// SaveFolderToWhiteList show up at once. A value whose data is not a string is stored with
        /// a null name. Each read swaps in a new dictionary rather than changing the one returned
        /// earlier.
        /// </summary>
        Dictionary<string, string> WhiteList
        {
            get
            {
                lock (_whiteListLockObj)
                {
                    _whiteList = new Dictionary<string, string>();
                    using (RegistryKey whitelistKey = CreateWhiteListKey())
                    {
                        string[] whiteList = whitelistKey.GetValueNames();
                        foreach (string key in whiteList)
                        {
                            string value = whitelistKey.GetValue(key) as string;

                            if (!_whiteList.Keys.Contains(key))
                            {
                                _whiteList.Add(key, value);
                            }
                        }
                    }
                }

                return _whiteList;
            }
        }

        /// <summary>
        /// Same reload-on-read as WhiteList, against the black-list key, so every
        /// IsFolderOnBlackList call opens the registry.
        /// </summary>
        Dictionary<string, string> BlackList
        {
            get
            {
                lock (_blackListLockObj)
                {
                    _blackList = new Dictionary<string, string>();
                    using (RegistryKey blacklistKey = CreateBlackListKey())
                    {
                        string[] blackList = blacklistKey.GetValueNames();
                        foreach (string key in blackList)
                        {
                            string value = blacklistKey.GetValue(key) as string;

                            if (!_blackList.Keys.Contains(key))
                            {
                                _blackList.Add(key, value);
                            }
                        }
                    }
                }

                return _blackList;
            }
        }

        /// <summary>
        /// An entry ID counts as present when GetValue returns non-null, whatever its data.
        /// </summary>
        bool IsValueInWhiteList(string folderEntryId)
        {
            using (RegistryKey key = CreateWhiteListKey())
            {
                return (key.GetValue(folderEntryId) == null) ? false : true;
            }
        }

        /// <summary>
        /// Writes the entry ID as a value name with the folder name as data; an entry ID already
        /// present keeps its stored name.
        /// </summary>
        public void SaveFolderToWhiteList(string folderEntryId, string folderName)
        {
            if (!IsValueInWhiteList(folderEntryId))
            {
                using (RegistryKey key = CreateWhiteListKey())
                {
                    key.SetValue(folderEntryId, folderName);
                }
            }
        }

        /// <summary>
        /// Deletes the value only when present, so removing an unknown entry ID does nothing
        /// instead of raising a registry error.
        /// </summary>
        public void RemoveFolderFromWhiteList(string folderEntryId, string folderName)
        {
            if (IsValueInWhiteList(folderEntryId))
            {
                using (RegistryKey key = CreateWhiteListKey())
                {
                    key.DeleteValue(folderEntryId);
                }
            }
        }

        bool IsValueInBlackList(string folderEntryId)
        {
            using (RegistryKey key = CreateBlackListKey())
            {
                return (key.GetValue(folderEntryId) == null) ? false : true;
            }
        }

        /// <summary>
        /// Mirrors SaveFolderToWhiteList on the black-list key; an existing entry keeps its stored
        /// name.
        /// </summary>
        public void SaveFolderToBlackList(string folderEntryId, string folderName)
        {
            if (!IsValueInBlackList(folderEntryId))
            {
                using (RegistryKey key = CreateBlackListKey())
                {
                    key.SetValue(folderEntryId, folderName);
                }
            }
        }

        /// <summary>
        /// Mirrors RemoveFolderFromWhiteList; an absent entry ID does nothing.
        /// </summary>
        public void RemoveFolderFromBlackList(string folderEntryId, string folderName)
        {
            if (IsValueInBlackList(folderEntryId))
            {
                using (RegistryKey key = CreateBlackListKey())
                {
                    key.DeleteValue(folderEntryId);
                }
            }
        }

        /// <summary>
        /// Exact entry ID match; the first call may trigger the default-folder load.
        /// </summary>
        public bool IsFolderOnIncludeByDeafultList(string folderEntryId)
        {
            return FoldersToIncludeByDefault.Keys.Contains(folderEntryId);
        }

        /// <summary>
        /// Reads the registry through BlackList on every call; the folder must be non-null because
        /// its EntryID is read directly.
        /// </summary>
        public bool IsFolderOnBlackList(RDOFolder folder)
        {
            return BlackList.Keys.Contains(folder.EntryID);
        }

        public bool IsFolderOnWhiteList(RDOFolder folder)
        {
            return WhiteList.Keys.Contains(folder.EntryID);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Takes ownership of the folder: the scope releases it on exit whether or not it was
        /// added. A null folder or an entry ID already present is ignored, so the first name stored
        /// for an entry ID wins. The dictionary object itself is the lock here, separate from the
        /// property guards that callers hold.
        /// </summary>
        void AddFolderToDictionarySafe(IDictionary<string, string> dictionary, RDOFolder folder)
        {
            lock (dictionary)
            {
                using (var scopedFolder = new ComObjectScope<RDOFolder>(folder))
                {
                    if (scopedFolder.Object != null && !dictionary.Keys.Contains(scopedFolder.Object.EntryID))
                    {
                        dictionary.Add(scopedFolder.Object.EntryID, scopedFolder.Object.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry ID if present, under the dictionary's own lock; a missing key is
        /// ignored.
        /// </summary>
        void RemoveFolderFromDictionarySafe(IDictionary<string, string> dictionary, string folderEntryId)
        {
            lock (dictionary)
            {
                if (dictionary.Keys.Contains(folderEntryId))
                {
                    dictionary.Remove(folderEntryId);
                }
            }
        }

        /// <summary>
        /// We need this method to handle exceptions when accessing the default folders of a store
        /// </summary>
        public RDOFolder GetDefaultFolder(RDOStore store, rdoDefaultFolders folderType)
        {
            // Returns null when the store is invalid or the lookup throws an access or COM error;
            // errors are logged and not rethrown, so callers must handle null.
            RDOFolder folder = null;
            
            try
            {
                if (store.IsValid())
                {
                    folder = store.GetDefaultFolder(folderType);
                }
            }
            catch (UnauthorizedAccessException)
            {
                LogUtilities.LogInfo(string.Format(
                                         "FolderSettingsManager.GetDefaultFolder UnauthorizedAccessException accessing default store for folderType {0}",
                                         folderType));
            }
            catch (COMException)
            {
                LogUtilities.LogInfo(string.Format(
                                         "FolderSettingsManager.GetDefaultFolder COMException accessing store {0} for folderType {1}",
                                         store.Name, folderType));
            }

            return folder;
        }

        /// <summary>
        /// We need this method to handle UnauthorizedAccessExceptions when accessing default store
        /// </summary>
        public RDOFolder GetDefaultFolder(rdoDefaultFolders folderType)
        {
            // Looks the folder up in the session's default store and returns null after logging an
            // access or COM error.
            RDOFolder folder = null;

            try
            {
                folder = OutlookUtilities.RedemptionSession.GetDefaultFolder(folderType);
            }
            catch (UnauthorizedAccessException)
            {
                LogUtilities.LogInfo(string.Format("FolderSettingsManager.GetDefaultFolder UnauthorizedAccessException accessing default store for folderType {0}", folderType));
            }
            catch (COMException)
            {
                LogUtilities.LogInfo(string.Format("FolderSettingsManager.GetDefaultFolder COMException accessing default store for folderType {0}", folderType));
            }

            return folder;
        }
        #endregion
    }
}
