namespace Priberex.Merced.Core.Query
{
  /// <summary>
  /// A search string prepared by SnippetUtility.PrepareSearch: its keys, and whether the whole
  /// phrase must match.
  /// </summary>
  public interface ISnippetSearch
  {
    bool IsExactMatch { get; }
    string[] Keys { get; }
  }
}
