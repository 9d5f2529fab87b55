/*
 * Builds an enriched copy of a batch of RDF triples. Every input triple is cloned into a new list,
 * and a caller-supplied callback adds extra triples for each type triple it meets. The plain path
 * enriches every type. The rewriting path first lines composite instances up with atomic instances
 * by offset and length, moving composite positions out of embedded-text coordinates using the
 * atomic instances' embedded deltas. From those overlaps it picks which atomic and composite types
 * stand alone, adds Name triples to some composites, and enriches only those types. Indexes over
 * the input are built lazily and cached per enricher instance, and each public call uses a fresh
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    ///<summary>An instance of this enricher perform document rdf enrichment</summary>
    internal class DocumentRdfEnricher
    {
        /// <summary>
        /// Occurrence-count ceilings used by the insignificance checks below. A sentence type
        /// counts as significant only with 1 to 5 recorded occurrences, and a paragraph type only
        /// with 1 to 15.
        /// </summary>
        private const int MaximumSentenceOccurrenceCount = 5;
        private const int MaximumParagraphOccurrenceCount = 15;
        /// <summary>
        /// Output list. On the rewriting path, Name triples for composites are added here while the
        /// stand-alone types are computed, before any input triple is cloned in, so they come first
        /// in the result.
        /// </summary>
        private readonly RdfTripleList _enrichedRdf = new RdfTripleList();
        /// <summary>
        /// Input triples. They are only read here, so the lazily built indexes below never go
        /// stale.
        /// </summary>
        private readonly RdfTripleList _rdf;
        private readonly Identity _documentId;
        /// <summary>
        /// Called with a type triple's node kind and object id. The triples it returns are appended
        /// to the output right after that type triple's clone.
        /// </summary>
        private readonly Func<NodeKind, Identity, RdfTripleList> _enrichNode;

        // Lazy indexes
        private IEnumerable<RdfTriple<Identity>> _types = null;
        /// <summary>
        /// Each index stays null until its property below first builds it from _rdf.
        /// </summary>
        private IRdfIndexByObject _objectIndex = null;
        private IRdfIndexByKey<Identity, Identity> _subjectIndex = null;
        private IRdfIndexByKey<Identity, Identity> _derivedSubjectIndex = null;
        private IRdfIndexByKey<string, Identity> _embeddedNameIndex = null;
        private IRdfIndexByKey<string, Identity> _nameIndex = null;
        private IRdfIndexByKey<Identity, NodeKind> _entityKindIndex = null;

        #region Constructor
        /// <summary>
        /// Only stores the arguments. No index is built until a rewrite step asks for one, so the
        /// plain Enrich path never builds any.
        /// </summary>
        private DocumentRdfEnricher(RdfTripleList rdf, Identity documentId, Func<NodeKind, Identity, RdfTripleList> enrichNode)
        {
            _documentId = documentId;
            _enrichNode = enrichNode;
            _rdf = rdf;
        }
        #endregion Constructor

        /// <summary>
        /// Runs the rewriting path on a fresh enricher, so cached indexes and output never carry
        /// over between calls.
        /// </summary>
        public static RdfTripleList RewriteCompositesAndBlocksAndEnrich(RdfTripleList rdf, Identity documentId, Func<NodeKind, Identity, RdfTripleList> enrichNode)
        {
            DocumentRdfEnricher enricher = new DocumentRdfEnricher(rdf, documentId, enrichNode);
            return enricher.RewriteCompositesAndEnrich();
        }

        /// <summary>
        /// This method enriches a batch of triples. If the batch as a whole represents a document,
        /// then the provided id must specify the root document element. If the batch represents a document fragment,
        /// then the provided identity must specify the document fragment element.
        /// </summary>
        /// <returns>The enriched batch.</returns>
        public static RdfTripleList Enrich(RdfTripleList rdf, Identity documentId, Func<NodeKind, Identity, RdfTripleList> enrichNode)
        {
            DocumentRdfEnricher enricher = new DocumentRdfEnricher(rdf, documentId, enrichNode);
            return enricher.Enrich();
        }

        /// <summary>
        /// Rewrites the composite instances to be more precise (like Signature composites)
        /// Return the atomic stand-alone types for use in composition.
        /// </summary>
        private IEnumerable<Identity> RewriteCompositesAndGetStandaloneAtomicTypeIds()
        {
            // Composites that overlap no atomic instance with an embedded delta come back null and
            // are dropped. Each remaining composite instance is paired with a list that collects
            // the type triples of atomic instances overlapping it. The array is materialized so
            // those lists survive across the loops below.
            var instancesToEnrich = TranslateCompositesFromEmbedded().Where(instance => instance != null).Select(instance => new KeyValuePair<InstanceInfo, List<RdfTriple<Identity>>>(instance, new List<RdfTriple<Identity>>())).ToArray();
            if (instancesToEnrich.Length == 0)
            { // No composites with embedded documents to translate
                // With no translated composites, every atomic type is stand-alone, even one with
                // no instances.
                foreach (RdfTriple<Identity> atomicEntity in EntityKindIndex[NodeKind.AtomicEntity])
                {
                    yield return atomicEntity.ObjectId;
                }
            }
            else
            {
                foreach (RdfTriple<Identity> atomicEntityType in EntityKindIndex[NodeKind.AtomicEntity])
                {
                    // Despite its name, this flag turns false as soon as one instance of the type,
                    // derived ones included, lies outside every composite, and only then is the
                    // type yielded. A type with no locatable instances keeps it true and is not
                    // yielded.
                    bool isAtomicWithoutOccurrences = true;
                    foreach (InstanceInfo atomicInstance in FindInstances(atomicEntityType, true))
                    {
                        bool isOccurring = false;
                        foreach (var instanceToEnrich in instancesToEnrich)
                        {
                            InstanceInfo compositeInstance = instanceToEnrich.Key;
                            // Half-open overlap in the composite's translated coordinates. The
                            // atomic type triple is added once per overlapping instance, so the
                            // list can hold repeats.
                            if (compositeInstance.IsOverlapping(atomicInstance))
                            {
                                instanceToEnrich.Value.Add(atomicInstance.EntityType);
                                if (!isOccurring)
                                {
                                    isOccurring = true;
                                }
                            }
                        }
                        if (isAtomicWithoutOccurrences && !isOccurring)
                        {
                            isAtomicWithoutOccurrences = false;
                        }
                    }

                    if (!isAtomicWithoutOccurrences)
                    { // An instance outside every composite makes the atomic type stand-alone
                        yield return atomicEntityType.ObjectId;
                    }
                }

                foreach (var instanceToEnrich in instancesToEnrich)
                {
                    bool isOccurring;
                    // A composite type with several instances is rewritten once per instance and
                    // may be yielded more than once. The caller's HashSet removes the repeats.
                    RewriteComposite(instanceToEnrich.Key.EntityType, instanceToEnrich.Value, out isOccurring);
                    if (isOccurring)
                    { // If overlaps an existing value or is internal embedded - the atomic instance is stand-alone
                        yield return instanceToEnrich.Key.EntityType.ObjectId;
                    }
                }
            }
        }

        private RdfTripleList Enrich()
        {
            foreach (RdfTriple triple in _rdf)
            {
                _enrichedRdf.AddClone(triple);
                // AsTyped yields null for triples that are not type triples, so only type triples
                // reach the callback.
                RdfTriple<Identity> typeTriple = RdfTypePredicate.Default.AsTyped(triple);
                if (typeTriple != null)
                {
                    _enrichedRdf.AddList(_enrichNode(typeTriple.Get<NodeKind>(), typeTriple.ObjectId));
                }
            }
            return _enrichedRdf;
        }

        private RdfTripleList RewriteCompositesAndEnrich()
        {
            // Building the HashSet drains the lazy iterator completely before the copy loop. All
            // overlap work and every composite Name triple are therefore done before any input
            // triple is copied.
            HashSet<Identity> standaloneTypeIds = new HashSet<Identity>(RewriteCompositesAndGetStandaloneAtomicTypeIds());
            foreach (RdfTriple triple in _rdf)
            {
                _enrichedRdf.AddClone(triple);
                RdfTriple<Identity> typeTriple = RdfTypePredicate.Default.AsTyped(triple);
                // Types outside the stand-alone set are copied but never passed to the callback.
                if (typeTriple != null && standaloneTypeIds.Contains(typeTriple.ObjectId))
                {
                    _enrichedRdf.AddList(_enrichNode(typeTriple.Get<NodeKind>(), typeTriple.ObjectId));
                }
            }
            return _enrichedRdf;
        }

        #region Indexes
        private IEnumerable<RdfTriple<Identity>> Types
        {
            get
            {
                if (_types == null)
                {
                    _types = _rdf.FindTriples(RdfTypePredicate.Default);
                }
                return _types;
            }
        }
        private IRdfIndexByObject ObjectIndex
        {
            get
            {
                if (_objectIndex == null)
                {
                    // Groups triples by object id. InstanceInfo.TryCreate reads an instance's
                    // offset, length and embedded delta from it.
                    _objectIndex = _rdf.CreateIndexByObject();
                }
                return _objectIndex;
            }
        }
        private IRdfIndexByKey<Identity, Identity> SubjectIndex
        {
            get
            {
                if (_subjectIndex == null)
                {
                    // Maps an entity type id to its EntityOfInstance triples, whose object ids are
                    // the instance ids that FindInstances collects.
                    _subjectIndex = _rdf.CreateIndexByKey(RdfCoreProperty.EntityOfInstance, delegate(RdfTriple<Identity> triple) { return triple.Subject; });
                }
                return _subjectIndex;
            }
        }
        private IRdfIndexByKey<Identity, Identity> DerivedSubjectIndex
        {
            get
            {
                if (_derivedSubjectIndex == null)
                {
                    // Same as SubjectIndex but over DerivedEntityOfInstance triples. It is
                    // consulted only when derived instances are requested.
                    _derivedSubjectIndex = _rdf.CreateIndexByKey(RdfCoreProperty.DerivedEntityOfInstance, delegate(RdfTriple<Identity> triple) { return triple.Subject; });
                }
                return _derivedSubjectIndex;
            }
        }
        private IRdfIndexByKey<string, Identity> EmbeddedNameIndex
        {
            get
            {
                if (_embeddedNameIndex == null)
                {
                    // Looked up with a composite type id in RewriteCompositeEmbeddedName, where
                    // the matching triple's Subject supplies the name.
                    _embeddedNameIndex = _rdf.CreateIndexByKey(RdfCoreProperty.EmbeddedName, delegate(RdfTriple<string> triple) { return triple.ObjectId; });
                }
                return _embeddedNameIndex;
            }
        }
        private IRdfIndexByKey<string, Identity> NameIndex
        {
            get
            {
                if (_nameIndex == null)
                {
                    _nameIndex = _rdf.CreateIndexByKey(RdfCoreProperty.Name, delegate(RdfTriple<string> triple) { return triple.ObjectId; });
                }
                return _nameIndex;
            }
        }
        private IRdfIndexByKey<Identity, NodeKind> EntityKindIndex
        {
            get
            {
                if (_entityKindIndex == null)
                {
                    // Buckets each type triple under the first flag its node kind carries, in
                    // priority order atomic, composite, block. For example, a kind with both the
                    // AtomicEntity and CompositeEntity bits lands only under AtomicEntity and is
                    // never treated as a composite. A kind with none of the three lands under
                    // None.
                    _entityKindIndex = _rdf.CreateIndexByKey(RdfTypePredicate.Default,
                        delegate(RdfTriple<Identity> triple)
                        {
                            NodeKind kind = triple.Get<NodeKind>();
                            if ((kind & NodeKind.AtomicEntity) != 0)
                                return NodeKind.AtomicEntity;
                            if ((kind & NodeKind.CompositeEntity) != 0)
                                return NodeKind.CompositeEntity;
                            if ((kind & NodeKind.BlockEntity) != 0)
                                return NodeKind.BlockEntity;
                            return NodeKind.None;
                        }
                   );
                }
                return _entityKindIndex;
            }
        }
        #endregion
        private void RewriteComposite(RdfTriple<Identity> compositeType, IEnumerable<RdfTriple<Identity>> compositionTypes, out bool isOccurring)
        {
            // Only kinds carrying the Signature, MeetingRequest or ThreadDelimiter flag are
            // rewritten, all through their embedded name. For any other kind isOccurring stays
            // false, and the composite type is not reported as stand-alone.
            NodeKind kind = compositeType.Get<NodeKind>();
            if ((kind & NodeKind.Signature) != 0)
            {
                RewriteCompositeEmbeddedName(compositeType, compositionTypes, out isOccurring);
                return;
            }
            if ((kind & NodeKind.MeetingRequest) != 0)
            {
                RewriteCompositeEmbeddedName(compositeType, compositionTypes, out isOccurring);
                return;
            }
            if ((kind & NodeKind.ThreadDelimiter) != 0)
            {
                RewriteCompositeEmbeddedName(compositeType, compositionTypes, out isOccurring);
                return;
            }

            // rewrite and return true if in internal embedded
            // or not rewrite and return false if overlaps existing value
            isOccurring = false;
        }

        private void RewriteCompositeEmbeddedName(RdfTriple<Identity> compositeType, IEnumerable<RdfTriple<Identity>> compositionTypes, out bool isOccurring)
        {
            isOccurring = false;
            // Only the first embedded-name triple is used. A missing or empty name leaves the
            // output unchanged and isOccurring false.
            RdfTriple<string> embeddedNameTriple = EmbeddedNameIndex[compositeType.ObjectId].FirstOrDefault();
            if (embeddedNameTriple != null && !String.IsNullOrEmpty(embeddedNameTriple.Subject))
            {
                _enrichedRdf.Add(compositeType.ObjectId, RdfCoreProperty.Name, embeddedNameTriple.Subject);
                isOccurring = true;
            }
        }

        private IEnumerable<InstanceInfo> TranslateCompositesFromEmbedded()
        {
            // Sorting by offset makes runningDelta the total delta of all earlier delta-bearing
            // atomics.
            InstanceInfo[] atomicInstances = FindInstances(EntityKindIndex[NodeKind.AtomicEntity], false).OrderBy(instance => instance.Offset).ToArray();
            InstanceInfo[] compositeInstances = FindInstances(EntityKindIndex[NodeKind.CompositeEntity], false).ToArray();
            List<InstanceInfo> atomicDeltaInstances = new List<InstanceInfo>();

            int runningDelta = 0;
            for (int i = 0; i < atomicInstances.Length; i++)
            {
                if (atomicInstances[i].EmbeddedDelta != 0)
                {
                    // Moves the atomic into embedded coordinates: the offset grows by the earlier
                    // deltas and the length by its own. Example: A at 10, length 5, delta 3
                    // becomes offset 10, length 8. B at 30, length 4, delta 2 then becomes offset
                    // 33, length 6.
                    atomicDeltaInstances.Add(atomicInstances[i].TranslateToEmbedded(runningDelta));
                    runningDelta += atomicInstances[i].EmbeddedDelta;
                }
            }

            // One slot per composite instance, in the same order. A slot stays null if its
            // composite overlaps no delta-bearing atomic.
            InstanceInfo[] translatedCompositeInstances = new InstanceInfo[compositeInstances.Length];
            runningDelta = 0;
            foreach (InstanceInfo atomicDeltaInstance in atomicDeltaInstances)
            {
                for (int j = 0; j < compositeInstances.Length; j++)
                {
                    // Composite offsets are compared as embedded coordinates against the
                    // translated atomics.
                    if (compositeInstances[j].IsOverlapping(atomicDeltaInstance))
                    {
                        if (translatedCompositeInstances[j] == null)
                        {
                            // The offset is shifted back only on the first overlap, by the deltas
                            // of the atomics before it, and every overlapping atomic then removes
                            // its own delta from the length. Continuing the example, a composite
                            // at 8 with length 10 overlaps only A and becomes 8 with length 7. A
                            // composite at 32 with length 10 overlaps only B and becomes 29 with
                            // length 8.
                            translatedCompositeInstances[j] = compositeInstances[j].TranslateOffsetFromEmbedded(runningDelta);
                        }
                        translatedCompositeInstances[j] = translatedCompositeInstances[j].TranslateLengthFromEmbedded(atomicDeltaInstance.EmbeddedDelta);
                    }
                }
                runningDelta += atomicDeltaInstance.EmbeddedDelta;
            }

            return translatedCompositeInstances;
        }

        #region Find Instances

        /// <summary>
        /// Immutable snapshot of one instance's position (offset, length and embedded delta) plus
        /// the entity type triple it was found through. The Translate methods return new copies
        /// instead of changing this one.
        /// </summary>
        private class InstanceInfo
        {
            public readonly RdfTriple<Identity> EntityType;
            public readonly Identity Id;
            public readonly int Offset;
            public readonly int Length;
            public readonly int EmbeddedDelta;

            public static bool TryCreate(RdfTriple<Identity> entityType, Identity id, IRdfIndexByObject objectIndex, out InstanceInfo info)
            {
                int? offset = null;
                int? length = null;
                int? embeddedDelta = null;
                // Scans every triple indexed under the instance id. If a property appears more
                // than once, the last one read wins.
                foreach (RdfTriple triple in objectIndex[id])
                {
                    RdfTriple<int> typed;
                    if ((typed = RdfCoreProperty.Offset.AsTyped(triple)) != null)
                    {
                        offset = typed.Subject;
                    }
                    else if ((typed = RdfCoreProperty.Length.AsTyped(triple)) != null)
                    {
                        length = typed.Subject;
                    }
                    else if ((typed = RdfCoreProperty.EmbeddedDelta.AsTyped(triple)) != null)
                    {
                        embeddedDelta = typed.Subject;
                    }
                }
                // Without an offset the instance is rejected and FindInstances skips it. A missing
                // length or delta defaults to 0.
                if (offset.HasValue)
                {
                    info = new InstanceInfo(entityType, id, offset.Value, length != null ? length.Value : 0, embeddedDelta != null ? embeddedDelta.Value : 0);
                    return true;
                }
                info = null;
                return false;
            }

            public InstanceInfo TranslateToEmbedded(int runningEmbeddedDelta)
            {
                return new InstanceInfo(EntityType, Id, Offset + runningEmbeddedDelta, Length + EmbeddedDelta, EmbeddedDelta);
            }

            public InstanceInfo TranslateOffsetFromEmbedded(int runningEmbeddedDelta)
            {
                return new InstanceInfo(EntityType, Id, Offset - runningEmbeddedDelta, Length, EmbeddedDelta);
            }

            public InstanceInfo TranslateLengthFromEmbedded(int embeddedDelta)
            {
                return new InstanceInfo(EntityType, Id, Offset, Length - embeddedDelta, EmbeddedDelta);
            }

            public bool IsOverlapping(InstanceInfo info)
            {
                // Half-open ranges [Offset, Offset+Length): [5,10) and [9,12) overlap, but [5,10)
                // and [10,12) do not. A zero-length instance overlaps a range only when its offset
                // lies inside that range, so two zero-length instances never overlap.
                return (Offset >= info.Offset && Offset < info.Offset + info.Length) || (info.Offset >= Offset && info.Offset < Offset + Length);
            }

            #region Constructor
            private InstanceInfo(RdfTriple<Identity> entityType, Identity id, int offset, int length, int embeddedDelta)
            {
                EntityType = entityType;
                Id = id;
                Offset = offset;
                Length = length;
                EmbeddedDelta = embeddedDelta;
            }
            #endregion Constructor
        }

        #region Find Instances Caching Helpers
        /// <summary>
        /// Flattens the per-type results lazily. An instance reachable from two type triples is
        /// produced once for each.
        /// </summary>
        private IEnumerable<InstanceInfo> FindInstances(IEnumerable<RdfTriple<Identity>> enityTypes, bool includeDerived)
        {
            foreach (var enityType in enityTypes)
            {
                foreach (var info in FindInstances(enityType, includeDerived))
                {
                    yield return info;
                }
            }
        }

        private IEnumerable<InstanceInfo> FindInstances(RdfTriple<Identity> enityType, bool includeDerived)
        {
            // The set removes an instance id linked both directly and as derived, so it is
            // produced only once for this type.
            HashSet<Identity> instanceIds = new HashSet<Identity>();
            instanceIds.UnionWith(SubjectIndex[enityType.ObjectId].Select(t => t.ObjectId));
            if (includeDerived)
                instanceIds.UnionWith(DerivedSubjectIndex[enityType.ObjectId].Select(t => t.ObjectId));
            foreach (var instanceId in instanceIds)
            {
                InstanceInfo info;
                if (InstanceInfo.TryCreate(enityType, instanceId, ObjectIndex, out info))
                {
                    yield return info;
                }
            }
        }
        #endregion
        #endregion

        #region Occurrence Reference Counts
        /// <summary>
        /// Counter stored on a type triple through its Get/Set storage, so each triple carries its
        /// own count.
        /// </summary>
        private class OccurrenceReference
        {
            public int Count;
        }
        /// <summary>
        /// Creates the counter on first use, then increments it. Two calls on a new triple leave
        /// Count at 2.
        /// </summary>
        private static void AddOccurrenceReference(RdfTriple<Identity> type)
        {
            OccurrenceReference occurrenceReference;
            if (!type.TryGet<OccurrenceReference>(out occurrenceReference))
            {
                occurrenceReference = new OccurrenceReference();
                type.Set(occurrenceReference);
            }
            occurrenceReference.Count++;
        }

        private static bool IsInsignificantParagraph(RdfTriple<Identity> type)
        {
            OccurrenceReference occurrenceReference = type.Get<OccurrenceReference>();
            // No counter or a zero count is insignificant, and so is more than 15 occurrences. A
            // count of 16 is insignificant; 15 is not.
            if (occurrenceReference == null || occurrenceReference.Count == 0 || occurrenceReference.Count > MaximumParagraphOccurrenceCount)
                return true;
            return false;
        }

        private static bool IsInsignificantSentence(RdfTriple<Identity> type)
        {
            OccurrenceReference occurrenceReference = type.Get<OccurrenceReference>();
            // Same rule with a ceiling of 5: counts 1 to 5 are significant, 6 is not.
            if (occurrenceReference == null || occurrenceReference.Count == 0 || occurrenceReference.Count > MaximumSentenceOccurrenceCount)
                return true;
            return false;
        }
        #endregion
    }
}
