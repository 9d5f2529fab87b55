namespace Priberex.Merced.Outlook.Logging.UsageLog.Core
{
    /// <summary>
    /// Defines the level of detail specified throughout
    /// the app by rendering an granular approach.
    /// </summary>
    public enum UsageLogLevelOfDetail
    {
        /// <summary>
        /// All is the more detailed of the two levels.
        /// </summary>
        Normal,
        All
    }
}
