using System;
using Priberex.Merced.Outlook.Ui.Controls;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// The indexing indicator's tool tip: the small index status panel, kept up to date by its own
    /// IndexStatusController for as long as the panel lives.
    /// </summary>
    public static class IndexingToolTip
    {
        public static RichToolTip CreateRichTooltip(ApplicationContext context, IntPtr windowHandle)
        {
            var statusPanel = new IndexStatusSmallPanel();
            var statusController = new IndexStatusController(statusPanel);
            statusPanel.Disposed += delegate { statusController.Dispose(); };

            return new RichToolTip(statusPanel, RichToolTip.Position.Left, windowHandle);
        }
    }
}
