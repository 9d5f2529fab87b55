using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Core;
using Telerik.WinControls.UI;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// base for the index status panel - the index status panel is just a skin over this
    /// </summary>
    public interface IndexStatusPanelBase
    {
        /// <summary>
        /// Controller that drives this panel.
        /// </summary>
        IndexStatusController Controller { get; set; }

        Control Host { get; }

        string StatusText { get; set; }

        string ShortStatusText { get; set; }

        string ExtendedStatusText { get; set; }

        /// <summary>
        /// Held as a string, so formatting is done by whoever sets it.
        /// </summary>
        string PercentageComplete { get; set; }

        /// <summary>
        /// Lets callers skip UpdateControls when nothing changed.
        /// </summary>
        bool IsUpdateRequired();

        void UpdateControls();
    }
}
