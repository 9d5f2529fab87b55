namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Represents the current feedback by the
    /// user since the last save occurred.
    /// </summary>
    public enum FeedbackStatus
    {
        /// <summary>
        /// None is the default, meaning no feedback since the last save.
        /// </summary>
        None = 0,
        Positive,
        Negative
    }
}
