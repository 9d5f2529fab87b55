// Stand-in for Windows' plain-text IFilter, which EPocalipse.IFilter loads for .txt files: loads a
// file (IPersistFile) or a stream (IPersistStream) and gives back its text.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace EPocalipse.IFilter
{
	internal class PlainTextFilter : IFilter, IPersistStream, IPersistFile
	{
		private string _fileName;
		private IStream _stream;
		private string _text;
		private int _position;

		public void Load( string pszFileName, int dwMode )
		{
			_fileName = pszFileName;
		}

		public void Load( IStream pStm )
		{
			_stream = pStm;
		}

		public IFilterReturnCode Init( IFILTER_INIT grfFlags, int cAttributes, IntPtr aAttributes, out IFILTER_FLAGS pdwFlags )
		{
			pdwFlags = 0;
			Stream source = _fileName != null ? (Stream)File.OpenRead( _fileName ) : new MemoryStream( ReadAll( _stream ) );
			// A byte order mark chooses the encoding; without one the text is read as UTF-8.
			using ( var reader = new StreamReader( source, Encoding.UTF8, true ) )
			{
				_text = reader.ReadToEnd();
			}
			_position = 0;
			return IFilterReturnCode.S_OK;
		}

		public IFilterReturnCode GetText( ref int pcwcBuffer, char[] awcBuffer )
		{
			int count = Math.Min( pcwcBuffer, _text.Length - _position );
			pcwcBuffer = count;
			if ( count <= 0 )
			{
				return IFilterReturnCode.FILTER_E_NO_MORE_TEXT;
			}
			_text.CopyTo( _position, awcBuffer, 0, count );
			_position += count;
			return IFilterReturnCode.S_OK;
		}

		private static byte[] ReadAll( IStream stream )
		{
			var bytes = new MemoryStream();
			var buffer = new byte[64 * 1024];
			IntPtr pcbRead = Marshal.AllocHGlobal( sizeof( int ) );
			try
			{
				int read;
				do
				{
					stream.Read( buffer, buffer.Length, pcbRead );
					read = Marshal.ReadInt32( pcbRead );
					bytes.Write( buffer, 0, read );
				} while ( read > 0 );
			}
			finally
			{
				Marshal.FreeHGlobal( pcbRead );
			}
			return bytes.ToArray();
		}

		public void GetCurFile( out string ppszFileName )
		{
			ppszFileName = _fileName;
		}

		public int IsDirty()
		{
			return 1; // S_FALSE: a filter never changes its document
		}

		public void GetClassID( out Guid pClassID )
		{
			throw new NotSupportedException();
		}

		public void Save( string pszFileName, bool fRemember )
		{
			throw new NotSupportedException();
		}

		public void SaveCompleted( string pszFileName )
		{
			throw new NotSupportedException();
		}
	}
}
