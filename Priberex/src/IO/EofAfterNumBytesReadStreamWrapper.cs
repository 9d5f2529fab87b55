using System;
using System.Collections.Generic;
using System.IO;

namespace Priberex.IO
{
	/// <summary>
	/// This stream was initialy provided for testing purpose (e.g. for mocking, when you can't read as much
	/// as you like). However, it might be useful in release code as well. This stream can be used to limit a
	/// reading operation that will read data from a network stream which will be read by our XML parser. The
	/// parser should put a hard limit to the inout xml and make sure it doesn't exceed a validated size.
	/// When you construct it you pass the maxReadBytes (until getting an EOF - it's also true that it doesn't <= that value
	/// but since this value was provided for limiting a max attack from unwatned xml - it does make sue that it doesn't >
	/// that value.
	/// You can call <see cref="Drain"/> in the end and make sure that the max allowed number of bytes were read.
	/// You could also pass 0 in the ctor to make the stream empty (as if you have always EOF)
	/// </summary>
	public class EofAfterNumBytesReadStreamWrapper  :  StreamWrapper
	{
		/// <summary>
		/// Decreases by the bytes actually returned; once it reaches zero every read reports end of
		/// stream.
		/// </summary>
		private int _numAllowedBytesRemaining;
		private readonly int _maxReadBytes;

		public EofAfterNumBytesReadStreamWrapper(Stream streamToWrap, int maxAllowedReadBytes)
			: base(streamToWrap)
		{
			_maxReadBytes = maxAllowedReadBytes;
			_numAllowedBytesRemaining = maxAllowedReadBytes;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Never asks the inner stream for more than the budget allows; with 10 bytes left and
			// count 4096, only 10 are requested.
			int toReadNow = Math.Min(_numAllowedBytesRemaining, count);
			// A zero or negative limit passed to the constructor gives an empty stream.
			if (toReadNow <= 0)
				return 0;
			else
			{
				int readNow = base.Read(buffer, offset, toReadNow);
				_numAllowedBytesRemaining -= readNow;
				return readNow;
			}
		}

		public override int ReadByte()
		{
			if (_numAllowedBytesRemaining > 0)
			{
				int readNow = base.ReadByte();
				// End of stream (-1) uses none of the budget.
				if (readNow > -1)
					_numAllowedBytesRemaining--;
				return readNow;
			}
			else
			{
				return -1;
			}
		}

		public override long Length
		{
			get
			{
				// We need to return the min between _maxReadBytes and the actual Length
				// If the innner stream is seekable (i.e. it has a length) - return the min, otherwise
				// just return _maxReadBytes

				if (base.CanSeek)
				{
					long actualLength = base.Length;
					// The reported length is capped at the limit; a 5000-byte stream with a limit
					// of 1000 reports 1000.
					return Math.Min((long)_maxReadBytes, actualLength);
				}
				else
				{
					return _maxReadBytes;
				}
			}
		}

		/// <summary>
		/// Make sure that including succeeding call to Read, the total number of bytes maximum number of bytes is read. Useful if 
		/// you perform read to rest of the xml yourselves and you want to make su this hasn't exceed a limited size.
		/// </summary>
		public void Drain()
		{
			if (_numAllowedBytesRemaining > 0) // Only drain if necessary)
			{
				// This is a simple streaming coding practice to copy some stream (which you know might be very very long) to 
				// a stream "/dev/null"
				StreamExtensions.CopyTo(this, Stream.Null, 102400, _numAllowedBytesRemaining);
				_numAllowedBytesRemaining = 0;
			}
		}
	}
}
