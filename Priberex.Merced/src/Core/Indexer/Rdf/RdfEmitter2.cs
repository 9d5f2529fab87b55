/*
 * Provides the base for RDF emitters: helpers that derive entity identities from a type, name,
 * document or offset, turn string attribute pairs into identity triples, and split a key at '#'
 * into a main identity and a same-as identity. The asynchronous subclass only stores a scheduler
 * for derived emitters to use.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    internal abstract class RdfEmitter2 : IDisposable
    {
        /// <summary>
        /// Pairs Identity.Empty with RdfTripleList.Empty, for returning an empty result in place of
        /// a document id and its triples.
        /// </summary>
        public static readonly KeyValuePair<Identity, RdfTripleList> NullRdf = new KeyValuePair<Identity, RdfTripleList>(Identity.Empty, RdfTripleList.Empty);
        
        /// <summary>
        /// Holds nothing to release here; subclasses override it to release their own resources.
        /// </summary>
        public virtual void Dispose()
        {
        }

        protected Identity GetAtomicIdentity(Identity typeId, string name)
        {
            return Identity.Hash(typeId, name);
        }

        /// <summary>
        /// Unlike composite ids, block ids take the type as well as the document and offset.
        /// </summary>
        protected Identity GetBlockIdentity(Identity typeId, Identity documentId, int offset)
        {
            return Identity.Hash(typeId, documentId, offset);
        }

        protected Identity GetCompositeIdentity(Identity documentId, int offset)
        {
            return Identity.Hash(documentId, offset);
        }

        /// <summary>
        /// Each key becomes a predicate id and each value an object id, all under the subject id.
        /// Each predicate gets its key policy from RdfCoreKeyPolicyRegistry, with
        /// KeyPolicy.SingleLast passed as the fallback.
        /// </summary>
        protected static RdfTripleList AttributesToTriples(Identity id, IEnumerable<KeyValuePair<string, string>> attributes)
        {
            var rdf = new RdfTripleList();
            foreach (var kv in attributes)
            {
                var predicateId = Identity.FromString(kv.Key);
                var predicate = new RdfPredicate<Identity>(predicateId);
                predicate.Set(RdfCoreKeyPolicyRegistry.GetKeyPolicy(predicateId, KeyPolicy.SingleLast));
                rdf.Add(id, predicate, Identity.FromString(kv.Value));
            }
            return rdf;
        }

        protected static Identity KeyToIdentity(string key, out Identity sameAsId)
        {
            sameAsId = Identity.Empty;
            // Only the first '#' splits: for "a#b#c" the main id comes from "a" and the same-as id
            // from "b#c". Without a '#', sameAsId stays Identity.Empty.
            int position = key.IndexOf('#');
            if (position == -1)
                return Identity.FromString(key);

            sameAsId = Identity.FromString(key.Substring(position + 1, key.Length - position - 1));
            return Identity.FromString(key.Substring(0, position));
        }
    }

    internal abstract class RdfAsynchronousEmitter2 : RdfEmitter2
    {
        /// <summary>
        /// Set once in the constructor and never changed; subclasses reach it through the Scheduler
        /// property.
        /// </summary>
        private readonly Scheduler _scheduler;
        
        public RdfAsynchronousEmitter2(Scheduler scheduler)
        {
            _scheduler = scheduler;
        }

        protected Scheduler Scheduler
        {
            get { return _scheduler; }
        }
    }
}
