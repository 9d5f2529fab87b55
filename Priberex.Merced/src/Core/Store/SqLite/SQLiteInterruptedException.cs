using System;

namespace Priberex.Merced.Core.Store.SqLite
{
    /// <summary>
    /// Raised when a statement stops because its scope was canceled (SQLite's interrupt).
    /// </summary>
    public sealed class SQLiteInterruptedException : Exception
    {
        public SQLiteInterruptedException(Exception innerException)
            : base("SQLite statement was interrupted", innerException)
        {
        }
    }
}
