/*
 * Holds an RDF triple whose subject has the type parameter's type and whose predicate is typed to
 * that same subject type, while the object identity and the sibling link live in the base class.
 * Both clones copy the subject and predicate references into a new instance, one with the same
 * object and one with a replacement object. A new instance's Next field starts null, so a clone is
 * never attached to the original's sibling chain. ToString renders the triple as "<subject>
 * <predicate> <object>".
 */
namespace Priberex.Merced.Core.Rdf
{
    public sealed class RdfTriple<TSubject> : RdfTriple
    {
        private readonly RdfPredicate<TSubject> _predicate;
        private readonly TSubject _subject;

        public RdfTriple(Identity objectId, RdfPredicate<TSubject> predicate, TSubject subject)
            : base(objectId)
        {
            _predicate = predicate;
            _subject = subject;
        }

        public override RdfTriple Clone()
        {
            return new RdfTriple<TSubject>(ObjectId, _predicate, _subject);
        }

        public override RdfTriple Clone(Identity objectId)
        {
            return new RdfTriple<TSubject>(objectId, _predicate, _subject);
        }

        public TSubject Subject
        {
            get { return _subject; }
        }

        public override RdfPredicate Predicate
        {
            get { return _predicate; }
        }

        public override string ToString()
        {
            return string.Format("<{0}> <{1}> <{2}>", Subject.ToString(), _predicate.ToString(), ObjectId.ToString());
        }
    }
}
