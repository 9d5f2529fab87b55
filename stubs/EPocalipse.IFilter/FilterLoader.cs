// Stand-in for EPocalipse.IFilter.FilterLoader: finds the IFilter for a file type. Windows has one
// per registered type; here only plain-text files have one (PlainTextFilter), every other type gets
// none, as on Windows for a type with no IFilter installed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace EPocalipse.IFilter
{
	public static class FilterLoader
	{
		private static readonly HashSet<string> __plainTextExtensions =
			new HashSet<string>( StringComparer.OrdinalIgnoreCase ) { ".txt", ".text", ".log" };

		/// <summary>
		/// Returns a new, not yet loaded filter for the extension (with or without its dot), or null.
		/// </summary>
		public static IFilter LoadIFilter( string extension )
		{
			if ( !extension.StartsWith( "." ) )
			{
				extension = "." + extension;
			}
			return __plainTextExtensions.Contains( extension ) ? new PlainTextFilter() : null;
		}

		/// <summary>
		/// Returns the filter for the file's extension, loaded with the file and initialized, or null.
		/// </summary>
		public static IFilter LoadAndInitializeIFilter( string fileName )
		{
			IFilter filter = LoadIFilter( Path.GetExtension( fileName ) );
			if ( filter == null )
			{
				return null;
			}
			( (IPersistFile)filter ).Load( fileName, 0 );
			IFILTER_FLAGS flags;
			return filter.Init( 0, 0, IntPtr.Zero, out flags ) == IFilterReturnCode.S_OK ? filter : null;
		}

		/// <summary>
		/// Windows unloads the filter DLLs here; this stand-in loads none.
		/// </summary>
		public static void ReleaseDlls()
		{
		}
	}
}
