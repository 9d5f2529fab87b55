// Stand-in for EPocalipse.IFilter: the COM IFilter and IPersistStream interfaces and the IFilter
// flag and return-code values, with the members that Priberex.Filter and this stand-in call.
using System;
using System.Runtime.InteropServices.ComTypes;

namespace EPocalipse.IFilter
{
	/// <summary>
	/// Extracts the text of a document that was loaded through IPersistFile or IPersistStream.
	/// </summary>
	public interface IFilter
	{
		IFilterReturnCode Init( IFILTER_INIT grfFlags, int cAttributes, IntPtr aAttributes, out IFILTER_FLAGS pdwFlags );

		/// <summary>
		/// Copies up to pcwcBuffer characters of the text into awcBuffer and sets pcwcBuffer to the
		/// number copied; FILTER_E_NO_MORE_TEXT once all of it was read.
		/// </summary>
		IFilterReturnCode GetText( ref int pcwcBuffer, char[] awcBuffer );
	}

	public interface IPersistStream
	{
		void Load( IStream pStm );
	}

	[Flags]
	public enum IFILTER_INIT
	{
		CANON_PARAGRAPHS = 1,
		HARD_LINE_BREAKS = 2,
		CANON_HYPHENS = 4,
		CANON_SPACES = 8,
		APPLY_INDEX_ATTRIBUTES = 16,
		FILTER_OWNED_VALUE_OK = 512
	}

	[Flags]
	public enum IFILTER_FLAGS
	{
	}

	public enum IFilterReturnCode : uint
	{
		S_OK = 0,
		FILTER_E_NO_MORE_TEXT = 0x80041701
	}
}
