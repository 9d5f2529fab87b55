using System;
using System.Collections.Generic;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Indexer.Rdf;
using Priberex.Merced.Core.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    /// <summary>
    /// SimpleTextRdfEmitter2
    ///  Converts text into an RdfTripleList,
    ///  The RdfTripleList is a set of triples that represent a graph of information
    ///  which has been extracted from a file.
    /// </summary>
    internal sealed class SimpleTextRdfEmitter2
        : /* Text Emitter*/
          BasicRdfEmitter2, ITextRdfEmitter2
    {
        #region Constructor
        ///<param name="scheduler">Threading Scheduler</param>
        public SimpleTextRdfEmitter2(Scheduler scheduler)
            : base(scheduler)
        { }
        #endregion

        #region AsynchronousCallbacks  
        /// <summary>
        /// Text preparation runs on the calling thread before the task is scheduled; only the
        /// prepared text is carried to EndEmit.
        /// </summary>
        public IAsyncResult BeginEmit(RdfEmittingContext context, string text, AsyncCallback callback, object asyncState)
        {
            string fullText = PrepareText(text);
            return Scheduler.CreateTask(fullText, callback, asyncState);
        }

        public KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar)
        {
            // The async result must be the task created by BeginEmit; disposing it here means
            // EndEmit can be called once per BeginEmit.
            using (Task<string> task = (Task<string>)ar)
            {
                var results = new RdfTripleList();
                // The document's triples are collected into the new list and its identity becomes
                // the key of the result.
                Identity textKey = EmitDocument(task.State, results);
                return new KeyValuePair<Identity, RdfTripleList>(textKey, results);
            }
        }
        #endregion
    }
}
