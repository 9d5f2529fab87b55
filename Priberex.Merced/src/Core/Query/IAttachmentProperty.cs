/*
 * An attachment's byte size and its source message node.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IAttachmentProperty : IProperty
  {
    long SizeBytes { get; }
    INode SourceEmailMessage { get; }
  }
}
