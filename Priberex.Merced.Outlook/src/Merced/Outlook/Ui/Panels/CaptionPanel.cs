using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// A panel that shows one line of text, the caption of its view.
    /// </summary>
    public class CaptionPanel : DataPanel
    {
        private string _caption;

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Caption, Font, ClientRectangle, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
