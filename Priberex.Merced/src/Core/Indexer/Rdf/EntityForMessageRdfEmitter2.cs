/*
 * Produces the RDF that ties a message to one of its entities. BeginEmit schedules a continue task
 * whose state records the message id; the continuation starts the inner entity emitter and stores
 * its async result in that state. EndEmit finishes the inner emission and returns the entity's
 * triples plus one triple linking the message to the entity. It does so only when the message id
 * and entity key are both non-empty and the store holds a MessageBody resource for the message;
 * otherwise it returns NullRdf.
 */
using System;
using System.Collections.Generic;

using Priberex.Threading;

using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    /// <summary>
    /// Asynchronous RDF emission implementation that emits an message RDF for an entity.
    /// Message RDF maps an entity to its corresponding message body entity.
    /// </summary>
    internal sealed class EntityForMessageRdfEmitter2 : RdfAsynchronousEmitter2
    {
        #region Fields.

        /// <summary>
        /// Supplies the entity's own key and triples, which EndEmit reuses and extends.
        /// </summary>
        private readonly EntityRdfEmitter2 _entityRdfEmitter;
        private readonly IRelationalStore _store;

        #endregion

        #region Construction.

        public EntityForMessageRdfEmitter2(Scheduler scheduler, IRelationalStore store,
            EntityRdfEmitter2 entityRdfEmitter)
            : base(scheduler)
        {
            this._entityRdfEmitter = entityRdfEmitter;
            this._store = store;
        }
        #endregion

        #region Emission

        /// <summary>
        /// Per-call state carried by the scheduler task from BeginEmit to EndEmit.
        /// </summary>
        private class EntityForMessageState
        {
            /// <summary>
            /// holds a reference to the async result of EmitEntity.
            /// </summary>
            public IAsyncResult EmitEntityResult;

            public readonly Identity MessageId;

            public EntityForMessageState(Identity messageId)
            {
                MessageId = messageId;
            }
        }

        public IAsyncResult BeginEmit(RdfEmittingContext context, IEntity entity,
            Identity messageId, AsyncCallback callback, object asyncState)
        {
            return Scheduler.CreateContinueTask<EntityForMessageState>(
                new EntityForMessageState(messageId), callback, asyncState, 
                (continueState, continueCallback, continueAsyncState) =>
                {
                    // begin emitting the entity partial, having a callback 
                    // indicate that the task will continue processing this entity.
                    return continueState.EmitEntityResult = 
                        _entityRdfEmitter.BeginEmit(context, entity, continueCallback, continueAsyncState);
                });
        }

        public KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar)
        {
            using (Task<EntityForMessageState> task = (Task<EntityForMessageState>)ar)
            {
                // The inner emission is ended before any checks, so it is completed even when an
                // empty message id leads to NullRdf.
                KeyValuePair<Identity, RdfTripleList> entityPartial =
                    _entityRdfEmitter.EndEmit(task.State.EmitEntityResult);

                Identity messageId = task.State.MessageId;

                if (!messageId.IsEmpty)
                {
                    // pass on empty lists if we don't have a entity
                    if (!entityPartial.Key.IsEmpty)
                    {
                        RdfTripleList rdf = new RdfTripleList();

                        // The body identity is only tested for emptiness and is never added to the
                        // output. With no MessageBody row for the message id, nothing is emitted.
                        Identity bodyId = _store.SelectScalar<Identity>(
                            _store.WithResourceStatement(RdfIndexerService.FormatResourceName(
                                "MessageBody")),
                            _store.WithValue("@id", task.State.MessageId));

                        if (!bodyId.IsEmpty)
                        {
                            rdf.AddList(entityPartial.Value);
                            // Example: message M and entity E yield E's triples followed by (M,
                            // AtomicOccurrenceOfMessage, E), returned under key E.
                            rdf.Add(task.State.MessageId,
                                RdfCoreProperty.AtomicOccurrenceOfMessage, entityPartial.Key);

                            return new KeyValuePair<Identity, RdfTripleList>(
                                entityPartial.Key, rdf);
                        }
                    }
                }
            }

            return NullRdf;
        }

        #endregion
    }
}
