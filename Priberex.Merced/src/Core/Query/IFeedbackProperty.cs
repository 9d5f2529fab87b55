/*
 * A property carrying a double feedback value.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IFeedbackProperty : IProperty
  {
    double FeedbackValue { get; }
  }
}
