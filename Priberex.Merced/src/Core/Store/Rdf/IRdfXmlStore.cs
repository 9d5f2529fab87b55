/*
 * Relational store that also exposes an RdfXmlStoreQueue through its Queue property.
 */
using System;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Store.Rdf
{
    public interface IRdfXmlStore : IRelationalStore, IFullTextSearchStore, IStore, IDisposable
    {
        RdfXmlStoreQueue Queue { get; }
    }
}
