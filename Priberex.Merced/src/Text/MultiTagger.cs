/*
 * Runs several taggers over the same range and lazily concatenates their results in array order,
 * with no merging or deduplication.
 */
using System.Collections.Generic;
using System.Linq;

namespace Priberex.Merced.Text
{
    public class MultiTagger : ITagger
    {
        private readonly ITagger[] _taggers;

        public MultiTagger(ITagger[] taggers)
        { _taggers = taggers; }

        public virtual IEnumerable<TagLocation> Apply(int offset, int length)
        {
            return _taggers.SelectMany((t) => t.Apply(offset, length));
        }
    }
}
