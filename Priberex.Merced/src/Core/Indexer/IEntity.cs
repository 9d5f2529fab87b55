/*
 * A named source tagged with an EntityType.
 */
using System;

namespace Priberex.Merced.Core.Indexer
{
  public interface IEntity : ISource
  {
    EntityType Type { get; }
    string Name { get; }
  }
}
