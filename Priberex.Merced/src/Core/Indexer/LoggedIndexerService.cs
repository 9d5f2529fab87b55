/*
 * Wraps another indexer service and forwards every member to it, running most calls inside a
 * LogMethodInfoScope that is created on entry and disposed on exit. The constructor subscribes to
 * the wrapped service's before-commit and after-commit events and re-raises them through this
 * object's own events. Subscribers therefore receive the original sender and arguments, not this
 * wrapper. IsPaused and GetTextExtractionModes are forwarded with no scope.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Indexer
{
    public sealed class LoggedIndexerService : IIndexerService, IDisposable
    {
        /// <summary>
        /// The wrapped service. It is assigned once in the constructor, and every member delegates
        /// to it.
        /// </summary>
        private readonly IIndexerService _service;

        public LoggedIndexerService(IIndexerService service)
        {
            using (LogMethodInfoScope.Create()) {
                _service = service;
                // Both events must be wired here, because this wrapper has no other way to observe
                // the inner service's commits.
                _service.OnAfterCommit += NotifyCommitted;
                _service.OnBeforeCommit += NotifyBeforeCommit;
            }
        }

        private void NotifyCommitted(object sender, IndexerCommitEventArgs args)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot make the invocation throw a NullReferenceException.
            var handler = OnAfterCommit;
            if (handler != null)
                handler(sender, args);
        }

        private void NotifyBeforeCommit(object sender, IndexerCommitEventArgs args)
        {
            var handler = OnBeforeCommit;
            if (handler != null)
                handler(sender, args);
        }

        #region IIndexerService Members

        /// <summary>
        /// Disposing the wrapper disposes the wrapped service too, so the wrapper owns it.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodInfoScope.Create()) {
                _service.Dispose();
            }
        }

        public event EventHandler<IndexerCommitEventArgs> OnBeforeCommit;
        public event EventHandler<IndexerCommitEventArgs> OnAfterCommit;

        public void Pause()
        {
            using (LogMethodInfoScope.Create()) {
                _service.Pause();
            }
        }

        public void Resume()
        {
            using (LogMethodInfoScope.Create()) {
                _service.Resume();
            }
        }

        public bool IsPaused
        {
            get { return _service.IsPaused; }
        }

        public void Flush(bool forceJobs)
        {
            using (LogMethodInfoScope.Create()) {
                _service.Flush(forceJobs);
            }
        }

        /// <summary>
        /// The scope covers only the Begin call. It is disposed once the IAsyncResult is returned,
        /// so work that runs asynchronously afterwards falls outside it.
        /// </summary>
        public IAsyncResult BeginSubmitMessage(IndexingPriority priority, IEmailMessage message, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.BeginSubmitMessage(priority, message, callback, state);
            }
        }

        /// <summary>
        /// The IAsyncResult must be the one returned by the matching Begin call on this wrapper. It
        /// is passed unchanged to the inner service, which produced it.
        /// </summary>
        public INode EndSubmitMessage(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.EndSubmitMessage(ar);
            }
        }

        public IAsyncResult BeginSubmitContact(IEmailContact contact, EmailContactSource source, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.BeginSubmitContact(contact, source, callback, state);
            }
        }

        public INode EndSubmitContact(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.EndSubmitContact(ar);
            }
        }

        public IAsyncResult BeginSubmitEntity(IEntity entity, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.BeginSubmitEntity(entity, callback, state);
            }
        }

        public INode EndSubmitEntity(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.EndSubmitEntity(ar);
            }
        }

        public IAsyncResult BeginSubmitEntityForMessage(IEntity entity, Identity messageId, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.BeginSubmitEntityForMessage(entity, messageId, callback, state);
            }
        }

        public INode EndSubmitEntityForMessage(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.EndSubmitEntityForMessage(ar);
            }
        }

        /// <summary>
        /// The id sequence is handed over as is, so when it is enumerated depends on the inner
        /// service.
        /// </summary>
        public IAsyncResult BeginDeleteNodes(IEnumerable<Identity> nodeIds, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create()) {
                return _service.BeginDeleteNodes(nodeIds, callback, state);
            }
        }

        public void EndDeleteNodes(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create()) {
                _service.EndDeleteNodes(ar);
            }
        }

        /// <summary>
        /// Unlike the other forwarded calls, this one runs without a logging scope.
        /// </summary>
        public Dictionary<string, TextExtractionMode> GetTextExtractionModes(IEnumerable<string> extensions)
        {
            return _service.GetTextExtractionModes(extensions);
        }

        public void DumpStatitics(string fileName)
        {
            using (LogMethodInfoScope.Create()) {
                _service.DumpStatitics(fileName);
            }
        }

        #endregion
    }
}
