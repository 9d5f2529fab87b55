using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    /// <summary>
    /// A web browser whose page can be zoomed, in percent; the zoom is set on the page's body.
    /// </summary>
    public class ZoomBrowser : WebBrowser
    {
        public ZoomBrowser()
        {
            currentZoomFactor = 100;
        }

        /// <summary>
        /// The zoom last set, in percent.
        /// </summary>
        public int currentZoomFactor { get; private set; }

        public void Zoom(int zoomFactor)
        {
            currentZoomFactor = zoomFactor;
            if (Document != null && Document.Body != null)
            {
                Document.Body.Style = "zoom:" + zoomFactor + "%";
            }
        }
    }
}
