/*
 * Test emitter that turns plain text into RDF triples. BeginEmit only wraps the text in a
 * scheduler task, and EndEmit takes that text back out, emits a document entity for it and adds
 * one attribute entity per line of the form "type # value".
 */
using System;
using System.Collections.Generic;
using System.IO;
using Priberex.Merced.Core.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    internal sealed class TestTextRdfEmitter2 : BasicRdfEmitter2, ITextRdfEmitter2
    {
        public TestTextRdfEmitter2(Scheduler scheduler)
            : base(scheduler)
        {
        }

        public IAsyncResult BeginEmit(RdfEmittingContext context, string text, AsyncCallback callback, object asyncState)
        {
            // No parsing happens here; the text travels as the task's state and is handled in
            // EndEmit.
            return this.Scheduler.CreateTask(text, callback, asyncState);
        }
        public KeyValuePair<Identity, RdfTripleList> EndEmit(IAsyncResult ar)
        {
            // The casts throw for any IAsyncResult that did not come from this scheduler's
            // Task<string>.
            using (Task<string> task = (Task<string>)ar)
            {
                RdfTripleList triples = new RdfTripleList();
                Identity entityId = BasicRdfEmitter2.EmitDocument(((TaskState<string>)task).State, triples);
                using (StringReader reader = new StringReader(((TaskState<string>)task).State))
                {
                    string line;
                    int index = 0;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // "Name # Alice" splits into "Name " and " Alice", trimmed to type Name
                        // and value Alice. Lines with no '#', or with more than two non-empty
                        // pieces such as "a#b#c", are skipped, while "a##b" is accepted.
                        string[] values = line.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                        if (values.Length == 2)
                        {
                            string valueType = values[0].TrimStart(' ').TrimEnd(' ');
                            string value = values[1].TrimStart(' ').TrimEnd(' ');

                            Identity attributeId = EmitAtomicEntity(triples, valueType, Identity.FromString(value));
                            EmitInstance(triples, entityId, attributeId, index, valueType.Length);
                        }
                        // The offset sums the lengths of earlier lines without their line breaks,
                        // so after a first line "ab" the next line starts at offset 2.
                        index += line.Length;
                    }
                }

                return new KeyValuePair<Identity, RdfTripleList>(entityId, triples);
            }
        }
    }
}
