namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Panel for capturing the feedback for the preview pane messages.
    /// </summary>
    public interface IFeedbackController
    {
        /// <summary>
        /// Feedback actions reported by the preview feedback panel.
        /// </summary>
        void OnThumbsUp();
        void OnThumbsDown();
        void OnUpdateNeeded();
    }
}
