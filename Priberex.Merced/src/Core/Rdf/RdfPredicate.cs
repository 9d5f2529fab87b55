/*
 * Defines RDF predicates. RdfExtensible is a per-instance bag keyed by type that holds at most one
 * value per type. RdfPredicate adds an identity and reports its value type. RdfPredicate<TSubject>
 * creates typed triples and recognises them by predicate id.
 */
using System;

namespace Priberex.Merced.Core.Rdf
{
    public class RdfExtensible
    {
        /// <summary>
        /// Created lazily on the first Set, so instances that never get an extension carry no
        /// dictionary, and lookups before that return false.
        /// </summary>
        private System.Collections.Generic.Dictionary<Type, object> _values;

        public T Get<T>()
        {
            T value;
            return TryGet(out value) ? value : default(T);
        }

        /// <summary>
        /// Lookup uses the exact typeof(T) given here, so a value stored through Set&lt;Derived&gt;
        /// is not found by TryGet&lt;Base&gt;.
        /// </summary>
        public bool TryGet<T>(out T value)
        {
            object o;
            if (_values != null && _values.TryGetValue(typeof(T), out o))
            {
                value = (T)o;
                return true;
            }

            value = default(T);
            return false;
        }

        public void Set<T>(T value)
        {
            if (_values == null)
            {
                _values = new System.Collections.Generic.Dictionary<Type, object>();
            }

            // Replaces any earlier value stored under the same type.
            _values[typeof(T)] = value;
        }
    }

    public abstract class RdfPredicate : RdfExtensible
    {
        private class EmptyRdfPredicate : RdfPredicate
        {
            public EmptyRdfPredicate()
                : base(Identity.Empty)
            {
            }

            public override Type Type
            {
                get
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Shared predicate with an empty id and a null Type.
        /// </summary>
        public static readonly RdfPredicate Empty = new EmptyRdfPredicate();

        public abstract Type Type { get; }

        private readonly Identity _id;

        public RdfPredicate(Identity id)
        {
            _id = id;
        }

        public Identity Id
        {
            get
            {
                return _id;
            }
        }

        public override string ToString()
        {
            return Id.ToString();
        }
    }

    public class RdfPredicate<TSubject> : RdfPredicate
    {
        public RdfPredicate(Identity id)
            : base(id)
        {
        }

        public virtual RdfTriple<TSubject> CreateTriple(Identity objectId, TSubject subject)
        {
            return new RdfTriple<TSubject>(objectId, this, subject);
        }

        /// <summary>
        /// Matching is by predicate id only; when the ids match, the triple's runtime type must be
        /// RdfTriple&lt;TSubject&gt;, because the cast is direct and would throw otherwise.
        /// </summary>
        public RdfTriple<TSubject> AsTyped(RdfTriple triple)
        {
            if (triple.Predicate.Id == Id)
            {
                return (RdfTriple<TSubject>)triple;
            }

            return null;
        }

        public override Type Type
        {
            get
            {
                return typeof(TSubject);
            }
        }
    }
}
