/*
 * Keeps one ICache<T> per pool tag and forwards Reset, TryGet and Flush to the cache stored for
 * that tag. Set creates a tag's cache on first use through the handler passed to the constructor.
 * The tag dictionary is never changed in place. Set adds a new tag to a copy, or to a fresh
 * dictionary when none exists yet, and then publishes it through the volatile field. Readers work
 * on whichever dictionary they loaded.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Cache
{
    public sealed class CachePool<T>
    {
        readonly CreateCacheHandler<T> _createCacheHandler;

        /// <summary>
        /// Null until the first Set; every reader checks for null before using it.
        /// </summary>
        volatile Dictionary<String, ICache<T>> _pool;

        public CachePool(CreateCacheHandler<T> createCacheHandler)
        {
            _createCacheHandler = createCacheHandler;
        }

        public void Reset(String poolTag, String valueTag)
        {
            ICache<T> pool;

            if (_pool != null && _pool.TryGetValue(poolTag, out pool))
            {
                pool.Reset(valueTag);
            }
        }

        public void Set(String poolTag, String valueTag, T value)
        {
            ICache<T> pool = null;

            Dictionary<String, ICache<T>> tempPool = _pool;

            if (tempPool == null)
            {
                tempPool = new Dictionary<string, ICache<T>>();
            }
            else
            {
                // A missing tag leaves pool null, so the dictionary is copied only when a new
                // cache is about to be added; an existing tag reuses the current dictionary
                // unchanged.
                if (!tempPool.TryGetValue(poolTag, out pool) && pool == null)
                {
                    tempPool = new Dictionary<string, ICache<T>>(tempPool);
                }
            }

            if (pool == null)
            {
                pool = _createCacheHandler();

                tempPool.Add(poolTag, pool);

                _pool = tempPool;
            }

            pool.Set(valueTag, value);
        }

        public Boolean TryGet(String poolTag, String valueTag, out T value)
        {
            ICache<T> pool;

            if (_pool != null && _pool.TryGetValue(poolTag, out pool))
            {
                return pool.TryGet(valueTag, out value);
            }

            // No dictionary yet or an unknown tag both give false and default(T).
            value = default(T);
            return false;
        }

        public void Flush()
        {
            if (_pool != null)
            {
                foreach (ICache<T> pool in _pool.Values)
                {
                    pool.Flush();
                }
            }
        }
    }
}
