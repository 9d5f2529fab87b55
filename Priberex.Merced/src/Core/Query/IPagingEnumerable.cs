/*
 * An enumerable that also reports its page count and total count.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query
{
  public interface IPagingEnumerable<T> : IEnumerable<T>
  {
    int PageCount { get; }
    int TotalCount { get; }
  }
}
