/*
 * Entity origin flags; 0x08 is unassigned, and Custom starts at 0x10.
 */
using System;

namespace Priberex.Merced.Core.Query
{
  [Flags]
  public enum EntitySourceFlags
  {
    None = 0,
    EmailMessageContact = 0x01,
    EmailLocalContact = 0x02,
    EmailDirectoryContact = 0x04,
    Custom = 0x10,
    Promoted = 0x20
  }
}
