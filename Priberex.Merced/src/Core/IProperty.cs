namespace Priberex.Merced.Core
{
  /// <summary>
  /// A property a queried node carries; INode looks its properties up by their interface type.
  /// </summary>
  public interface IProperty
  {
  }
}
