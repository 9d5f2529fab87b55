/*
 * Contract for filtering a document stream to text, reporting failures through a callback.
 */
using System;
using System.IO;

namespace Priberex.Filter
{
    public interface IFilterImpl
    {
        string Filter(Stream theStream, string normalizedExtension, out bool hasIFilter, Action<string, Exception> errorAction);
    }
}
