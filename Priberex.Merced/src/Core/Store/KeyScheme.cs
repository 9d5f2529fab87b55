using System;

namespace Priberex.Merced.Core.Store
{
    /// <summary>
    /// Pairs an identity with a value type; a key whose type is Identity is treated as a reference
    /// to another entry.
    /// </summary>
    public struct KeyScheme
    {
        public readonly Identity Id;
        public readonly Type Type;

        public KeyScheme(Identity id, Type type)
        {
            Id = id;
            Type = type;
        }

        public bool IsReference
        { get { return typeof(Identity) == Type; } }
    }


}
