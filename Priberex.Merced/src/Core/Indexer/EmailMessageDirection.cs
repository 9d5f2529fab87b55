/*
 * A flags enum: Received | Sent is 3, and None is 0.
 */
using System;

namespace Priberex.Merced.Core.Indexer
{
  [Flags]
  public enum EmailMessageDirection
  {
    None = 0,
    Received = 1,
    Sent = 2,
  }
}
