namespace Priberex.Merced.Core.Query
{
  /// <summary>
  /// The number of conversations that belong to a node.
  /// </summary>
  public interface IConversationBagProperty : IBagProperty, IProperty
  {
  }
}
