/*
 * Flags with PersonOnly 1 and AddressOnly 2, so All is 3.
 */
namespace Priberex.Merced.Core.Indexer.Rdf
{
  internal enum ContactIndexedParts
  {
    None = 0,
    PersonOnly = 0x01,
    AddressOnly = 0x02,
    All = PersonOnly | AddressOnly,
  }
}
