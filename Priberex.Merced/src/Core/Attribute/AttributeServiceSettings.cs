/*
 * Holds the attribute service's thread limit; the parameterless constructor uses one thread per
 * logical processor, and any given value is stored unchecked.
 */
using System;

namespace Priberex.Merced.Core.Attribute
{

    public sealed class AttributeServiceSettings : ServiceSettings
    {
        private const int ThreadCountPerProcessor = 1;
        /// <summary>
        /// On an 8-processor machine this is 8 * 1 = 8.
        /// </summary>
        public static readonly int ThreadCountDefault = Environment.ProcessorCount * ThreadCountPerProcessor;

        public readonly int MaximumNumberOfThreads;

        public AttributeServiceSettings() :
            this(ThreadCountDefault)
        { }

        public AttributeServiceSettings(int maximumNumberOfThreads)
        {
            this.MaximumNumberOfThreads = maximumNumberOfThreads;
        }
    }
}
