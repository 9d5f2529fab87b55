/*
 * Reads property definitions out of an RDF schema element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Priberex.Merced.Core.Rdf
{
    /// <summary>
    /// Utilities to interpret RDFS definitions.
    /// </summary>
    public static class RdfSchemaExtension
    {
        static readonly XNamespace Rdf = @"http://www.w3.org/1999/02/22-rdf-syntax-ns#";

        public static IEnumerable<XElement> SchemaProperties(this XElement rdfs)
        {
            // Only direct children named rdf:Property are returned; nested elements are not
            // searched.
            return rdfs.Elements(Rdf + "Property");
        }
    }
}
