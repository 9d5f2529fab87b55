/*
 * Overloads that wrap a single statement in an array for the multi-statement IRelationalStore
 * calls. WithResourceStatement also loads SQL text from an embedded resource of this assembly and
 * fills in format arguments. It names the statement after the resource plus those arguments.
 */
using Priberex.Merced.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Priberex.Merced.Core.Store
{
    public static class RelationalStoreExtension
    {
        #region Write API

        public static IStatement WithStatement(this IRelationalStore store, string text)
        {
            return WithStatement(store, text, null);
        }

        /// <summary>
        /// Fills in false for the store's third argument.
        /// </summary>
        public static IStatement WithStatement(this IRelationalStore store, string text, string name)
        {
            return store.WithStatement(text, name, false);
        }

        /// <summary>
        /// The resource text is used as a format string, so literal braces in the SQL must be
        /// doubled.
        /// </summary>
        public static IStatement WithResourceStatement(this IRelationalStore store, string resourceName, params object[] formatParameters)
        {
            return store.WithStatement(
                FormatResourceStatementString(resourceName, formatParameters),
                ParseQueryNameFromResourceName(resourceName, formatParameters)
            );
        }

        public static T SelectScalar<T>(this IRelationalStore store, IStatement statement, params IParameter[] parameters)
        {
            return store.SelectScalar<T>(new[] { statement }, parameters);
        }

        public static IEnumerable<IRelation> SelectRelations(this IRelationalStore store, IStatement statement, params IParameter[] parameters)
        {
            return store.SelectRelations(new[] { statement }, parameters);
        }

        public static void ExecuteReadOnly(this IRelationalStore store, IStatement statement, params IParameter[] parameters)
        {
            store.ExecuteReadOnly(new[] { statement }, parameters);
        }

        public static void ExecuteReadWrite(this IRelationalStore store, IStatement statement, params IParameter[] parameters)
        {
            store.ExecuteReadWrite(new[] { statement }, parameters);
        }

        private static string FormatResourceStatementString(string resourceName, params object[] formatParameters)
        {
            // Looks only in the assembly that contains this class, and the full resource name must
            // match exactly.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)) {
                if (stream == null)
                    throw new Exception("Statement resource was not found");

                // string.Format throws FormatException if the text references more arguments than
                // were given.
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                    return string.Format(reader.ReadToEnd(), formatParameters);
            }
        }

        private static string ParseQueryNameFromResourceName(string resourceName, object[] formatParameters)
        {
            // Example: "X.Statements.NodeKind_filter_init.sql" with argument 5 becomes
            // "NodeKind_filter_init|5". A name with fewer than two dots is used whole, and a null
            // argument makes ToString throw.
            int iLastPoint = resourceName.LastIndexOf('.');
            // Checking iLastPoint > 0 avoids searching from index -1, which LastIndexOf rejects.
            int iSecondLastPoint = iLastPoint > 0 ? resourceName.LastIndexOf('.', iLastPoint - 1) : -1;
            StringBuilder buffer = iLastPoint != -1 && iSecondLastPoint != -1
                ? new StringBuilder(resourceName.Substring(iSecondLastPoint + 1, iLastPoint - iSecondLastPoint - 1))
                : new StringBuilder(resourceName);
            foreach (object p in formatParameters) {
                buffer.Append('|');
                buffer.Append(p.ToString());
            }
            return buffer.ToString();
        }

        #endregion

        /// <summary>
        /// Runs the action on each relation while the relations are read.
        /// </summary>
        public static void ForEach(this IEnumerable<IRelation> relations, Action<IRelation> action)
        {
            // Each relation is handled as it is enumerated, so the action runs while the source is
            // still being read.
            foreach (var relation in relations)
                action(relation);
        }
    }
}
