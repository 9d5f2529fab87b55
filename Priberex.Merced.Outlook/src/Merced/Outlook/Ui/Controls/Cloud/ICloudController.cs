/*
 * Declares the callbacks a cloud controller receives for activation, search and addition.
 */
namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    public interface ICloudController
    {
        void OnItemActivated(ICloudItem item);
        void OnItemSearched(string text);
        void OnItemAdded(ICloudItem item);
    }
}
