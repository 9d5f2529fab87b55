/*
 * Holds a native MD5 context pointer and frees it through the dispose pattern.
 */
namespace Priberex.Security {
	using System;

	public partial class MD5Algorithm : IDisposable {
		unsafe MD5_CTX* _md5_ctx;
		unsafe void DeleteContext() { MD5ContextMemory.delete(_md5_ctx); }

		/// <summary>
		/// Frees the native context only when disposing is true.
		/// </summary>
		protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				if (_md5_ctx != null) {
					MD5ContextMemory.delete(_md5_ctx);
					// Clearing the pointer makes a second Dispose call skip the delete instead of
					// freeing the same context again.
					_md5_ctx = null;
				}
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
