// Stand-in for EPocalipse.IFilter.FilterReader: a TextReader over the text an IFilter extracts.
using System;
using System.IO;

namespace EPocalipse.IFilter
{
	public class FilterReader : TextReader
	{
		private readonly IFilter _filter;

		protected FilterReader( IFilter filter )
		{
			_filter = filter;
		}

		/// <summary>
		/// True with a reader when the file's type has a filter that accepted the file.
		/// </summary>
		public static bool TryCreate( string fileName, out FilterReader reader )
		{
			IFilter filter = FilterLoader.LoadAndInitializeIFilter( fileName );
			reader = filter != null ? new FilterReader( filter ) : null;
			return reader != null;
		}

		public override int Read( char[] buffer, int index, int count )
		{
			char[] text = new char[count];
			int read = count;
			if ( _filter.GetText( ref read, text ) != IFilterReturnCode.S_OK )
			{
				return 0;
			}
			Array.Copy( text, 0, buffer, index, read );
			return read;
		}
	}
}
