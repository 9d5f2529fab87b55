using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// The bar that follows the pointer while the side bar's separator is dragged: a borderless
    /// window on top, placed in screen coordinates, that never takes the focus.
    /// </summary>
    public class ResizePreviewBar : Form
    {
        public ResizePreviewBar()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            MinimumSize = new System.Drawing.Size(1, 1);
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }
}
