/*
 * Buffers batches of RDF/XML from producers and commits them to an IStore on one
 * below-normal-priority worker thread. SetXml enqueues under the queue lock and then slows its
 * caller with a backoff that grows with queue length. The worker wakes every ten seconds or when
 * pulsed, and drains the whole queue once it holds more batches than an adaptive threshold. It
 * merges the batches under one rdf:RDF root and writes them in a read-write scope, raising events
 * before and after the commit. Flush and Dispose coordinate with the worker through _stateSignal
 * and the State flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Priberex.Merced.Core.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Store.Rdf {
    public sealed class RdfXmlStoreQueue : IDisposable {
        [Flags]
        private enum State {
            None = 0,
            Flushing = 1,
            Disposing = 2
        }

        /// <summary>
        /// Upper bound for the adaptive threshold: while the queue keeps growing, up to this many
        /// batches may wait between commits.
        /// </summary>
        private const int MaximumCommitThresholdCount = 5;
        private const int CommitPeriodMilliseconds = 10 * 1000;

        private const int BackoffThresholdFactor = 2;
        private const int BackoffBaseMilliseconds = 500;
        private const int BackoffStepMilliseconds = 250;

        /// <summary>
        /// Standard RDF syntax namespace, used for the root element that wraps all merged batches.
        /// </summary>
        private static readonly XNamespace Rdf = XNamespace.Get("http://www.w3.org/1999/02/22-rdf-syntax-ns#");

        private readonly IStore _store;
        private readonly Thread _thread;
        private readonly bool _disableBackoff;
        /// <summary>
        /// Guarded by its own lock, separate from _stateSignal, so SetXml does not wait for a
        /// commit in progress.
        /// </summary>
        private readonly Queue<IEnumerable<XElement>> _queue = new Queue<IEnumerable<XElement>>();
        private readonly object _stateSignal = new object();
        private State _state;
        /// <summary>
        /// Read and changed only under the _queue lock, and kept between 0 and
        /// MaximumCommitThresholdCount.
        /// </summary>
        private int _currentThresholdCount;

        public RdfXmlStoreQueue(IStore store, bool disableBackoff) {
            this._store = store;
            this._disableBackoff = disableBackoff;
            // Started at once; as a foreground thread it keeps looping until Dispose sets
            // Disposing.
            this._thread = new Thread(this.QueueThread) {
                Priority = ThreadPriority.BelowNormal
            };
            this._thread.Start();
        }

        public event EventHandler<RdfStoreQueueEventArgs> OnBeforeCommit;
        public event EventHandler<RdfStoreQueueEventArgs> OnAfterCommit;

        public void Dispose() {
            lock (this._stateSignal) {
                // The worker treats Disposing as a flush too, so batches still queued are
                // committed before the thread exits and Join returns.
                this._state |= State.Disposing;
                Monitor.PulseAll(this._stateSignal);
            }

            this._thread.Join();
        }

        public void Flush() {
            lock (this._stateSignal) {
                this._state |= State.Flushing;
                Monitor.PulseAll(this._stateSignal);
                // The worker holds _stateSignal for a whole cycle, commit included, so this lock
                // is only gained while the worker waits. Wait then releases it until the worker
                // has finished its forced drain and pulses back, and clearing the flag here keeps
                // the next cycle from flushing again.
                Monitor.Wait(this._stateSignal);
                this._state &= ~State.Flushing;
            }
        }

        public void SetXml(IEnumerable<XElement> rdf) {
            int queueCount;
            lock (this._queue) {
                this._queue.Enqueue(rdf);
                queueCount = this._queue.Count;
            }

            // Runs after the queue lock is released, so other producers can still enqueue while
            // this caller sleeps.
            this.Backoff(queueCount);
        }

        private void Backoff(int count) {
            if (!this._disableBackoff) {
                // Integer division: with 5 queued batches step is 2 and the caller sleeps 500 +
                // 2*2*250 = 1500 ms, while with 1 batch it sleeps 500 ms.
                int step = count/BackoffThresholdFactor;
                int backoff = BackoffBaseMilliseconds + (step*step*BackoffStepMilliseconds);
                Thread.Sleep(backoff);

                Trace.WriteLine(String.Format("Set RDF backoff at {0} ms", backoff));
            }
        }

        private void QueueThread() {
            try {
                lock (this._stateSignal) {
                    while (true) {
                        // The timeout makes the worker check the queue at least every ten seconds
                        // even without a pulse.
                        Monitor.Wait(this._stateSignal, CommitPeriodMilliseconds);
                        bool isDisposing = (this._state & State.Disposing) != 0;
                        bool isFlushing = isDisposing || (this._state & State.Flushing) != 0;

                        IEnumerable<XElement>[] xml = null;
                        lock (this._queue) {
                            int previousThresholdCount = this._currentThresholdCount;
                            int count = this._queue.Count;
                            // At threshold 0, one queued batch is drained and the threshold rises
                            // to 1. On the next cycle one batch is not more than 1, so nothing is
                            // drained and the threshold drops back to 0. A flush drains regardless
                            // and leaves the threshold unchanged.
                            if (isFlushing || this._queue.Count > this._currentThresholdCount) {
                                xml = new IEnumerable<XElement>[count];
                                for (int i = 0; i < xml.Length; i++) {
                                    xml[i] = this._queue.Dequeue();
                                }

                                if (!isFlushing && previousThresholdCount < MaximumCommitThresholdCount) {
                                    this._currentThresholdCount++;
                                }
                            }
                            else if (previousThresholdCount > 0) {
                                this._currentThresholdCount--;
                            }
                        }

                        if (xml != null) {
                            try {
                                XElement description = new XElement(Rdf + "RDF", xml.SelectMany(ds => ds));
                                // Identities come from every descendant's about or resource
                                // reference, with empty ones skipped and duplicates collapsed, so
                                // the event lists each node once.
                                HashSet<Identity> set = new HashSet<Identity>(from e in description.Descendants() select FromAboutOrResource(e) into id where !id.IsEmpty select id);
                                RdfStoreQueueEventArgs eventArguments = new RdfStoreQueueEventArgs(this._store, set);
                                using (IScope scope = this._store.BeginReadWriteScope()) {
                                    Stopwatch sw = Stopwatch.StartNew();
                                    this._store.SetXml(description);
                                    sw.Stop();

                                    Trace.WriteLine(String.Format("Set {0} RDF nodes in {1} ms, {2} NPS", set.Count, sw.ElapsedMilliseconds, (int)(set.Count / sw.Elapsed.TotalSeconds)));

                                    // Before-commit handlers run inside the scope, before
                                    // SetComplete.
                                    this.NotifyBeforeCommit(eventArguments);

                                    scope.SetComplete();
                                }

                                // Dropping the references before the forced collection lets the
                                // merged XML of a large batch be reclaimed before after-commit
                                // handlers run.
                                description = null;
                                xml = null;
                                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);

                                this.NotifyAfterCommit(eventArguments);
                            }
                            catch (Exception e) {
                                // A failed commit is reported, and the batches already dequeued
                                // are not put back.
                                ThreadingComponent.HandleException(e);
                            }
                        }

                        if (isFlushing) {
                            // Wakes the Flush caller waiting on _stateSignal; this happens even
                            // when the commit failed.
                            Monitor.PulseAll(this._stateSignal);
                        }

                        if (isDisposing) {
                            break;
                        }
                    }
                }
            }
            catch (Exception e) {
                // An exception outside a batch commit stops the worker, and after that queued
                // data is no longer committed.
                ThreadingComponent.HandleException(e);
            }
        }

        /// <summary>
        /// Prefers the about identity and falls back to the resource reference when it is empty.
        /// </summary>
        private static Identity FromAboutOrResource(XElement description) {
            Identity identity = description.FromAbout();
            if (identity.IsEmpty) {
                identity = description.FromResource();
            }
            return identity;
        }

        /// <summary>
        /// Handler exceptions are caught here so a throwing subscriber cannot prevent SetComplete
        /// or stop the worker loop.
        /// </summary>
        private void NotifyBeforeCommit(RdfStoreQueueEventArgs eventArguments) {
            if (this.OnBeforeCommit != null) {
                try {
                    this.OnBeforeCommit(this, eventArguments);
                }
                catch (Exception e) {
                    ThreadingComponent.HandleException(e);
                }
            }
        }
        private void NotifyAfterCommit(RdfStoreQueueEventArgs eventArguments) {
            if (this.OnAfterCommit != null) {
                try {
                    this.OnAfterCommit(this, eventArguments);
                }
                catch (Exception e) {
                    ThreadingComponent.HandleException(e);
                }
            }
        }
    }
}
