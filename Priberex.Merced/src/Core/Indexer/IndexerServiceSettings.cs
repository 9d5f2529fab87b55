/*
 * Holds the indexer's options as read-only values fixed at construction: whether attachment
 * full-text and variant indexing are on, the page and filter extension lists, the test mode and
 * the thread limit. It derives from the empty ServiceSettings base. Each property returns the
 * field set by the six-argument constructor, which the shorter constructor reaches by passing
 * ThreadCountDefault.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Core;

namespace Priberex.Merced.Core.Indexer
{
    public sealed class IndexerServiceSettings : ServiceSettings
    {
        /// <summary>
        /// Maximum count of threads that indexer can use
        /// </summary>
        public const Int32 ThreadCountDefault = 4;

        /// <summary>
        /// Test mode for indexer
        /// </summary>
        public const IndexerServiceTestMode TestModeDefault = IndexerServiceTestMode.None;

        private readonly Boolean _isAttachmentsFtsIndexingEnabled;
        private readonly Boolean _isVariantsIndexingEnabled;
        private readonly IEnumerable<String> _enabledPagesExtensions;
        private readonly IEnumerable<String> _disabledFilterExtensions;
        private readonly IndexerServiceTestMode _testMode;
        private readonly Int32 _maximumNumberOfThreads;

        /// <summary>
        /// Chains to the full constructor with ThreadCountDefault, so settings built this way allow
        /// 4 threads.
        /// </summary>
        public IndexerServiceSettings(Boolean isAttachmentsFtsIndexingEnabled, Boolean isVariantsIndexingEnabled, IEnumerable<String> enabledPagesExtensions, IEnumerable<String> disabledFilterExtensions, IndexerServiceTestMode testMode)
            : this(isAttachmentsFtsIndexingEnabled, isVariantsIndexingEnabled, enabledPagesExtensions, disabledFilterExtensions, testMode, ThreadCountDefault)
        {
        }

        /// <summary>
        /// Every argument is stored as passed. The two extension sequences are kept by reference,
        /// so later changes to the caller's collection show through the properties, and a null
        /// sequence is returned as null. A deferred query passed here runs again each time a caller
        /// enumerates the property.
        /// </summary>
        public IndexerServiceSettings(Boolean isAttachmentsFtsIndexingEnabled, Boolean isVariantsIndexingEnabled, IEnumerable<String> enabledPagesExtensions, IEnumerable<String> disabledFilterExtensions, IndexerServiceTestMode testMode, Int32 maximumNumberOfThreads)
        {
            _isAttachmentsFtsIndexingEnabled = isAttachmentsFtsIndexingEnabled;
            _isVariantsIndexingEnabled = isVariantsIndexingEnabled;
            _enabledPagesExtensions = enabledPagesExtensions;
            _disabledFilterExtensions = disabledFilterExtensions;
            _testMode = testMode;
            _maximumNumberOfThreads = maximumNumberOfThreads;
        }

        public Boolean IsAttachmentsFtsIndexingEnabled
        {
            get { return _isAttachmentsFtsIndexingEnabled; }
        }

        public Boolean IsVariantsIndexingEnabled
        {
            get { return _isVariantsIndexingEnabled; }
        }

        public IEnumerable<String> EnabledPagesExtensions
        {
            get { return _enabledPagesExtensions; }
        }

        public IEnumerable<String> DisabledFilterExtensions
        {
            get { return _disabledFilterExtensions; }
        }

        public IndexerServiceTestMode TestMode
        {
            get { return _testMode; }
        }

        public Int32 MaximumNumberOfThreads
        {
            get { return _maximumNumberOfThreads; }
        }
    }
}
