/*
 * Turns statement text and parameter objects into SQLite command text and bound parameter values.
 * A Statement strips line comments and rewrites @'…' identity literals once, when it is
 * constructed. Each time a command is built, it also rewrites bracketed aliases into table names
 * looked up in the store. Select statements are chained so that each one wraps the previous one as
 * [kernel], while execute statements are joined with semicolons. Parameters implementing
 * IPreparator yield lazy binding actions, and Prepare/ContinuePrepare walk them as a cartesian
 * product, running the command once per value combination. Relation exposes the current row of a
 * data record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Priberex.Merced.Core.Store.SqLite
{
    public abstract partial class SqLiteRelationalStore
    {
        /// <summary>
        /// In ExecuteReadWrite and ExecuteReadOnly each value causes a separate execution of the
        /// batch, while the select methods bind only the first value.
        /// </summary>
        public IParameter WithMultipleValues<T>(string name, IEnumerable<T> values)
        {
            return new MultipleValuesParameter<T>(name, values);
        }

        /// <summary>
        /// Binds two named parameters from each tuple, so each tuple becomes one execution, as with
        /// the single-name overload.
        /// </summary>
        public IParameter WithMultipleValues<T0, T1>(Tuple<string, string> names, IEnumerable<Tuple<T0, T1>> values)
        {
            return new MultipleTupleValuesParameter<T0, T1>(names, values);
        }

        public IParameter WithValue<T>(string name, T value)
        {
            return new ValueParameter<T>(name, value);
        }

        public IParameter WithNull(string name)
        {
            return new NullParameter(name);
        }

        /// <summary>
        /// Parameters are bound only if they implement this interface, because callers filter with
        /// OfType&lt;IPreparator&gt;. Each action a handler yields sets the value or values for one
        /// execution.
        /// </summary>
        private interface IPreparator : IParameter
        {
            IEnumerable<Action> CreatePrepareHandlers(IDbCommand command);
        }

        /// <summary>
        /// Binds only the first value of each parameter, for commands that run once. First on an
        /// empty handler sequence, such as a multiple-values parameter with no values, throws
        /// InvalidOperationException.
        /// </summary>
        private static void PrepareFirst(IEnumerable<IEnumerable<Action>> prepareHandlers)
        {
            foreach (var handler in prepareHandlers)
            {
                Action first = handler.First();
                first();
            }
        }

        /// <summary>
        /// Materializes one handler sequence per parameter. With no parameters, the command runs
        /// exactly once and Prepare is never called on it.
        /// </summary>
        private static void Prepare(
            IDbCommand command,
            Action<IDbCommand> commandHandler,
            IEnumerable<IEnumerable<Action>> prepareHandlers)
        {
            var prepareHandlersArray = prepareHandlers.ToArray();
            if (prepareHandlersArray.Length != 0)
                ContinuePrepare(command, commandHandler, prepareHandlersArray, 0);
            else
                commandHandler(command);
        }

        /// <summary>
        /// Works as a recursive nested loop: each level runs each of its handlers and then
        /// descends, and the last level runs the command after each of its handlers. The command
        /// therefore executes once per combination: values {1,2} and {a,b,c} give six runs, in the
        /// order 1a,1b,1c,2a,2b,2c. An empty sequence at any level means nothing executes along
        /// that branch.
        /// </summary>
        private static void ContinuePrepare(
            IDbCommand command,
            Action<IDbCommand> commandHandler,
            IEnumerable<Action>[] prepareHandlers,
            int index)
        {
            // ToArray re-runs the parameter's iterator from the start each time this level is
            // entered, including its parameter-building step.
            var currentPrepareHandlers = prepareHandlers[index].ToArray();
            for (int i = 0; i < currentPrepareHandlers.Length; i++)
            {
                Action currentPrepareHandler = currentPrepareHandlers[i];
                currentPrepareHandler();
                if (index == prepareHandlers.Length - 1)
                {
                    // Prepare is issued right after the first binding of each pass through the
                    // last level, so the command already carries its parameters when it is
                    // prepared.
                    if (i == 0)
                        command.Prepare();
                    commandHandler(command);
                }
                else
                    ContinuePrepare(command, commandHandler, prepareHandlers, index + 1);
            }
        }

        /// <summary>
        /// Holds one SQL fragment and its display name. Comment and identity rewriting happen once,
        /// in the constructor. Alias rewriting happens at every command build, since table names
        /// are looked up in the store at that time.
        /// </summary>
        private class Statement : IStatement
        {
            private const string KernelAlias = "kernel";
            private const string EmptyTableName = "empty";
            private const string CommentDelimiter = "--";
            private const string SelectNameDelimiter = " <- ";
            private const string ExecuteNameDelimiter = " ; ";
            private const string AdhocName = "(adhoc)";

            private readonly string _text;
            private readonly string _name;
            private readonly bool _isAliasingDisabled;

            public Statement(string text, string name, bool isAliasingDisabled)
            {
                // Comments are removed before identities, so an @'…' inside a comment is never
                // rewritten. Because lines are joined, the stored text is a single line.
                _text = TranslateIdentities(TranslateComments(text));
                _name = name;
                _isAliasingDisabled = isAliasingDisabled;
            }

            /// <summary>
            /// Joins names in order, for example a, b and an unnamed statement give "a &lt;- b
            /// &lt;- (adhoc)".
            /// </summary>
            public static string BuildSelectCommandName(IEnumerable<Statement> statements)
            {
                StringBuilder builder = new StringBuilder();
                foreach (Statement statement in statements)
                    statement.BuildName(builder, SelectNameDelimiter);
                return builder.ToString();
            }

            /// <summary>
            /// Same joining as the select name but with " ; ", for example "a ; (adhoc)".
            /// </summary>
            public static string BuildExecuteCommandName(IEnumerable<Statement> statements)
            {
                StringBuilder builder = new StringBuilder();
                foreach (Statement statement in statements)
                    statement.BuildName(builder, ExecuteNameDelimiter);
                return builder.ToString();
            }

            private void BuildName(StringBuilder builder, string delimiter)
            {
                if (builder.Length != 0)
                    builder.Append(delimiter);

                if (String.IsNullOrEmpty(_name))
                    builder.Append(AdhocName);
                else
                    builder.Append(_name);
            }

            /// <summary>
            /// Each statement's translated text becomes the [kernel] of the next, so the last
            /// statement wraps all earlier ones in parentheses. For example, "select id from [k]"
            /// followed by "select count(*) from [kernel]" gives "select count(*) from (select id
            /// from T)", where T is the table found for k. The first statement sees an empty
            /// kernel, so a [kernel] in it makes the result empty, as does any failed alias. An
            /// empty list also gives an empty string.
            /// </summary>
            public static string BuildSelectCommandText(SqLiteRelationalStore store, IEnumerable<Statement> statements)
            {
                string selectCommandText = string.Empty;
                foreach (Statement statement in statements)
                {
                    selectCommandText = statement.TranslateAliases(store, selectCommandText);
                    if (String.IsNullOrEmpty(selectCommandText))
                        return String.Empty;
                }
                return selectCommandText;
            }

            /// <summary>
            /// The statements are independent and receive no kernel. A [kernel] in any of them, or
            /// any failed alias, empties the whole text.
            /// </summary>
            public static string BuildExecuteCommandText(SqLiteRelationalStore store, IEnumerable<Statement> statements)
            {
                StringBuilder builder = new StringBuilder();
                foreach (Statement statement in statements)
                {
                    if (builder.Length != 0)
                        builder.Append(';');

                    string currentStatementText = statement.TranslateAliases(store, null);
                    if (String.IsNullOrEmpty(currentStatementText))
                        return String.Empty;

                    builder.Append(currentStatementText);
                }
                return builder.ToString();
            }

            /// <summary>
            /// Copies the text outside brackets and replaces each [alias] with a table name. With
            /// single brackets, an alias that has no table in the store becomes the table name
            /// empty. A second [ before the closing ], as in [[alias]], makes the alias required: a
            /// missing table then returns an empty string.
            /// </summary>
            private string TranslateAliases(SqLiteRelationalStore store, string kernelText)
            {
                if (_isAliasingDisabled)
                    return _text;

                StringBuilder builder = new StringBuilder();
                int aliasStart = -1;
                bool sawBracket = false;
                for (int i = 0; i < _text.Length; i++)
                {
                    char value = _text[i];
                    // A nested [ restarts the alias at the inner bracket, so in [[x]] the alias is
                    // x. The second ] then arrives with no open alias and is dropped.
                    if (value == '[')
                    {
                        if (aliasStart == -1)
                        {
                            aliasStart = i;
                        }
                        else
                        {
                            aliasStart = i;
                            sawBracket = true;
                        }
                    }
                    else if (value == ']')
                    {
                        if (aliasStart != -1)
                        {
                            // Takes the text strictly between the brackets; for [abc],
                            // aliasStart+1 is the a and the length is 3.
                            string alias = _text.Substring(aliasStart + 1, i - aliasStart - 1);
                            if (alias == KernelAlias)
                            {
                                if (!String.IsNullOrEmpty(kernelText))
                                    builder.Append("(" + kernelText + ")");
                                else
                                    return String.Empty;
                            }
                            else
                            {
                                string aliasTableName;
                                // Each lookup opens its own store scope inside TryGetKeyTableName.
                                if (store.TryGetKeyTableName(Identity.FromString(alias), out aliasTableName))
                                {
                                    builder.Append(aliasTableName);
                                }
                                else
                                {
                                    if (sawBracket)
                                        return String.Empty;

                                    builder.Append(EmptyTableName);
                                }
                            }
                            aliasStart = -1;
                            sawBracket = false;
                        }
                    }
                    else
                    {
                        // Characters inside an open bracket are not copied, so an unclosed [ drops
                        // the rest of the text.
                        if (aliasStart == -1)
                            builder.Append(value);
                    }
                }
                return builder.ToString();
            }

            /// <summary>
            /// Cuts each line at its first --, even when it is inside a quoted string. Lines that
            /// end up empty are dropped, and the rest are joined with single spaces. Null or empty
            /// input gives an empty string. For example, "select a -- x" followed on the next line
            /// by "from t" gives "select a  from t".
            /// </summary>
            private static string TranslateComments(string text)
            {
                StringBuilder translatedText = new StringBuilder();
                if(!String.IsNullOrEmpty(text))
                {
                    using (StringReader reader = new StringReader(text))
                    {
                        for(string textLine = reader.ReadLine(); textLine != null; textLine = reader.ReadLine())
                        {
                            int commentIndex = textLine.IndexOf(CommentDelimiter);
                            if (commentIndex != -1)
                                textLine = textLine.Substring(0, commentIndex);
                            if(!String.IsNullOrEmpty(textLine))
                            {
                                if (translatedText.Length != 0)
                                    translatedText.Append(' ');
                                translatedText.Append(textLine);
                            }
                        }
                    }
                }
                return translatedText.ToString();
            }

            /// <summary>
            /// Rewrites each @'value' as a blob literal x'…' holding the hex of
            /// Identity.FromString(value) and copies all other text. The scan lags one character
            /// behind (lastCharacter), so the @ can still be dropped once the quote after it is
            /// seen. quoteStartIndex is -1 outside a literal and the opening quote's index inside
            /// one. It is -2 for the step right after the closing quote. For example, "a@'X'b"
            /// gives "a", then x'…' for X, then "b".
            /// </summary>
            private static string TranslateIdentities(string text)
            {
                StringBuilder translatedText = new StringBuilder();
                if (!String.IsNullOrEmpty(text))
                {
                    int quoteStartIndex = -1;
                    char lastCharacter = text[0];
                    for (int i = 1; i < text.Length; i++)
                    {
                        char textCharacter = text[i];
                        if (textCharacter == '\'')
                        {
                            if (quoteStartIndex == -1)
                            {
                                // A quote with no @ before it is an ordinary SQL quote, and the
                                // character before it is copied as usual.
                                if (lastCharacter == '@')
                                    quoteStartIndex = i;
                                else
                                    translatedText.Append(lastCharacter);
                            }
                            else
                            {
                                Identity identity = Identity.FromString(text.Substring(quoteStartIndex + 1, i - quoteStartIndex - 1));
                                translatedText.Append("x'" + identity.ToBytesHex() + "'");
                                // The -2 state stops the closing quote, which is lastCharacter at
                                // the next step, from being copied.
                                quoteStartIndex = -2;
                            }
                        }
                        else if (quoteStartIndex == -2)
                        {
                            quoteStartIndex = -1;
                        }
                        else if (quoteStartIndex == -1)
                        {
                            translatedText.Append(lastCharacter);
                        }
                        lastCharacter = textCharacter;
                    }
                    // The last lagged character is flushed unless it was a closing quote (state
                    // -2) or inside an unterminated @' literal, whose remaining text is lost.
                    if (quoteStartIndex == -1)
                        translatedText.Append(lastCharacter);
                }
                return translatedText.ToString();
            }
        }

        /// <summary>
        /// SelectRelations yields this same instance for every row, so its values follow the
        /// reader's current row and must be read before the enumeration advances.
        /// </summary>
        private class Relation : IRelation
        {
            private readonly IDataRecord _record;

            public Relation(IDataRecord record)
            {
                _record = record;
            }

            /// <summary>
            /// An index past the last column counts as null instead of throwing.
            /// </summary>
            public bool IsNull(int i)
            {
                return i >= _record.FieldCount || _record.IsDBNull(i);
            }

            public T Get<T>(int i)
            {
                return ReadValue<T>(_record, i);
            }

            public string GetName(int i)
            {
                // Out-of-range indexes give an empty name instead of throwing.
                return i < _record.FieldCount ? _record.GetName(i) : String.Empty;
            }

            public int Length
            {
                get
                {
                    return _record.FieldCount;
                }
            }
        }

        /// <summary>
        /// Yields a single binding action, so its value is set before every execution.
        /// </summary>
        private class ValueParameter<T> : IPreparator
        {
            private readonly string _name;
            private readonly T _value;

            public ValueParameter(string name, T value)
            {
                _name = name;
                _value = value;
            }

            public IEnumerable<Action> CreatePrepareHandlers(IDbCommand command)
            {
                yield return () => BuildParameter(command, _name, _value);
            }
        }

        private class MultipleValuesParameter<T> : IPreparator
        {
            private readonly string _name;
            private readonly IEnumerable<T> _values;

            public MultipleValuesParameter(string name, IEnumerable<T> values)
            {
                _name = name;
                _values = values;
            }

            /// <summary>
            /// Nothing here runs until the sequence is enumerated. BuildParameter runs first, then
            /// each yielded action sets the next value on that same parameter object.
            /// </summary>
            public IEnumerable<Action> CreatePrepareHandlers(IDbCommand command)
            {
                IDbDataParameter parameter = BuildParameter(command, _name);
                foreach (T nextValue in _values)
                {
                    // NOTE: need to capture a copy of the current value in this scope, as this enumerator
                    // will be executed at some later time, after the enumerator has moved forward to a subsequent
                    // value
                    T currentValue = nextValue;
                    yield return () => ContinueParameter(parameter, currentValue);
                }
            }
        }

        private class MultipleTupleValuesParameter<T0, T1> : IPreparator
        {
            private readonly Tuple<string, string> _names;
            private readonly IEnumerable<Tuple<T0, T1>> _values;

            public MultipleTupleValuesParameter(Tuple<string, string> names, IEnumerable<Tuple<T0, T1>> values)
            {
                _names = names;
                _values = values;
            }

            public IEnumerable<Action> CreatePrepareHandlers(IDbCommand command)
            {
                // Both parameters are built once per enumeration, and each action sets the pair
                // from one tuple.
                IEnumerable<IDbDataParameter> parameters = BuildParameters<T0, T1>(command, _names);
                foreach (Tuple<T0, T1> nextValue in _values)
                {
                    // NOTE: need to capture a copy of the current value in this scope, as this enumerator
                    // will be executed at some later time, after the enumerator has moved forward to a subsequent
                    // value
                    Tuple<T0, T1> currentValue = nextValue;
                    yield return () => ContinueTupleParameters(parameters, currentValue);
                }
            }
        }

        /// <summary>
        /// Binds a database null under the given name, with a single action just like
        /// ValueParameter.
        /// </summary>
        private class NullParameter : IPreparator
        {
            private readonly string _name;

            public NullParameter(string name)
            {
                _name = name;
            }

            public IEnumerable<Action> CreatePrepareHandlers(IDbCommand command)
            {
                yield return () => BuildNullParameter(command, _name);
            }
        }
    }
}
