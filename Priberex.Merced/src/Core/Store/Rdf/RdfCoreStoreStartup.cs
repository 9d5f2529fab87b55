/*
 * Loads the four embedded schema documents in a fixed order. For each one it registers the
 * property key policies and declares full-text search segments when the store supports full-text
 * search. When bootstrapping into a relational store, it also writes the schema document itself
 * into the store. Policies are registered before the document is written, because writing resolves
 * per-element key policies through the same registry. Elapsed time is traced at the end, with the
 * message chosen by isBootstrapped.
 */
namespace Priberex.Merced.Core.Store.Rdf
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Linq;

    public static class RdfCoreStoreStartup
    {
        private static readonly IEnumerable<string> BootstrapRdfResourceNames = new[]
        {
            "Priberex.Merced.Core.Schema.Rdfs.xml",
            "Priberex.Merced.Core.Schema.Core.xml",
            "Priberex.Merced.Core.Schema.Email.xml",
            "Priberex.Merced.Core.Schema.KnownAttributes.xml",
        };

        /// <summary>
        /// Whitespace-only text is dropped so an indented container element is not read as having a
        /// text value when the document is written through SetXml. SetXml treats an element whose
        /// first node is text as a literal.
        /// </summary>
        private static readonly XmlReaderSettings __readerSettings = new XmlReaderSettings { IgnoreWhitespace = true };

        public static void Startup(IStore store, bool isBootstrapped)
        {
            var stopwatch = Stopwatch.StartNew();
            foreach (var rdfResourceName in BootstrapRdfResourceNames)
            {
                using (var xmlReader = XmlReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream(rdfResourceName), __readerSettings))
                {
                    var rdf = XElement.Load(xmlReader);
                    rdf.InitializeKeyPoliciesFromSchema();

                    var fts = store as IFullTextSearchStore;
                    if (fts != null)
                    {
                        fts.DeclareFullTextSearchSegments(rdf.GetFtsSegmentNamesFromSchema());
                    }

                    if (isBootstrapped)
                    {
                        var relational = store as IRelationalStore;
                        if (relational != null)
                        {
                            relational.SetXml(rdf);
                        }
                    }
                }
            }

            stopwatch.Stop();
            if (isBootstrapped)
            {
                Trace.WriteLine(string.Format("RDF store bootstrapped [{0} ms]", stopwatch.ElapsedMilliseconds));
            }
            else
            {
                Trace.WriteLine(string.Format("RDF store started up [{0} ms]", stopwatch.ElapsedMilliseconds));
            }
        }
    }
}
