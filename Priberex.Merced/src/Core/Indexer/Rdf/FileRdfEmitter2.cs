/*
 * Turns one file into RDF triples in two phases. BeginEmit runs on the caller's thread: when
 * full-text indexing is on and the size estimate is under the limit, it reads the file's stream
 * and either extracts text through the filter client or hashes the stream for an identity, then
 * packs everything into an AttachmentState and hands it to the scheduler. ContinueEmit, run by the
 * scheduler, starts the text emitter on the file name and, when text was extracted, on that text,
 * and settles the final identity. EndEmit gathers both text results into one triple list.
 * Extensions the filter cannot handle are added at runtime to a shared blacklist that later calls
 * consult before filtering.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    /// <summary>
    /// A rdf emitter for <see cref="IFile"/> instances.
    /// </summary>
    internal sealed class FileRdfEmitter2 : RdfAsynchronousEmitter2
    {
        /// <summary>
        /// Carries data from BeginEmit through the scheduler continuations into EndEmit; the
        /// readonly fields are fixed at construction, while Id and the two async results are
        /// written by the continuation handlers and read back in EndEmit.
        /// </summary>
        private class AttachmentState
        {
            public readonly RdfEmittingContext Context;
            public readonly IEnumerable<KeyValuePair<string, string>> SourceAttributes;
            public readonly bool AttemptFullEmit;
            public readonly string FileName;
            public readonly string Extension;
            public readonly string FilteredText;
            public readonly int EstimatedFileSize;
            public readonly CompleteSaveHandler CompleteSaveHandler;

            /// <summary>
            /// Starts as the identity computed in BeginEmit (a stream hash or Identity.Empty) and
            /// may be replaced in ContinueEmit by a hash of the name and the filtered text, or of
            /// the name and -1.
            /// </summary>
            public Identity Id;
            /// <summary>
            /// Stays null when no content emit was started; EndEmit checks for null before ending
            /// it.
            /// </summary>
            public IAsyncResult EmitContentResult;
            public IAsyncResult EmitNameResult;

            public AttachmentState(
                RdfEmittingContext context,
                IEnumerable<KeyValuePair<string, string>> sourceAttributes,
                string fileName,
                string extension,
                string filteredText,
                int estimatedFileSize,
                bool attemptFullEmit,
                CompleteSaveHandler completeSaveHandler)
            {
                this.Context = context;
                this.SourceAttributes = sourceAttributes;
                this.AttemptFullEmit = attemptFullEmit;
                this.FileName = fileName;
                this.Extension = extension;
                this.FilteredText = filteredText;
                this.EstimatedFileSize = estimatedFileSize;
                this.CompleteSaveHandler = completeSaveHandler;
            }
        }

        // these minimum and maximum variants text lengths come from EMPLOYEE property trial & error testing...
        // using VariantsHelper and using 2000 entitites for performance measuring, 256 seemed a good minimum
        // text length (below that the performance hit versus the different in variant counts becomes significant)...
        // and 131072 (128k) seemed a good length beyond which variants generation becomes a significant performance
        // impact & reporting these extended variants becomes a waste of time
        private const int MinimumVariantsTextLength = 256;
        private const int MaximumVariantsTextLength = 131072;
        /// <summary>
        /// 5242880 bytes is 5 × 1024 × 1024; files whose estimated size is at or above this are
        /// neither filtered nor hashed.
        /// </summary>
        private const int MaximumFileSizeBytes = 5242880;

        private readonly bool _canEmitVariants;
        private readonly bool _isFtsIndexingEnabled;

        private readonly HashSet<string> _enabledPageVariantsExtensions;

        /// <summary>
        /// Holds normalized extensions; a null or empty set means text handling is enabled for
        /// every extension.
        /// </summary>
        private readonly HashSet<string> _enabledTextVariantsExtensions;
        private readonly ITextRdfEmitter2 _textRdfEmitter;

        private readonly Priberex.Filter.FilterClient _filterClient;

        /// <summary>
        /// The same instance is passed to _filterDecider, so extensions added here by TryEmitText
        /// change later ShouldFilter answers.
        /// </summary>
        private readonly ThreadSafeNormalizedExtensionSet _disabledFilterExtensionsSet;
        private readonly FilterDecider _filterDecider;
        /// <summary>
        /// Static, so filter calls are serialized across every instance of this emitter, not just
        /// within one.
        /// </summary>
        private static readonly object __filterReaderGuard = new object();

        /// <summary>
        /// Built with the parameterless constructor it has no blacklist, and ShouldFilter then
        /// returns true for every extension.
        /// </summary>
        private class FilterDecider
        {
            private readonly ThreadSafeNormalizedExtensionSet _extensionBlackList;

            public FilterDecider()
            { }

            public FilterDecider(ThreadSafeNormalizedExtensionSet extensionBlackList)
            {
                _extensionBlackList = extensionBlackList;
            }

            public bool ShouldFilter(string extension)
            {
                if (this._extensionBlackList == null)
                    return true;
                // should filter if not in black list
                return !this._extensionBlackList.Contains(extension);
            }
        }

        /// <summary>
        /// Every extension passes through FileUtilities.NormalizeExtension before it is stored or
        /// looked up, so membership is tested on the normalized form; the lock is needed because
        /// TryEmitText adds entries while other threads may be calling Contains.
        /// </summary>
        private class ThreadSafeNormalizedExtensionSet
        {
            private readonly object _blackListGuard = new object();
            private readonly HashSet<string> _blackList = new HashSet<string>();

            public ThreadSafeNormalizedExtensionSet()
            { }

            public ThreadSafeNormalizedExtensionSet(IEnumerable<string> extensions)
            {
                this.Add(extensions);
            }

            public bool Contains(string extension)
            {
                // A null or empty extension never counts as blacklisted, so files without an
                // extension still go to the filter.
                if (string.IsNullOrEmpty(extension))
                    return false;
                lock (this._blackListGuard)
                {
                    string normalizedExtension = FileUtilities.NormalizeExtension(extension);
                    return this._blackList.Contains(normalizedExtension);
                }
            }

            public void Add(string extension)
            {
                if (string.IsNullOrEmpty(extension))
                    return;
                lock (this._blackListGuard)
                {
                    string normalizedExtension = FileUtilities.NormalizeExtension(extension);
                    this._blackList.Add(normalizedExtension);
                }
            }

            /// <summary>
            /// Takes the lock once for the whole batch rather than once per entry; a null
            /// collection adds nothing.
            /// </summary>
            public void Add(IEnumerable<string> extensions)
            {
                if (extensions == null)
                    return;
                // optimized to avoid repeated locking
                lock (this._blackListGuard)
                {
                    string normalizedExtension = null;
                    foreach (string extension in extensions)
                    {
                        normalizedExtension = FileUtilities.NormalizeExtension(extension);
                        this._blackList.Add(normalizedExtension);
                    }
                }
            }
        }

        /// <summary>
        /// Null page or text extension lists leave the matching set null, which enables every
        /// extension; a null disabledFilterExtensions gives an empty blacklist.
        /// </summary>
        public FileRdfEmitter2(
            Scheduler scheduler,
            bool isFtsIndexingEnabled,
            bool isVariantsIndexingEnabled,
            IEnumerable<string> enabledPageVariantsExtensions,
            IEnumerable<string> enabledTextVariantsExtensions,
            ITextRdfEmitter2 textRdfEmitter,
            Priberex.Filter.FilterClient filterClient,
            IEnumerable<string> disabledFilterExtensions)
            : base(scheduler)
        {
            this._isFtsIndexingEnabled = isFtsIndexingEnabled;
            this._canEmitVariants = isVariantsIndexingEnabled;

            if (enabledPageVariantsExtensions != null)
            {
                this._enabledPageVariantsExtensions = CreateExtensionsHashSet(enabledPageVariantsExtensions);
            }

            if (enabledTextVariantsExtensions != null)
            {
                this._enabledTextVariantsExtensions = CreateExtensionsHashSet(enabledTextVariantsExtensions);
            }

            this._disabledFilterExtensionsSet = new ThreadSafeNormalizedExtensionSet(disabledFilterExtensions);
            this._filterDecider = new FilterDecider(this._disabledFilterExtensionsSet);

            this._textRdfEmitter = textRdfEmitter;
            this._filterClient = filterClient;
        }

        private static HashSet<string> CreateExtensionsHashSet(IEnumerable<string> extensions)
        {
            // Extensions that normalize to the same value collapse into a single entry.
            return new HashSet<string>(extensions.Select(ext => FileUtilities.NormalizeExtension(ext)));
        }

        private bool IsExtensionPageVariantsEnabled(string extension)
        {
            return this._enabledPageVariantsExtensions == null
                || this._enabledPageVariantsExtensions.Count == 0
                || this._enabledPageVariantsExtensions.Contains(FileUtilities.NormalizeExtension(extension));
        }

        /// <summary>
        /// Gates both the filtering in BeginEmit and the content emit in ContinueEmit, so the two
        /// phases agree on whether text is used.
        /// </summary>
        private bool IsExtensionTextVariantsEnabled(string extension)
        {
            return this._enabledTextVariantsExtensions == null
                || this._enabledTextVariantsExtensions.Count == 0
                || this._enabledTextVariantsExtensions.Contains(FileUtilities.NormalizeExtension(extension));
        }

        /// <summary>
        /// Callback for DocumentRdfEnricher: only nodes flagged as atomic entities get a triple,
        /// with the file as subject and the node as object; every other kind gets an empty list.
        /// </summary>
        private static RdfTripleList EnrichNode(NodeKind kind, Identity id, Identity fileId)
        {
            var list = new RdfTripleList();
            if ((kind & NodeKind.AtomicEntity) != 0)
            {
                // Not exactly why we emit this relationship here, but the _fileId_ is the end of the relationship if this node
                // is an atomic entity
                list.Add(fileId, RdfCoreProperty.AtomicOccurrenceOfFile, id);
            }

            return list;
        }

        public IAsyncResult BeginEmit(RdfEmittingContext context, IFile file, AsyncCallback callback, object asyncState)
        {
            var name = file.Name;
            CompleteSaveHandler completeSaveHandler = null;
            // Materialized once so the state handed to the scheduler holds a fixed array rather
            // than a live enumeration of the file.
            var sourceAttributes = file.SourceAttributes.ToArray();
            var threadingBuilder = new ThreadingTraceBuilder("EmitFileRdf");
            foreach (var pair in file.TraceProperties)
            {
                threadingBuilder.Add(pair.Key, pair.Value);
            }
            foreach (var pair in file.SourceAttributes)
            {
                threadingBuilder.Add(pair.Key, pair.Value);
            }
            foreach (var pair in sourceAttributes)
            {
                threadingBuilder.Add(pair.Key, pair.Value);
            }

            try
            {
                // For example, an estimate of 6,000,000 bytes is not under 5,242,880, so the file
                // is not read at all, its estimate is reported as its size, and ContinueEmit later
                // gives it a name-only identity; the same happens whenever full-text indexing is
                // off.
                bool isParsable = this._isFtsIndexingEnabled && file.EstimatedSize < MaximumFileSizeBytes;
                string filteredText = null;

                // trust the estimate only if binary search is turned off
                string extension = Path.GetExtension(FileUtilities.MakeValidPath(file.Name));
                // A parsable file reports its actual Size; otherwise the estimate is the only size
                // recorded.
                int estimatedFileSize = isParsable ? file.Size : file.EstimatedSize;

                Identity contentId = Identity.Empty;
                // Identity.Empty survives this block only when text was extracted; ContinueEmit
                // then replaces it with a hash of the name and that text.
                if (isParsable)
                {
                    bool couldFilter = false;
                    bool isExtensionTextVariantEnabled = this.IsExtensionTextVariantsEnabled(extension);
                    if (isExtensionTextVariantEnabled)
                    {
                        using (Stream theStream = file.GetStream())
                        {
                            couldFilter = this.TryEmitText(theStream, file.Name, extension, out filteredText);
                        }
                    }
                    if (!isExtensionTextVariantEnabled || !couldFilter)
                    {
                        // if we couldn't filter this file we still need a unique id for the file
                        // in case another non-filterable file comes along, we need to differentiate
                        // it from this file.
                        using (new IndexingIoStopwatchScope(
                            string.Format("FileRdfEmitter2.BeginEmit() - No emitted text; hashing the stream for [{0}]", file.Name)))
                        {
                            using (Stream theStream = file.GetStream())
                            {
                                contentId = Identity.Hash(file.Name, theStream);
                            }
                        }
                    }
                }

                var state = new AttachmentState(context, sourceAttributes, file.Name, extension, filteredText, estimatedFileSize, isParsable, completeSaveHandler);
                // we must use contentId still because the file may not be parsable,...
                // so the id may reflect the stream id or the filename hashed w/ contents
                state.Id = contentId;
                // The scheduler runs ContinueEmitSafe on its own threads and then invokes the
                // callback; the returned IAsyncResult must be passed to EndEmit, which casts it
                // back to the task carrying the state.
                return Scheduler.CreateActionAndContinueTask<AttachmentState>(
                    state,
                    callback,
                    asyncState,
                    ContinueEmitSafe,
                    threadingBuilder.Complete()
                );
            }
            finally
            {
                // Runs whether scheduling succeeded or the reading, filtering or hashing above
                // threw.
                file.ClearCache();
            }
        }

        /// <summary>
        /// Disposes the task and returns RdfEmitter2.NullRdf when the name emit was never started
        /// or produced an empty key; any exception while building triples is rethrown through the
        /// emitting context's CreateException.
        /// </summary>
        public KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar)
        {
            using (var task = (Task<AttachmentState>)ar)
            {
                try
                {
                    // The name document is required: without a non-empty name key no triples are
                    // produced for the file, even if content was emitted.
                    if (task.State.EmitNameResult != null)
                    {
                        var nameMetadata = this._textRdfEmitter.EndEmit(task.State.EmitNameResult);
                        if (!nameMetadata.Key.IsEmpty)
                        {
                            var list = new RdfTripleList();
                            list.AddList(DocumentRdfEnricher.RewriteCompositesAndBlocksAndEnrich(
                                nameMetadata.Value, nameMetadata.Key, (kind, identity) =>
                                    EnrichNode(kind, identity, task.State.Id)));
                            // Triples are built in a fixed order: enriched name-document triples,
                            // the file class, name link, size, then the optional content document,
                            // then source attributes.
                            list.Add(RdfCoreClass.CreateFile(task.State.Id));

                            list.Add(task.State.Id, RdfCoreProperty.NameDocumentOfFile, nameMetadata.Key);
                            // Widened to long from EstimatedFileSize, which holds file.Size for
                            // parsable files and the estimate otherwise.
                            list.Add(task.State.Id, RdfCoreProperty.FileSize, (long)task.State.EstimatedFileSize);

                            if (task.State.EmitContentResult != null)
                            {
                                var contentMetadata = this._textRdfEmitter.EndEmit(task.State.EmitContentResult);
                                if (!contentMetadata.Key.IsEmpty)
                                {
                                    list.AddList(DocumentRdfEnricher.RewriteCompositesAndBlocksAndEnrich(
                                        contentMetadata.Value, contentMetadata.Key, (kind, identity) =>
                                            EnrichNode(kind, identity, task.State.Id)));

                                    list.Add(task.State.Id, RdfCoreProperty.ContentDocumentOfFile, contentMetadata.Key);
                                }
                            }

                            list.AddList(RdfEmitter2.AttributesToTriples(task.State.Id, task.State.SourceAttributes));

                            return new KeyValuePair<Identity, RdfTripleList>(task.State.Id, list);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw task.State.Context.CreateException(e);
                }
            }
            return RdfEmitter2.NullRdf;
        }

        /// <summary>
        /// ToArray forces the iterator to run here, inside the try, so exceptions raised while
        /// ContinueEmit runs (including its Id assignments) are wrapped by the context; with lazy
        /// enumeration they would surface wherever the scheduler enumerated.
        /// </summary>
        private IEnumerable<ContinueHandler<AttachmentState>> ContinueEmitSafe(AttachmentState state)
        {
            try
            {
                return ContinueEmit(state).ToArray();
            }
            catch (Exception ex)
            {
                throw state.Context.CreateException(ex);
            }
        }

        /// <summary>
        /// Continues the end of the *actual* post-steam opening process of the file
        /// </summary>
        /// <remarks>
        /// ContinueEmit is the first chance for any of our code to be running on inside the scheudler's thread
        /// pool.  As such, potentially expensive tasks should take place in that context, which
        /// this method happens to do (e.g., generating an ID based on the file's contents).
        /// </remarks>
        private IEnumerable<ContinueHandler<AttachmentState>> ContinueEmit(AttachmentState state)
        {
            var name = state.FileName;
            // This first handler is always yielded, so a name emit is started for every file; each
            // handler stores its async result on the state for EndEmit.
            yield return (AttachmentState continueState, AsyncCallback continueCallback, object continueAsyncState) =>
                continueState.EmitNameResult = this._textRdfEmitter.BeginEmit(continueState.Context, name, continueCallback, continueAsyncState);
            if (state.AttemptFullEmit)
            {
                // Content is emitted only when text was actually extracted; the identity then
                // depends on name and text, so two files with the same name and the same extracted
                // text get the same identity. A parsable file without text keeps the stream hash
                // set in BeginEmit.
                if (this.IsExtensionTextVariantsEnabled(state.Extension) && !String.IsNullOrEmpty(state.FilteredText))
                {
                    state.Id = Identity.Hash(name, state.FilteredText);
                    yield return (AttachmentState continueState, AsyncCallback continueCallback, object continueAsyncState) =>
                        continueState.EmitContentResult = this._textRdfEmitter.BeginEmit(continueState.Context, state.FilteredText, continueCallback, continueAsyncState);
                }
            }
            else
            {
                // Give any unparsed file an identifier based on its name only.
                state.Id = Identity.Hash(name, -1L);
            }
        }

        /// <summary>
        /// Returns true only when the filter produced non-empty text; blacklisted extensions are
        /// skipped without touching the stream.
        /// </summary>
        private bool TryEmitText(Stream theStream, string fileName, string extension, out string text)
        {
            text = null;
            if (!_filterDecider.ShouldFilter(extension))
            {
                Trace.WriteLine(string.Format("Skipping IFiltering of attachment [{0}] based on black listing of its extension.", fileName));
            }
            else
            {
                // The lock is held for the whole filter call, including the stopwatch scope and
                // any blacklist update.
                lock (__filterReaderGuard)
                {
                    // An exception thrown by Filter is discarded and leaves text null, so the
                    // method returns false and BeginEmit falls back to hashing the stream.
                    try
                    {
                        using (new IndexingIoStopwatchScope(
                            string.Format("FileRdfEmitter2.TryEmitText() - Reading text from IFilter for [{0}]", fileName)))
                        {
                            if (theStream != null)
                            {
                                var couldFilter = false;
                                text = _filterClient.Filter(theStream, extension, out couldFilter, (string message) =>
                                {
                                    Trace.TraceWarning("Error while filtering [{0}] - message: {1}", fileName, message);
                                });
                                
                                // After this, ShouldFilter returns false for the extension, so
                                // later files of that type skip filtering and go straight to
                                // stream hashing in BeginEmit.
                                if (!couldFilter)
                                {
                                    _disabledFilterExtensionsSet.Add(extension);
                                    Trace.WriteLine(string.Format("Could not obtain IFilter for extension [{0}].  Adding it to the blacklist.", extension));
                                }
                            }
                            else
                            {
                                Trace.TraceWarning("No Stream obtainable from [{0}].  The attachment will not be IFiltered.  Please note that this is expected behavior for .msg-type attachment files as there is no IFilter for those.", fileName);
                            }
                        }
                    }
                    catch { }
                }
            }

            // An empty string from the filter counts the same as no text.
            return !string.IsNullOrEmpty(text);
        }

    }
}
