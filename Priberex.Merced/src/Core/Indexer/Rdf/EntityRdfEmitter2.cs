/*
 * Turns a single entity into RDF triples using a Begin/End split run on a shared scheduler.
 * BeginEmit copies only the entity's type and name into a task. EndEmit maps that type to a node
 * kind and then to a core type, and emits an atomic entity tagged with the custom entity source.
 * It returns the new id paired with its triples, or NullRdf when the kind has no core type.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Core.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    internal sealed class EntityRdfEmitter2 : BasicRdfEmitter2
    {
        /// <summary>
        /// Snapshot taken in BeginEmit; EndEmit sees only these two values, not the entity itself.
        /// </summary>
        private class EntityState
        {
            public readonly EntityType Type;
            public readonly string Name;

            public EntityState(EntityType type, string name)
            {
                Type = type;
                Name = name;
            }
        }

        public EntityRdfEmitter2(Scheduler scheduler)
            : base(scheduler)
        {
        }

        /// <summary>
        /// The context argument is not stored in the task state.
        /// </summary>
        public IAsyncResult BeginEmit(RdfEmittingContext context, IEntity entity, AsyncCallback callback, object asyncState)
        {
            return Scheduler.CreateTask(new EntityState(entity.Type, entity.Name), callback, asyncState);
        }

        /// <summary>
        /// The task is disposed when the using block ends on both paths, including when the core
        /// type is empty and the method returns NullRdf.
        /// </summary>
        public KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar)
        {
            using (var task = (Task<EntityState>)ar)
            {
                var kind = ToKind(task.State.Type);
                var coreType = kind.ToType();
                // Types that ToKind maps to NodeKind.None reach this check; whether they get
                // triples depends on what ToType returns for that kind.
                if (!coreType.IsEmpty)
                {
                    var rdf = new RdfTripleList();
                    // Every entity emitted here is marked with the fixed custom entity-source
                    // identity, whatever its type.
                    var id = EmitAtomicEntity(rdf, task.State.Name, coreType, Identity.Empty, Identity.FromString("http://schema.merced.priberex.com/Core/2009/Enumeration/EntitySource/Custom"));
                    return new KeyValuePair<Identity, RdfTripleList>(id, rdf);
                }
            }

            return NullRdf;
        }

        /// <summary>
        /// Custom maps to CapitalizedSequence and Web to Url; any EntityType value without a case
        /// becomes NodeKind.None.
        /// </summary>
        private static NodeKind ToKind(EntityType type)
        {
            switch (type)
            {
                case EntityType.Organization:
                    return NodeKind.Organization;
                case EntityType.Person:
                    return NodeKind.Person;
                case EntityType.Topic:
                    return NodeKind.Topic;
                case EntityType.PhoneNumber:
                    return NodeKind.PhoneNumber;
                case EntityType.StreetAddress:
                    return NodeKind.StreetAddress;
                case EntityType.DateTime:
                    return NodeKind.DateTime;
                case EntityType.Custom:
                    return NodeKind.CapitalizedSequence;
                case EntityType.Web:
                    return NodeKind.Url;
                default:
                    return NodeKind.None;
            }
        }
    }
}
