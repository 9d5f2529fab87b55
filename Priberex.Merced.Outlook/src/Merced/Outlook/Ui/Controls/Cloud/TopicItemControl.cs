namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    /// <summary>
    /// Shows a cloud item of type Topic by its text.
    /// </summary>
    public class TopicItemControl : CloudItemControl
    {
        public TopicItemControl(ICloudItem item)
            : base(item)
        {
            Text = item.Text;
        }
    }
}
