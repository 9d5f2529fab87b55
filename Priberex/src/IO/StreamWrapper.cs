using System;
using System.IO;

namespace Priberex.IO
{
	/// <summary>
	/// This class is useful if you want to add functionaliy to an existing stream
	/// Since additional streams can be added (e.g. GZipStream to do implement compression)
	/// StreamWrapper goes over the InnerStream's interface very trivially, but some methods
	/// i.e. CanRead or CanSeek get the answer from the InnerStream - You should
	/// override the methods as needed.
	/// </summary>
	public class StreamWrapper : Stream
	{
		/// <summary>
		/// When true, disposing this wrapper also disposes the inner stream; the one-argument
		/// constructor leaves the inner stream open.
		/// </summary>
		private bool _disposeWrappedStream;
		private Stream _wrappedStream;
		private bool _disposed = false; // save the done work!

		public StreamWrapper(Stream streamToWrap) : this(streamToWrap, false)
		{
		}

		/// <summary>
		/// Throws ArgumentNullException for a null stream, so every forwarding member can use the
		/// inner stream without a check until Dispose.
		/// </summary>
		public StreamWrapper(Stream streamToWrap, bool disposeWrappedStream)
		{
			if (streamToWrap == null)
				throw new ArgumentNullException();
			_wrappedStream = streamToWrap;
			_disposeWrappedStream = disposeWrappedStream;
		}

		#region Override + Initialization of the StreamWrapper node

		// First if you don't override - it's just a simple forward to the inner stream
		// Otherwise you need to examine that only you have done (e.g. if you are a GZipStream)
		// If you did add functionaliy - you most probably want to override it
		// If you need, you can call _wrappedStream.<AnyMethod>

		public override bool CanRead
		{
			get
			{
				return _wrappedStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return _wrappedStream.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return _wrappedStream.CanWrite;
			}
		}

		public bool DisposeWrappedStream
		{
			get
			{
				return _disposeWrappedStream;
			}
		}


		public override void Flush()
		{
			_wrappedStream.Flush();
		}

		public override long Length
		{
			get
			{
				return _wrappedStream.Length;
			}
		}

		public override long Position
		{
			get
			{
				return _wrappedStream.Position;
			}
			set
			{
				_wrappedStream.Position = value;
			}
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return _wrappedStream.Read(buffer, offset, count);
		}

		public override int ReadByte()
		{
			return _wrappedStream.ReadByte();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return _wrappedStream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			_wrappedStream.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			_wrappedStream.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			_wrappedStream.WriteByte(value);
		}
		#endregion

		/// <summary>
		/// We expose a Dispose - so you can use && externaly dispose your stream (and also in a using clause)
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// A second Dispose does nothing, so the inner stream is disposed at most once.
			if (!this._disposed) // Want to dipose only once!
			{
				if (disposing)
				{
					// Dispose managed resources
					if (_wrappedStream != null)
					{
						if (_disposeWrappedStream)
						{
							_wrappedStream.Dispose();
						}
					}
				}

				// Make it dereference
				_wrappedStream = null;

				this._disposed = true;
			}
		}
		
		/// <summary>
		/// If you need to use the stream, you can do so using this member
		/// </summary>
		protected Stream WrappedStream
		{
			get
			{
				return _wrappedStream;
			}
		}
	}
}
