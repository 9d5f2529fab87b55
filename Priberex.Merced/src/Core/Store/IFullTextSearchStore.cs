/*
 * Full-text store contract: first declare named segments, then run a match expression against a
 * given segment and table name.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Store
{
    public interface IFullTextSearchStore : IStore, IDisposable
    {
        void DeclareFullTextSearchSegments(IEnumerable<string> segmentNames);
        void ExecuteFullTextSearch2(string segmentName, string tableName, string matchExpression);
    }
}
