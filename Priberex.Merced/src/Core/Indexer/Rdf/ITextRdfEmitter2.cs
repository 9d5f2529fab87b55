/*
 * Emits RDF for text asynchronously; EndEmit pairs an Identity with its RdfTripleList.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Indexer.Rdf
{
  internal interface ITextRdfEmitter2
  {
    IAsyncResult BeginEmit(RdfEmittingContext context, string text, AsyncCallback callback, Object asyncState);
    KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar);
  }
}
