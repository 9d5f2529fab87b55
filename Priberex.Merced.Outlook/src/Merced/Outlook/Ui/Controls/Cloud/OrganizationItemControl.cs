namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    /// <summary>
    /// Shows a cloud item of type Organization by its text.
    /// </summary>
    public class OrganizationItemControl : CloudItemControl
    {
        public OrganizationItemControl(ICloudItem item)
            : base(item)
        {
            Text = item.Text;
        }
    }
}
