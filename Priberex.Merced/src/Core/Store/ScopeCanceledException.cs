/*
 * Exception with the fixed message "Scope was canceled", optionally wrapping the exception that
 * caused the cancellation.
 */
using System;

namespace Priberex.Merced.Core.Store {
    public sealed class ScopeCanceledException : Exception {
        private const string DefaultMessage = "Scope was canceled";

        public ScopeCanceledException() : base(DefaultMessage) {
        }

        public ScopeCanceledException(Exception innerException) : base(DefaultMessage, innerException) {
        }
    }
}
