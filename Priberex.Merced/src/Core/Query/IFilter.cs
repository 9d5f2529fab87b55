namespace Priberex.Merced.Core.Query
{
  /// <summary>
  /// A filter made by the query service (CreateExchangedFlagsFilter and the like) and given back
  /// to its queries; only the service that made it reads it.
  /// </summary>
  public interface IFilter
  {
  }
}
