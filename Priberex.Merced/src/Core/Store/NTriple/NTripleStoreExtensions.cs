using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;

using Priberex.Merced.Core.Store.NTriple;

namespace Priberex.Merced.Core.Store.NTriple
{
    /// <summary>
    /// Loads N-Triples text into a store, committing one read-write scope per block of lines.
    /// </summary>
    public static class NTripleStoreExtensions
    {
        // for now, seems to be a good block size
        // as it works with a batch of RDF files
        private const int DefaultBlockSize = 1000;

        /// <summary>
        /// Remembers whether each predicate carries links or literal values; the first kind seen
        /// wins and later triples of the other kind are skipped. The dictionary is static, so loads
        /// share it, and it is locked, so loads may run at once.
        /// </summary>
        private static readonly Dictionary<Identity, NTriplePredicateKnownAs> __knownPredicates =
            new Dictionary<Identity, NTriplePredicateKnownAs>();

        /// <summary>
        /// Literal values use this policy: a single value per key, and the first value kept.
        /// </summary>
        private static readonly KeyPolicy __keyPolicy = new KeyPolicy();

        /// <summary>
        /// One escape of a literal: \u with four hex digits, \U with eight, or a backslash and any
        /// other character.
        /// </summary>
        private static readonly Regex __escape = new Regex(@"\\(u[0-9A-Fa-f]{4}|U[0-9A-Fa-f]{8}|.)");
        
        static NTripleStoreExtensions()
        {
            __keyPolicy.Set(KeyUniqueMode.SingleFirst);
            __keyPolicy.Set(KeyValueMode.ValueOnly);
        }

        private static bool IsKnownPredicate(NTriplePredicateKnownAs knownAs, Identity id)
        {
            lock (__knownPredicates)
            {
                NTriplePredicateKnownAs currentKnownAs;
                if (__knownPredicates.TryGetValue(id, out currentKnownAs))
                {
                    return knownAs == currentKnownAs;
                }

                // An unseen predicate is registered with the kind of the triple being read, so the
                // first line decides its kind.
                __knownPredicates.Add(id, knownAs); return true;
            }
        }

        public static void SetKnownPredicate(NTriplePredicateKnownAs knownAs, Identity id)
        {
            // Overwrites any kind learned while loading, so call this before loading to fix how a
            // predicate is read.
            lock (__knownPredicates) __knownPredicates[id] = knownAs;
        }
        public static void SetNTriples(this IStore store, TextReader reader)
        {
            SetNTriples(store, reader, null);
        }

        public static void SetNTriples(this IStore store, TextReader reader, HashSet<Identity> predicateIds)
        {
            SetNTriples(store, reader, predicateIds, DefaultBlockSize);
        }

        /// <summary>
        /// Assumes a new store and correct predicate ids. A null predicate set loads every
        /// predicate.
        /// </summary>
        public static void SetNTriples(this IStore store, TextReader reader, 
            HashSet<Identity> predicateIds, int blockSize)
        {
            // SetNTriples assumes that the store is new and that the predicate ids are
            // correct.

            string line = null;

            // As the entries are plain text, the code is optimized to parse
            // individual lines as they are read.  There is a slight anomaly
            // here, because the lines terminate a triple and may not be an exact
            // length (i.e. "<subj> <pred> <object>/<value> ."

            do
            {
                // open a transactional block to read the file
                using (IScope scope = store.BeginReadWriteScope())
                {
                    int count = 0;
                    // Only lines with a parsed subject and predicate count toward the block, so
                    // blank and malformed lines do not shorten it.
                    while (count < blockSize && (line = reader.ReadLine()) != null)
                    {
                        // empty lines are skipped
                        if (!String.IsNullOrEmpty(line))
                        {
                            // get the subject and space after
                            int beforePredicateIndex = line.IndexOf('>');
                            // Lines not starting with '<' are skipped, which drops blank-node
                            // subjects such as _:1.
                            if (line[0] == '<' && beforePredicateIndex != -1)
                            {
                                // subject always begins assuming we are parsing input correctly
                                Identity subject = Identity.FromString(line.Substring(1, beforePredicateIndex - 1).Trim());

                                // predicate
                                int afterPredicateIndex = line.IndexOf('<', beforePredicateIndex + 1);
                                // This '>' closes the predicate, because the subject's '>' was
                                // already passed.
                                int endPredicateIndex = line.IndexOf('>', beforePredicateIndex + 1);
                                if (afterPredicateIndex != -1 && endPredicateIndex != -1)
                                {
                                    Identity predicateId = Identity.FromString(line.Substring(afterPredicateIndex + 1,
                                        endPredicateIndex - afterPredicateIndex - 1).Trim());

                                    if (null == predicateIds || predicateIds.Contains(predicateId))
                                    {
                                        // look for some syntax to figure out if we have a string value, a link, or a set of values
                                        int afterObjectIndex = line.IndexOf('"', endPredicateIndex + 1);
                                        int linkStartIndex = line.IndexOf('<', endPredicateIndex + 1);
                                        int linkEndIndex = line.IndexOf('>', endPredicateIndex + 1);

                                        // blank nodes (e.g. nodeIds that are of the format _:1321)
                                        // are ignored, so a simple RDF string (not a sparql result set)
                                        // will load into a store properly
                                        if (-1 == afterObjectIndex)
                                        {
                                            // set the values from a link
                                            if (IsKnownPredicate(NTriplePredicateKnownAs.Object, predicateId) && 
                                                linkStartIndex != -1 && linkEndIndex != -1)
                                            {
                                                Identity objectId = Identity.FromString(line.Substring(
                                                    linkStartIndex + 1, linkEndIndex - linkStartIndex - 1).Trim()); ;

                                                store.SetKeyValue(subject, predicateId, KeyPolicy.Default, objectId);
                                            }
                                        }
                                        else
                                        {
                                            // set the values from a value or list
                                            if (IsKnownPredicate(NTriplePredicateKnownAs.Value, predicateId))
                                            {
                                                // The value runs from the first quote to the last
                                                // '.', so it still holds the closing quote and any
                                                // language tag or datatype.
                                                int eolIndex = line.LastIndexOf('.');
                                                string value = line.Substring(afterObjectIndex + 1, eolIndex - afterObjectIndex - 1);

                                                // The closing quote is the last one, so a language
                                                // tag or datatype after it is dropped and an '@'
                                                // inside the literal stays.
                                                int stringEnd = value.LastIndexOf('"');
                                                if (-1 != stringEnd)
                                                {
                                                    string str = value.Substring(0, stringEnd);

                                                    // Escapes are decoded in one pass from the left,
                                                    // so the backslash of an escaped backslash never
                                                    // starts another escape. The eight hex digits of
                                                    // \U are cast straight to one char, so code
                                                    // points above 0xFFFF are truncated rather than
                                                    // made into a surrogate pair; an escape that is
                                                    // not known stays as it is.
                                                    str = __escape.Replace(str, m =>
                                                    {
                                                        string escape = m.Groups[1].Value;
                                                        switch (escape[0])
                                                        {
                                                            case 'u':
                                                            case 'U':
                                                                return escape.Length == 1 ? m.Value : new String((char)int.Parse(escape.Substring(1),
                                                                    NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat), 1);
                                                            case 'n': return "\n";
                                                            case 'r': return "\r";
                                                            case 't': return "\t";
                                                            case '\\': return "\\";
                                                            case '"': return "\"";
                                                            default: return m.Value;
                                                        }
                                                    });

                                                    // set the key value pair
                                                    store.SetKeyValue(subject, predicateId, __keyPolicy, str);
                                                }
                                            }
                                        }
                                    }

                                    count++;
                                }
                            }
                        }
                    }

                    // Each block is committed on its own, so a failure keeps the blocks already
                    // written.
                    scope.SetComplete();
                }
            } while (line != null);
        }
    }
}
