/*
 * Owns one native context from the pattern library, created lazily by Ensure on first use and
 * released once by Dispose. After disposal Ensure does nothing, so ContextPtr yields IntPtr.Zero
 * and the FsmNetwork factories return null.
 */
using System;

namespace Priberex.Fsm {
	public sealed class FsmContext : IDisposable {
		#region Private Fields

		private readonly FsmContextSettings _settings;

		private IntPtr _contextPtr;

		private bool _isDisposed;

		#endregion

		#region Constructors

		public FsmContext()
			: this(FsmContextSettings.Default) {
		}

		public FsmContext(FsmContextSettings settings) {
			_settings = settings;
		}

		#endregion

		#region Public Methods

		public void Dispose() {
			if (!_isDisposed) {
				_isDisposed = true;

				if (_contextPtr != IntPtr.Zero) {
					FsmLibraryThreadSafe.Reclaim(_contextPtr);

					_contextPtr = IntPtr.Zero;
				}
			}
		}

		#endregion

		#region Internal Methods

		internal void Ensure() {
			if (!_isDisposed &&
				_contextPtr == IntPtr.Zero) {
				_contextPtr = FsmLibraryThreadSafe.Initialize();

				// LocatePatterns and MaximumRecursionDepth write into the block returned by
				// InterfaceParameters, which takes no context pointer, so these values are set
				// library-wide rather than on this context alone.
				LocatePatterns = true;

				// -1 is the settings default and leaves the library's recursion limit as it is.
				if (_settings.MaximumRecursionDepth != -1) {
					MaximumRecursionDepth = _settings.MaximumRecursionDepth;
				}
			}
		}

		#endregion

		#region Internal Properties

		internal IntPtr ContextPtr {
			get {
				Ensure();

				return _contextPtr;
			}
		}

		internal bool IsDisposed {
			get { return _isDisposed; }
		}

		#endregion

		#region Private Properties

		private unsafe bool LocatePatterns {
			get {
				var interfaceParameters = FsmLibraryThreadSafe.InterfaceParameters();

				return interfaceParameters->io.locate_patterns == 1;
			}

			set {
				var interfaceParameters = FsmLibraryThreadSafe.InterfaceParameters();

				interfaceParameters->io.locate_patterns = value ? 1 : 0;
			}
		}

		private unsafe int MaximumRecursionDepth {
			get {
				var interfaceParameters = FsmLibraryThreadSafe.InterfaceParameters();

				return interfaceParameters->io.max_recursion;
			}

			set {
				var interfaceParameters = FsmLibraryThreadSafe.InterfaceParameters();

				interfaceParameters->io.max_recursion = value;
			}
		}

		#endregion
	}
}
