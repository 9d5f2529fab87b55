/*
 * Stores each block as versioned files in one local directory. Files are named from the identity's
 * hex hash plus a counter shared by all identities, with an optional "-metadata" file beside each.
 * A write streams into a uniquely named temporary file, then EndWriteBlock writes the metadata and
 * renames the file to the version reserved at Begin time. Length lookups and reads use the highest
 * version for a hash, so a finished write supersedes earlier files without touching them. Reads
 * and writes share one callback-driven buffer copy whose StreamingState is the IAsyncResult
 * callers wait on. CleanupAndDeleteExpired later drops older versions, or all of them when the
 * head's metadata is expired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Block.FileSystem
{
	public sealed class FileSystemBlockService : BlockService
	{
		/// <summary>
		/// {0} is filled with Version, so changing Version moves the service to another directory
		/// and blocks under the old one are no longer seen.
		/// </summary>
		private const String BlockDirectoryNameFormat = "block.{0}"; // 0: version
		private const String Version = "0.1";

		/// <summary>
		/// Last version handed out for any identity. -1 means none, so the first write to an empty
		/// store gets 0; Interlocked.Increment keeps concurrent writes from sharing a number.
		/// </summary>
		private Int64 _headVersion = -1;

		public FileSystemBlockService()
		{
			if (!Directory.Exists(GetBlockDirectoryName()))
				Directory.CreateDirectory(GetBlockDirectoryName());
			// Seeds the counter from files already on disk so new writes number above every
			// existing version.
			InitializeHeadVersion();
		}

		public override void Dispose()
		{
		}

		public override void Delete(Identity id)
		{
			Delete(Identity.Hash(id).ToBytesHex());
		}

		public override IAsyncResult BeginWriteBlock(Identity id, BlockMetadata metadata, Stream stream, AsyncCallback callback, object state)
		{
			// The version is reserved when the write starts. For two overlapping writes to one
			// identity, the one started later becomes head whichever finishes first.
			var temporaryFileName = GetTemporaryFileName();
			var blockFileName = GetNextBlockFileName(id);
			// If the temporary file cannot be created, CreateForWritingSafe returns Stream.Null
			// and the copy still runs, discarding the data.
			var temporaryFileStream = CreateForWritingSafe(Path.Combine(GetBlockDirectoryName(), temporaryFileName));
			var state2 = new WriteStreamingState(
				temporaryFileName,
				blockFileName,
				stream,
				temporaryFileStream,
				metadata,
				callback,
				state);
			ContinueReadWrite(state2);
			return state2;
		}

		public override Boolean TryGetBlockLength(Identity id, out Int64 length)
		{
			String blockFileName;
			if (TryGetHeadBlockFileName(id, out blockFileName))
			{
				return TryGetFileLengthSafe(Path.Combine(GetBlockDirectoryName(), blockFileName), out length);
			}
			else
			{
				length = 0;
				return false;
			}
		}

		public override Stream EndWriteBlock(IAsyncResult ar)
		{
			// Does not wait for the copy; callers must wait on the handle first, as BlockService
			// does. Disposing the state closes its wait handle, so the IAsyncResult cannot be
			// waited on afterwards.
			using (var state = (WriteStreamingState)ar)
			{
				// Closing flushes the temporary file and releases its handle before the rename
				// below.
				state.ToStream.Close();
				if (state.Metadata != null)
				{
					// Metadata is written under the final block name before the block file
					// appears, so a reader that finds the new head can also find its metadata.
					WriteMetadata(state.BlockFileName, state.Metadata);
				}
				MoveSafe(
					Path.Combine(GetBlockDirectoryName(), state.TemporaryFileName),
					Path.Combine(GetBlockDirectoryName(), state.BlockFileName));
				// The caller's source stream is returned unclosed.
				return state.FromStream;
			}
		}

		public override IAsyncResult BeginReadBlock(Identity id, Stream stream, AsyncCallback callback, object state)
		{
			String blockFileName;
			Stream fileStream;
			BlockMetadata metadata = null;
			// A missing or unopenable block is copied from Stream.Null, so the copy ends at once
			// with nothing written and metadata left null. A block without readable metadata gets
			// BlockMetadata.Invalid instead.
			if (TryGetHeadBlockFileName(id, out blockFileName)
				&& TryOpenForReadingSafe(Path.Combine(GetBlockDirectoryName(), blockFileName), out fileStream))
			{
				if (!TryReadMetadata(blockFileName, out metadata))
				{
					metadata = BlockMetadata.Invalid;
				}
			}
			else
			{
				fileStream = Stream.Null;
			}
			var state2 = new StreamingState(
				fileStream,
				stream,
				metadata,
				callback,
				state);
			ContinueReadWrite(state2);
			return state2;
		}

		public override Stream EndReadBlock(IAsyncResult ar, out BlockMetadata metadata)
		{
			using (var state = (StreamingState)ar)
			{
				// Closes the block file opened in BeginReadBlock; the caller's destination stream
				// is returned still open.
				state.FromStream.Close();
				metadata = state.Metadata;
				return state.ToStream;
			}
		}

		public override void CleanupAndDeleteExpired()
		{
			foreach (var idHash in GetBlockIdentityHashes())
			{
				String blockFileName;
				if (TryGetHeadBlockFileName(idHash, out blockFileName))
				{
					BlockMetadata metadata;
					// A head with no readable metadata counts as unexpired, so that identity is
					// only trimmed to its head.
					if (TryReadMetadata(blockFileName, out metadata) && metadata.IsExpired)
						Delete(idHash);
					else
						Cleanup(idHash);
				}
			}
		}

		private String GetNextBlockFileName(Identity id)
		{
			return GetNextBlockFileName(Identity.Hash(id).ToBytesHex());
		}

		private String GetNextBlockFileName(String idHash)
		{
			// Produces names like "ab12.7.block". Because the counter is global, one identity's
			// versions increase but are not consecutive.
			return String.Format("{0}.{1}.block", idHash, Interlocked.Increment(ref _headVersion));
		}

		private void InitializeHeadVersion()
		{
			var fileNames = GetBlockFileNames().ToArray();
			if (fileNames.Length > 0)
			{
				// Names without a second dot parse as -1 and never raise the maximum. A
				// non-numeric middle part makes Int64.Parse throw from the constructor.
				_headVersion = fileNames.Select(fn => ParseVersion(fn)).Max();
			}
		}

		private void Delete(String idHash)
		{
			foreach (var fileName in GetBlockFileNames(idHash))
			{
				DeleteSafe(Path.Combine(GetBlockDirectoryName(), fileName));
				DeleteMetadata(fileName);
			}
		}

		private void Cleanup(String idHash)
		{
			foreach (var fileName in GetTailBlockFileNames(idHash))
			{
				DeleteSafe(Path.Combine(GetBlockDirectoryName(), fileName));
				DeleteMetadata(fileName);
			}
		}

		private static void ContinueReadWrite(StreamingState state)
		{
			// One step of the copy loop. The read completes into ReadCallback, which writes that
			// chunk; WriteCallback then calls back here, until a read returns zero bytes.
			state.FromStream.BeginRead(state.Buffer, 0, state.Buffer.Length, ReadCallback, state);
		}

		private static void ReadCallback(IAsyncResult ar)
		{
			var state = (StreamingState)ar.AsyncState;
			// Length keeps this read's byte count so the write sends only those bytes, not the
			// whole 128 KB buffer.
			state.Length = state.FromStream.EndRead(ar);
			if (state.Length > 0)
			{
				state.ToStream.BeginWrite(state.Buffer, 0, state.Length, WriteCallback, state);
			}
			else
			{
				// Zero bytes means the source is exhausted. The wait handle is set before the user
				// callback runs, so both see a finished operation.
				state.Complete();
				if (state.Callback != null)
					state.Callback(state);
			}
		}

		private static void WriteCallback(IAsyncResult ar)
		{
			var state = (StreamingState)ar.AsyncState;
			state.ToStream.EndWrite(ar);
			// The next read starts only after this write completes, so the single buffer is never
			// refilled while a write from it is pending.
			ContinueReadWrite(state);
		}

		private static Boolean TryReadMetadata(String blockFileName, out BlockMetadata metadata)
		{
			var fileName = Path.Combine(
				GetBlockDirectoryName(),
				GetMetadataFileName(blockFileName));
			Stream stream;
			// False only when the metadata file is absent or cannot be opened; exceptions from
			// BlockMetadata.Read propagate.
			if (File.Exists(fileName)
				&& TryOpenForReadingSafe(fileName, out stream))
			{
				using (stream)
				{
					metadata = BlockMetadata.Read(stream);
				}
			}
			else
			{
				metadata = null;
				return false;
			}
			return true;
		}

		private static void WriteMetadata(String blockFileName, BlockMetadata metadata)
		{
			using (var stream = CreateForWritingSafe(
				Path.Combine(
					GetBlockDirectoryName(),
					GetMetadataFileName(blockFileName))))
			{
				metadata.Write(stream);
			}
		}

		private static void DeleteMetadata(String blockFileName)
		{
			DeleteSafe(Path.Combine(
				GetBlockDirectoryName(),
				GetMetadataFileName(blockFileName)));
		}

		private static IEnumerable<String> GetBlockFileNames(String idHash)
		{
			// For hash "ab12" the pattern "ab12.*.block" matches ab12.0.block and ab12.5.block;
			// directory paths are stripped from the results.
			return Directory.GetFiles(
				GetBlockDirectoryName(),
				String.Format("{0}.*.block", idHash),
				SearchOption.TopDirectoryOnly).Select(fp => Path.GetFileName(fp));
		}

		private static IEnumerable<String> GetBlockFileNames(Identity id)
		{
			return GetBlockFileNames(Identity.Hash(id).ToBytesHex());
		}

		private static IEnumerable<String> GetBlockFileNames()
		{
			return Directory.GetFiles(
				GetBlockDirectoryName(),
				"*.block",
				SearchOption.TopDirectoryOnly).Select(fp => Path.GetFileName(fp));
		}

		private static IEnumerable<String> GetBlockIdentityHashes()
		{
			// The hash is the text before the first dot. Names starting with a dot give an empty
			// hash and are dropped, and each hash is returned once.
			return GetBlockFileNames()
				.Select(fn => ParseHash(fn))
				.Where(hash => hash.Length != 0)
				.Distinct();
		}

		private static IEnumerable<String> GetTailBlockFileNames(String idHash)
		{
			// Sorts numerically by version and yields all but the last, so an identity with zero
			// or one file yields nothing.
			var blockFileNames = GetBlockFileNames(idHash).OrderBy(fn => ParseVersion(fn)).ToArray();
			for (var i = 0; i < blockFileNames.Length - 1; i++)
			{
				yield return blockFileNames[i];
			}
		}

		private static Boolean TryGetHeadBlockFileName(Identity id, out String fileName)
		{
			return TryGetHeadBlockFileName(Identity.Hash(id).ToBytesHex(), out fileName);
		}

		private static Boolean TryGetHeadBlockFileName(String idHash, out String fileName)
		{
			var fileNames = GetBlockFileNames(idHash).ToArray();
			if (fileNames.Length > 0)
			{
				// The head name is rebuilt from the hash and the highest parsed version: files
				// ab12.3.block and ab12.10.block give "ab12.10.block".
				var version = fileNames.Select(fn => ParseVersion(fn)).Max();
				fileName = String.Format("{0}.{1}.block", idHash, version);
				return true;
			}
			else
			{
				fileName = null;
				return false;
			}
		}

		private static String GetTemporaryFileName()
		{
			// The .temporary suffix keeps unfinished writes out of the *.block listings until
			// EndWriteBlock renames them.
			return String.Format("{0}.temporary", Guid.NewGuid().ToString().Replace("-", String.Empty));
		}

		private static String GetMetadataFileName(String blockFileName)
		{
			return String.Format("{0}-metadata", blockFileName);
		}

		private static String GetBlockDirectoryName()
		{
			var directoryName = String.Format(BlockDirectoryNameFormat, Version);
			var localDirectoryName = FileUtilities.GetLocalDirectoryName(
				directoryName,
				ensureExists: true);
			return localDirectoryName;
		}

		private static Int64 ParseVersion(String fileName)
		{
			// Returns the text between the first and second dots as a number, so "ab12.7.block"
			// gives 7 and "ab12.block" gives -1.
			var firstSeperatorIndex = fileName.IndexOf('.');
			if (firstSeperatorIndex != -1 && firstSeperatorIndex + 1 < fileName.Length)
			{
				var secondSeperatorIndex = fileName.IndexOf('.', firstSeperatorIndex + 1);
				if (secondSeperatorIndex != -1)
				{
					return Int64.Parse(fileName.Substring(
						firstSeperatorIndex + 1,
						secondSeperatorIndex - firstSeperatorIndex - 1));
				}
			}
			return -1;
		}

		private static String ParseHash(String fileName)
		{
			var firstSeperatorIndex = fileName.IndexOf('.');
			if (firstSeperatorIndex != -1)
				return fileName.Substring(0, firstSeperatorIndex);
			return String.Empty;
		}

		private static Boolean TryOpenForReadingSafe(String pathName, out Stream stream)
		{
			try
			{
				stream = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.Read);
				return true;
			}
			catch (IOException)
			{
				// Error: File inaccessible.
			}
			stream = null;
			return false;
		}

		private static Stream CreateForWritingSafe(String pathName)
		{
			try
			{
				// FileMode.Create truncates an existing file. On IOException the caller receives
				// Stream.Null, which accepts and discards writes.
				return new FileStream(pathName, FileMode.Create);
			}
			catch (IOException)
			{
			}
			return Stream.Null;
		}

		private static Boolean TryGetFileLengthSafe(String filePath, out Int64 length)
		{
			length = 0;
			try
			{
				if (File.Exists(filePath))
				{
					length = new FileInfo(filePath).Length;
					return true;
				}
			}
			catch (IOException)
			{
				// Error: Nonexistent.
			}
			return false;
		}

		private static void DeleteSafe(String filePath)
		{
			try
			{
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
					LogUtilities.LogMethodInfo(String.Format("Deleted {0}", filePath));
				}
			}
			catch (IOException)
			{
				// Error: Nonexistent or in use.
			}
		}

		private static void MoveSafe(String sourceFilePath, String destinationFilePath)
		{
			try
			{
				// File.Move does not overwrite an existing destination. That IOException is
				// swallowed and the source file stays where it was.
				File.Move(sourceFilePath, destinationFilePath);
			}
			catch (IOException)
			{
				// Error: Already exists.
			}
		}

		/// <summary>
		/// Holds one copy's streams, buffer, metadata and completion signal, and serves as the
		/// IAsyncResult from the Begin methods. CompletedSynchronously stays false even if the copy
		/// finished before Begin returned.
		/// </summary>
		private class StreamingState : IAsyncResult, IDisposable
		{
			/// <summary>
			/// 128 KB (131,072 bytes) per read and write; every operation allocates its own buffer.
			/// </summary>
			private const Int32 BufferSize = 1024 * 128;

			public readonly AsyncCallback Callback;

			private readonly ManualResetEvent _completedEvent = new ManualResetEvent(false);
			private readonly object _state;

			private Boolean _isCompleted;

			public readonly Stream FromStream;
			public readonly Stream ToStream;
			public readonly BlockMetadata Metadata;
			public readonly Byte[] Buffer;
			/// <summary>
			/// Bytes delivered by the latest read; they are always written from the start of
			/// Buffer.
			/// </summary>
			public Int32 Length;

			public StreamingState(
				Stream fromStream,
				Stream toStream,
				BlockMetadata metadata,
				AsyncCallback callback,
				object state)
			{
				FromStream = fromStream;
				ToStream = toStream;
				Metadata = metadata;
				Buffer = new Byte[BufferSize];
				Callback = callback;
				_state = state;
			}

			#region IAsyncResult Members

			public object AsyncState
			{
				get { return _state; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get { return _completedEvent; }
			}

			public Boolean CompletedSynchronously
			{
				get { return false; }
			}

			public Boolean IsCompleted
			{
				get { return _isCompleted; }
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
				_completedEvent.Close();
			}

			#endregion

			public void Complete()
			{
				// IsCompleted is set before the event is signalled, so a woken waiter already sees
				// it as true.
				_isCompleted = true;
				_completedEvent.Set();
			}
		}

		/// <summary>
		/// Adds the temporary and final file names that EndWriteBlock needs for the metadata file
		/// and the rename.
		/// </summary>
		private class WriteStreamingState : StreamingState
		{
			public readonly String TemporaryFileName;
			public readonly String BlockFileName;

			public WriteStreamingState(
				String temporaryFileName,
				String blockFileName,
				Stream fromStream,
				Stream toStream,
				BlockMetadata metadata,
				AsyncCallback callback,
				object state)
				: base(fromStream, toStream, metadata, callback, state)
			{
				TemporaryFileName = temporaryFileName;
				BlockFileName = blockFileName;
			}
		}
	}
}
