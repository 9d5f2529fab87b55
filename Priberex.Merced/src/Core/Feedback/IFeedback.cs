/*
 * A double value linking an object node to a subject node.
 */
namespace Priberex.Merced.Core.Feedback
{
  public interface IFeedback
  {
    INode ObjectNode { get; }
    INode SubjectNode { get; }

    double Value { get; }
  }

}
