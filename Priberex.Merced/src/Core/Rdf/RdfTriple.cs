namespace Priberex.Merced.Core.Rdf
{
    public abstract class RdfTriple : RdfExtensible
    {
        private readonly Identity _objectId;
        /// <summary>
        /// Only code in this assembly can chain triples. The constructor never sets the link, so it
        /// stays null until the owning list assigns it.
        /// </summary>
        internal RdfTriple Next; // link to next sibling

        public RdfTriple(Identity objectId)
        {
            _objectId = objectId;
        }

        public abstract RdfTriple Clone();
        public abstract RdfTriple Clone(Identity objectId);

        public Identity ObjectId
        {
            get { return _objectId; }
        }

        public abstract RdfPredicate Predicate { get; }

        /// <summary>
        /// Each call returns a new placeholder with an empty object identity and an empty
        /// predicate, not a shared instance.
        /// </summary>
        public static RdfTriple CreateEmpty()
        {
            return new EmptyRdfTriple();
        }

        /// <summary>
        /// Both clone overloads ignore any object identity passed in and return another empty
        /// triple, so cloning can never turn a placeholder into a real triple.
        /// </summary>
        private class EmptyRdfTriple : RdfTriple
        {
            public EmptyRdfTriple()
                : base(Identity.Empty)
            {
            }

            public override RdfTriple Clone()
            {
                return CreateEmpty();
            }

            public override RdfTriple Clone(Identity objectId)
            {
                return CreateEmpty();
            }

            public override RdfPredicate Predicate
            {
                get { return RdfPredicate.Empty; }
            }
            
            public override string ToString()
            {
                // An empty string, so a placeholder adds no text when triples are printed one
                // after another.
                return string.Empty;
            }
        }
    }
}
