/*
 * Holds a name snippet and a content snippet produced for one search string, either both as
 * summaries or both as details. The two factories apply the same guard and differ only in the mode
 * they pass to the private constructor.
 */
using System;

namespace Priberex.Merced.Core.Query
{
    internal class SearchSnippetProperty : ISearchSnippetProperty
    {
        #region Fields.

        private readonly ISnippet _nameSnippet;
        private readonly ISnippet _contentSnippet;

        #endregion

        #region Public Properties.

        public ISnippet NameSnippet { get { return _nameSnippet; } }

        public ISnippet ContentSnippet { get { return _contentSnippet; } }

        #endregion

        #region Creation

        /// <summary>
        /// create a property that can create summaries for search results.
        /// </summary>
        public static SearchSnippetProperty CreateSummary(string searchString, string nameText, string contentText)
        {
            // Returns null unless there is a search string and at least one text. For example,
            // ("tax", null, "body") builds a property, while ("", "a", "b") and ("tax", "", null)
            // give null.
            if (!String.IsNullOrEmpty(searchString) && 
                (!String.IsNullOrEmpty(nameText) || !String.IsNullOrEmpty(contentText)))
            {
                return new SearchSnippetProperty(searchString, nameText, contentText, true);
            }

            return null;
        }

        /// <summary>
        /// create a property that can create details for search results.
        /// </summary>
        public static SearchSnippetProperty CreateDetail(string searchString, string nameText, string contentText)
        {
            if (!String.IsNullOrEmpty(searchString) &&
                (!String.IsNullOrEmpty(nameText) || !String.IsNullOrEmpty(contentText)))
            {
                return new SearchSnippetProperty(searchString, nameText, contentText, false);
            }

            return null;
        }

        private SearchSnippetProperty(string searchString, string nameText, string contentText, 
            bool isSummary)
        {
            // The search is prepared once and shared by both snippets. The name or content text
            // passed in may still be null or empty when only the other one has text.
            ISnippetSearch snippetSearch = SnippetUtility.PrepareSearch(searchString);
            
            if (isSummary)
            {
                _nameSnippet = SnippetUtility.CreateSummary(nameText, snippetSearch);
                _contentSnippet = SnippetUtility.CreateSummary(contentText, snippetSearch);
            }
            else
            {
                _nameSnippet = SnippetUtility.CreateDetail(nameText, snippetSearch);
                _contentSnippet = SnippetUtility.CreateDetail(contentText, snippetSearch);
            }
        }

        #endregion        

    }
}
