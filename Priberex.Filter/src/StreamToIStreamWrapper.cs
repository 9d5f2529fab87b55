using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Priberex.Filter
{
	// NOTE: This class provides read-only access to the underlying stream.

	/// <summary>
	/// Provide an <see cref="IStream"/> interface to a <see cref="Stream"/>.
	/// </summary>
	public class StreamToIStreamWrapper : IStream
	{
		#region Fields

		/// <summary>
		/// Every call reads or seeks this stream directly, so the COM caller and any other holder
		/// share one position; the wrapper never disposes it.
		/// </summary>
		private readonly Stream _wrappedStream;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Wrap a stream, allowing it to appear as an IStream.
		/// </summary>
		/// <param name="streamToWrap">The <see cref="Stream"/> to wrap.</param>
		public StreamToIStreamWrapper( Stream streamToWrap )
		{
			// Fails fast here so a null stream surfaces at construction rather than later inside a
			// COM call from the filter.
			if ( streamToWrap == null )
			{
				throw new ArgumentNullException( "streamToWrap" );
			}
			_wrappedStream = streamToWrap;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Create a new empty <see cref="IStream"/> object, which will have its seek 
		/// pointer initialized to the beginning of the stream.
		/// </summary>
		/// <param name="ppstm">The stream to clone.</param>
		public void Clone( out IStream ppstm )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Close the stream and release system resources allocated to a file. This effectively
		/// releases the stream.
		/// </summary>
		/// <param name="grfCommitFlags">ignored.</param>
		public void Commit( int grfCommitFlags )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Copy the stream contents to another <see cref="IStream"/>.
		/// </summary>
		/// <param name="pstm">The stream to copy to.</param>
		/// <param name="cb">The number of bytes to copy.</param>
		/// <param name="pcbRead">The number of bytes read from the source stream.</param>
		/// <param name="pcbWritten">The number of bytes written to the destination stream.</param>
		public void CopyTo( IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Restricts access to a range of bytes in a stream.
		/// </summary>
		/// <param name="libOffset">The offset from the beginning of the stream where the range begins.</param>
		/// <param name="cb">The length of the range, in bytes.</param>
		/// <param name="dwLockType">
		/// The requested restrictions on accessing the range
		/// ( LOCK_EXCLUSIVE = 0x1, LOCK_ONLY_ONCE = 0x4, LOCK_WRITE = 0x2 ).
		/// </param>
		public void LockRegion( long libOffset, long cb, int dwLockType )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Read data from the stream.
		/// </summary>
		/// <param name="pv">The buffer that is to receive the data.</param>
		/// <param name="cb">the number of bytes to read from the stream.</param>
		/// <param name="pcbRead">IntPtr to a 32-bit (System.Int32) variable that receives the number of bytes actually read. This may be different from the number of bytes requested.</param>
		public void Read( byte[] pv, int cb, IntPtr pcbRead )
		{
			// Reads into the start of the caller's buffer; a short read, including zero at end of
			// stream, is reported through pcbRead rather than as an error.
			int read = _wrappedStream.Read( pv, 0, cb );
			// COM lets the caller pass a null pointer when it does not want the count, so the
			// write is skipped in that case.
			if ( pcbRead != IntPtr.Zero )
			{
				Marshal.WriteInt32( pcbRead, read );
			}
		}

		/// <summary>
		/// Discards all changes that have been made to a transacted stream since the last
		/// <see cref="Commit(int)"/> call.
		/// </summary>
		public void Revert()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Change the seek pointer to a new location relative to the beginning of the stream,
		/// to the end of the stream, or to the current seek pointer.
		/// </summary>
		/// <param name="dlibMove">The displacement to be added to the location indicated by the dwOrigin parameter.</param>
		/// <param name="dwOrigin">The origin of the seek.</param>
		/// <param name="plibNewPosition">pointer to a location to write the new seek pointer value.</param>
		public void Seek( long dlibMove, int dwOrigin, IntPtr plibNewPosition )
		{
			// The cast relies on STREAM_SEEK_SET, CUR and END being 0, 1 and 2, the same values as
			// SeekOrigin.Begin, Current and End.
			long pos = _wrappedStream.Seek( dlibMove, (SeekOrigin)dwOrigin );
			// The new position is written as a 64-bit value because the COM signature declares it
			// as a ULARGE_INTEGER.
			if ( plibNewPosition != IntPtr.Zero )
			{
				Marshal.WriteInt64( plibNewPosition, pos );
			}
		}

		/// <summary>
		/// Change the size of the stream object.
		/// </summary>
		/// <param name="libNewSize">The new size of the stream as a number of bytes.</param>
		public void SetSize( long libNewSize )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Retrieve the STATSTG structure for this stream.
		/// </summary>
		/// <param name="pstatstg"></param>
		/// <param name="grfStatFlag">ignored.</param>
		public void Stat( out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag )
		{
			// Only type, lock support and size are filled in; name, times and other members stay
			// at their defaults.
			pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
			pstatstg.type = 2;// STGTY_STREAM
			pstatstg.grfLocksSupported = 0;
			// Length throws for streams that cannot seek, so Stat only works on seekable streams.
			pstatstg.cbSize = _wrappedStream.Length;
		}

		/// <summary>
		/// Removes the access restriction on a range of bytes previously restricted with the
		/// <see cref="LockRegion"/> method.
		/// </summary>
		/// <param name="libOffset">The offset from the beginning of the stream where the range begins.</param>
		/// <param name="cb">The length of the range, in bytes.</param>
		/// <param name="dwLockType">
		/// The requested restrictions on accessing the range
		/// (LOCK_EXCLUSIVE = 0x1, LOCK_ONLY_ONCE = 0x4, LOCK_WRITE = 0x2 ).
		/// </param>
		public void UnlockRegion( long libOffset, long cb, int dwLockType )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Writes a specified number of bytes into the stream object starting at the current seek pointer.
		/// </summary>
		/// <param name="pv">The buffer from which this method copies the data.</param>
		/// <param name="cb">number of bytes (4byte uint) to write to the stream.</param>
		/// <param name="pcbWritten">IntPtr to a ULONG variable that receives the actual number of bytes written.</param>
		public void Write( Byte[] pv, int cb, IntPtr pcbWritten )
		{
			throw new NotImplementedException();
		}

		#endregion Methods
	}
}
