// Stand-in for Redemption's MAPITable: ExecSQL runs "SELECT columns FROM Folder WHERE conditions"
// over the items for real and returns an ADODB Recordset. Columns are the items' properties by name
// (any case); a condition is "Column = 'value'" (string compare, any case; an item without the
// property matches none), joined by AND and OR.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ADODB;
using OutlookMailbox;

namespace Redemption
{
    public class MAPITable
    {
        private readonly Func<MailboxItem[]> _items;

        internal MAPITable(Func<MailboxItem[]> items)
        {
            _items = items;
        }

        public object ExecSQL(string SQLCommand)
        {
            Queue<string> tokens = new Queue<string>(Regex.Matches(SQLCommand, @"'(?:[^']|'')*'|\w+|\S").Cast<Match>().Select(m => m.Value));
            Expect(tokens, "SELECT");
            List<string> columns = new List<string>();
            do
            {
                columns.Add(tokens.Dequeue());
            }
            while (Accept(tokens, ","));

            Expect(tokens, "FROM");
            tokens.Dequeue();
            Func<MailboxItem, bool> where = item => true;
            if (tokens.Count > 0)
            {
                Expect(tokens, "WHERE");
                where = ParseOr(tokens);
            }

            return new Recordset(columns, _items().Where(where).Select(item => columns.Select(column => Value(item, column)).ToArray()));
        }

        private static Func<MailboxItem, bool> ParseOr(Queue<string> tokens)
        {
            Func<MailboxItem, bool> left = ParseAnd(tokens);
            while (Accept(tokens, "OR"))
            {
                Func<MailboxItem, bool> first = left, second = ParseAnd(tokens);
                left = item => first(item) || second(item);
            }

            return left;
        }

        private static Func<MailboxItem, bool> ParseAnd(Queue<string> tokens)
        {
            Func<MailboxItem, bool> left = ParseComparison(tokens);
            while (Accept(tokens, "AND"))
            {
                Func<MailboxItem, bool> first = left, second = ParseComparison(tokens);
                left = item => first(item) && second(item);
            }

            return left;
        }

        /// <summary>
        /// Only "Column = 'quoted string'" is accepted. Any other operator, or a value that is not
        /// a quoted string, throws ArgumentException, whereas Redemption's SQL also takes such
        /// comparisons.
        /// </summary>
        private static Func<MailboxItem, bool> ParseComparison(Queue<string> tokens)
        {
            string column = tokens.Dequeue();
            Expect(tokens, "=");
            string literal = tokens.Dequeue();
            if (!literal.StartsWith("'"))
            {
                throw new ArgumentException("A string value was expected instead of " + literal);
            }

            literal = literal.Substring(1, literal.Length - 2).Replace("''", "'");
            return item =>
            {
                object value = Value(item, column);
                return value != null && string.Equals(Convert.ToString(value), literal, StringComparison.OrdinalIgnoreCase);
            };
        }

        /// <summary>
        /// Redemption also accepts MAPI property tags or DASL names as columns. Here any name that
        /// is not a MailboxItem property simply yields null.
        /// </summary>
        private static object Value(MailboxItem item, string column)
        {
            PropertyInfo property = typeof(MailboxItem).GetProperty(column, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property == null ? null : property.GetValue(item, null);
        }

        private static bool Accept(Queue<string> tokens, string keyword)
        {
            if (tokens.Count > 0 && string.Equals(tokens.Peek(), keyword, StringComparison.OrdinalIgnoreCase))
            {
                tokens.Dequeue();
                return true;
            }

            return false;
        }

        private static void Expect(Queue<string> tokens, string keyword)
        {
            if (!Accept(tokens, keyword))
            {
                throw new ArgumentException("SQL: " + keyword + " was expected");
            }
        }
    }
}
