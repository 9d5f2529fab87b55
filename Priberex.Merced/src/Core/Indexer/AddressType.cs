/*
 * Contact address kinds; Smtp is 0 and so is the default value.
 */
namespace Priberex.Merced.Core.Indexer
{
  public enum AddressType
  {
    Smtp = 0,
    Exchange = 1,
  }
}
