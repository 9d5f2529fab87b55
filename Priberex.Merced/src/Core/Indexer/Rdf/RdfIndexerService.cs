/*
 * Turns email messages, contacts and entities into RDF triples through a set of emitters, feeds
 * those triples to the triple store's commit queue, and deletes nodes through a low-priority
 * scheduler. The constructor wires everything up. It subscribes to the queue's before and after
 * commit events, registers two idle jobs with the store, and builds the emitters so that each
 * exists before any emitter that takes it as an argument. Each Begin/End submit pair starts an
 * asynchronous emit. On completion it queues the produced triples only when the emitter reports
 * that something was indexed, then returns a bare node for the resulting id. Before each commit,
 * participant resolution SQL runs, text emitters refresh their dynamic networks, and
 * OnBeforeCommit subscribers are notified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Priberex.Filter;
using Priberex.Fsm;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    public sealed class RdfIndexerService : IndexerService
    {
        #region Events

        /// <summary>
        /// Raised from QueueBeforeCommitHandler only after participant resolution has run and the
        /// dynamic networks have been refreshed.
        /// </summary>
        public override event EventHandler<IndexerCommitEventArgs> OnBeforeCommit;

        public override event EventHandler<IndexerCommitEventArgs> OnAfterCommit;

        /// <summary>
        /// Adapts the queue's event arguments so subscribers can ask whether a node is queued in
        /// the commit being reported, without being handed the queue's own argument type.
        /// </summary>
        class CommittedEventArgs : IndexerCommitEventArgs
        {
            public CommittedEventArgs(RdfStoreQueueEventArgs eventArguments)
            {
                _eventArguments = eventArguments;
            }

            public override bool HasNode(Identity id)
            {
                return _eventArguments.IsNodeQueued(id);
            }

            readonly RdfStoreQueueEventArgs _eventArguments;
        }
        #endregion

        #region Settings

        public IndexerServiceSettings Settings
        {
            get
            {
                return _settings;
            }
        }

        #endregion

        #region Creation

        /// <summary>
        /// The constructor is private, so this is the only way to build the service, and callers
        /// always receive it wrapped in a LoggedIndexerService.
        /// </summary>
        public static IIndexerService Create(IndexerServiceSettings settings, IRdfTripleStore store)
        {
            return new LoggedIndexerService(new RdfIndexerService(settings, store));
        }
        #endregion

        /// <summary>
        /// The queue is notified first, before the scheduler, emitters and clients are released.
        /// </summary>
        public override void Dispose()
        {
            _store.Queue.NotifyAboutToDispose();

            _scheduler.Dispose();

            _emitters.ForEach(e => e.Dispose());

            _fsmClient.Dispose();

            if (_filterClient != null)
            {
                _filterClient.Dispose();
            }
        }

        #region Control

        public override void Pause()
        {
            _scheduler.Pause();
        }

        public override void Resume()
        {
            _scheduler.Resume();
        }

        public override bool IsPaused
        {
            get
            {
                return _scheduler.IsPaused;
            }
        }

        /// <summary>
        /// Pushes queued triples to the store; with forceJobs the store also runs its jobs, which
        /// include the two idle phases registered in the constructor.
        /// </summary>
        public override void Flush(bool forceJobs)
        {
            _store.Queue.Flush();

            if (forceJobs)
            {
                _store.ForceJobs();
            }
        }
        #endregion

        #region Emitting Message

        class EmailMessageEmittingContext : SourceEmittingContext
        {
            public EmailMessageEmittingContext(IEmailMessage message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// The context copies the message's source attributes so that a failing emit can attach
        /// them to its exception.
        /// </summary>
        public override IAsyncResult BeginSubmitMessage(IndexingPriority priority, IEmailMessage message, AsyncCallback callback, object state)
        {
            return _messageRdfEmitter.BeginEmit(new EmailMessageEmittingContext(message), message, callback, state);
        }

        /// <summary>
        /// An empty id means the emitter produced nothing to store, so no triples are queued, but a
        /// node carrying that empty id is still returned.
        /// </summary>
        public override INode EndSubmitMessage(IAsyncResult ar)
        {
            var r = _messageRdfEmitter.EndEmit(ar);

            var id = r.Key;

            if (!id.IsEmpty)
            {
                _store.Queue.SetTriples(r.Value);
            }

            return new RdfBareNode(NodeKind.EmailMessage, id);
        }

        #endregion

        #region Emitting Email Contact

        class EmailContactEmittingContext : SourceEmittingContext
        {
            public EmailContactEmittingContext(IEmailContact contact)
                : base(contact)
            {
            }
        }

        /// <summary>
        /// Directory maps to Directory, and every other value becomes Local.
        /// </summary>
        public override IAsyncResult BeginSubmitContact(IEmailContact contact, EmailContactSource source, AsyncCallback callback, object state)
        {
            var contactSource = source == EmailContactSource.Directory
                ? EmailContactRdfSource.Directory
                : EmailContactRdfSource.Local;

            return _contactRdfEmitter.BeginEmit(new EmailContactEmittingContext(contact), contact, contactSource, callback, state);
        }

        /// <summary>
        /// Triples are queued only when at least one part of the contact was indexed; either way,
        /// the returned node is the resolved person, of kind Person.
        /// </summary>
        public override INode EndSubmitContact(IAsyncResult ar)
        {
            var r = _contactRdfEmitter.EndEmit(ar);

            var result = r.Key;

            if (result.Parts != ContactIndexedParts.None)
            {
                _store.Queue.SetTriples(r.Value);
            }

            return new RdfBareNode(NodeKind.Person, result.PersonId);
        }

        #endregion

        #region Emitting Entity

        class EntityEmittingContext : SourceEmittingContext
        {
            public EntityEmittingContext(IEntity entity)
                : base(entity)
            {
            }
        }
        #endregion

        #region Emitting Entity

        public override IAsyncResult BeginSubmitEntity(IEntity entity, AsyncCallback callback, object state)
        {
            return _entityRdfEmitter.BeginEmit(new EntityEmittingContext(entity), entity, callback, state);
        }

        /// <summary>
        /// Same contract as EndSubmitMessage: an empty id skips queuing, and the node is still
        /// returned.
        /// </summary>
        public override INode EndSubmitEntity(IAsyncResult ar)
        {
            var r = _entityRdfEmitter.EndEmit(ar);

            var id = r.Key;

            if (!id.IsEmpty)
            {
                _store.Queue.SetTriples(r.Value);
            }

            return new RdfBareNode(NodeKind.AtomicEntity, id);
        }

        #endregion

        /// <summary>
        /// Uses a separate emitter that receives the message id alongside the entity; that emitter
        /// was built with the store and the plain entity emitter.
        /// </summary>
        public override IAsyncResult BeginSubmitEntityForMessage(IEntity entity, Identity messageId, AsyncCallback callback, object state)
        {
            return _entityForMessageRdfEmitter.BeginEmit(
                new EntityEmittingContext(entity), entity, messageId,
                callback, state);
        }

        public override INode EndSubmitEntityForMessage(IAsyncResult ar)
        {
            var r = _entityForMessageRdfEmitter.EndEmit(ar);

            var id = r.Key;

            if (!id.IsEmpty)
            {
                _store.Queue.SetTriples(r.Value);
            }

            return new RdfBareNode(NodeKind.AtomicEntity, id);
        }

        #region Deleting Nodes

        /// <summary>
        /// No deletion starts here: the ids become the state of a scheduler task, and the store
        /// call happens in EndDeleteNodes on the thread that calls it.
        /// </summary>
        public override IAsyncResult BeginDeleteNodes(IEnumerable<Identity> nodeIds, AsyncCallback callback, object state)
        {
            return _scheduler.CreateTask(nodeIds, callback, state);
        }

        public override void EndDeleteNodes(IAsyncResult ar)
        {
            // The cast requires ar to come from BeginDeleteNodes; the task is disposed once the
            // store has deleted its nodes.
            using (var task = (Task<IEnumerable<Identity>>)ar)
            {
                var stopWatch = Stopwatch.StartNew();

                _store.DeleteNodes(task.State);

                stopWatch.Stop();

                Trace.WriteLine(string.Format("Deleted nodes [{0} ms]", stopWatch.ElapsedMilliseconds));
            }
        }
        #endregion


        #region Event Handling

        /// <summary>
        /// Runs in this order: resolution statements against the committing store, then an
        /// incremental (non-full) refresh of the text networks, then the subscribers.
        /// </summary>
        void QueueBeforeCommitHandler(object sender, RdfStoreQueueEventArgs e)
        {
            ExecuteBeforeCommit(e.Store);

            RefreshDynamicNetworks(false);
            
            var h = OnBeforeCommit;

            if (h != null)
            {
                h.Invoke(this, new CommittedEventArgs(e));
            }
        }

        void QueueAfterCommitHandler(object sender, RdfStoreQueueEventArgs e)
        {
            var h = OnAfterCommit;

            if (h != null)
            {
                h.Invoke(this, new CommittedEventArgs(e));
            }
        }

        /// <summary>
        /// A recycled FSM client triggers a full rebuild of the dynamic networks, whereas a commit
        /// triggers only an incremental one.
        /// </summary>
        void FsmClientRecycledHandler(object sender, EventArgs e)
        {
            RefreshDynamicNetworks(true);
        }


        /// <summary>
        /// OfType keeps only TextRdfEmitter2 instances, so every other emitter in the list is
        /// skipped.
        /// </summary>
        void RefreshDynamicNetworks(bool fullRefresh)
        {
            foreach (var emitter in _emitters.OfType<TextRdfEmitter2>())
            {
                emitter.RefreshDynamicNetworks(_store, fullRefresh);
            }
        }
        #endregion

        /// <summary>
        /// Nothing is written, not even the file, when there is no store. Each statistics row
        /// becomes one Item, with table, index and distribution read from columns 0 to 2; Key from
        /// column 3 is written only when that column is not null.
        /// </summary>
        public override void DumpStatitics(string fileName)
        {
            if (_store != null)
            {
                using (var writer = XmlWriter.Create(fileName))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Statistics");
                    // XmlConvert in Utc mode writes the current time as a UTC XML dateTime.
                    writer.WriteAttributeString("DateTime",
                        XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
                    _store.SelectStatistics().ForEach(r =>
                    {
                        writer.WriteStartElement("Item");

                        writer.WriteAttributeString("TableName", r.Get<string>(0));
                        writer.WriteAttributeString("IndexName", r.Get<string>(1));
                        writer.WriteAttributeString("Distribution", r.Get<string>(2));
                        if (!r.IsNull(3))
                        {
                            writer.WriteAttributeString("Key", r.Get<string>(3));
                        }

                        writer.WriteEndElement();
                    });
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }
        #region Debug

        static string TriplesToString(IEnumerable<RdfTriple> triples)
        {
            var sb = new StringBuilder();

            foreach (var t in triples) { sb.AppendLine(t.ToString()); }

            return sb.ToString();
        }
        #endregion

        private readonly FsmClient _fsmClient =new FsmClient();
        private readonly FilterClient _filterClient;
        /// <summary>
        /// Holds every emitter the constructor creates, in creation order; Dispose disposes each
        /// one and RefreshDynamicNetworks filters this list.
        /// </summary>
        private readonly List<RdfEmitter2> _emitters = new List<RdfEmitter2>();
        /// <summary>
        /// Shared by all emitters and by node deletion.
        /// </summary>
        private readonly Scheduler _scheduler;

        private readonly EmailMessageRdfEmitter2 _messageRdfEmitter;
        private readonly ContactRdfEmitter _contactRdfEmitter;
        private readonly FileRdfEmitter2 _fileRdfEmitter;
        private readonly EntityForMessageRdfEmitter2 _entityForMessageRdfEmitter;
        private readonly EntityRdfEmitter2 _entityRdfEmitter;

        private readonly IndexerServiceSettings _settings;
        private readonly IRdfTripleStore _store;

        /// <summary>
        /// Dependencies among the emitters fix their creation order. The organization DNS domain
        /// emitter feeds the text and contact emitters, the simple text emitter feeds the file
        /// emitter, and the text, contact and file emitters feed the message emitter.
        /// </summary>
        RdfIndexerService(IndexerServiceSettings settings, IRdfTripleStore store)
        {
            _settings = settings;

            _store = store;

            _store.Queue.OnBeforeCommit += QueueBeforeCommitHandler;

            _store.Queue.OnAfterCommit += QueueAfterCommitHandler;


            // Phase 0 ensures keys for the weight, occurrence and head/tail properties, and phase
            // 1 runs the statements named after those same properties; phase 0 is added first.
            _store.AddJob(ExecuteIdlePhase0);

            _store.AddJob(ExecuteIdlePhase1);

            
            _fsmClient.OnRecycled += FsmClientRecycledHandler;

            // Lowest thread priority lets other threads run ahead of indexing work.
            _scheduler = new Scheduler(
                _settings.MaximumNumberOfThreads, ThreadPriority.Lowest, 0, ApartmentState.Unknown, "IndexerService");

            _filterClient = new FilterClient();


            //OfflineAddress + Text networks
            var organizationDnsDomainRdfEmitter = new OrganizationDnsDomainRdfEmitter2(_fsmClient);
            AddEmitter(organizationDnsDomainRdfEmitter);

            RdfEmitter2 textRdfEmitter;
            // TestMode is a flag set: the Text bit alone selects the test text emitter, whatever
            // the other bits are.
            if((_settings.TestMode & IndexerServiceTestMode.Text) != 0)
            {
                textRdfEmitter = new TestTextRdfEmitter2(_scheduler); // Test Mode
                AddEmitter(textRdfEmitter);
            }
            else
            {
                textRdfEmitter = new TextRdfEmitter2(_scheduler, _fsmClient, organizationDnsDomainRdfEmitter);
                AddEmitter(textRdfEmitter);
            }

            RdfEmitter2 simpleTextRdfEmitter = new SimpleTextRdfEmitter2(_scheduler);
            AddEmitter(simpleTextRdfEmitter);

            // The file emitter is given the simple text emitter, which has no FSM client, rather
            // than the main text emitter; its attachment, variant, page and filter options come
            // straight from the settings.
            AddEmitter(_fileRdfEmitter = new FileRdfEmitter2(
                _scheduler, _settings.IsAttachmentsFtsIndexingEnabled, _settings.IsVariantsIndexingEnabled,
                _settings.EnabledPagesExtensions, null, (ITextRdfEmitter2)simpleTextRdfEmitter, _filterClient, Settings.DisabledFilterExtensions));
            AddEmitter(_contactRdfEmitter = new ContactRdfEmitter(_scheduler, _fsmClient, organizationDnsDomainRdfEmitter));

            // Both casts require the chosen text emitters to implement ITextRdfEmitter2; one that
            // doesn't throws InvalidCastException here, during construction.
            AddEmitter(_messageRdfEmitter = new EmailMessageRdfEmitter2(_scheduler,
                (ITextRdfEmitter2)textRdfEmitter, _contactRdfEmitter, _fileRdfEmitter));

            AddEmitter(_entityRdfEmitter = new EntityRdfEmitter2(_scheduler));

            AddEmitter(_entityForMessageRdfEmitter = new EntityForMessageRdfEmitter2(
                _scheduler, _store, _entityRdfEmitter));

            // Reads node kind type numbers from the store; the idle and before-commit statements
            // pass GetTypeNumber values as parameters.
            RdfNodeKindCache.InitializeTypeNumbers(store);
        }
        private void AddEmitter(RdfEmitter2 emitter)
        {
            _emitters.Add(emitter);
        }

        /// <summary>
        /// Ensures a key for each of eight properties: six double-valued weight and occurrence
        /// properties and two Identity-valued conversation head and tail links.
        /// </summary>
        static void ExecuteIdlePhase0(IStore store)
        {
            store.EnsureKey<double>(RdfCoreProperty.EntityWeightInMessages.Id);

            store.EnsureKey<double>(RdfCoreProperty.EntityWeightInConversations.Id);

            store.EnsureKey<double>(RdfCoreProperty.OccurrenceAverage.Id);

            store.EnsureKey<double>(RdfCoreProperty.OccurrenceCMReverseAverage.Id);

            store.EnsureKey<double>(RdfCoreProperty.OccurrenceMagnitude.Id);

            store.EnsureKey<double>(RdfCoreProperty.OccurrenceCMReverseMagnitude.Id);
            
            store.EnsureKey<Identity>(RdfCoreProperty.HeadMessageOfConversation.Id);

            store.EnsureKey<Identity>(RdfCoreProperty.TailMessageOfConversation.Id);
        }

        /// <summary>
        /// Runs embedded SQL in four read-write batches, in sequence: entity weights, occurrence
        /// averages, occurrence magnitudes, and first/last messages. The first three batches each
        /// cover both messages and conversations. Orphan conversations are cleaned up afterwards.
        /// </summary>
        static void ExecuteIdlePhase1(IStore store)
        {
            // The cast requires a relational store; any other IStore throws InvalidCastException.
            var s = (IRelationalStore)store;

            s.ExecuteReadWrite(new IStatement[] { s.WithResourceStatement(FormatResourceName("InsertMessageEntityWeight")),
                s.WithResourceStatement(FormatResourceName("InsertConversationEntityWeight")) }
            );

            s.ExecuteReadWrite(new IStatement[] { s.WithResourceStatement(FormatResourceName("InsertMessageOccurrenceAverage")),
                s.WithResourceStatement(FormatResourceName("InsertMessageOccurrenceCMReverseAverage")),

                s.WithResourceStatement(FormatResourceName("InsertConversationOccurrenceAverage")),
                s.WithResourceStatement(FormatResourceName("InsertConversationOccurrenceCMReverseAverage")) }

            );

            s.ExecuteReadWrite(new IStatement[] { s.WithResourceStatement(FormatResourceName("InsertMessageOccurrenceMagnitude")),
                s.WithResourceStatement(FormatResourceName("InsertMessageOccurrenceCMReverseMagnitude")),

                s.WithResourceStatement(FormatResourceName("InsertConversationOccurrenceMagnitude")),
                s.WithResourceStatement(FormatResourceName("InsertConversationOccurrenceCMReverseMagnitude")) }
            );

            s.ExecuteReadWrite(new IStatement[] { s.WithResourceStatement(FormatResourceName("InsertMessageFirst")),
                s.WithResourceStatement(FormatResourceName("InsertMessageLast")) }
            );

            // The query takes the conversation kind's type number and returns ids in column 0;
            // ToArray materializes them so that the count check, the delete and the trace all use
            // the same list.
            var orphanConversations = s.SelectRelations(
                s.WithResourceStatement(FormatResourceName("OrphanConversations"),
                    RdfNodeKindCache.GetTypeNumber(NodeKind.EmailConversation))).Select(
                r => r.Get<Identity>(0)).ToArray();

            if (orphanConversations.Length > 0)
            {
                s.DeleteNodes(orphanConversations);

                Trace.WriteLine(string.Format("Deleted {0} orphan conversation(s)", orphanConversations.Length));
            }
        }

        /// <summary>
        /// One read-write batch: the first statement takes the Participant kind, and the next two
        /// each take a partial kind (address only, then person only) together with the resolved
        /// kind.
        /// </summary>
        static void ExecuteBeforeCommit(IStore store)
        {
            var s = (IRelationalStore)store;

            s.ExecuteReadWrite(new IStatement[] { s.WithResourceStatement(FormatResourceName("ResolvePrimaryAddressAndPerson"),
                    RdfNodeKindCache.GetTypeNumber(NodeKind.Participant)),
                s.WithResourceStatement(FormatResourceName("ResolvePersonOfParticipant"),
                    RdfNodeKindCache.GetTypeNumber(NodeKind.ParticipantWithAddressOnly),
                    RdfNodeKindCache.GetTypeNumber(NodeKind.ParticipantResolved)),
                s.WithResourceStatement(FormatResourceName("ResolveAddressOfParticipant"),
                    RdfNodeKindCache.GetTypeNumber(NodeKind.ParticipantWithPersonOnly),
                    RdfNodeKindCache.GetTypeNumber(NodeKind.ParticipantResolved)) }
            );
        }

        /// <summary>
        /// Builds the manifest resource name of an embedded SQL file. For example,
        /// "InsertMessageFirst" becomes
        /// "Priberex.Merced.Core.Priberex.Merced.Core.Indexer.Rdf.Statements.InsertMessageFirst.sql".
        /// </summary>
        public static string FormatResourceName(string name)
        {
            return string.Format("Priberex.Merced.Core.Priberex.Merced.Core.Indexer.Rdf.Statements.{0}.sql", name);
        }

        /// <summary>
        /// Copies the source's attributes into its own dictionary when constructed; a repeated key
        /// keeps the last value seen.
        /// </summary>
        abstract class SourceEmittingContext : RdfEmittingContext
        {
            public SourceEmittingContext(ISource source)
            {
                foreach (var i in source.SourceAttributes)
                {
                    _details[i.Key] = i.Value;
                }
            }

            /// <summary>
            /// An inner RdfEmittingException is reused and given these details instead of being
            /// wrapped; any other exception is wrapped in a new RdfEmittingException carrying them.
            /// </summary>
            public override RdfEmittingException CreateException(Exception inner)
            {
                var rdfException = inner as RdfEmittingException;

                if (rdfException != null)
                {
                    rdfException.AddDetails(_details);

                    return rdfException;
                }

                return new RdfEmittingException(inner, _details);
            }

            protected Dictionary<string, string> Details
            {
                get
                {
                    return _details;
                }
            }

            readonly Dictionary<string, string> _details = new Dictionary<string, string>();
        }
    }
}
