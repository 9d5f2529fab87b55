/*
 * Lets a CachePool be addressed by Identity by using each id's ToString() text as the key, so ids
 * with equal text share one entry.
 */
using Priberex.Cache;

namespace Priberex.Merced.Core.Block {
	public static class CachePoolExtension {
		#region Public Methods

		public static void Set<T>(this CachePool<T> cachePool, string poolTag, Identity id, T value) {
			cachePool.Set(poolTag, id.ToString(), value);
		}

		public static void Reset<T>(this CachePool<T> cachePool, string poolTag, Identity id) {
			cachePool.Reset(poolTag, id.ToString());
		}

		public static bool TryGet<T>(this CachePool<T> cachePool, string poolTag, Identity id, out T value) {
			return cachePool.TryGet(poolTag, id.ToString(), out value);
		}

		#endregion
	}
}
