using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using EPocalipse.IFilter;

using Priberex.Host;
using Priberex.IO;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Filter
{
	/// <summary>
	/// Provides access to plain text within documents through an out of process client.
	/// </summary>
	public class FilterClient : Client
	{
		#region Methods

		/// <summary>
		/// Determine whether a set of provided extensions can be filtered properly and if they can,
		/// whether they require a file or a stream based operation.
		/// </summary>
		/// <param name="extensions">The set of extensions to to check.</param>
		/// <returns>A dictionary populated with the appropriate filter mode, if any, for each extension.</returns>
		public static Dictionary<string, FilterMode> GetFilterModes( IEnumerable<string> extensions )
		{
			// Extensions with no filter get FilterMode.None; an extension listed twice simply
			// overwrites its earlier entry.
			Dictionary<string, FilterMode> dict = new Dictionary<string, FilterMode>();
			IFilter filter;
			FilterMode mode = FilterMode.None;
			foreach ( string extension in extensions )
			{
				mode = FilterMode.None;
				filter = null;
				try
				{
					filter = FilterLoader.LoadIFilter( extension );
					// A filter may support both interfaces, so the flags are combined rather than
					// chosen.
					if ( filter is System.Runtime.InteropServices.ComTypes.IPersistFile )
					{
						mode |= FilterMode.File;
					}
					if ( filter is IPersistStream )
					{
						mode |= FilterMode.Stream;
					}
					dict[extension] = mode;
				}
				finally
				{
					// Released in finally so a COM reference is not held if a type check throws.
					if ( filter != null )
					{
						ComUtilities.ReleaseComObject( filter );
					}
				}
			}
			return dict;
		}

		#endregion Methods

		#region Fields

		private static readonly HashSet<string> __inProcFilteredExtensions;

		public const int DefaultExecutionTimeoutMilliseconds = 60000;

		private readonly object _guard = new object();
		private readonly Dictionary<string, bool> _hasIFilter = new Dictionary<string, bool>();
		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterClient"/> class.
		/// </summary>
		public FilterClient()
			: base( @"Priberex.Filter.Host.x86.exe", DefaultExecutionTimeoutMilliseconds )
		{ }
		#endregion Constructors

		#region Enums

		[Flags]
		public enum FilterMode
		{
			None = 0,
			File = 1,
			Stream = 2
		}

		#endregion Enums

		public string Filter( Stream theStream, string extension, out bool hasIFilter, Action<string> errorAction )
		{
			// The public overload always forces in-process filtering, so ShouldFilterInProcess and
			// the helper path are reached only through the five-argument overload.
			return Filter( theStream, extension, out hasIFilter, errorAction, true );
		}

		// This parameterized version of Filter() is for testing due to COM apartment issues when run asynchronously.
		// The TestRunnerServiceManager always runs on the main thread, which is the UI thread; however,
		// the TestRunnerInterface runs asynchronously on a background thread, which causes us to be unable to
		// retrieve a "UI Thread" enabled Priberex.Filter.Host.x86.exe.
		public string Filter( Stream theStream, string extension, out bool hasIFilter, Action<string> errorAction, bool forceInProcess )
		{
			string outText = null;
			string normalizedExtension = FileUtilities.NormalizeExtension( extension );
			hasIFilter = false;
			// Skips extensions already recorded as having no filter; extensions not seen yet, or
			// known to have one, are always tried.
			if ( ShouldAttemptFilter( normalizedExtension ) )
			{
				if ( forceInProcess || ShouldFilterInProcess( normalizedExtension ) )
				{
					outText = FilterInProcess( theStream, normalizedExtension, out hasIFilter, errorAction );
				}
				else
				{
					outText = FilterOutOfProcess( theStream, normalizedExtension, out hasIFilter, errorAction );
				}
			}
			return outText;
		}

		private string FilterOutOfProcess( Stream theStream, string normalizedExtension,
			out bool hasIFilter, Action<string> errorAction )
		{
			string outText = null;
			string tempFileName = null;
			try
			{
				string oldTempFilename = System.IO.Path.GetTempFileName();
				// The normalized extension is appended so the helper process picks the filter by
				// extension.
				tempFileName = oldTempFilename + normalizedExtension;
				File.Move( oldTempFilename, tempFileName );
				using ( FileStream tempFile = File.OpenWrite( tempFileName ) )
				{
					StreamExtensions.CopyTo( theStream, tempFile, 1024 * 1024 );
				}
				XElement request = new XElement( FilterModel.RequestElement,
					new XElement( FilterModel.DocPathElement, tempFileName ) );
				// The helper gets the file path only, so the file must stay on disk until Execute
				// returns; it is deleted in finally.
				XElement response = Execute( request );
				outText = ProcessResponse( normalizedExtension, response, out hasIFilter, errorAction );
			}
			finally
			{
				// Guarded because GetTempFileName or the move may throw before a name is set.
				if ( !string.IsNullOrEmpty( tempFileName ) )
				{
					File.Delete( tempFileName );
					LogUtilities.LogMethodInfo( String.Format( "Deleted {0}", tempFileName ) );
				}
			}
			return outText;
		}

		private string FilterInProcess( Stream theStream, string normalizedExtension, out bool hasIFilter, Action<string> errorAction )
		{
			string text = null;
			hasIFilter = false;
			try
			{
				bool internalHasIFilter = false;
				Exception filterException = null;
				Action processStream = () =>
				{
					try
					{
						FilterStreamReader fsr;
						if ( FilterStreamReader.TryCreate( theStream, normalizedExtension, out fsr ) )
						{
							using ( fsr )
							{
								text = fsr.ReadToEnd();
							}
							internalHasIFilter = true;
							UpdateHasIFilter( normalizedExtension, true );
						}
						else
						{
							UpdateHasIFilter( normalizedExtension, false );
						}
					}
					catch ( Exception ex )
					{
						filterException = ex;
					}
				};
				// On the UI thread the filter runs on an STA queue thread; after a failure it is
				// retried once on a normal priority thread, and the same stream is read again from
				// wherever the first attempt left it.
				if ( UserInterfaceThread.IsCurrent )
				{
					StaThreadPoolEx.ExecuteSynchronouslyOnQueueThread( processStream );
					//If we encountered a filter exception, clear it and retry on a normal priority queue thread
					if ( filterException != null )
					{
						filterException = null;
						ThreadPoolEx.ExecuteSynchronouslyOnNormalPriorityQueueThread( processStream );
					}
				}
				else
				{
					//We're not on the UI thread, so we don't need to move to a background thread
					processStream();
				}
				// Rethrown here so both paths report through the catch blocks below.
				if ( filterException != null )
				{
					throw filterException;
				}
				hasIFilter = internalHasIFilter;
			}
			catch ( PartiallyInitializedException pie )
			{
				// A filter exists but failed on this stream, so it is reported as present and the
				// extension is not marked as lacking one.
				hasIFilter = true;
				string msg = FilterModel.FormatExceptionAsString( pie, FilterModel.Mode.InProcess );

				// The in-process path calls errorAction without a null check, unlike
				// ProcessResponse.
				errorAction( msg );
			}
			catch ( Exception ex )
			{
				string msg = FilterModel.FormatExceptionAsString( ex, FilterModel.Mode.InProcess );
				errorAction( msg );
			}
			return text;
		}

		private void UpdateHasIFilter( string normalizedExtension, bool hasIFilter )
		{
			lock ( _guard )
			{
				_hasIFilter[normalizedExtension] = hasIFilter;
			}
		}

		private bool ShouldFilterInProcess( string normalizedExtension )
		{
			return __inProcFilteredExtensions.Contains( normalizedExtension );
		}

		private string ProcessResponse( string normalizedExtension, XElement response, out bool hasIFilter, Action<string> errorAction )
		{
			string outText = null;
			hasIFilter = false;
			// An exception response leaves hasIFilter false and does not update the cache, so the
			// extension will be tried again next time.
			XElement exceptionElement = response.Element( FilterModel.ExceptionElement );
			if ( exceptionElement != null )
			{
				if ( errorAction != null )
				{
					errorAction( exceptionElement.Value );
				}
			}
			else
			{
				XElement noIFilterElement = response.Element( FilterModel.NoIFilterElement );
				if ( noIFilterElement != null )
				{
					UpdateHasIFilter( normalizedExtension, false );
				}
				else
				{
					hasIFilter = true;
					UpdateHasIFilter( normalizedExtension, true );
					XElement filteredTextElement = response.Element( FilterModel.FilteredTextElement );
					// When a filter exists but no text element came back, the result is null
					// rather than an empty string.
					if ( filteredTextElement != null )//didn't get an exception (though we did get an empty string response)
					{
						outText = filteredTextElement.Value;
					}
				}
			}
			return outText;
		}

		private bool ShouldAttemptFilter( string extension )
		{
			bool shouldAttemptFilter = true;
			lock ( _guard )
			{
				bool knownStatus = false;
				// Only a recorded false stops the attempt; a missing entry means unknown and is
				// tried.
				if ( _hasIFilter.TryGetValue( extension, out knownStatus ) && !knownStatus )
				{
					shouldAttemptFilter = false;
				}
			}
			return shouldAttemptFilter;
		}

		static FilterClient()
		{
			__inProcFilteredExtensions = new HashSet<string>();
			// Normalized the same way as lookups, so ".pdf" matches whatever form
			// NormalizeExtension produces.
			__inProcFilteredExtensions.Add( FileUtilities.NormalizeExtension( ".pdf" ) );
		}
	}
}
