/*
 * Stores images as blocks and reads them back through a shared in-memory LRU cache keyed by pool
 * tag and identity. On a cache miss it falls back to an asynchronous block read. Writes encode the
 * image into a memory stream, store it with SetBlock, then reset the cache entry. The Begin/End
 * pair carries its outcome in the runtime type of the returned async result, and EndTryGetImage
 * inspects that type to choose the cached, decoded or not-found path. TryGetImage begins a read,
 * waits through UserInterfaceThread and ends it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Priberex.Cache;
using Priberex.Threading;

namespace Priberex.Merced.Core.Block {
	public static class BlockServiceExtension {
		#region Private Constants

		/// <summary>
		/// Capacity handed to each LruCache the pool's factory creates.
		/// </summary>
		private const int CacheSize = 128;

		#endregion

		#region Private Classes

		/// <summary>
		/// Carries what the block-read path needs from BeginTryGetImage to EndTryGetImage: the
		/// cache slot to fill on success and, once InnerCallback has run, the inner read's async
		/// result.
		/// </summary>
		private class IdState {
			#region Public Fields

			public readonly string PoolTag;

			public readonly Identity Id;

			public IAsyncResult AsyncResult;

			#endregion

			#region Constructors

			public IdState(string poolTag, Identity id) {
				PoolTag = poolTag;

				Id = id;
			}

			#endregion
		}

		#endregion

		#region Private Static Fields

		/// <summary>
		/// Shared by every caller of these extensions; entries pair block metadata with the decoded
		/// image, so a hit needs neither a read nor a decode.
		/// </summary>
		private static readonly CachePool<KeyValuePair<BlockMetadata, Image>> __imageCache = new CachePool<KeyValuePair<BlockMetadata, Image>>(
			() => new LruCache<KeyValuePair<BlockMetadata, Image>>(CacheSize));

		#endregion

		#region Public Methods

		public static void SetImage(this IBlockService service, Identity id, BlockMetadata metadata, Image image) {
			SetImage(service, id, metadata, image, ImageFormat.Png);
		}

		public static void SetImage(this IBlockService service, Identity id, BlockMetadata metadata, Image image, ImageFormat format) {
			SetImage(service, string.Empty, id, metadata, image, format);
		}

		public static void SetImage(this IBlockService service, string poolTag, Identity id, BlockMetadata metadata, Image image) {
			SetImage(service, poolTag, id, metadata, image, ImageFormat.Png);
		}

		/// <summary>
		/// Looks only under the empty pool tag, so images cached under another tag are not
		/// reported.
		/// </summary>
		public static bool HasImageInMemoryCache(this IBlockService service, Identity id) {
			KeyValuePair<BlockMetadata, Image> value;

			bool result = __imageCache.TryGet(string.Empty, id, out value);
			
			return result;
		}

		public static void SetImage(this IBlockService service, string poolTag, Identity id, BlockMetadata metadata, Image image, ImageFormat format) {
			using (var stream = new MemoryStream()) {
				image.Save(stream, format);

				stream.Flush();

				stream.Seek(0, SeekOrigin.Begin);

				service.SetBlock(id, metadata, stream);
			}

			// Done after SetBlock so the next read for this tag and id misses the cache and
			// decodes the newly stored block.
			__imageCache.Reset(poolTag, id);
		}

		public static bool TryGetImage(this IBlockService service, Identity id, out Image image, out BlockMetadata metadata) {
			return TryGetImage(service, string.Empty, id, out image, out metadata);
		}
		
		public static bool TryGetImage(this IBlockService service, string poolTag, Identity id, out Image image, out BlockMetadata metadata) {
			var ar = BeginTryGetImage(service, poolTag, id, null, null);

			UserInterfaceThread.WaitForResult(ar);

			return EndTryGetImage(service, ar, out image, out metadata);
		}

		public static IAsyncResult BeginTryGetImage(this IBlockService service, Identity id, AsyncCallback callback, object state) {
			return BeginTryGetImage(service, string.Empty, id, callback, state);
		}

		public static IAsyncResult BeginTryGetImage(this IBlockService service, string poolTag, Identity id, AsyncCallback callback, object state) {
			KeyValuePair<BlockMetadata, Image> value;
			AsyncResult ar;

			// Three outcomes, told apart later by the type of ar: a cache hit completes at once
			// with the pair, an existing block starts a read into a fresh stream, and a missing
			// block completes at once with a plain AsyncResult that EndTryGetImage turns into
			// false.
			if (__imageCache.TryGet(poolTag, id, out value)) {
				ar = new TaskState<KeyValuePair<BlockMetadata, Image>>(value, callback, state);

				ar.DoCallback();
			} else if (service.HasBlock(id)) {
				ar = new TaskState<IdState>(new IdState(poolTag, id), callback, state);

				service.BeginReadBlock(id, new MemoryStream(), InnerCallback, ar);
			} else {
				ar = new AsyncResult(callback, state);

				ar.DoCallback();
			}

			return ar;
		}

		public static bool EndTryGetImage(this IBlockService service, IAsyncResult ar, out Image image, out BlockMetadata metadata) {
			using (var disposable = ar as IDisposable) {
				if (ar is TaskState<KeyValuePair<BlockMetadata, Image>>) {
					var value = ((TaskState<KeyValuePair<BlockMetadata, Image>>)ar).State;

					image = value.Value;

					metadata = value.Key;

					return true;
				}

				if (ar is TaskState<IdState>) {
					var value = ((TaskState<IdState>)ar).State;

					// value.AsyncResult is set only by InnerCallback, so this must run after the
					// read completed, which TryGetImage ensures by waiting first.
					var stream = (MemoryStream)service.EndReadBlock(value.AsyncResult, out metadata);

					using (stream) {
						if (stream.Length > 0) {
							stream.Seek(0, SeekOrigin.Begin);

							try {
								// The image is decoded from a copy of the bytes, independent of
								// the read stream the using block disposes; an ArgumentException
								// from data that is not an image falls through to the failure
								// result.
								image = Image.FromStream(new MemoryStream(stream.ToArray()));

								__imageCache.Set(value.PoolTag, value.Id, new KeyValuePair<BlockMetadata, Image>(metadata, image));

								return true;
							} catch(ArgumentException) {
							}
						}
					}
				}

				image = null;

				// On empty or undecodable data, metadata already filled by EndReadBlock is
				// overwritten with Invalid.
				metadata = BlockMetadata.Invalid;

				return false;
			}
		}

		#endregion

		#region Private Implementation

		/// <summary>
		/// The inner result is stored before DoCallback because the outer callback may call
		/// EndTryGetImage straight away.
		/// </summary>
		private static void InnerCallback(IAsyncResult ar) {
			if (ar.AsyncState is TaskState<IdState>) {
				((TaskState<IdState>)ar.AsyncState).State.AsyncResult = ar;
			}

			((AsyncResult)ar.AsyncState).DoCallback();
		}

		#endregion
	}
}
