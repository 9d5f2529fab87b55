/*
 * Mutual is From | To, so it matches tests for either.
 */
using System;

namespace Priberex.Merced.Core.Query
{
  [Flags]
  public enum ExchangedFlags
  {
    None = 0,
    From = 0x0F,
    To = 0xF0,
    Mutual = 0xFF
  }
}
