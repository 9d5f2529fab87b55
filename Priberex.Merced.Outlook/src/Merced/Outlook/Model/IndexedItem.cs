/*
 * Serves as the base for items tracked in the index. Subclasses supply the entry ID, stable ID,
 * folder ID and message class through abstract Create methods, and the base computes and caches
 * each value on first read. The stable ID is the key for index-side values: the node ID, cached
 * entry ID and failure count are all looked up from it through IndexerUtilities. IsIndexed and
 * IsIndexedButNotSynchronized compare the live entry ID with the one stored in the index.
 * MarkAsIndexed writes the current values to the node's attributes. Dispose and the finalizer
 * share an interlocked flag, so Dispose(bool) runs at most once.
 */
using System;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Model
{
    public abstract class IndexedItem : IDisposable
    {
        protected abstract string CreateEntryId();
        protected abstract string CreateStableId();
        protected abstract string CreateFolderId();
        protected abstract string CreateMessageClass();

        #region Variables
        private string _indexNodeId = string.Empty;
        private string _entryId = string.Empty;
        private string _folderEntryId = string.Empty;
        private string _stableId = string.Empty;
        private string _cachedEntryId = string.Empty;
        private string _messageClass = string.Empty;
        /// <summary>
        /// Stays at -1 until IndexingFailureCount first loads it from the index or it is assigned.
        /// </summary>
        private int _indexingFailureCount = -1;    // < 0 means uninitialized

        #region Variables - initialization progress state;  stored values are initialized-complete or not-initialized-yet
        private Core.ApplicationContext _context;
        private bool _indexNodeIdInitialized = false;
        private bool _entryIdInitialized = false;
        private bool _folderEntryIdInitialized = false;
        private bool _stableIdInitialized = false;
        private bool _cachedEntryIdInitialized = false;
        private bool _messageClassInitialized = false;
        private bool _indexingFailureCountInitialized = false;
        #endregion
        /// <summary>
        /// A 0/1 flag switched by Interlocked.Exchange. Whichever of Dispose and the finalizer sets
        /// it first is the only one to run cleanup.
        /// </summary>
        private int _hasDiposeEverStarted = 0;
        /// <summary>
        /// Volatile so that other threads see the disposal signal. CheckDisposed and IsDisposed
        /// both read it.
        /// </summary>
        private volatile bool _isDisposed = false;
        #endregion

        #region Constructors
        public IndexedItem(Core.ApplicationContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Assigning EntryId marks it initialized, so the getter never calls CreateEntryId for this
        /// instance.
        /// </summary>
        public IndexedItem(Core.ApplicationContext context, string entryId)
        {
            _context = context;
            EntryId = entryId;
        }
        #endregion

        #region Dispose stuff

        public void Dispose()
        {
			// Exchange returns the previous value, so only the first caller sees 0. For example, a
			// second Dispose sees 1 and does nothing.
			if (System.Threading.Interlocked.Exchange(ref _hasDiposeEverStarted, 1) == 0)
			{
				_isDisposed = true;	// expose this before cleaning up, as a signal that we're Dispose'ing if anything is watching.

				// This object will be cleaned up by the Dispose method.
				// Therefore, you should call GC.SupressFinalize to
				// take this object off the finalization queue 
				// and prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize(this);
				Dispose(true);		// explicit Dispose call; cleanup unmanaged and managed
			}
        }

        /// <summary>
        /// Receives true from Dispose and false from the finalizer, so overrides can tell explicit
        /// cleanup from finalization.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            // base implementation does nothing
        }

        protected void CheckDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        protected bool IsDisposed
        {
            get { return _isDisposed; }
        }

        // This Finalize method will run only if the 
        // Dispose method does not get called.
        ~IndexedItem()
        {
			// Finalizer path: it passes false, and it is skipped if Dispose already claimed the
			// flag.
			if (System.Threading.Interlocked.Exchange(ref _hasDiposeEverStarted, 1) == 0)
			{
				_isDisposed = true;
				Dispose(false);			// implicit Dispose call
			}
        }
        #endregion

        #region Properties
        public string EntryId
        {
            get
            {
                if (!_entryIdInitialized)
                {
					// Because the flag is set before the call, a CreateEntryId that reads EntryId
					// gets the empty default instead of recursing. Whatever the call returns, null
					// included, is cached and never recomputed unless the setter overwrites it.
					_entryIdInitialized = true;	// to avoid recursion in CreateEntryId
                    _entryId = CreateEntryId();
                }
                return _entryId;
            }
            set
            {
                _entryIdInitialized = true;
                _entryId = value;
            }
        }

        public string IndexNodeId
        {
            get
            {
                if (!_indexNodeIdInitialized)
				{
					_indexNodeIdInitialized = true;	// to avoid recursion in CreateIndexNodeId
                    // CreateIndexNodeId reads StableId, so the first read here may also call
                    // CreateStableId.
                    _indexNodeId = CreateIndexNodeId();
                }
                return _indexNodeId;
            }
            set
            {
                _indexNodeIdInitialized = true;
                _indexNodeId = value;
            }
        }

        public string StableId
        {
            get
            {
                if (!_stableIdInitialized)
                {
					_stableIdInitialized = true;	// to avoid recursion in CreateStableId
					_stableId = CreateStableId();	// subclass
                }
                return _stableId;
            }
            set
            {
                _stableIdInitialized = true;
                _stableId = value;
            }
        }

        public string FolderEntryId
        {
            get
            {
                if (!_folderEntryIdInitialized)
                {
					_folderEntryIdInitialized = true;	// to avoid recursion in CreateFolderId
                    _folderEntryId = CreateFolderId();
                }
                return _folderEntryId;
            }
            set
            {
                _folderEntryIdInitialized = true;
                _folderEntryId = value;
            }
        }

        public string MessageClass
        {
            get
            {
                if (!_messageClassInitialized)
                {
					_messageClassInitialized = true;	// to avoid recursion in CreateMessageClass
                    _messageClass = CreateMessageClass();
                }
                return _messageClass;
            }
            set
            {
                _messageClassInitialized = true;
                _messageClass = value;
            }
        }

        /// <summary>
        /// Unlike the ID properties, the flag is set after the lookup. The value is looked up by
        /// StableId, so reading it may trigger CreateStableId.
        /// </summary>
        protected string CachedEntryId
        {
            get
            {
                if (!_cachedEntryIdInitialized)
                {
                    _cachedEntryId = IndexerUtilities.GetCachedEntryId(StableId);
                    _cachedEntryIdInitialized = true;
                }
                return _cachedEntryId;
            }
            set
            {
                _cachedEntryId = value;
                _cachedEntryIdInitialized = true;
            }
        }

        protected int IndexingFailureCount
        {
            get
            {
                if (!_indexingFailureCountInitialized)
                {
					// Loaded by StableId on first read, replacing the -1 default with the count
					// from the index.
					_indexingFailureCount = IndexerUtilities.GetIndexFailureCount(StableId);
					_indexingFailureCountInitialized = true;
				}
                return _indexingFailureCount;
            }
            set
            {
                _indexingFailureCount = value;
                _indexingFailureCountInitialized = true;
            }
        }
        #endregion

        #region Methods
        protected string CreateIndexNodeId()
        {
            return IndexerUtilities.GetIndexNodeIdForStableId(StableId);
        }

        /// <summary>
        /// Valid only when the index holds a cached entry ID for this item and the item has both an
        /// entry ID and a stable ID.
        /// </summary>
        private bool IsValidDocument()
        {
            return !string.IsNullOrEmpty(CachedEntryId) &&
                   !string.IsNullOrEmpty(EntryId) &&
                   !string.IsNullOrEmpty(StableId);
        }

        private bool IsEntryIdSynchronized()
        {
            // Non-empty and equal counts as synchronized. For example, an EntryId of X with a
            // CachedEntryId of X is synchronized, while Y against X is not.
            bool isGoodEntryId = !string.IsNullOrEmpty(EntryId)
                   && !string.IsNullOrEmpty(CachedEntryId)
                   && (EntryId == CachedEntryId);
            return isGoodEntryId;
        }

        public bool IsIndexedButNotSynchronized()
        {
            // True when the item is in the index but its current entry ID differs from the one
            // stored there.
            bool retVal = this.IsValidDocument() && !IsEntryIdSynchronized();
            return retVal;
        }

        public bool IsIndexed()
        {
            bool retVal = this.IsValidDocument() && IsEntryIdSynchronized();
            return retVal;
        }

        public void MarkAsIndexed()
        {
            // Reading the three values into locals forces any pending Create calls before logging
            // and writing. Each attribute is written only when non-empty, so an empty value leaves
            // any stored attribute unchanged.
            string entryId = this.EntryId;
            string folderId = this.FolderEntryId;
            string messageClass = this.MessageClass;
            LogUtilities.LogMethodInfo(string.Format("Updating attributes in index: nodeId = {0}, entryId = {1}; ",
                this.IndexNodeId, this.EntryId));

            if (!string.IsNullOrEmpty(entryId))
            {
                // IndexNodeId is cached after its first read, so all three writes target the same
                // node.
                this.Context.AttributeService.SetKeyValue(Identity.FromString(this.IndexNodeId), IndexerUtilities.EntryIdProperty, entryId);
            }
            if (!string.IsNullOrEmpty(messageClass))
            {
                this.Context.AttributeService.SetKeyValue(Identity.FromString(this.IndexNodeId), IndexerUtilities.MessageClassProperty, messageClass);
            }
            if (!string.IsNullOrEmpty(folderId))
            {
                this.Context.AttributeService.SetKeyValue(Identity.FromString(this.IndexNodeId), IndexerUtilities.FolderIdProperty, folderId);
            }
        }

        #endregion

        #region other internal properties

        private Core.ApplicationContext Context
        {
            get { return _context; }
        }
        #endregion
    }
}
