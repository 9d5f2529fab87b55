/*
 * Immutable record pairing an Identity with an Int64 number and a Type, all set once by the
 * constructor.
 */
namespace Priberex.Merced.Core.Store.SqLite
{
    using System;

    public sealed class SqLiteKeyCacheEntry
    {
        public readonly Identity Id;
        public readonly Int64 Number;
        public readonly Type Type;

        public SqLiteKeyCacheEntry(Identity id, Int64 number, Type type)
        {
            Id = id;
            Number = number;
            Type = type;
        }
    }
}
