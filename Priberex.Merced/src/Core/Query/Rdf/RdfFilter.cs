/*
 * Supplies filter predicates for RDF queries as store statements plus their parameters. The base
 * class supplies no parameters. The node-kind filter picks one of two resource statements by how
 * many type numbers it holds, and adds an @num parameter only when that statement needs one.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;

namespace Priberex.Merced.Core.Query.Rdf
{
    /// <summary>
    /// Base filter predicate that produces a statement for a node kind.
    /// </summary>
    internal abstract class RdfFilter : IFilter
    {
        /// <summary>
        /// Shared empty array, so the default GetParameters allocates nothing per call.
        /// </summary>
        static readonly IEnumerable<IParameter> __empty = new IParameter[0];

        public abstract Boolean TryGetStatement(NodeKind kind, out IStatement statement);

        public virtual IEnumerable<IParameter> GetParameters()
        {
            return __empty;
        }
    }

    /// <summary>
    /// Filters nodes by their type numbers.
    /// </summary>
    internal sealed class RdfNodeKindFilter : RdfFilter
    {
        readonly IRelationalStore _store;
        readonly Int64[] _typeNumbers;

        public RdfNodeKindFilter(IRelationalStore store, Int64[] typeNumbers)
        {
            _store = store;
            _typeNumbers = typeNumbers;
        }

        public override Boolean TryGetStatement(NodeKind kind, out IStatement statement)
        {
            // With [3, 5], the type numbers are built into the NodeKind_filter statement and no
            // parameter follows. With [7] or an empty array, NodeKindOne_filter is used and @num
            // carries the value.
            if (_typeNumbers.Length > 1)
                statement = _store.WithResourceStatement(RdfQueryService.FormatResourceName(@"NodeKind_filter"), RdfNodeKindCache.BuildTypeNumbersKernel(_typeNumbers));
            else
                statement = _store.WithResourceStatement(RdfQueryService.FormatResourceName(@"NodeKindOne_filter"));
            return true;
        }

        public override IEnumerable<IParameter> GetParameters()
        {
            // An empty array gives @num -1 for the single-type statement, and two or more numbers
            // yield no parameters at all.
            if (_typeNumbers.Length == 0)
                yield return _store.WithValue(@"@num", -1);
            else
            if (_typeNumbers.Length == 1)
                yield return _store.WithValue(@"@num", _typeNumbers[0]);
            else
                yield break;
        }
    }
}
