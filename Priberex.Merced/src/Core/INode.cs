/*
 * A graph node with a kind, an identity, and property lookup by interface type T.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core
{
  public interface INode
  {
    NodeKind Kind { get; }
    Identity Id { get; }

    bool Has<T>() where T : IProperty;
    T Get<T>() where T : IProperty;
    IEnumerable<T> GetAll<T>() where T : IProperty;

    IEnumerable<IProperty> Properties { get; }
  }

}
