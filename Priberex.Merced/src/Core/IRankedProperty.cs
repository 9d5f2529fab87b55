/*
 * A property that carries a double rank value.
 */
namespace Priberex.Merced.Core
{
  public interface IRankedProperty : IProperty
  {
    double RankValue { get; }
  }
}
