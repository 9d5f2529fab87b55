using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Priberex.Host;
using Priberex.IO;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Filter
{
	public class MultiFilterClient : IDisposable
	{
		#region Types

		/// <summary>
		/// Client for the 32- or 64-bit helper, used as the second worker in MultiplexedFilter.
		/// </summary>
		private class MultiClient : Client, IFilterImpl
		{
			public MultiClient( string processName )
				: base( processName )
			{}

			public string Filter( Stream theStream, string normalizedExtension,
				out bool hasIFilter, Action<string,Exception> errorAction )
			{
				string text = null;
				hasIFilter = false;

				// Always returns null with hasIFilter false, so this worker never supplies a
				// result in MultiplexedFilter.
				return text;
			}
		}

		public enum HandlingMode
		{
			Unknown,
			None,
			Blacklisted,
			InProc,
			OutOfProc
		}

		#endregion

		#region Methods

		public MultiFilterClient()
			:this( DefaultTimeout, Path.GetTempPath() )
		{}

		public MultiFilterClient( TimeSpan timeout, string tempDirectory )
		{
			_is64BitOs = OsBitnessUtilities.Is64BitOperatingSystem();
			_is64BitProcess = OsBitnessUtilities.Is64BitProcess();

			Timeout = timeout;
			TempDirectory = tempDirectory;
		}

		public TimeSpan Timeout
		{
			get;
			private set;
		}

		public string TempDirectory
		{
			get;
			private set;
		}

		public string Filter( Stream theStream, string extension,
			out HandlingMode mode, Action<string,Exception> errorAction )
		{
			string text = null;
			string normalizedExtension = FileUtilities.NormalizeExtension( extension );

			// Support is kept in a static tracker, so a mode learned by one instance applies to
			// all of them.
			mode = __supportTracker.GetSupport( normalizedExtension );

			bool hasIFilter = false;
			switch ( mode )
			{
				case HandlingMode.InProc:
					text = __filterImpl.Filter( theStream, normalizedExtension, out hasIFilter, errorAction );
					break;

				case HandlingMode.OutOfProc:
					text = ExternalFilterClient.Filter( theStream, normalizedExtension, out hasIFilter, errorAction );
					break;

				case HandlingMode.None:
					break;

				case HandlingMode.Blacklisted:
					break;

				default:
					// Unknown is the default when the tracker has no entry; the mode found is
					// written back for later calls.
					text = UnknownModeFilter( theStream, normalizedExtension, out mode, errorAction );
					break;
			}

			return text;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Both trackers are static and shared by every instance; temp files and the helper client
		/// belong to each instance.
		/// </summary>
		private static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes( 1 );
		private static readonly IFilterImpl __filterImpl = new FilterImpl();
		private static readonly FilterSupportTracker __supportTracker = new FilterSupportTracker();

		private int _hasDiposeEverStarted;
		private volatile bool _isDisposed;
		private MultiClient _externalFilterClient;
		private readonly object _externalFilterClientGuard = new object();
		private readonly bool _is64BitOs;
		private readonly bool _is64BitProcess;
		private readonly HashSet<string> _tempFiles = new HashSet<string>();
		private readonly object _tempFilesGuard = new object();

		private const string ExternalFilterProcessName32Bit = @"Priberex.Filter.Host.x86.exe";
		private const string ExternalFilterProcessName64Bit = @"Priberex.Filter.Host.x64.exe";

		#endregion

		#region IDisposeable, Dispose Pattern

		/// <summary>
		/// Dispose the client.
		/// </summary>
		public void Dispose()
		{
			// Only the first call, whether Dispose or finalizer, runs cleanup; the exchange makes
			// the rest do nothing.
			if ( Interlocked.Exchange( ref _hasDiposeEverStarted, 1 ) == 0 )
			{
				_isDisposed = true;
				GC.SuppressFinalize( this );
				Dispose( true );
			}
		}
		/// <summary>
		/// Protected virtual Dispose(bool), which implements the Dispose pattern and
		/// provides a virtual method for sub-class implementers.
		/// </summary>
		/// <remarks>NOTE: All sub-class "lowest derived type" implementations *must*
		/// protect themselves against multiple execution. The reason for this contract
		/// is that it can be difficult to determine a specific sub-class instance's
		/// complete filiation upon garbage collection, particularly during process shutdown.</remarks>
		/// <param name="isDisposing">
		/// True if the Dispose method was invoked (and the class has not been <see cref="Dispose()"/>'d),
		/// False if the finalizer, <see cref="M:Object.Finalize()"/>, has been invoked</param>
		protected virtual void Dispose( bool isDisposing )
		{
			// From the finalizer this still disposes the helper client and deletes files, but logs
			// only when disposing.
			lock ( _externalFilterClientGuard )
			{
				if ( _externalFilterClient != null )
				{
					_externalFilterClient.Dispose();
					_externalFilterClient = null;
				}
			}

			lock ( _tempFilesGuard )
			{
				foreach ( string file in _tempFiles )
				{
					try
					{
						if ( isDisposing )
						{
							LogUtilities.LogMethodInfo( String.Format( "Deleting... [{0}]", file ) );
						}
						File.Delete( file );
					}
					catch ( Exception ex )
					{
						if ( isDisposing )
						{
							LogUtilities.LogMethodInfo( String.Format( "Delete failed for [{0}].  Exception: {1} {2}",
								file, ex.Message, ex.StackTrace ) );
						}
					}
				}
				// Cleared even when a delete failed, so that file is not retried.
				_tempFiles.Clear();
			}
		}

		/// <summary>
		/// Check for disposed instance.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		/// If in the disposed state.
		/// </exception>
		protected void CheckDisposed()
		{
			if ( _isDisposed )
			{
				throw new ObjectDisposedException( GetType().Name );
			}
		}

		/// <summary>
		/// True, if the instance is in the disposed state.
		/// </summary>
		protected bool IsDisposed
		{
			get
			{
				return _isDisposed;
			}
		}

		/// <summary>
		/// MultiFilterClient Finalizer, releases unmanaged resources associated
		/// specifically with an instance of this class.
		/// </summary>
		~MultiFilterClient()
		{
			if ( Interlocked.Exchange( ref _hasDiposeEverStarted, 1 ) == 0 )
			{
				_isDisposed = true;
				Dispose( false );
			}
		}

		#endregion

		#region Private Instance Methods

		private class FilterSupportTracker
		{
			#region Methods

			public HandlingMode GetSupport( string extension )
			{
				HandlingMode mode = HandlingMode.Unknown;
				lock ( _filterSupportGuard )
				{
					// TryGetValue sets mode to default(HandlingMode) on a miss, which is Unknown
					// as the first member.
					_filterSupport.TryGetValue( extension, out mode );
				}
				return mode;
			}

			public void SetSupport( string extension, HandlingMode mode )
			{
				lock ( _filterSupportGuard )
				{
					_filterSupport[extension] = mode;
				}
			}

			public void Blacklist( string extension )
			{
				lock ( _filterSupportGuard )
				{
					_filterSupport[extension] = HandlingMode.Blacklisted;
				}
			}

			public void Blacklist( IEnumerable<string> extensions )
			{
				foreach ( string extension in extensions )
				{
					Blacklist( extension );
				}
			}

			#endregion

			#region Fields

			private readonly Dictionary<string, HandlingMode> _filterSupport = new Dictionary<string, HandlingMode>();
			private readonly object _filterSupportGuard = new object();

			#endregion
		}
		private string UnknownModeFilter( Stream theStream, string normalizedExtension,
			out HandlingMode mode, Action<string,Exception> errorAction )
		{
			string text = null;
			mode = HandlingMode.Unknown;

			bool hasIFilter = false;
			// A 32-bit OS has only one bitness, so the in-process filter alone decides the mode
			// and no helper is started.
			if ( !_is64BitOs )
			{
				text = __filterImpl.Filter( theStream, normalizedExtension, out hasIFilter, errorAction );
				if ( hasIFilter )
				{
					mode = HandlingMode.InProc;
				}
				else
				{
					mode = HandlingMode.None;
				}
			}
			else
			{
				text = MultiplexedFilter( theStream, normalizedExtension, out mode, errorAction );
			}

			__supportTracker.SetSupport( normalizedExtension, mode );

			return text;
		}

		private string MultiplexedFilter( Stream theStream, string normalizedExtension,
			out HandlingMode mode, Action<string,Exception> errorAction )
		{
			#region Setup

			mode = HandlingMode.Unknown;

			string filteredText = null;
			string intermediateText = null;
			IFilterImpl inProc = __filterImpl;
			IFilterImpl outOfProc = ExternalFilterClient;

			// ExternalFilterClient is null only on a 32-bit OS, where this method is not called,
			// so two workers normally run.
			int numWorkers = outOfProc != null ? 2 : 1;

			AutoResetEvent[] workCompletionEvents = new AutoResetEvent[numWorkers];
			for ( int i = 0; i < workCompletionEvents.Length; i++ )
			{
				workCompletionEvents[i] = new AutoResetEvent( false );
			}
			object workGuard = new object();
			HandlingMode workResultMode = HandlingMode.None;

			// Each worker opens its own read stream on this file, so they do not share one
			// position.
			string tempFileName = CopyStreamToTempFile( theStream );

			Action<HandlingMode, IFilterImpl, AutoResetEvent> executeRequest = delegate( HandlingMode thisMode, IFilterImpl filter, AutoResetEvent handle )
			{
				try
				{
					bool hasIFilter = false;
					using ( Stream fileStream = System.IO.File.OpenRead( tempFileName ) )
					{
						string text = filter.Filter( fileStream, normalizedExtension, out hasIFilter, errorAction );
						lock ( workGuard )
						{
							numWorkers--;
							if ( hasIFilter && workResultMode == HandlingMode.None )
							{
								workResultMode = HandlingMode.Unknown;
							}
							// The first worker to return non-empty text with a filter wins; later
							// results are dropped and workResultMode keeps the winner.
							if ( hasIFilter && string.IsNullOrEmpty( intermediateText ) && !string.IsNullOrEmpty( text ) )
							{
								intermediateText = text;
								workResultMode = thisMode;
							}
						}
					}
				}
				finally
				{
					// Set in finally so the waiter wakes even if a filter throws; the exception
					// itself goes to the thread pool.
					handle.Set();
				}
			};

			#endregion

			#region Execute

			ThreadPoolEx.QueueItem( () => executeRequest( HandlingMode.InProc, inProc, workCompletionEvents[0] ) );
			if ( outOfProc != null )
			{
				ThreadPoolEx.QueueItem( () => executeRequest( HandlingMode.OutOfProc, outOfProc, workCompletionEvents[1] ) );
			}

			DateTime start = DateTime.Now;
			TimeSpan delta = Timeout;
			int waitResult = 0;
			do
			{
				// Because events are auto reset, a worker already seen is not reported again; each
				// pass waits for a new completion.
				waitResult = WaitHandle.WaitAny( workCompletionEvents, delta );
				if ( WaitHandle.WaitTimeout == waitResult ) //timed out overall
				{
					break;
				}

				lock ( workGuard )
				{
					if ( !string.IsNullOrEmpty( intermediateText ) ) //someone has a winner
					{
						filteredText = intermediateText;
						break;
					}
					// Every worker finished without text, so waiting longer cannot help.
					if ( numWorkers < 1 ) //we've got nothing, and nobody will get anything
					{
						break;
					}
				}

				// The remaining time comes from the whole budget: with a one-minute timeout and 40
				// seconds spent, the next wait is 20 seconds.
				delta = Timeout - ( DateTime.Now - start );
			} while ( delta > TimeSpan.Zero );

			// If no worker has a filter, the mode is None and is cached, so the extension is not
			// filtered again; on timeout or empty text it stays Unknown and is tried again later.
			lock ( workGuard )
			{
				mode = ( filteredText == null && numWorkers > 0 ) ? HandlingMode.Unknown : workResultMode;
			}

			return filteredText;

			#endregion
		}

		#region Helper methods

		/// <summary>
		/// Copy a stream to a temporary file
		/// </summary>
		/// <param name="theStream">The stream to copy</param>
		/// <returns>The filename of the temporary file</returns>
		private string CopyStreamToTempFile( Stream theStream )
		{
			string tempFileName = null;
			try
			{
				do
				{
					// Random names are retried until unused, avoiding a clash with another file in
					// the same directory.
					tempFileName = Path.Combine( TempDirectory, Path.GetRandomFileName() );
				} while ( File.Exists( tempFileName ) );
				using ( Stream tempFile = File.OpenWrite( tempFileName ) )
				{
					/*
					 * Note: This value has been empirically determined. Raising it a little can help performance for larger (95+MB) files,
					 * but only a little bit, and I was only going from 102400 to 524288.  It can also blow up memory usage exponentially for large
					 * files, even on only 20+ workers, so there's a tradeoff there.
					 */
					StreamExtensions.CopyTo( theStream, tempFile, 100 * 1024 );
				}
			}
			finally
			{
				// The name is recorded even if the copy throws, so Dispose deletes the partial
				// file.
				if ( tempFileName != null )
				{
					lock ( _tempFilesGuard )
					{
						_tempFiles.Add( tempFileName );
					}
				}
			}
			return tempFileName;
		}

		#endregion

		#region External Filter interface
		/// <summary>
		/// Get or instantiate the MultiClient instance for a 32/64 bit process running
		/// on a 64 bit OS.
		/// </summary>
		private MultiClient ExternalFilterClient
		{
			get
			{
				return Lazy.SafeEvalAndFetch( _externalFilterClientGuard, ref _externalFilterClient,
					InstantiateExternalFilterClient );
			}
		}

		private MultiClient InstantiateExternalFilterClient()
		{
			MultiClient client = null;
			if ( _is64BitOs )
			{
				if ( _is64BitProcess )
				{
					// A 64-bit process pairs with the 32-bit helper and a 32-bit process with the
					// 64-bit one, so the helper covers the other bitness's filters.
					client = new MultiClient( ExternalFilterProcessName32Bit );
				}
				else
				{
					client = new MultiClient( ExternalFilterProcessName64Bit );
				}
			}
			return client;
		}
		#endregion
		#endregion
	}
}
