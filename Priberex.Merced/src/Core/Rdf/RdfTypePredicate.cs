/*
 * Predicate for the standard RDF type relation whose triples also record a kind; Default is a
 * shared instance.
 */
namespace Priberex.Merced.Core.Rdf
{
    public class RdfTypePredicate : RdfPredicate<Identity>
    {
        #region Members Variables
        public static readonly RdfTypePredicate Default = new RdfTypePredicate();
        #endregion

        #region Constructors
        public RdfTypePredicate()
            : base(Identity.FromString("http://www.w3.org/1999/02/22-rdf-syntax-ns#type"))
        {
        }
        #endregion

        public override RdfTriple<Identity> CreateTriple(Identity objectId, Identity subject)
        {
            RdfTriple<Identity> triple = base.CreateTriple(objectId, subject);

            // The kind comes from the second argument, which is the class identity in
            // RdfCoreClass's calls.
            triple.Set(subject.ToKind());

            return triple;
        }
    }
}
