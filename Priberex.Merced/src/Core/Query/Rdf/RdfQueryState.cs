/*
 * Read-only holder that bundles an inner value of type T with query filters, paging settings and
 * ordering settings for an RDF query. Both constructors set all four fields once and nothing
 * changes them afterwards; the only difference is whether filters are supplied.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query.Rdf
{
    internal sealed class RdfQueryState<T>
    {
        private readonly T _inner;
        private readonly IEnumerable<IFilter> _queryFilters;
        private readonly PagingSettings _pagingSettings;
        private readonly IEnumerable<OrderBySettings> _orderBySettings;

        public T Inner { get { return _inner; } }

        public IEnumerable<IFilter> QueryFilters { get { return _queryFilters; } }

        public PagingSettings PagingSettings { get { return _pagingSettings; } }

        public IEnumerable<OrderBySettings> OrderBySettings { get { return _orderBySettings; } }

        public RdfQueryState(T inner, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings)
        {
            _inner = inner;
            // Callers of this constructor get null, not an empty sequence, from QueryFilters, so
            // readers must check for null.
            _queryFilters = null;
            _pagingSettings = pagingSettings;
            _orderBySettings = orderBySettings;
        }

        public RdfQueryState(T inner, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings)
        {
            _inner = inner;
            _queryFilters = filters;
            _pagingSettings = pagingSettings;
            _orderBySettings = orderBySettings;
        }
    }
}
