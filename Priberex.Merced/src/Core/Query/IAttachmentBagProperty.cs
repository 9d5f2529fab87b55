namespace Priberex.Merced.Core.Query
{
  /// <summary>
  /// The number of attachments that belong to a node.
  /// </summary>
  public interface IAttachmentBagProperty : IBagProperty, IProperty
  {
  }
}
