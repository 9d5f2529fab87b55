/*
 * Reads diagnostic fields from a ReportableException by key to classify SQLite failures: one check
 * compares the parsed SQLite error code against a fixed set of four codes, the other looks for a
 * corruption exception name in the recorded type.
 */
using Priberex.Reporting;


namespace Priberex.Merced.Outlook.Utilities
{
    public static class ReportableExceptionExtensions
    {
        private static int GetSQLiteErrorCode(this ReportableException exception)
        {
            string strErrorCode = exception["SQLiteErrorCode"];
            int errorCode = -1;

            if (!string.IsNullOrEmpty(strErrorCode))
            {
                // A missing or empty value keeps -1, but an unparsable one leaves 0, because
                // TryParse sets its out value to 0 on failure.
                int.TryParse(strErrorCode, out errorCode);
            }

            return errorCode;
        }

        internal static bool IsRecoverable(this ReportableException exception)
        {
            int errorCode = GetSQLiteErrorCode(exception);
            return errorCode == 5 || errorCode == 6 || errorCode == 13 || errorCode == 2570;
        }

        internal static bool IsSQLiteDatabaseCorrupted(this ReportableException exception)
        {
            bool isSQLiteDatabaseCorrupted = false;
            string type = exception["Type"];
            if (!string.IsNullOrEmpty(type))
            {
                // A substring match, so any type text containing the name, such as a
                // namespace-qualified one, counts.
                isSQLiteDatabaseCorrupted = type.IndexOf("SQLiteDatabaseCorruptedException") >= 0;
            }

            return isSQLiteDatabaseCorrupted;
        }
    }
}
