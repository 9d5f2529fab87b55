/*
 * Thin helpers that format a message with String.Format and write it to the
 * System.Diagnostics.Trace listeners with no category. The fixed-argument overloads let callers
 * pass one to three values without building a params array.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;

namespace Priberex.Merced.Outlook.Utilities
{
    #region TraceEx

    public static class TraceEx
    {
        #region Methods

        /// <summary>
        /// Writes the text as given, so braces in it are not treated as format placeholders.
        /// </summary>
        public static void WriteLine(string text)
        {
            Trace.WriteLine(text);
        }

        public static void WriteLine(string format, object arg0)
        {
            Trace.WriteLine(String.Format(format, arg0));
        }

        public static void WriteLine(string format, object arg0, object arg1)
        {
            Trace.WriteLine(String.Format(format, arg0, arg1));
        }
        public static void WriteLine(string format, object arg0, object arg1, object arg2)
        {
            Trace.WriteLine(String.Format(format, arg0, arg1, arg2));
        }
        public static void WriteLine(string format, params object[] args)
        {
            Trace.WriteLine(String.Format(format, args));
        }

        #endregion
    }

    #endregion
}
