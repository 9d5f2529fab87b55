/*
 * A bare node with a name attached, offered only as the INamedProperty capability. Has returns
 * true just for that interface type. Get returns the stored name wrapper for it and default(T) for
 * any other type.
 */
using System;

namespace Priberex.Merced.Core.Rdf
{
    internal class RdfNamedNode : RdfBareNode
    {
        private class NamedProperty : INamedProperty
        {
            private readonly string _name;

            public NamedProperty(string name)
            {
                _name = name;
            }

            public string Name
            {
                get
                {
                    return _name;
                }
            }
        }

        private readonly NamedProperty _named;

        public RdfNamedNode(NodeKind kind, Identity id, string name)
            : base(kind, id)
        {
            _named = new NamedProperty(name);
        }

        public override Boolean Has<T>()
        {
            return typeof(T) == typeof(INamedProperty);
        }

        /// <summary>
        /// The cast goes through object because T is generic; it cannot fail here, because Has has
        /// just confirmed that T is INamedProperty.
        /// </summary>
        public override T Get<T>()
        {
            if (!Has<T>())
            {
                return default(T);
            }

            return (T)(object)_named;
        }
    }
}
