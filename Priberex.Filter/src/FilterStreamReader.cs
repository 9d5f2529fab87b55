using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using EPocalipse.IFilter;

using Priberex.IO;
using Priberex.Merced.Utilities;

namespace Priberex.Filter
{
	/// <summary>
	/// Extract plain text from a stream, using <see cref="IFilter"/>.
	/// </summary>
	/// <remarks>Any <see cref="System.Exception"/> encountered <i>except for</i>
	/// <see cref="PartiallyInitializedException"/>.
	/// may throw out to the caller.  <see cref="PartiallyInitializedException"/> can
	/// occur if <see cref="IFilter.Init"/> fails, but the <see cref="IFilter"/> is an
	/// <see cref="IPersistStream"/> instance, and Load(<see cref="IStream"/>) was called.
	/// making any future call attempts on the <see cref="IFilter"/> elicit an exception.
	/// This condition can occur if a virus scanner scans the stream Init inspects, but
	/// not the one that the <see cref="IFilter"/> uses in the subsequent extraction
	/// calls.</remarks>
	public class FilterStreamReader : FilterReader
	{
		#region Methods

		/// <summary>
		/// Return true if we could create a <see cref="FilterReader"/> for the specified
		/// extension type.
		/// </summary>
		/// <param name="fileStream">
		/// The <see cref="Stream"/> to inspect and which this class wraps.
		/// </param>
		/// <param name="fileExtension">
		/// The extension of the file that this stream is coming from.
		/// This method is expected to properly handle the leading "." in the extension,
		/// whether one is passed in or not. 
		/// I am <b>not</b> expecting a very long extension param here, like ".whizbang".
		/// </param>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static bool TryCreate( Stream fileStream, string fileExtension, out FilterStreamReader reader )
		{
			// The stream is tried first so no temp file is written when the filter can load from
			// an IStream. Its position is kept, so the fallback copies the stream from there.
			long startPosition = fileStream.CanSeek ? fileStream.Position : 0;
			IFilter iFilter = LoadAndInitializeIFilter( fileStream, fileExtension );
			if ( iFilter != null )
			{
				reader = new FilterStreamReader( iFilter, null );
				return true;
			}
			//
			// couldn't filter directly, fall back to the temp file approach
			//
			string oldTempfile = System.IO.Path.GetTempFileName();
			// The extension is appended because the filter is chosen by file extension, and
			// GetTempFileName always ends in ".tmp"; "pdf" and ".pdf" both give ".tmp.pdf".
			string tempfileWithExtension = oldTempfile + ( fileExtension.StartsWith( "." ) ? "" : "." ) + fileExtension;
			// The move keeps the file that GetTempFileName reserved, so no other caller can get
			// the same base name.
			System.IO.File.Move( oldTempfile, tempfileWithExtension );
			using ( FileStream tempFile = System.IO.File.OpenWrite( tempfileWithExtension ) )
			{
				// Copies from where the stream stood before the first attempt, which may have moved
				// it.
				if ( fileStream.CanSeek )
				{
					fileStream.Position = startPosition;
				}
				StreamExtensions.CopyTo( fileStream, tempFile, 100 * 1024 );
			}
			iFilter = FilterLoader.LoadAndInitializeIFilter( tempfileWithExtension );
			if ( iFilter != null )
			{
				// The reader takes the temp path so Dispose deletes the file; on the false path
				// below it is deleted here.
				reader = new FilterStreamReader( iFilter, tempfileWithExtension );
				return true;
			}
			System.IO.File.Delete( tempfileWithExtension );
			reader = null;
			return false;
		}

		#endregion Methods

		#region Properties

		/// <summary>
		/// True if the FilterReader required an implicit temp file to be created for interactions
		/// with the IFilter.  This method is expected to allow the caller to determine which call
		/// to make (FilterReader.TryCreate or FilterStreamReader.TryCreate), from a call-site selection
		/// perspective.  This is useful because of the ability for TryCreate to shunt off to temp
		/// files--as people get used to the behavior, doing the wrong thing may cause undue
		/// ramifications.
		/// </summary>
		public bool HasImplicitTempFile
		{
			get
			{
				return _tempFileName != null;
			}
		}

		#endregion Properties

		#region Fields

		private string _tempFileName;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Finalizes an instance of the <see cref="FilterStreamReader"/> class.
		/// </summary>
		~FilterStreamReader()
		{
			Dispose( false );
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="FilterStreamReader"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// Runs from the finalizer as well, so the temp file is deleted even when the reader is
			// never disposed; clearing the name makes a second call do nothing.
			if ( !String.IsNullOrEmpty( _tempFileName ) )
			{
				File.Delete( _tempFileName );
				LogUtilities.LogMethodInfo( String.Format( "Deleted {0}", _tempFileName ) );
				_tempFileName = null;
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterStreamReader"/> class.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="tempFile"></param>
		protected FilterStreamReader( IFilter filter, string tempFile )
			: base( filter )
		{
			_tempFileName = tempFile;
		}
		#endregion Constructors

		#region Methods
		private static IFilter LoadAndInitializeIFilter( Stream theStream, string extension )
		{
			IFilter iFilter = FilterLoader.LoadIFilter( extension );
			if ( iFilter != null )
			{
				// Only filters that can load from an IStream are usable here; any other filter is
				// released and null is returned so the caller falls back to a file.
				IPersistStream persistStream = iFilter as IPersistStream;
				if ( persistStream != null )
				{
					try
					{
						persistStream.Load( new StreamToIStreamWrapper( theStream ) );
						IFILTER_FLAGS flags;
						IFILTER_INIT initFlags = IFILTER_INIT.CANON_PARAGRAPHS
							| IFILTER_INIT.HARD_LINE_BREAKS
							| IFILTER_INIT.CANON_HYPHENS
							| IFILTER_INIT.CANON_SPACES
							| IFILTER_INIT.APPLY_INDEX_ATTRIBUTES
							| IFILTER_INIT.FILTER_OWNED_VALUE_OK;
						// A return code other than S_OK falls through to release the filter and
						// return null, which triggers the temp file fallback rather than an
						// exception.
						if ( iFilter.Init( initFlags, 0, IntPtr.Zero, out flags ) == IFilterReturnCode.S_OK )
						{
							return iFilter;
						}
					}
					catch ( Exception ex )
					{
						// After Load succeeded the filter may be half initialised, so it is
						// released and the failure is reported as PartiallyInitializedException
						// instead of falling back.
						ComUtilities.ReleaseComObject( iFilter );
						throw new PartiallyInitializedException( String.Format( "Filter for [{0}] exists, "
							+ "but failed to initialize for current stream", extension ), ex );
					}
				}
				ComUtilities.ReleaseComObject( iFilter );
			}
			return null;
		}

		#endregion Methods
	}
}
