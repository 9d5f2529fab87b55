/*
 * A property exposing Flags of a value type T.
 */
using System;

namespace Priberex.Merced.Core.Query
{
  public interface IFlagsProperty<T> : IProperty where T : struct
  {
    T Flags { get; }
  }
}
