/*
 * A property holding string key-value attribute pairs.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query
{
  public interface IAttributeProperty : IProperty
  {
    IEnumerable<KeyValuePair<string, string>> Attributes { get; }
  }
}
