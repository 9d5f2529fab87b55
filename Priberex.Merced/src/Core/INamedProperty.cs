/*
 * A property that also carries a string name.
 */
namespace Priberex.Merced.Core
{
  public interface INamedProperty : IProperty
  {
    string Name { get; }
  }
}
