namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// The strip of a preview that tells about the feedback given on its item.
    /// </summary>
    public class FeedbackInfoPanel : DataPanel
    {
    }
}
