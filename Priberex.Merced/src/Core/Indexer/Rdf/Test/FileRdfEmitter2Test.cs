using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Moq;
using Priberex.Merced.Core.Indexer.Rdf;
using Priberex.Threading;
using Xunit;


namespace Priberex.Merced.Core.Indexer.Rdf.Test
{
    /// <summary>
    ///This is a test class for FileRdfEmitter2Test and is intended
    ///to contain all FileRdfEmitter2Test Unit Tests
    ///</summary>
    public sealed class FileRdfEmitter2Test
    {
        /// <summary>
        /// Static fixtures shared by every test; the write handler always writes the same ASCII
        /// text to the given path, ignoring the save handler.
        /// </summary>
        static FileRdfEmitter2Test() {
            // WriteHandler is an Action that takes a string and CompleteSaveHandler 
            WriteHandler = (s, h) =>
                {
                    File.WriteAllText(s, "Some text to index.", Encoding.ASCII);
                };

            // WriterStreamFactory is a Func with a Stream Template Parameter
            // it takes no parameters and returns a Stream Object
            WriterStreamFactory = () =>
                {
                    // Each call returns a fresh stream, so a test that reads to the end does not
                    // leave another test with an exhausted stream.
                    return new MemoryStream(Encoding.ASCII.GetBytes("Some text to index."));
                };
        }

        // Write handler -> Action that takes a string and CompleteSaveHanderFunction
        private static Action<string, CompleteSaveHandler> WriteHandler;

        private static Func<Stream> WriterStreamFactory;


        /// <summary>
        /// Holds per-test state and stub methods that stand in for a text emitter's BeginEmit and
        /// EndEmit.
        /// </summary>
        private sealed class BeginEmitTestState
        {
            public bool saveHandlerCalled;
            public CompleteSaveHandler handler;
            public Mock<IAsyncResult> mockAr;
            public KeyValuePair<Identity, Priberex.Merced.Core.Rdf.RdfTripleList> mockTextEmitterResult;
            public BeginEmitTestState()
            {
            }

            /// <summary>
            /// Only records that the save completed; the name and identity arguments are not
            /// checked.
            /// </summary>
            public void OnSaveCompleted(string n, Identity id)
            {
                this.saveHandlerCalled = true;                
            }
            /// <summary>
            /// Ignores its inputs and never invokes the callback, so a caller must drive completion
            /// through the mock result itself.
            /// </summary>
            public IAsyncResult BeginEmitStub(RdfEmittingContext c, string s, AsyncCallback cb, object state)
            {
                return mockAr.Object;
            }
            /// <summary>
            /// Returns whatever result the test stored beforehand, regardless of the async result
            /// passed in.
            /// </summary>
            public KeyValuePair<Identity, Priberex.Merced.Core.Rdf.RdfTripleList> EndEmitStub(IAsyncResult mar)
            {
                return mockTextEmitterResult;
            }
        }
    }
}
