/*
 * Two double entity weights: per email message and per conversation.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IEntityWeightProperty : IProperty
  {
    double EmailMessageEntityWeight { get; }
    double EmailConversationEntityWeight { get; }
  }
}
