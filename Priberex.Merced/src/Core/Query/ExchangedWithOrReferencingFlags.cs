/*
 * Flags; ExchangedWith | Referencing is 3, meaning both.
 */
using System;

namespace Priberex.Merced.Core.Query
{
  [Flags]
  public enum ExchangedWithOrReferencingFlags
  {
    None = 0,
    ExchangedWith = 0x01,
    Referencing = 0x02
  }
}
