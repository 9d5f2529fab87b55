namespace Priberex.Merced.Core.Query
{
    /// <summary>
    /// Describes search paging.
    /// </summary>
    /// <remarks>
    /// limit and threshold count; where the threshold requests a few more rows than the limit
    /// so that the server can determine if more results exist
    /// </remarks>
    public sealed class PagingSettings
    {
        /// <summary>
        /// Null value for the count, indicating that the value is empty
        /// (or unbounded, if the caller requests a limit).
        /// </summary>
        public const int NullCount = -1;

        /// <summary>
        /// Settings with no limit and no threshold value.
        /// </summary>
        public static readonly PagingSettings Unlimited = new PagingSettings(NullCount);

        #region Construction

        /// <summary>
        /// Construct a paging setting with a limit but no threshold.
        /// </summary>
        /// <param name="limitCount">limit of items requested</param>
        public PagingSettings(int limitCount) : this(limitCount, NullCount)
        {
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="limitCount">limit of items requested</param>
        /// <param name="thresholdCount">threshold of items requested to check for more
        /// items</param>
        public PagingSettings(int limitCount, int thresholdCount)
        {
            // Neither count is validated; any value other than NullCount counts as set, so zero is
            // a real limit of zero rows.
            this.LimitCount = limitCount;
            this.ThresholdCount = thresholdCount;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates the number of query results to be returned by this search.
        /// </summary>
        public int LimitCount { get; private set; }

        /// <summary>
        /// Indicates a larger number of items than the limit (generally used for
        /// pagination) to be retrieved, so the caller can display more items than the
        /// user anticipated seeing.
        /// </summary>
        public int ThresholdCount { get; private set; }

        /// <summary>
        /// Indicates whether this object has a limit.
        /// </summary>
        public bool HasLimit { get { return LimitCount != NullCount; } }

        /// <summary>
        /// Indicates whether this object has a threshold.
        /// </summary>
        public bool HasThreshold { get { return ThresholdCount != NullCount; } }

        #endregion
    }
}
