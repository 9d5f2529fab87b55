/*
 * Exception type that wraps an inner exception together with a message.
 */
using System;
using EPocalipse.IFilter;

namespace Priberex.Filter
{
    public class PartiallyInitializedException : Exception
    {
        /// <summary>
        /// The cause stays reachable through InnerException.
        /// </summary>
        public PartiallyInitializedException(string message, Exception inner) : base(message, inner)
        { }
    }
}
