/*
 * Any source exposes string key-value attribute pairs.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Indexer
{
  public interface ISource
  {
    IEnumerable<KeyValuePair<string, string>> SourceAttributes { get; }
  }
}
