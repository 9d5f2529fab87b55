/*
 * Wraps ADO.NET connection, command, transaction and record calls so that failures reach callers
 * as ReportableException. Every wrapper except GuardedCancel first catches
 * SQLiteInterruptedException, and the handling differs by method. ExecuteGuardedScalar,
 * ExecuteGuardedReader and GuardedRead write a trace line and return null, null or false.
 * ExecuteGuardedNonQuery turns the interruption into ScopeCanceledException. The remaining
 * wrappers rethrow it with "throw;", which keeps the original stack trace. Every other exception
 * goes through ToReportableException before it is thrown.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using Priberex.Reporting;

namespace Priberex.Merced.Core.Store.SqLite
{
    public static class SqLiteStoreGuardedExtension
    {
        /// <summary>
        /// Returns null both when an interruption occurs and when ExecuteScalar itself yields null,
        /// so the return value alone cannot tell these cases apart.
        /// </summary>
        public static object ExecuteGuardedScalar(this IDbCommand command)
        {
            object value = null;
            try
            {
                value = command.ExecuteScalar();
            }
            catch (SQLiteInterruptedException e)
            {
                // Execution falls through to return the null starting value instead of raising the
                // interruption.
                Trace.WriteLine("CANCELED!!!");
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        public static void ExecuteGuardedNonQuery(this IDbCommand command)
        {
            try
            {
                command.ExecuteNonQuery();
            }
            catch (SQLiteInterruptedException e)
            {
                Trace.WriteLine("CANCELED!!!");
                // A non-query call has no return value that could signal the interruption, so it
                // is raised as a cancellation exception built from the caught one.
                throw new ScopeCanceledException(e);
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        /// <summary>
        /// A reader that is interrupted during execution comes back as null, so callers must check
        /// for null before reading rows.
        /// </summary>
        public static IDataReader ExecuteGuardedReader(this IDbCommand command)
        {
            IDataReader reader = null;
            try
            {
                reader = command.ExecuteReader();
            }
            catch (SQLiteInterruptedException e)
            {
                Trace.WriteLine("CANCELED!!!");
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return reader;
        }

        /// <summary>
        /// The same pattern as the wrappers below: interruption passes through untouched, and only
        /// other failures are converted.
        /// </summary>
        public static void GuardedPrepare(this IDbCommand command)
        {
            try
            {
                command.Prepare();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        /// <summary>
        /// There is no interruption clause, so any exception from Cancel, an interruption included,
        /// is converted into ReportableException.
        /// </summary>
        public static void GuardedCancel(this IDbCommand command)
        {
            try
            {
                command.Cancel();
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        public static IDbCommand GuardedCreateCommand(this IDbConnection connection)
        {
            IDbCommand command = null;
            try
            {
                command = connection.CreateCommand();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return command;
        }

        public static IDbTransaction GuardedBeginTransaction(this IDbConnection connection)
        {
            IDbTransaction transaction = null;
            try
            {
                transaction = connection.BeginTransaction();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return transaction;
        }

        /// <summary>
        /// The isolation level is passed straight to BeginTransaction. Failures are handled the
        /// same way as in the overload without a level.
        /// </summary>
        public static IDbTransaction GuardedBeginTransaction(this IDbConnection connection, IsolationLevel il)
        {
            IDbTransaction transaction = null;
            try
            {
                transaction = connection.BeginTransaction(il);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return transaction;
        }

        public static void GuardedCommit(this IDbTransaction transaction)
        {
            try
            {
                transaction.Commit();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        public static void GuardedRollback(this IDbTransaction transaction)
        {
            try
            {
                transaction.Rollback();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        public static void GuardedChangeDatabase(this IDbConnection connection, string databaseName)
        {
            try
            {
                connection.ChangeDatabase(databaseName);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        public static void GuardedClose(this IDbConnection connection)
        {
            try
            {
                connection.Close();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        public static void GuardedOpen(this IDbConnection connection)
        {
            try
            {
                connection.Open();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
        }

        /// <summary>
        /// An interruption returns false, the same result as running out of rows, so a typical
        /// while loop simply stops without an error.
        /// </summary>
        public static bool GuardedRead(this IDataReader reader)
        {
            bool read = false;
            try
            {
                read = reader.Read();
            }
            catch (SQLiteInterruptedException e)
            {
                Trace.WriteLine("CANCELED!!!");
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return read;
        }

        public static IDbDataParameter GuardedCreateParameter(this IDbCommand command)
        {
            IDbDataParameter param = null;
            try
            {
                param = command.CreateParameter();
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return param;
        }

        public static int GuardedAddParameter(this IDbCommand command, IDbDataParameter parameter)
        {
            // The -1 starting value is never returned: success assigns the index from
            // Parameters.Add, and both catch clauses throw.
            int i = -1;
            try
            {
                i = command.Parameters.Add(parameter);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return i;
        }

        public static bool GuardedIsDBNull(this IDataRecord record, int i)
        {
            bool value = false;
            try
            {
                value = record.IsDBNull(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        /// <summary>
        /// Returns the number of bytes that GetBytes copied into the buffer from the given field
        /// offset, passed through unchanged.
        /// </summary>
        public static long GuardedGetBytes(this IDataRecord record, int i, long fieldOffset, byte[] buffer,
                                           int bufferoffset, int length)
        {
            long value = 0;
            try
            {
                value = record.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        /// <summary>
        /// As in the other typed getters, the starting value is only a placeholder. Both catch
        /// clauses throw, so the caller gets either the column value or an exception.
        /// </summary>
        public static int GuardedGetInt32(this IDataRecord record, int i)
        {
            int value = 0;
            try
            {
                value = record.GetInt32(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        public static long GuardedGetInt64(this IDataRecord record, int i)
        {
            long value = 0;
            try
            {
                value = record.GetInt64(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        public static string GuardedGetString(this IDataRecord record, int i)
        {
            string value = string.Empty;
            try
            {
                value = record.GetString(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        /// <summary>
        /// DateTime.MinValue, like NaN for floats and string.Empty for strings, is never returned
        /// because every failure throws.
        /// </summary>
        public static DateTime GuardedGetDateTime(this IDataRecord record, int i)
        {
            DateTime value = DateTime.MinValue;
            try
            {
                value = record.GetDateTime(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        public static float GuardedGetFloat(this IDataRecord record, int i)
        {
            float value = float.NaN;
            try
            {
                value = record.GetFloat(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        public static object GuardedGetValue(this IDataRecord record, int i)
        {
            object value = null;
            try
            {
                value = record.GetValue(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return value;
        }

        public static Type GuardedGetFieldType(this IDataRecord record, int i)
        {
            Type type = null;
            try
            {
                type = record.GetFieldType(i);
            }
            catch (SQLiteInterruptedException e)
            {
                throw;
            }
            catch (Exception e)
            {
                throw ToReportableException(e);
            }
            return type;
        }

        /// <summary>
        /// Written as an extension method but called directly. An exception that is already a
        /// ReportableException is returned as it is, so it is not wrapped a second time.
        /// </summary>
        static ReportableException ToReportableException(this Exception exception)
        {
            ReportableException result = null;
            if (exception is ReportableException)
            {
                result = (ReportableException)exception;
            }
            else if (exception is SQLiteException)
            {
                SQLiteException sex = (SQLiteException)exception;
                // Both the ErrorCode and the numeric result code are recorded, along with the concrete
                // exception type name, as details.
                result = new ReportableException(string.Format("SQLite code:{0}", sex.ErrorCode), sex);
                result.AddDetail("Type", sex.GetType().Name);
                result.AddDetail("SQLiteErrorCode", ((int)sex.ResultCode).ToString());
            }
            else
            {
                // Exceptions other than SQLite ones get a generic message, and the original
                // exception is passed to the new one.
                result = new ReportableException("exception", exception);
            }
            return result;
        }
    }
}
