namespace Priberex.Merced.Core.Query
{
  /// <summary>
  /// The number of participants that belong to a node.
  /// </summary>
  public interface IParticipantBagProperty : IBagProperty, IProperty
  {
  }
}
