using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query
{
    /// <summary>
    /// Provides nodes equality comparing
    /// </summary>
    public class NodeEqualityComparer : IEqualityComparer<INode>
    {
        /// <summary>
        /// Provides methods to determine whether specified objects are equal
        /// </summary>
        /// <param name="n0">First node for compare</param>
        /// <param name="n1">Seconf node for compare</param>
        /// <returns>Indicates whether the nodes are equal</returns>
        public bool Equals(INode n0, INode n1)
        {
            // Nodes compare equal by Id alone, so two different node objects with the same Id are
            // treated as one node in sets and dictionaries. Neither argument may be null.
            return n0.Id.Equals(n1.Id);
        }

        /// <summary>
        /// Provides methods to generate hash code for specified node
        /// </summary>
        /// <param name="n">Node for which produse hash code</param>
        /// <returns>Hash code</returns>
        public int GetHashCode(INode n)
        {
            // Must hash the same Id used by Equals to keep equal nodes in the same bucket.
            return n.Id.GetHashCode();
        }
    }
}
