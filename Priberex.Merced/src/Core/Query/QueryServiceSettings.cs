/*
 * Immutable settings for the query service. Every shorter constructor forwards to the
 * four-argument one, filling in no extended information service, an empty attribute-key list,
 * ThreadCountDefault threads and an exception simulation ratio of zero.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query
{
    public sealed class QueryServiceSettings : ServiceSettings
    {
        private const int ThreadCountPerProcessor = 2;
        /// <summary>
        /// Evaluated once when the type is initialized: two threads per processor, so a machine
        /// reporting 4 processors gets 8.
        /// </summary>
        public static readonly int ThreadCountDefault = ThreadCountPerProcessor * Environment.ProcessorCount;
        public readonly int MaximumNumberOfThreads;
        public readonly bool UseExtendedInformationService;
        /// <summary>
        /// Kept exactly as passed in, not copied and not checked for null.
        /// </summary>
        public readonly IEnumerable<KeyValuePair<NodeKind, IEnumerable<string>>> AttributeKeys;
        /// <summary>
        /// Only stored here; zero is the value every shorter constructor passes.
        /// </summary>
        public readonly double ExceptionSimulationRatio;

        public QueryServiceSettings()
            : this(false)
        {
        }
        public QueryServiceSettings(bool useExtendedInformationService)
            : this(useExtendedInformationService, new KeyValuePair<NodeKind, IEnumerable<string>>[] { })
        {
        }
        public QueryServiceSettings(bool useExtendedInformationService, IEnumerable<KeyValuePair<NodeKind, IEnumerable<string>>> attributeKeys)
            : this(useExtendedInformationService, attributeKeys, ThreadCountDefault)
        {
        }
        public QueryServiceSettings(bool useExtendedInformationService, IEnumerable<KeyValuePair<NodeKind, IEnumerable<string>>> attributeKeys, int maximumNumberOfThreads)
            : this(useExtendedInformationService, attributeKeys, maximumNumberOfThreads, 0)
        {
        }

        public QueryServiceSettings(bool useExtendedInformationService, IEnumerable<KeyValuePair<NodeKind, IEnumerable<string>>> attributeKeys, int maximumNumberOfThreads, double exceptionSimulationRatio)
        {
            this.UseExtendedInformationService = useExtendedInformationService;
            this.AttributeKeys = attributeKeys;
            this.MaximumNumberOfThreads = maximumNumberOfThreads;
            this.ExceptionSimulationRatio = exceptionSimulationRatio;
        }
    }
}
