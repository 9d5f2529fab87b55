/*
 * Choice between Object and Value, implicitly numbered zero and one.
 */
using System;

namespace Priberex.Merced.Core.Store.NTriple
{
    public enum NTriplePredicateKnownAs
    {
        Object,
        Value
    }
}
