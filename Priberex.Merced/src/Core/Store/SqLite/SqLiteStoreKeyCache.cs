/*
 * Maps identities to numeric keys and back through two dictionaries, built once per instance and
 * never changed afterwards. Adding entries builds a whole new cache from the old entries plus the
 * new ones. Merge swaps such a result into a shared reference while holding the caller's lock, so
 * readers keep whichever instance they already hold. Each construction re-indexes every entry and
 * traces how long that took.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Priberex.Merced.Core.Store.SqLite
{
    public sealed class SqLiteStoreKeyCache
    {
        public static SqLiteStoreKeyCache Create(IEnumerable<SqLiteKeyCacheEntry> entries)
        {
            return new SqLiteStoreKeyCache(entries);
        }

        /// <summary>
        /// If both caches are present, cacheTo receives cacheFrom's entries. If only cacheFrom is
        /// present, it is taken as is. If neither is, the result is Empty, so cacheTo never ends up
        /// null. All writers of the reference must use the same guard for the lock to keep them
        /// apart.
        /// </summary>
        public static void Merge(object guard, ref SqLiteStoreKeyCache cacheTo, SqLiteStoreKeyCache cacheFrom)
        {
            lock (guard)
            {
                if (cacheTo != null)
                {
                    if (cacheFrom != null)
                    {
                        cacheTo = cacheTo.Add(cacheFrom.Entries);
                    }
                }
                else
                {
                    if (cacheFrom != null)
                    {
                        cacheTo = cacheFrom;
                    }
                    else
                    {
                        cacheTo = Empty;
                    }
                }
            }
        }

        private SqLiteStoreKeyCache(IEnumerable<SqLiteKeyCacheEntry> entries)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Turning entries into an array first means the source is enumerated once for both
            // dictionaries. ToDictionary throws on a repeated Id or a repeated Number.
            SqLiteKeyCacheEntry[] cache = entries.ToArray();
            _keyIds = cache.ToDictionary(e => e.Id, e => e);
            _keyNumbers = cache.ToDictionary(e => e.Number, e => e);
            stopwatch.Stop();
            Trace.WriteLine(string.Format("Initialized key cache [{0} ms]", stopwatch.ElapsedMilliseconds));
        }

        public static readonly SqLiteStoreKeyCache Empty = new SqLiteStoreKeyCache(new SqLiteKeyCacheEntry[0]);

        public SqLiteStoreKeyCache Add(Identity id, long number, Type type)
        {
            return Add(new SqLiteKeyCacheEntry(id, number, type));
        }

        public SqLiteStoreKeyCache Add(SqLiteKeyCacheEntry entry)
        {
            return Add(new SqLiteKeyCacheEntry[] { entry });
        }

        public SqLiteStoreKeyCache Add(IEnumerable<SqLiteKeyCacheEntry> entries)
        {
            // New entries whose Number is already cached are dropped, and the cached entry stays:
            // adding (idB, 5) to a cache holding (idA, 5) leaves 5 mapped to idA. A new entry
            // whose Id is cached under another Number, or two new entries sharing a Number, still
            // reach ToDictionary and throw. Every add rebuilds both dictionaries.
            return new SqLiteStoreKeyCache(_keyNumbers.Values.Concat(entries.Where(e => !ContainsKeyNumber(e.Number))));
        }

        public bool TryGetKeyNumber(Identity keyId, out long keyNumber)
        {
            SqLiteKeyCacheEntry entry;
            if (_keyIds.TryGetValue(keyId, out entry))
            {
                keyNumber = entry.Number;
                return true;
            }
            else
            {
                // A miss returns false, and keyNumber is set to 0 only as a filler.
                keyNumber = 0;
                return false;
            }
        }

        public bool ContainsKeyNumber(long keyNumber)
        {
            return _keyNumbers.ContainsKey(keyNumber);
        }

        public bool TryGetKeyId(long keyNumber, out Identity keyId)
        {
            SqLiteKeyCacheEntry entry;
            if (_keyNumbers.TryGetValue(keyNumber, out entry))
            {
                keyId = entry.Id;
                return true;
            }
            else
            {
                // A miss returns false with Identity.Empty.
                keyId = Identity.Empty;
                return false;
            }
        }

        public bool ContainsKeyId(Identity keyId)
        {
            return _keyIds.ContainsKey(keyId);
        }

        public IEnumerable<SqLiteKeyCacheEntry> Entries
        {
            get { return _keyNumbers.Values; }
        }

        private readonly Dictionary<Identity, SqLiteKeyCacheEntry> _keyIds;
        private readonly Dictionary<long, SqLiteKeyCacheEntry> _keyNumbers;
    }
}
