/*
 * A property pointing at a conversation node.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IConversationProperty : IProperty
  {
    INode Conversation { get; }
  }
}
