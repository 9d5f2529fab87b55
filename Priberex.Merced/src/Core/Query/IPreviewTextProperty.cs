/*
 * A property carrying a preview text string.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IPreviewTextProperty : IProperty
  {
    string PreviewText { get; }
  }
}
