using System;
using System.Collections.Generic;
using System.Text;

namespace Priberex.Merced.Core.Store
{
	/// <summary> Provides runtime services on a full text search capable store.
	/// </summary>
	public sealed class FullTextSearchRuntime2
	{
		private readonly IRelationalStore _store;
		private readonly string _segmentName;

		/// <summary> Initializes a new runtime.
		/// </summary>
		public FullTextSearchRuntime2( IRelationalStore store, string segmentName )
		{
			_store = store;
			_segmentName = segmentName;
		}

		/// <summary> Gets the underlaying store.
		/// </summary>
		public IRelationalStore Store
		{
			get { return _store; }
		}

		/// <summary> Releases unmanaged and - optionally - managed resources
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary> Executes a statement that makes use of the full text search.
		/// </summary>
		/// <param name="searchString">The search string.</param>
		/// <param name="statements">The statements</param>
		/// <param name="parameters">The parameters.</param>
		public IEnumerable<IRelation> SelectRelations( string searchString, System.Collections.Generic.IEnumerable<IStatement> statements, params IParameter[] parameters )
		{
			string tableName;

			// The temporary table exists only inside this scope; because this is an iterator, the
			// scope stays open until the caller finishes or disposes the enumeration.
			using (BeginScope( _segmentName, SearchStringToMatchExpression( searchString ), out tableName ))
			{
				foreach (var relation in _store.SelectRelations( GetTemporaryFtsKernelStatements( tableName, statements ), parameters ))
				{
					yield return relation;
				}
			}
		}

		/// <summary> Executes a statement that makes use of the full text search.
		/// </summary>
		/// <param name="searchString">The search string.</param>
		/// <param name="canceledValue">The canceled value.</param>
		/// <param name="statements">The statements</param>
		/// <param name="parameters">The parameters.</param>
		public T SelectScalar<T>( string searchString, T canceledValue, System.Collections.Generic.IEnumerable<IStatement> statements, params IParameter[] parameters )
		{
			string tableName;

			using (BeginScope( _segmentName, SearchStringToMatchExpression( searchString ), out tableName ))
			{
				// The scalar is read before the scope is disposed, so the temporary table still
				// exists while the query runs.
				return _store.SelectScalar<T>( GetTemporaryFtsKernelStatements( tableName, statements ), parameters );
			}
		}


		/// <summary>
		/// Returns the open scope; the caller must dispose it to release the temporary table.
		/// </summary>
		private IScope BeginScope( string segmentName, string matchExpression, out string tableName )
		{
			// create full text search temporary fts kernel table

			tableName = string.Format( "[fts_temp_ke{0}]", Guid.NewGuid().ToString().Replace( "-", string.Empty ) );

			// The table name is given to the store scope, which is expected to release it when the
			// scope is disposed.
			var scope = _store.BeginScope( false, new[] { tableName }, AttachedDatabase.EmptyList, null );
			try
			{

			// The table is dropped first in case one of the same name already exists, then created
			// again with docid and rank columns.
			StringBuilder commandText = new StringBuilder( "drop table if exists " );
			commandText.Append( tableName );
			commandText.Append( ";create temporary table " );
			commandText.Append( tableName );
			commandText.Append( "([docid] integer primary key, [rank] real)" );
			_store.ExecuteReadOnly( _store.WithStatement( commandText.ToString(), "(create FTS kernel)", true ) );

			// The table is filled only after it has been created; the search writes matching
			// docids into it.
			_store.ExecuteFullTextSearch2( segmentName, tableName, matchExpression );
			}
			catch
			{
				scope.Dispose();
				throw;
			}

			// return scope
			return scope;
		}

		private IEnumerable<IStatement> GetTemporaryFtsKernelStatements( string tableName, IEnumerable<IStatement> statements )
		{
			// The kernel select always comes first, ahead of the caller's statements.
			yield return _store.WithStatement( string.Format( "select * from {0}", tableName ), "(FTS kernel)", true );

			foreach (IStatement statement in statements)
			{
				yield return statement;
			}
		}

		/// <summary>
		/// Removes '*' and parentheses, which the match syntax treats as operators, and lower-cases
		/// the text. Null or empty input gives an empty string.
		/// </summary>
		static private string CleanSearchString( string searchString )
		{
			// no search string specified
			if (string.IsNullOrEmpty( searchString ))
				return string.Empty;

			// clean search string
			searchString = searchString.Trim()
				.Replace( "*", string.Empty )
				.Replace( "(", string.Empty )
				.Replace( ")", string.Empty )
				.ToLowerInvariant();

			return searchString;
		}

		static private string SearchStringToMatchExpression( string searchString )
		{
			string r = string.Empty;

			searchString = CleanSearchString( searchString );

			// keeps track if we found quotes at front and end of string
			bool foundQuotesSyntax =
				searchString.Length >= 5 &&
				searchString[ 0 ] == '\"' &&
				searchString[ searchString.Length - 1 ] == '\"';

			// remove all quotes
			searchString = searchString.Replace( "\"", string.Empty );

			// build expression
			StringBuilder builder = new StringBuilder();

			// split search string into tokens
			string[] searchStringTokens = searchString.Split( new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries );
			int count = searchStringTokens.Length;

			// found any tokens
			if (count > 0)
			{
				// strip trailing characters that are no letter or digit from the last token
				if (count > 1)
				{
					string lastToken = string.Empty;

					// Trailing non-alphanumeric characters are stripped from the last token. A
					// token left empty is dropped and the one before it is tried, but at least one
					// token always remains.
					do
					{
						lastToken = searchStringTokens[ count - 1 ];

						// clean last token
						for (int charactersLoop = lastToken.Length - 1; charactersLoop >= 0; charactersLoop--)
						{
							if (char.IsLetterOrDigit( lastToken[ charactersLoop ] ))
								break;

							lastToken = lastToken.Remove( charactersLoop );
						}

						if (lastToken.Length > 0)
							searchStringTokens[ count - 1 ] = lastToken;
						else
							count -= 1;
					} while (count > 1 && string.IsNullOrEmpty( lastToken ));
				}

				// When a single term contains one of these separators it becomes a quoted phrase,
				// so "a_b" becomes "\"a b\"".
				if (count == 1)
				{
					// split on a couple of special characters that may have a special meaning for the fts search term
					for (int j = 0, j2 = searchStringTokens.Length; j < j2; j++)
					{
						var elements = searchStringTokens[ j ].Split( new[] { '@', '#', '$', '%', '&', '_' }, System.StringSplitOptions.RemoveEmptyEntries );

						if (elements.Length > 1)
						{
							var tempElementString = new StringBuilder();

							tempElementString.Append( "\"" );
							foreach (var element in elements)
							{
								if (tempElementString.Length > 1)
									tempElementString.Append( " " );

								tempElementString.Append( element );
							}
							tempElementString.Append( "\"" );

							searchStringTokens[ j ] = tempElementString.ToString();
							foundQuotesSyntax = true;
						}
					}
				}

				// With "foo bar" the result is "\"foo bar\" OR (foo AND bar) OR (foo* AND bar*)".
				if (count > 1)
				{
					// prefer search similarity to the full search string
					builder.Append( "\"" );

					for (int i = 0; i < count; i++)
					{
						var searchStringToken = searchStringTokens[ i ];

						if (i != 0)
							builder.Append( " " );

						builder.Append( searchStringToken );
					}
					builder.Append( "\"" );

					// consider search tokens if no quotes where found
					if (!foundQuotesSyntax)
						builder.Append( " OR (" );
				}

				if (!foundQuotesSyntax)
				{
					// clean search tokens
					List<string> cleanSearchTokens = new List<string>( count );

					for (int i = 0; i < count; i++)
					{
						string searchStringToken = searchStringTokens[ i ];

						// Surrounding apostrophes are trimmed only from tokens longer than one
						// character. A token that ends up empty is skipped.
						if (searchStringToken.Length > 1)
							searchStringToken = searchStringToken.Trim( new[] { '\'' } );

						if (!string.IsNullOrEmpty( searchStringToken ))
							cleanSearchTokens.Add( searchStringToken );
					}

					int cleanSearchTokenCount = cleanSearchTokens.Count;

					if (cleanSearchTokenCount > 0)
					{
						for (int i = 0; i < cleanSearchTokenCount; i++)
						{
							string searchToken = cleanSearchTokens[ i ];

							if (i > 0)
								builder.Append( " AND " );

							builder.Append( searchToken );
						}

						// With one token the result is "foo OR foo*", with no parentheses.
						if (cleanSearchTokenCount > 1)
							builder.Append( ") OR (" );
						else
							builder.Append( " OR " );

						for (int i = 0; i < cleanSearchTokenCount; i++)
						{
							string searchToken = cleanSearchTokens[ i ];

							if (i > 0)
								builder.Append( " AND " );

							builder.Append( searchToken );
							builder.Append( "*" );
						}

						if (cleanSearchTokenCount > 1)
							builder.Append( ")" );
					}
				}
				else if (count == 1)
				{
					// A single quoted or split term is used as it stands, with no prefix variant
					// added.
					builder.Append( searchStringTokens[ 0 ] );
				}
			}

			// result
			r = builder.ToString();

			return r;
		}
	}
}
