/*
 * Wraps each FsmLibrary call in a lock on one shared object, so native calls from any thread run
 * one at a time. The lock covers a single call only; a caller needing several calls in a row
 * without interleaving can lock the object exposed by Guard. Results pass through unchanged,
 * including zero pointers and SaveNetwork's raw status.
 */
using System;

namespace Priberex.Fsm {
	internal static class FsmLibraryThreadSafe {
		#region Private Static Fields

		private static readonly object __guard = new object();

		#endregion

		#region Public Static Properties

		public static object Guard {
			get { return __guard; }
		}

		#endregion

		#region Public Static Methods

		public static IntPtr Initialize() {
			IntPtr result;

			lock (__guard) {
				result = FsmLibrary.Initialize();
			}

			return result;
		}

		public static IntPtr NewPatternApplyer(IntPtr networkPtr, IntPtr inputBuffer, IntPtr inputStreamPtr, IntPtr outputStreamPtr, int inputSide, IntPtr contextPtr) {
			IntPtr result;

			lock (__guard) {
				result = FsmLibrary.NewPatternApplyer(networkPtr, inputBuffer, inputStreamPtr, outputStreamPtr, inputSide, contextPtr);
			}

			return result;
		}

		/// <summary>
		/// Returns null once the applyer has no more output, which ends the loop in
		/// FsmNetwork.ApplyPatterns.
		/// </summary>
		public static unsafe FsmStringBuffer* NextPatternOutput(IntPtr applyerPtr) {
			FsmStringBuffer* result;

			lock (__guard) {
				result = FsmLibrary.NextPatternOutput(applyerPtr);
			}

			return result;
		}

		public static void FreeApplyer(IntPtr applyerPtr) {
			lock (__guard) {
				FsmLibrary.FreeApplyer(applyerPtr);
			}
		}

		public static void Reclaim(IntPtr contextPtr) {
			lock (__guard) {
				FsmLibrary.Reclaim(contextPtr);
			}
		}

		public static void FreeNetwork(IntPtr networkPtr) {
			lock (__guard) {
				FsmLibrary.FreeNetwork(networkPtr);
			}
		}

		public static IntPtr LoadNetwork(string fileName) {
			IntPtr result;

			lock (__guard) {
				result = FsmLibrary.LoadNetwork(fileName);
			}

			return result;
		}

		public static IntPtr LoadDefinedNetwork(string name, string fileName) {
			IntPtr result;

			lock (__guard) {
				result = FsmLibrary.LoadDefinedNetwork(name, fileName);
			}

			return result;
		}

		public static int SaveNetwork(IntPtr networkPtr, string fileName) {
			int result;

			lock (__guard) {
				result = FsmLibrary.SaveNetwork(networkPtr, fileName);
			}

			return result;
		}

		public static IntPtr ReadRegex(string regexString) {
			IntPtr result;

			lock (__guard) {
				result = FsmLibrary.ReadRegex(regexString);
			}

			return result;
		}

		/// <summary>
		/// Each FsmKeep flag tells the library whether to preserve the matching input network after
		/// the union.
		/// </summary>
		public static IntPtr UnionNetworks(IntPtr network1Ptr, IntPtr network2Ptr, FsmKeep keepNetwork1, FsmKeep keepNetwork2) {
			IntPtr result;

			lock (__guard) {
				result = FsmLibrary.UnionNetworks(network1Ptr, network2Ptr, keepNetwork1, keepNetwork2);
			}

			return result;
		}

		/// <summary>
		/// Returns a pointer to the library's parameter block, which FsmContext then reads and
		/// writes after this lock is released.
		/// </summary>
		public static unsafe FsmInterfaceParameters* InterfaceParameters() {
			FsmInterfaceParameters* result;

			lock (__guard) {
				result = FsmLibrary.InterfaceParameters();
			}

			return result;
		}

		#endregion
	}
}
