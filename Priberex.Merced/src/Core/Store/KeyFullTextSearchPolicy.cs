/*
 * Describes the full-text policy of one key, identified only by its segment name. Two policies are
 * equal when their names match, and printing and hashing treat a null name like an empty one.
 */
using System;

namespace Priberex.Merced.Core.Store
{
    /// <summary>
    /// Text policy applied to an individual key value
    /// </summary>
    public sealed class KeyFullTextSearchPolicy : IEquatable<KeyFullTextSearchPolicy>
    {
        public readonly String SegmentName;

        public KeyFullTextSearchPolicy(String segmentName)
        {
            SegmentName = segmentName;
        }

        public override String ToString()
        {
            if (!String.IsNullOrEmpty(SegmentName))
            {
                return SegmentName;
            }

            return String.Empty;
        }

        public override Boolean Equals(Object o)
        {
            KeyFullTextSearchPolicy policy = o as KeyFullTextSearchPolicy;
            return policy != null && Equals(policy);
        }

        public override Int32 GetHashCode()
        {
            // Null and empty names both hash to 0 yet compare unequal in Equals, which is allowed
            // because equal hashes need not mean equal objects.
            if (!String.IsNullOrEmpty(SegmentName))
            {
                return SegmentName.GetHashCode();
            }

            return 0;
        }

        public Boolean Equals(KeyFullTextSearchPolicy policy)
        {
            // String == compares ordinally and case-sensitively, and two null names count as
            // equal.
            return policy != null && policy.SegmentName == SegmentName;
        }
    }
}
