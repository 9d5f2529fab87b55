namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    /// <summary>
    /// Shows a cloud item of type Unknown by its text.
    /// </summary>
    public class UnknownItemControl : CloudItemControl
    {
        public UnknownItemControl(ICloudItem item)
            : base(item)
        {
            Text = item.Text;
        }
    }
}
