/*
 * Turns a text into RDF triples by running finite-state pattern networks over its UTF-8 bytes and
 * emitting entity and instance triples for what they match. The constructor registers one
 * store-fed dynamic network, a run of primary static networks and two composite static networks,
 * and gives each a two-part priority. BeginEmit queues the dynamic and primary networks as
 * scheduler continuations and records each pending result on a per-call TextState. EndEmit applies
 * those networks, merges their matches by priority, rewrites the matched spans into tag identities
 * and runs the composite networks over that rewritten buffer. It then emits document, atomic,
 * composite and instance triples. RefreshDynamicNetworks pushes new entity names from a store into
 * the dynamic network's pattern set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priberex.Fsm;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    /// <summary>
    ///  Generates an <see cref="Priberex.Merced.Core.Rdf.RdfTripleList"/> instance for an unstructured <see cref="System.String"/>
    ///  suitable for full text searching.
    /// </summary>
    internal sealed class TextRdfEmitter2 : BasicRdfEmitter2, ITextRdfEmitter2
    {
        private const Int32 ShortTextThresholdCount = 128;

        // MCD-1524
        private const Int32 MaximumTextLength = 131072;

        #region State

        /// <summary>
        /// Registration order matters: ContinueEmit starts dynamic and primary networks in this
        /// order, and the composite pass in JoinAndEmbedPatternLocations visits composite networks
        /// in this order.
        /// </summary>
        private readonly List<AsyncNetwork> _networks = new List<AsyncNetwork>();
        private readonly FsmClient _fsmClient;
        private readonly AsyncNetwork _abbreviationNetwork;
        /// <summary>
        /// Stateless comparer shared by every sort of pattern locations in this class.
        /// </summary>
        private static readonly PatternLocationComparer __patternLocationComparer = new PatternLocationComparer();

        private OrganizationDnsDomainRdfEmitter2 _organizationDnsDomainRdfEmitter;
        #endregion

        #region Construction

        /// <summary>
        ///  Initializes a new instance of the <see cref="TextRdfEmitter2"/> class.
        /// </summary>
        /// <param name="scheduler">The scheduler to use for asynchronous opertions.</param>
        /// <exception cref="System.ArgumentNullException">
        ///  <paramref name="scheduler"/> is <c>null</c>.
        /// </exception>
        public TextRdfEmitter2(Scheduler scheduler, FsmClient fsmClient, OrganizationDnsDomainRdfEmitter2 organizationDnsDomainRdfEmitter)
            : base(scheduler)
        {
            // Each Add call below constructs a network and appends it to _networks. File-based
            // static networks are loaded into the shared FsmClient as soon as they are
            // constructed.
            _fsmClient = fsmClient;
            _organizationDnsDomainRdfEmitter = organizationDnsDomainRdfEmitter;

            // Dynamic

            var priority = NetworkPriority.Base;

            // The inline assignments thread one priority value through the calls; the dynamic
            // network takes Base, (0,0).
            AddNetwork(new EmailContactAndCustomEntityDynamicAsyncNetwork(scheduler, _fsmClient, priority = NetworkPriority.Base));
            // StreetAddress gets (0,1), so it shares overlapping group 0 with the dynamic network
            // and only its exact duplicates of dynamic matches are dropped.
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(),       "StreetAddress");

            // Note: strict URL matching is preferred over non-strict
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextOverlapping(), @"Networks\URL.net", "URL",
                new FsmNetworkSettings(UrlMethods.TryPostProcess));

            // URL above took NextOverlapping, (1,0), which opens group 1; EmailAddress gets (1,1),
            // and each NextExact up to CapitalizedSequence adds one, ending at (1,8).
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(),       @"Networks\EmailAddress.net", "EmailAddress");
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(),       @"Networks\PhoneNumber.net", "PhoneNumber");
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(),       @"Networks\DateTime.net", "DateTime",
                new FsmNetworkSettings(DateTimeMethods.TryPostProcess));

            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(), "Organization");
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(), "Location");
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(), "Topic");
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(), "Person");
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextExact(), "CapitalizedSequence");
            // Abbreviation opens group 2 at (2,0); its matches are kept only where they do not
            // overlap anything already accepted from groups 0 and 1.
            _abbreviationNetwork = 
            AddStaticNetwork(StaticNetworkPhase.Primary,    priority = priority.NextOverlapping(), "Abbreviation");

            // Note: Assumes each composite network is successively lower priority

            AddStaticNetwork(StaticNetworkPhase.Composite,  priority = NetworkPriority.Base,       @"Networks\ThreadDelimiter.net", "ThreadDelimiter");
            // Composite priorities restart at Base: ThreadDelimiter is (0,0) and Signature (1,0),
            // so Signature matches that overlap a kept ThreadDelimiter match are dropped.
            AddStaticNetwork(StaticNetworkPhase.Composite,  priority = priority.NextOverlapping(), @"Networks\Signature.net", "Signature");
        }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        ///  Releases all resources used by the this instance.
        /// </summary>
        public override void Dispose()
        {
            // Disposes every registered network before the base class releases its own resources.
            _networks.ForEach(n => n.Dispose());

            base.Dispose();
        }
        #endregion

        #region RdfEmitter2 Implementation

        /// <summary>
        ///  Refreshes all of the dynamic networks in use by this <see cref="RdfEmitter2"/>.
        /// </summary>
        /// <param name="store">The <see cref="IStore"/> to use as the input source for the refresh.</param>
        /// <param name="fullRefresh">
        ///  <c>true</c> to perform a full refresh of the networks, resetting the network
        ///  state as if the networks had just been initialized; otherwise, <c>false</c>.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        ///  <paramref name="store"/> is <c>null</c>.
        /// </exception>
        public void RefreshDynamicNetworks(IStore store, Boolean fullRefresh)
        {
            // The constructor registers a single dynamic network, so this refreshes only the
            // email-contact and custom-entity set.
            foreach (var network in _networks.OfType<DynamicAsyncNetwork>())
            {
                network.Refresh(store, fullRefresh);
            }
        }
        #endregion

        #region ITextRdfEmitter2 Implementation

        /// <summary>
        ///  Begins the emitting of triples for the specified text.
        /// </summary>
        /// <param name="context">
        ///  A <see cref="RdfEmittingContext"/> describing any additional information to use during the emitting of triples. 
        /// </param>
        /// <param name="text">The text for which to emit triples.</param>
        /// <param name="callback">
        ///  The optional asynchronous callback to be called when the emit has completed. The callback will be
        ///  watched by the current operation watcher and will respect cancellation. If the asynchrounous operation
        ///  completes synchronously, the callback will be invoked on the calling thread.
        /// </param>
        /// <param name="asyncState">An optional <see cref="Object"/> that can be accessed via <see cref="IAsyncResult.AsyncState"/>.</param>
        /// <returns>
        ///  An <see cref="IAsyncResult"/> implementation that can be used to track the progress of the emit.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///  <paramref name="text"/> is <c>null</c>.
        /// </exception>
        public IAsyncResult BeginEmit(RdfEmittingContext context, String text, AsyncCallback callback, Object asyncState)
        {
            // Normalize the text before processing

            text = PrepareText(text);

            // Length is counted in UTF-16 chars of the prepared text. Above the limit the task
            // gets no continuation handlers, so PrimaryResults stays empty; EndEmit still runs the
            // composite networks over the text bytes.
            if (text.Length > MaximumTextLength)
            {
                return Scheduler.CreateTask<TextState>(new TextState(context, text), callback, asyncState);
            }

            // The continuation handlers come from ContinueEmitSafe; each one begins a network and
            // adds its pending result to the state's PrimaryResults for EndEmit to collect.
            return Scheduler.CreateActionAndContinueTask<TextState>(new TextState(context, text),
                callback, asyncState, ContinueEmitSafe);
        }

        /// <summary>
        ///  Finishes the emitting of triples for the asynchronous operation associated with the specified
        ///  <paramref name="ar"/> and returns the triples for the emit.
        /// </summary>
        /// <param name="ar">
        ///  An <see cref="IAsyncResult"/> that represents the asynchronous operation to wait for completion and
        ///  whose results to return.
        /// </param>
        /// <returns>
        ///  An <see cref="RdfTripleList"/> containing the triples for the emit.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///  <paramref name="ar"/> is <c>null</c>.
        /// </exception>
        public KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar)
        {
            // The cast requires ar to be the Task<TextState> that BeginEmit returned. The using
            // block disposes it once the triples are built or the exception is wrapped.
            using (var task = (Task<TextState>)ar)
            {
                try
                {
                    var rdf = new RdfTripleList();
                    var documentId = EmitDocument(task.State.Text, rdf);
                    var embeddedSet = new HashSet<Int64>();
                    // Applying each recorded primary result happens here, through
                    // EndApplyAndLocatePatterns, so pattern matching runs on the thread that calls
                    // EndEmit.
                    var locations = JoinAndEmbedPatternLocations
                    (
                        task.State.PrimaryResults.Select(p => new KeyValuePair<NetworkPriority, IEnumerable<PatternLocation>>(p.Key.Priority, p.Key.EndApplyAndLocatePatterns(p.Value))).ToArray(),
                        task.State.TextUtf8Bytes,
                        embeddedSet
                    ).ToArray();

                    // Locations are grouped first by matched text and then by tag, so an atomic
                    // entity and its derived entities are emitted once per distinct text and tag
                    // pair, however many times that pair occurs.
                    foreach (var archetype in locations.GroupBy(l => l.Match))
                    {
                        foreach (var matchGroup in archetype.GroupBy(l => l.Tag))
                        {
                            Identity networkEntityType;
                            // The tag key resolves to the entity identity, whose kind flags pick
                            // the branches below, plus a network entity type that is passed to
                            // EmitAtomicEntity.
                            var entityId = KeyToIdentity(matchGroup.Key, out networkEntityType);
                            var documentEntityId = Identity.Empty;
                            var derivedDocumentEntityIds = new Identity[0];

                            #region Atomic Entity Matches

                            if ((entityId.ToKind() & NodeKind.AtomicEntity) != 0)
                            {
                                documentEntityId = EmitAtomicEntity(rdf, archetype.Key, entityId, networkEntityType);
                                // For URL and email matches this adds DNS-domain triples; the
                                // resulting identities are attached to every instance of this
                                // match.
                                derivedDocumentEntityIds =
                                    DeriveEntities(task.State.Context, rdf, documentEntityId, entityId, archetype.Key).ToArray();
                            }
                            #endregion

                            // A kind with neither the atomic bit nor a non-block composite bit
                            // leaves documentEntityId empty, so no instance is emitted for its
                            // locations.
                            foreach (var location in matchGroup)
                            {
                                #region Composite Entity Matches

                                // NOTE: We assume that composite entities are successively lower priority networks.

                                if ((entityId.ToKind() & (NodeKind.BlockEntity)) == 0 &&
                                    (entityId.ToKind() & NodeKind.CompositeEntity) != 0)
                                {
                                    // Composite entities are emitted per location, keyed by
                                    // document and offset, overwriting documentEntityId on each
                                    // pass.
                                    documentEntityId =
                                        EmitCompositeEntity(rdf, archetype.Key, documentId, location.Offset, entityId);
                                }
                                #endregion

                                if (!documentEntityId.IsEmpty)
                                {
                                    // The key compares only offset and length. Example: a location
                                    // 8 bytes long whose identity string is 20 UTF-8 bytes gets
                                    // 12. Locations whose key is not in embeddedSet get 0.
                                    var embeddedTagLength = embeddedSet.Contains(GetPatternLocationEmbeddedKey(location))
                                        ? System.Text.Encoding.UTF8.GetBytes(entityId.ToString()).Length - location.Length
                                        : 0;

                                    EmitInstance(rdf, documentId, documentEntityId, location.Offset, location.Length,
                                        embeddedTagLength, derivedDocumentEntityIds);
                                }
                            }
                        }
                    }

                    return new KeyValuePair<Identity, RdfTripleList>(documentId, rdf);
                }
                #region Exception Handling

                catch (Exception exception)
                {
                    #pragma warning disable 0618

                    throw task.State.Context.CreateException(exception);

                    #pragma warning restore 0618
                }
                #endregion
            }
        }
        #endregion

        #region Implementation

        private IEnumerable<ContinueHandler<TextState>> ContinueEmitSafe(TextState state)
        {
            try
            {
                // ToArray forces the lazy iterator inside the try, so an exception raised while
                // building handlers is wrapped here rather than escaping later during enumeration.
                return ContinueEmit(state).ToArray();
            }
            catch (Exception exception)
            {
                throw state.Context.CreateException(exception);
            }
                
        }

        private IEnumerable<ContinueHandler<TextState>> ContinueEmit(TextState state)
        {
            // Note: dynamic networks always go first

            foreach (var network in _networks.OfType<DynamicAsyncNetwork>())
            {
                // Dynamic networks are yielded before primary static ones. Composite networks are
                // left out because they run in EndEmit on the embedded buffer.
                yield return CreateContinueHandler(network, state.TextUtf8Bytes);
            }

            foreach (var network in _networks.OfType<StaticAsyncNetwork>().Where(n => n.Phase == StaticNetworkPhase.Primary))
            {
                yield return CreateContinueHandler(network, state.TextUtf8Bytes);
            }
        }

        private ContinueHandler<TextState> CreateContinueHandler(AsyncNetwork network, Byte[] textUtf8Bytes)
        {
            return (s, c, u) =>
            {
                // The handler uses the byte buffer captured at creation, not the one on s;
                // ContinueEmit passes the same state's buffer, so both refer to one array.
                var result = network.BeginApplyAndLocatePatterns(textUtf8Bytes, c, u);

                // Recording the pair lets EndEmit apply the network and read its priority for the
                // join.
                s.PrimaryResults.Add(new KeyValuePair<AsyncNetwork, IAsyncResult>(network, result));

                return result;
            };
        }

        // Custom handling for email address and URL types.
        private IEnumerable<Identity> DeriveEntities(RdfEmittingContext context, RdfTripleList rdf, Identity entityId, Identity typeId, String name)
        {
            // Only URL or email-address kinds derive a DNS domain from the matched text; every
            // other kind returns an empty list.
            var kind = typeId.ToKind();

            if ((kind & (NodeKind.Url | NodeKind.EmailAddress)) != 0)
            {
                var dnsDomain = _organizationDnsDomainRdfEmitter.Emit(context, name);

                if (!dnsDomain.Key.IsEmpty)
                {
                    // The property triple is chosen by exact kind equality, so a kind carrying
                    // extra flags adds the domain triples without either link.
                    if (kind == NodeKind.EmailAddress)
                    {
                        rdf.Add(entityId, RdfCoreProperty.DnsDomainOfEmailAddress, dnsDomain.Key);
                    }
                    else if (kind == NodeKind.Url)
                    {
                        rdf.Add(entityId, RdfCoreProperty.DnsDomainOfURL, dnsDomain.Key);
                    }

                    rdf.AddList(dnsDomain.Value);

                    // The derived identities are the object ids of the domain triples just added.
                    return dnsDomain.Value.CreateIndexByObject().ObjectIds;
                }
            }

            return Identity.EmptyList;
        }

        /// <summary>
        /// The numeric values matter: the composite pass selects networks whose phase casts to 1,
        /// which is Composite.
        /// </summary>
        private enum StaticNetworkPhase
        {
            Primary,
            Composite,
            Count
        }

        private AsyncNetwork AddStaticNetwork(StaticNetworkPhase phase, NetworkPriority priority, String fileName, String name)
        {
            // Uses default network settings, with no post-processing callback.
            return AddStaticNetwork(phase, priority, fileName, name, FsmNetworkSettings.Default);
        }

        private AsyncNetwork AddStaticNetwork(StaticNetworkPhase phase, NetworkPriority priority, String fileName, String name, FsmNetworkSettings settings)
        {
            // The file-based constructor loads the network definition into the client under this
            // name before it is registered.
            AsyncNetwork network = new StaticAsyncNetwork(Scheduler, name, priority,
                fileName, phase, _fsmClient, settings);

            AddNetwork(network);

            return network;
        }

        private AsyncNetwork AddStaticNetwork(StaticNetworkPhase phase, NetworkPriority priority, String name)
        {
            // Loads no file; applying it later uses whatever definition the client already holds
            // under this name.
            AsyncNetwork network = new StaticAsyncNetwork(Scheduler, name, priority, phase, _fsmClient);

            AddNetwork(network);

            return network;
        }

        private void AddNetwork(AsyncNetwork network)
        {
            _networks.Add(network);
        }

        /// <summary>
        /// Two-level priority. Networks with equal OverlappingPriority form one group whose matches
        /// may overlap one another. ExactPriority orders networks within a group, and earlier ones
        /// win exact duplicates.
        /// </summary>
        private struct NetworkPriority
        {
            public static readonly NetworkPriority Base = new NetworkPriority(0, 0);

            public readonly Int32 OverlappingPriority;
            public readonly Int32 ExactPriority;

            public NetworkPriority(Int32 overlappingPriority, Int32 exactPriority)
            {
                OverlappingPriority = overlappingPriority;
                ExactPriority = exactPriority;
            }

            public NetworkPriority NextOverlapping()
            {
                // Opens a new group and resets the exact level, e.g. (1,8) becomes (2,0).
                return new NetworkPriority(this.OverlappingPriority + 1, 0);
            }

            public NetworkPriority NextExact()
            {
                // Stays in the same group, e.g. (1,3) becomes (1,4).
                return new NetworkPriority(this.OverlappingPriority, this.ExactPriority + 1);
            }
        }

        private static Int64 GetPatternLocationEmbeddedKey(PatternLocation p)
        {
            // Packs offset into the low 32 bits and length into the high bits, e.g. offset 10 and
            // length 5 give 5·2^32 + 10 = 21474836490.
            return p.Offset + ((Int64)p.Length << 32);
        }

        private IEnumerable<PatternLocation> JoinAndEmbedPatternLocations(IEnumerable<KeyValuePair<NetworkPriority, IEnumerable<PatternLocation>>> pairs, Byte[] textUtf8BytesToEmbed, HashSet<Int64> embeddedSet)
        {
            // Joins primary matches by priority; these results are returned along with the
            // composite matches appended below.
            var results = JoinPatternLocations(pairs).ToList();

            // reset so that overlaps will be detected within each block
            var matches = new List<PatternLocation>();
            // Because AddRange adds each yielded item before the next is tested, this keeps a
            // non-overlapping subset greedily in comparer order: earliest offset first, and the
            // longest at equal offsets.
            matches.AddRange(JoinNonOverlappingPatternLocations(matches, results.OrderBy(p => p, __patternLocationComparer)));

            // Marks the kept primary spans in embeddedSet; EndEmit reads it to compute
            // embeddedTagLength.
            embeddedSet.UnionWith(matches.Select(p => GetPatternLocationEmbeddedKey(p)));

            var patternApplications = new List<KeyValuePair<NetworkPriority, IEnumerable<PatternLocation>>>();
            IEnumerable<PatternLocation> current;

            #region Embedded Entities
            // Only one level of embedding

            // still process networks in order of priority
            for (var i = 1; i < 2; i++)
            {
                // The loop runs only for i = 1. The kept primary matches with atomic or composite
                // kinds are replaced by their tag identity bytes before the composite networks
                // run.
                textUtf8BytesToEmbed = EmbedPatternMatches(NodeKind.AtomicEntity | NodeKind.CompositeEntity, textUtf8BytesToEmbed, matches);

                // Selects networks whose phase casts to i, which here means the Composite phase.
                foreach (var network in _networks.OfType<StaticAsyncNetwork>().Where(n => (Int32) n.Phase == i))
                {
                    // Offsets returned here refer to the embedded buffer, not to the original text
                    // bytes.
                    current = network.ApplyAndLocatePatterns(textUtf8BytesToEmbed);

                    // Reset so that overlaps will be detected within each block.
                    // Note that we do not detect overlaps across embedded and non-embedded blocks.

                    matches = new List<PatternLocation>();
                    // Greedy non-overlapping selection within this network's matches only; the
                    // result feeds embeddedSet.
                    matches.AddRange(JoinNonOverlappingPatternLocations(matches, current.OrderBy(p => p, __patternLocationComparer)));

                    // embed the offsets and lengths of the emebedded matches
                    embeddedSet.UnionWith(matches.Select(p => GetPatternLocationEmbeddedKey(p)));

                    // The join receives the full match list from current, not the filtered
                    // matches.
                    patternApplications.Add(new KeyValuePair<NetworkPriority, IEnumerable<PatternLocation>>(network.Priority, current));
                }
            }

            // Composite matches go through the same priority join, separately from the primary
            // results.
            results.AddRange(JoinPatternLocations(patternApplications));
            #endregion

            return results;
        }

        private IEnumerable<PatternLocation> JoinPatternLocations(IEnumerable<KeyValuePair<NetworkPriority, IEnumerable<PatternLocation>>> pairs)
        {
            // Groups are handled in ascending OverlappingPriority. A group's matches are added
            // only if they overlap nothing accepted from earlier groups.
            var results = new List<PatternLocation>();

            foreach (var group in pairs
                .GroupBy(p => p.Key.OverlappingPriority)
                .OrderBy(g => g.Key))
            {
                var overlaps = new List<PatternLocation>();

                foreach (var exact in group
                    .OrderBy(g => g.Key.ExactPriority)
                    .Select(g => g.Value))
                {
                    // Within a group, networks are taken by ExactPriority; a match is dropped only
                    // if an earlier-accepted match has the same offset and length.
                    overlaps.AddRange(JoinNonExactPatternLocations(overlaps, exact));
                }

                // ToArray materializes the filtered group before results grows, so matches within
                // one group are tested only against earlier groups, not against each other.
                results.AddRange(JoinNonOverlappingPatternLocations(results, overlaps).ToArray());
            }

            return results;
        }

        private static IEnumerable<PatternLocation> JoinNonExactPatternLocations(IEnumerable<PatternLocation> current, IEnumerable<PatternLocation> input)
        {
            // Yields input locations whose offset and length differ from every item in current.
            // Items added to current between yields are also compared.
            foreach (var inputLocation in input)
            {
                var isExact = false;

                foreach (var match in current)
                {
                    if (inputLocation.Offset == match.Offset && inputLocation.Length == match.Length)
                    {
                        isExact = true;
                        break;
                    }
                }

                if (!isExact)
                {
                    yield return inputLocation;
                }
            }
        }

        private static IEnumerable<PatternLocation> JoinNonOverlappingPatternLocations(IEnumerable<PatternLocation> current, IEnumerable<PatternLocation> input)
        {
            // Yields input locations that share no byte with any item in current, using half-open
            // spans from offset to offset plus length.
            foreach (var inputLocation in input)
            {
                var isOverlapping = false;

                foreach (var match in current)
                {
                    // Example: a match at offset 5, length 3 covers 5 to 7, so an input at 8
                    // passes while one at 7 overlaps.
                    if ((inputLocation.Offset >= match.Offset && inputLocation.Offset < (match.Offset + match.Length)) ||
                     (match.Offset >= inputLocation.Offset && match.Offset < (inputLocation.Offset + inputLocation.Length)))
                    {
                        isOverlapping = true;
                        break;
                    }
                }

                if (!isOverlapping)
                {
                    yield return inputLocation;
                }
            }
        }

        // Replaces each match of the specified kind with the UTF-8 bytes of its tag identity,
        // working backwards from the last match, and returns the resulting buffer.
        private static Byte[] EmbedPatternMatches(NodeKind kind, Byte[] textUtf8Bytes, IEnumerable<PatternLocation> patternLocations)
        {
            var textLength = textUtf8Bytes.Length;
            // Both buffers start at twice the input size so most replacements fit without
            // reallocation; they swap roles after each replacement.
            var source = new Byte[textLength * 2];
            var target = new Byte[textLength * 2];

            Buffer.BlockCopy(textUtf8Bytes, 0, source, 0, textLength);

            // Replacing from the highest offset down keeps the offsets of the matches not yet
            // processed valid, since each change only shifts bytes after it.
            foreach (var current in patternLocations
                .OrderBy(l => l.Offset)
                .Reverse())
            {
                Identity tagKey;
                var tagId = KeyToIdentity(current.Tag, out tagKey);

                // Matches whose tag kind lacks the requested flags keep their original bytes.
                if ((tagId.ToKind() & kind) == 0) continue;

                byte[] tagIdUtf8;

                // Tags whose identity has no cached bytes are left unreplaced.
                if (__idBytes.TryGetValue(tagId, out tagIdUtf8))
                {
                    // Example: content of 20 bytes, a match at offset 5 of length 8 and tag bytes
                    // of 12 give writeLength 24; the suffix of 7 bytes moves from offset 13 to 17.
                    var writeLength = textLength + (tagIdUtf8.Length - current.Length);

                    // reallocate the entire write buffer if it is too small, adding some breathing room
                    if (writeLength > target.Length)
                    {
                        target = new Byte[writeLength * 2];
                    }

                    // copy bytes before match into write buffer
                    Buffer.BlockCopy(source, 0, target, 0, current.Offset);

                    // copy new text, replacing match
                    Buffer.BlockCopy(tagIdUtf8, 0, target, current.Offset, tagIdUtf8.Length);

                    // copy text after match into write buffer
                    Buffer.BlockCopy(source, current.Offset + current.Length,
                        target, current.Offset + tagIdUtf8.Length, textLength - (current.Offset + current.Length));

                    // The filled target becomes the source for the next, lower-offset match, and
                    // the old source is reused as the next target.
                    var intermediate = source;
                    source = target;
                    textLength = writeLength;
                    target = intermediate;
                }
            }

            // Returns the working buffer itself, whose array length can exceed the content length;
            // the trailing NUL of the text is carried along by the suffix copies.
            return source;
        }


        private class PatternLocationComparer : IComparer<PatternLocation>
        {
            // sorts by increasing offset and decreasing length

            public Int32 Compare(PatternLocation p0, PatternLocation p1)
            {
                // Example: at equal offset 5, lengths 3 and 8 give 8 − 3 = 5, so the longer span
                // sorts first.
                if (p0.Offset == p1.Offset)
                {
                    return p1.Length - p0.Length;
                }

                return p0.Offset - p1.Offset;
            }
        }

        /// <summary>
        /// Maps every node type identity to the UTF-8 bytes of its string form. EmbedPatternMatches
        /// reads it to replace matched spans.
        /// </summary>
        private static readonly Dictionary<Identity, Byte[]> __idBytes = RdfExtension.ToTypes(NodeKind.Any)
            .ToDictionary(id => id, id => Encoding.UTF8.GetBytes(id.ToString()));

        private class TextState
        {
            public readonly RdfEmittingContext Context;
            public readonly String Text;
            public readonly Byte[] TextUtf8Bytes; // NOTE: the state maintains its own buffer to avoid side effects on the caller's string

            /// <summary>
            /// Filled by the continuation handlers in the order they run, and read by EndEmit.
            /// </summary>
            public readonly List<KeyValuePair<AsyncNetwork, IAsyncResult>> PrimaryResults = new List<KeyValuePair<AsyncNetwork, IAsyncResult>>();

            public TextState(RdfEmittingContext context, String text)
            {
                Context = context;
                Text = text;
                // A NUL character is appended before encoding, so the buffer passed to the
                // networks ends with a zero byte.
                TextUtf8Bytes = Encoding.UTF8.GetBytes(text + '\0');
            }
        }

        /// <summary>
        /// Begin only wraps the byte buffer in a scheduler task; the patterns are applied when
        /// EndApplyAndLocatePatterns is called.
        /// </summary>
        private abstract class AsyncNetwork : IDisposable
        {
            private readonly Scheduler _scheduler;
            private readonly String _name;
            private readonly NetworkPriority _priority;

            public String Name { get { return _name; } }
            public NetworkPriority Priority { get { return _priority; } }

            public AsyncNetwork(Scheduler scheduler, String name, NetworkPriority priority)
            {
                _scheduler = scheduler;
                _name = name;
                _priority = priority;
            }

            public IAsyncResult BeginApplyAndLocatePatterns(Byte[] contentUtf8Bytes, AsyncCallback callback, Object state)
            {
                return _scheduler.CreateTask<Byte[]>(contentUtf8Bytes, callback, state);
            }

            public IEnumerable<PatternLocation> EndApplyAndLocatePatterns(IAsyncResult result)
            {
                using (var task = (Task<Byte[]>)result)
                {
                    // Implementations return materialized arrays, so the results are complete
                    // before the task is disposed.
                    return ApplyAndLocatePatterns(task.State);
                }
            }

            public abstract void Dispose();
            public abstract IEnumerable<PatternLocation> ApplyAndLocatePatterns(Byte[] contentUtf8Bytes);
        }

        /// <summary>
        /// Variant that owns an FsmNetwork and serializes access to it through the library-wide
        /// guard lock.
        /// </summary>
        private abstract class LocalAsyncNetwork : AsyncNetwork
        {
            protected abstract FsmNetwork Network { get; }

            public LocalAsyncNetwork(Scheduler scheduler, String name, NetworkPriority priority)
                : base(scheduler, name, priority) { }

            protected abstract bool TryEnsureNetwork();

            public override void Dispose()
            {
                lock (FsmLibraryThreadSafe.Guard)
                {
                    if (this.Network != null)
                    {
                        this.Network.Dispose();
                    }
                }
            }

            public override IEnumerable<PatternLocation> ApplyAndLocatePatterns(Byte[] contentUtf8Bytes)
            {
                PatternLocation[] results = null;

                lock (FsmLibraryThreadSafe.Guard)
                {
                    if (TryEnsureNetwork())
                    {
                        results = Network.ApplyAndLocatePatterns(contentUtf8Bytes).ToArray();
                    }
                }

                // When the network cannot be ensured, the result is an empty array rather than
                // null.
                return results ?? new PatternLocation[0];
            }
        }

        private class StaticAsyncNetwork : AsyncNetwork
        {
            private readonly StaticNetworkPhase _phase;
            private readonly FsmClient _client;

            public StaticAsyncNetwork(Scheduler scheduler, String name, NetworkPriority priority, String fileName, StaticNetworkPhase phase, FsmClient client, FsmNetworkSettings settings)
                : this(scheduler, name, priority, phase, client)
            {
                // Registers the file's network in the client under the network's name, with the
                // given settings.
                _client.LoadDefined(Name, fileName, settings);
            }

            public StaticAsyncNetwork(Scheduler scheduler, String name, NetworkPriority priority, StaticNetworkPhase phase, FsmClient client)
                : base(scheduler, name, priority)
            {
                _phase = phase;
                _client = client;
            }

            public StaticNetworkPhase Phase { get { return _phase; } }

            /// <summary>
            /// The FsmClient is shared and is not disposed by individual networks.
            /// </summary>
            public override void Dispose()
            {
                // do nothing
            }

            public override IEnumerable<PatternLocation> ApplyAndLocatePatterns(Byte[] contentUtf8Bytes)
            {
                var result = _client.ApplyAndLocatePatterns(Name, contentUtf8Bytes).ToArray();
                return result;
            }
        }

        /// <summary>
        /// Pattern set that lives in the client under this network's name and grows through
        /// Refresh.
        /// </summary>
        private abstract class DynamicAsyncNetwork : AsyncNetwork
        {
            private readonly FsmClient _client;

            protected abstract IEnumerable<KeyValuePair<Identity, string>> GetNextMatches(IStore store, bool fullRefresh);

            public DynamicAsyncNetwork(Scheduler scheduler, String name, FsmClient client, NetworkPriority priority)
                : base(scheduler, name, priority)
            {
                _client = client;
            }

            public override void Dispose()
            {
            }

            public override IEnumerable<PatternLocation> ApplyAndLocatePatterns(Byte[] contentUtf8Bytes)
            {
                var result = _client.ApplyAndLocatePatterns(Name, contentUtf8Bytes).ToArray();
                return result;
            }

            public void Refresh(IStore store, Boolean fullRefresh)
            {
                var results = GetNextMatches(store, fullRefresh).ToArray();
                if (results.Length > 0)
                {
                    // Keys are identity strings; an empty batch skips the client call.
                    _client.UnionWithPairs(Name, results.Select(p => new KeyValuePair<String, String>(p.Key.ToString(), p.Value)));                 
                }
            }
        }

        private abstract class EntityDynamicAsyncNetwork : DynamicAsyncNetwork
        {
            /// <summary>
            /// Numbers already delivered, so an incremental refresh yields only rows not seen
            /// before.
            /// </summary>
            private readonly HashSet<Int64> _numbers = new HashSet<Int64>();
            private readonly Object _guard = new Object();

            protected abstract IEnumerable<String> QueryStatementResourceNames { get; }

            public EntityDynamicAsyncNetwork(Scheduler scheduler, String name, FsmClient client, NetworkPriority priority)
                : base(scheduler, name, client, priority) { }

            protected override IEnumerable<KeyValuePair<Identity, string>> GetNextMatches(IStore store, bool fullRefresh)
            {
                // The store must implement IRelationalStore; any other store throws an
                // InvalidCastException here.
                var relationalStore = (IRelationalStore)store;

                // The lock stays held while the iterator is suspended; Refresh enumerates it fully
                // with ToArray, so it is released once the refresh ends.
                lock (_guard)
                {
                    if (fullRefresh)
                    {
                        // A full refresh forgets prior numbers, so every row is yielded again.
                        _numbers.Clear();
                    }

                    foreach (var entry in QueryStatementResourceNames
                        .SelectMany(r => relationalStore.SelectRelations(relationalStore
                            .WithResourceStatement(r))))
                    {
                        // Column 3 is the dedupe number; columns 0 and 2 supply the identity and
                        // the text added to the pattern set.
                        var number = entry.Get<Int64>(3);
                        if (_numbers.Contains(number)) continue;

                        yield return new KeyValuePair<Identity, string>
                        (
                            entry.Get<Identity>(0),
                            entry.Get<String>(2)
                        );

                        // The number is recorded only after the consumer resumes the iterator, so
                        // a row is marked seen once it has been taken.
                        _numbers.Add(number);
                    }
                }
            }
        }

        private sealed class EmailContactAndCustomEntityDynamicAsyncNetwork : EntityDynamicAsyncNetwork
        {
            /// <summary>
            /// Rows come from two resource statements, queried in this order by GetNextMatches.
            /// </summary>
            private readonly IEnumerable<String> _queryStatementResourceNames = new[]
            {
                RdfIndexerService.FormatResourceName("CustomEntities"),
                RdfIndexerService.FormatResourceName("EmailContactEntities")
            };

            public EmailContactAndCustomEntityDynamicAsyncNetwork(Scheduler scheduler, FsmClient client, NetworkPriority priority)
                : base(scheduler, "EmailContactAndCustomEntity", client, priority) { }

            protected override IEnumerable<string> QueryStatementResourceNames
            {
                get { return _queryStatementResourceNames; }
            }
        }

            #endregion
    }
}
