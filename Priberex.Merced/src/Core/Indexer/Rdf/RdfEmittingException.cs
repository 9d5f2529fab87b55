/*
 * Wraps a failure raised while indexing so it can be reported, always with the fixed message
 * below, the caller's details and ReportingMode.Both.
 */
using System;
using System.Collections.Generic;
using Priberex.Reporting;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    /// <summary>
    /// Represent an extraction exception.
    /// </summary>
    public class RdfEmittingException : ReportableException
    {
        private const String DefaultMessage = "Indexing failed";

        public RdfEmittingException(Exception inner, IEnumerable<KeyValuePair<String, String>> details)
            : base(DefaultMessage, details, Reporting.ReportingMode.Both, inner)
        {
        }
    }
}
