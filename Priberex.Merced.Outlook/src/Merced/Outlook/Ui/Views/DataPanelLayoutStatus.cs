/*
 * Holds one panel's planned height for a single layout pass.
 */
namespace Priberex.Merced.Outlook.Ui.Views
{
    class DataPanelLayoutStatus
    {
        public int Height;

        public DataPanelLayoutStatus(int height)
        {
            Height = height;
        }
    }
}
