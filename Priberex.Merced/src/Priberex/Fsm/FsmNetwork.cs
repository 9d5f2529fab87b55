/*
 * Wraps one native network pointer tied to a FsmContext. Instances come only from the static
 * factories, which return null when the context is disposed or the file is missing.
 * ApplyAndLocatePatterns runs the network over text through ApplyPatterns. It then parses the
 * output records into PatternLocation objects, optionally filtered and rewritten by the settings'
 * post-process handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Priberex.Fsm {
	public partial class FsmNetwork : IDisposable {
		#region Private Fields

		private readonly FsmContext _context;

		private IntPtr _networkPtr;

		private bool _disposed;

		private readonly FsmNetworkSettings _settings;

		#endregion

		#region Constructors

		/// <summary>
		/// A zero pointer here is how a failed native load or regex parse surfaces, as an
		/// ArgumentNullException.
		/// </summary>
		private FsmNetwork(FsmContext context, IntPtr networkPtr, FsmNetworkSettings settings) {
			if (context == null ||
				networkPtr == IntPtr.Zero) {
				throw new ArgumentNullException();
			}

			_context = context;

			_networkPtr = networkPtr;

			_settings = settings;
		}

		#endregion

		#region Private Properties

		private IntPtr NetworkPtr {
			get { return _networkPtr; }
		}

		#endregion

		#region Public Methods

		public void Dispose() {
			// The native network is freed only while its context is alive; _disposed is set either
			// way, so later calls do nothing.
			if (!_disposed && !_context.IsDisposed) {
				FsmLibraryThreadSafe.FreeNetwork(_networkPtr);
			}
			_disposed = true;
		}

		public void Union(FsmNetwork network) {
			// Merges the other network into this one; its pointer is kept, this one's is handed
			// over and replaced by the merged result.
			_networkPtr = FsmLibraryThreadSafe.UnionNetworks(_networkPtr, network.NetworkPtr, FsmKeep.DontKeep, FsmKeep.Keep);
		}

		public void Save(string fileName) {
			FsmLibraryThreadSafe.SaveNetwork(_networkPtr, fileName);
		}

		#endregion

		#region Public Static Methods

		public static FsmNetwork ReadRegex(FsmContext context, string regexString) {
			return ReadRegex(context, regexString, FsmNetworkSettings.Default);
		}

		public static FsmNetwork ReadRegex(FsmContext context, string regexString, FsmNetworkSettings settings) {
			if (!context.IsDisposed) {
				context.Ensure();

				return new FsmNetwork(context, FsmLibraryThreadSafe.ReadRegex(regexString), settings);
			}

			return null;
		}

		public static FsmNetwork Load(FsmContext context, string fileName) {
			return Load(context, fileName, FsmNetworkSettings.Default);
		}

		public static FsmNetwork Load(FsmContext context, string fileName, FsmNetworkSettings settings) {
			fileName = CheckFileName(fileName);

			if (File.Exists(fileName) &&
				!context.IsDisposed) {
				context.Ensure();

				return new FsmNetwork(context, FsmLibraryThreadSafe.LoadNetwork(fileName), settings);
			}

			return null;
		}

		public static FsmNetwork LoadDefined(FsmContext context, string name, string fileName) {
			return LoadDefined(context, name, fileName, FsmNetworkSettings.Default);
		}

		public static FsmNetwork LoadDefined(FsmContext context, string name, string fileName, FsmNetworkSettings settings) {
			fileName = CheckFileName(fileName);

			if (File.Exists(fileName) &&
				!context.IsDisposed) {
				context.Ensure();

				return new FsmNetwork(context, FsmLibraryThreadSafe.LoadDefinedNetwork(name, fileName), settings);
			}

			return null;
		}

		/// <summary>
		/// Backslashes become the platform separator, and a path not found as given is retried
		/// relative to the executing assembly's directory; for example "nets\a.fst" on Linux
		/// becomes "nets/a.fst" before the check.
		/// </summary>
		private static string CheckFileName(string fileName) {
			fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
			if (!File.Exists(fileName)) {
				fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
			}
			return fileName;
		}

		/// <summary>
		/// Runs the network over the text, given to the library with a terminating zero, and joins
		/// every output record it gives.
		/// </summary>
		private unsafe string ApplyPatterns(byte[] textUtf8Bytes) {
			var input = new byte[textUtf8Bytes.Length + 1];
			Buffer.BlockCopy(textUtf8Bytes, 0, input, 0, textUtf8Bytes.Length);
			var output = new StringBuilder();

			fixed (byte* inputPtr = input) {
				// fixed keeps the input array pinned while the library reads it; no stream
				// pointers are passed, so input comes from the buffer alone.
				var applyerPtr = FsmLibraryThreadSafe.NewPatternApplyer(_networkPtr, (IntPtr)inputPtr, IntPtr.Zero, IntPtr.Zero, 0, _context.ContextPtr);
				try {
					FsmStringBuffer* buffer;
					while ((buffer = FsmLibraryThreadSafe.NextPatternOutput(applyerPtr)) != null) {
						output.Append(Encoding.UTF8.GetString((byte*)buffer->data, buffer->length));
					}
				} finally {
					// Freed in finally so the applyer is released even if decoding an output
					// record throws.
					FsmLibraryThreadSafe.FreeApplyer(applyerPtr);
				}
			}

			return output.ToString();
		}

		#endregion

		#region Public Methods

		public IEnumerable<PatternLocation> ApplyAndLocatePatterns(string text) {
			return ApplyAndLocatePatterns(Encoding.UTF8.GetBytes(text));
		}

		public IEnumerable<PatternLocation> ApplyAndLocatePatterns(byte[] textUtf8Bytes) {
			// '|' separates record fields in the library output, so it is replaced with '-' first;
			// this edits the caller's array in place. Being an iterator, nothing here or in the
			// native run happens until enumeration.
			for (int i = 0; i < textUtf8Bytes.Length; i++) {
				if (textUtf8Bytes[i] == '|') {
					textUtf8Bytes[i] = (byte)'-';
				}
			}

			var lines = ApplyPatterns(textUtf8Bytes).Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

			StringBuilder recombine = null;

			for (int i = 0; i < lines.Length; i++) {
				// A line that splits into other than four fields starts a buffer, and following
				// lines are appended until four fields result. For example, "3|4|ab" then "cd|<T>"
				// gives "3|4|abcd|<T>": offset 3, length 4, match "abcd", tag "T". The line break
				// itself is lost.
				if (recombine != null) {
					recombine.Append(lines[i]);
				}

				var line = recombine != null ? recombine.ToString() : lines[i];

				var parts = line.Split('|');

				if (parts.Length == 4) {
					int offset = int.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

					int length = int.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

					string match = parts[2];

					string tag = parts[3].TrimStart('<').TrimEnd('>');

					bool handled = false;

					// The handler may rewrite tag and match through ref and drops the record by
					// returning false; if it throws, the record is kept with whatever values it
					// holds by then.
					if (_settings.TryPostProcessHandler != null) {
						try {
							handled = _settings.TryPostProcessHandler(ref tag, ref match);
						} catch {
							handled = true;
						}
					} else {
						handled = true;
					}

					if (handled) {
						yield return new PatternLocation(offset, length, match, tag);
					}

					recombine = null;
				} else {
					if (recombine == null) {
						recombine = new StringBuilder(line);
					}
				}
			}
		}

		#endregion
	}
}
