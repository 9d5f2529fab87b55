/*
 * Builds RDF triples for a document, for mentions of entities in it, and for atomic and composite
 * entities. Each method adds to a caller-supplied RdfTripleList and returns the new identity, so
 * callers can link later triples to it. A document gets its full text, padding entries and a
 * whitespace-collapsed preview. Entity identities come from the RdfEmitter2 helpers, and the
 * scheduler is only handed to the base.
 */
using Priberex.Merced.Core.Rdf;
using Priberex.Threading;
using System;
using System.Collections.Generic;
using System.Text;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    internal class BasicRdfEmitter2 : RdfAsynchronousEmitter2
    {
        /// <summary>
        /// Texts longer than this are cut to this many characters before the short text is built.
        /// </summary>
        private const int ShortTextThresholdCount = 128;
        /// <summary>
        /// Divisor for padding: one empty triple for each full 256 characters of document text.
        /// </summary>
        private const int CharacterCountPerEmptyTriplePadding = 256;

        public BasicRdfEmitter2(Scheduler scheduler) 
            : base(scheduler)
        {
        }

        protected static Identity EmitDocument(string text, RdfTripleList rdf)
        {
            var id = Identity.Hash(text);
            rdf.Add(id, RdfCoreProperty.Text, text);
            // Integer division, so a 1000-character text adds 3 empty triples and any text under
            // 256 characters adds none.
            rdf.AddEmpty(text.Length / CharacterCountPerEmptyTriplePadding);
            rdf.Add(id, RdfCoreProperty.ShortText, CreateShortText(text));
            rdf.Add(RdfCoreClass.CreateDocument(id));
            return id;
        }

        /// <summary>
        /// Shortcut for a plain mention: no embedded delta and an empty derived-id list, so only
        /// the entity, derived-entity and offset triples are added, plus the length when it is
        /// nonzero.
        /// </summary>
        protected void EmitInstance(RdfTripleList rdf, Identity documentId, Identity entityId, int offset, int length)
        {
            EmitInstance(rdf, documentId, entityId, offset, length, 0, new Identity[0]);
        }

        protected void EmitInstance(RdfTripleList rdf, Identity documentId, Identity entityId, int offset, int length, int embeddedDelta, IEnumerable<Identity> derivedIds)
        {
            // The instance id depends on document, entity, offset and length, so one entity found
            // at two offsets yields two separate instances.
            var id = Identity.Hash(documentId, entityId, offset, length);
            rdf.Add(id, RdfCoreProperty.EntityOfInstance, entityId);
            rdf.Add(id, RdfCoreProperty.DerivedEntityOfInstance, derivedIds);
            rdf.Add(id, RdfCoreProperty.Offset, offset);
            // A zero length or zero delta is treated as absent and written as no triple at all.
            if (length != 0)
                rdf.Add(id, RdfCoreProperty.Length, length);
            if (embeddedDelta != 0)
                rdf.Add(id, RdfCoreProperty.EmbeddedDelta, embeddedDelta);
        }

        protected Identity EmitAtomicEntity(RdfTripleList rdf, string name, Identity typeId)
        {
            return EmitAtomicEntity(rdf, name, typeId, Identity.Empty);
        }
        
        protected Identity EmitAtomicEntity(RdfTripleList rdf, string name, Identity typeId, Identity sameAsId)
        {
            return EmitAtomicEntity(rdf, name, typeId, sameAsId, Identity.Empty);
        }
        
        /// <summary>
        /// The id depends only on typeId and name, so the same name under two types gives two
        /// entities; empty sameAs or source ids are skipped rather than stored.
        /// </summary>
        protected Identity EmitAtomicEntity(RdfTripleList rdf, string name, Identity typeId, Identity sameAsId, Identity entitySourceId)
        {
            var id = GetAtomicIdentity(typeId, name);
            rdf.Add(id, RdfCoreProperty.Name, name);
            if (!sameAsId.IsEmpty)
                rdf.Add(id, RdfCoreProperty.SameAs, sameAsId);
            if (!entitySourceId.IsEmpty)
                rdf.Add(id, RdfCoreProperty.EntitySource, entitySourceId);
            rdf.Add(RdfTypePredicate.Default.CreateTriple(id, typeId));
            return id;
        }

        protected Identity EmitCompositeEntity(RdfTripleList rdf, string match, Identity documentId, int offset, Identity typeId)
        {
            // Unlike atomic entities, the id comes from document and offset only, so typeId and
            // match play no part in it.
            var id = GetCompositeIdentity(documentId, offset);
            rdf.Add(id, RdfCoreProperty.EmbeddedName, match);
            rdf.Add(RdfTypePredicate.Default.CreateTriple(id, typeId));
            return id;
        }

        protected static string PrepareText(string text)
        {
            // Removes every occurrence of the marker with an ordinal, case-sensitive match,
            // joining the text on either side.
            return text.Replace("HYPERLINK", string.Empty);
        }

        private static string CreateShortText(string text)
        {
            // Collapses whitespace runs to single spaces. Over 128 characters, only the first 128
            // are kept and the last token is dropped, since it may be a word cut in half. A
            // 200-character text thus yields the whole words within its first 128 characters, and
            // an all-whitespace text yields an empty string.
            var isTruncated = false;
            if (text.Length > ShortTextThresholdCount)
            {
                text = text.Substring(0, ShortTextThresholdCount);
                isTruncated = true;
            }

            var tokens = text.Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var sb = new StringBuilder();
            // When the text was truncated and no tokens remain, the bound is -1 and the loop is
            // skipped.
            for (var i = 0; i < (isTruncated ? tokens.Length - 1 : tokens.Length); )
            {
                tokens[i] = tokens[i].Trim();
                if (!String.IsNullOrEmpty(tokens[i]))
                {
                    if (sb.Length > 0)
                        sb.Append(' ');
                    sb.Append(tokens[i]);
                }
                i += 1;
            }

            return sb.ToString();
        }
    }
}
