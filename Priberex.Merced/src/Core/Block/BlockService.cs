/*
 * Turns an asynchronous block store into blocking calls. Subclasses implement the Begin/End read
 * and write pairs, the length lookup, deletion and expiry cleanup. The public HasBlock, SetBlock
 * and TryGetBlock overloads start an operation, wait on it with UserInterfaceThread.WaitForResult,
 * then call the matching End method. Byte arrays, blocks and files are turned into streams before
 * writing, and reads land in a memory stream, a caller's stream or a file. Create returns the
 * file-system store wrapped in LoggedBlockService.
 */
using System;
using System.IO;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Core.Block
{
	public abstract class BlockService : Service, IBlockService
	{
		/// <summary>
		/// Caps only the memory stream's starting capacity in TryGetBlock. An expandable
		/// MemoryStream still grows past it as the read fills it.
		/// </summary>
		private const long MaximumInitialCapacityBytes = 1024 * 1024 * 100; // 100MB

		public abstract IAsyncResult BeginWriteBlock(Identity id, BlockMetadata metadata, Stream stream, AsyncCallback callback, object state);
		public abstract Boolean TryGetBlockLength(Identity id, out Int64 length);
		public abstract Stream EndWriteBlock(IAsyncResult ar);
		public abstract IAsyncResult BeginReadBlock(Identity id, Stream stream, AsyncCallback callback, object state);
		public abstract Stream EndReadBlock(IAsyncResult ar, out BlockMetadata metadata);
		public abstract void Delete(Identity id);
		public abstract void CleanupAndDeleteExpired();

		public static IBlockService Create()
		{
			return new LoggedBlockService(new FileSystem.FileSystemBlockService());
		}

		public Boolean HasBlock(Identity id)
		{
			Int64 length;
			// Existence means a length could be obtained; the length is discarded, so a
			// zero-length block still counts as present.
			return TryGetBlockLength(id, out length);
		}

		public void SetBlock(Identity id, BlockMetadata metadata, Byte[] bytes)
		{
			SetBlock(id, metadata, new Block(bytes, 0, bytes.Length));
		}

		public void SetBlock(Identity id, BlockMetadata metadata, IBlock block)
		{
			// MemoryStream takes Int32 offset and count, so both are checked before the casts;
			// anything above Int32.MaxValue is rejected instead of being truncated.
			if (block.Offset > Int32.MaxValue || block.Length > Int32.MaxValue)
				throw new InvalidOperationException("Blocks over 2 GB are not supported");
			// This MemoryStream constructor wraps the caller's array region without copying it and
			// cannot be resized.
			using (var stream = new MemoryStream(block.Bytes, (Int32)block.Offset, (Int32)block.Length))
			{
				var asyncResult = BeginWriteBlock(id, metadata, stream, null, null);
				UserInterfaceThread.WaitForResult(asyncResult);
				EndWriteBlock(asyncResult);
			}
		}

		public void SetBlock(Identity id, BlockMetadata metadata, String fileName)
		{
			if (File.Exists(fileName))
			{
				using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					SetBlock(id, metadata, stream);
				}
			}
		}

		public void SetBlock(Identity id, BlockMetadata metadata, Stream stream)
		{
			var asyncResult = BeginWriteBlock(id, metadata, stream, null, null);
			UserInterfaceThread.WaitForResult(asyncResult);
			EndWriteBlock(asyncResult);
		}

		public Boolean TryGetBlock(Identity id, out IBlock block, out BlockMetadata metadata)
		{
			Int64 length;
			if (TryGetBlockLength(id, out length))
			{
				if (length > Int32.MaxValue)
					throw new InvalidOperationException("Blocks over 2 GB are not supported");
				// Starting capacity is the block length, capped at MaximumInitialCapacityBytes. A
				// 5,000-byte block starts at 5,000, while a 300 MB block starts at 104,857,600
				// bytes and grows while being filled.
				using (var stream = new MemoryStream((Int32)(length > MaximumInitialCapacityBytes ? MaximumInitialCapacityBytes : length)))
				{
					var asyncResult = BeginReadBlock(id, stream, null, null);
					UserInterfaceThread.WaitForResult(asyncResult);
					EndReadBlock(asyncResult, out metadata);
					// A read that produced no bytes falls through to the false result, so a
					// zero-length block returns false here although HasBlock reports it.
					if (stream.Length > 0)
					{
						// GetBuffer returns the stream's internal array, which can be longer than
						// the data; passing stream.Length limits the block to the filled part. The
						// array outlives the disposed stream because Block keeps a reference to
						// it.
						block = new Block(
							stream.GetBuffer(),
							0,
							stream.Length);
						return true;
					}
				}
			}
			block = null;
			metadata = BlockMetadata.Invalid;
			return false;
		}

		public Boolean TryGetBlock(Identity id, Stream stream, out BlockMetadata metadata)
		{
			// Success only needs the block to exist. The number of bytes copied is not checked,
			// and the caller's stream is left open.
			if (HasBlock(id))
			{
				var asyncResult = BeginReadBlock(id, stream, null, null);
				UserInterfaceThread.WaitForResult(asyncResult);
				EndReadBlock(asyncResult, out metadata);
				return true;
			}
			else
			{
				metadata = BlockMetadata.Invalid;
				return false;
			}
		}

		public Boolean TryGetBlock(Identity id, String fileName, out BlockMetadata metadata)
		{
			if (HasBlock(id))
			{
				// FileMode.Create overwrites an existing file. The file is only opened after the
				// block is known to exist, so a miss leaves the target untouched.
				using (var stream = new FileStream(fileName, FileMode.Create))
				{
					var asyncResult = BeginReadBlock(id, stream, null, null);
					UserInterfaceThread.WaitForResult(asyncResult);
					EndReadBlock(asyncResult, out metadata);
				}
				return true;
			}
			else
			{
				metadata = BlockMetadata.Invalid;
				return false;
			}
		}

		/// <summary>
		/// Read-only view over a region of a byte array; it owns no resources, so Dispose has
		/// nothing to release.
		/// </summary>
		private class Block : IBlock, IDisposable
		{
			private readonly Byte[] _bytes;
			private readonly Int64 _offset;
			private readonly Int64 _length;

			public Block(Byte[] bytes, Int64 offset, Int64 length)
			{
				_bytes = bytes;
				_offset = offset;
				_length = length;
			}

			#region IBlock Members

			public Byte[] Bytes
			{
				get { return _bytes; }
			}

			public Int64 Offset
			{
				get { return _offset; }
			}

			public Int64 Length
			{
				get { return _length; }
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}
	}
}
