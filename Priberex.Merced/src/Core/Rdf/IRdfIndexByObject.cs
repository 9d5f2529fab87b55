/*
 * Read-only index of untyped RdfTriple entries grouped by object Identity, with a membership test,
 * enumeration and lookup.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Rdf
{
    public interface IRdfIndexByObject
    {
        bool HasObject(Identity objectId);
        IEnumerable<Identity> ObjectIds { get; }
        IEnumerable<RdfTriple> this[Identity objectId] { get; }
    }
}
