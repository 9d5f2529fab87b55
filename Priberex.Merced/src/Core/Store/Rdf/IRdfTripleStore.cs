/*
 * Relational store that also exposes an RdfTripleStoreQueue through its Queue property.
 */
using System;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Store.Rdf
{
    public interface IRdfTripleStore : IRelationalStore, IFullTextSearchStore, IStore, IDisposable
    {
        RdfTripleStoreQueue Queue { get; }
    }
}
