/*
 * Property pairing a Sender node with a single DateTime value.
 */
using System;

namespace Priberex.Merced.Core.Query
{
    public interface ISentReceivedProperty : IProperty
    {
        INode Sender { get; }
        DateTime DateTime { get; }
    }
}
