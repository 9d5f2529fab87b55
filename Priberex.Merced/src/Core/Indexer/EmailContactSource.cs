/*
 * Where a contact comes from; Local is 0, the default.
 */
namespace Priberex.Merced.Core.Indexer
{
  public enum EmailContactSource
  {
    Local = 0,
    Directory = 1,
  }
}
