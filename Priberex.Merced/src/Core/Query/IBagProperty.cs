/*
 * A property holding a long count of items.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IBagProperty : IProperty
  {
    long Count { get; }
  }
}
