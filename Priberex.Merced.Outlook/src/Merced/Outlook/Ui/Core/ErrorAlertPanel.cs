using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// The alert at the bottom of the side bar that tells of reported errors. Hovering it shows
    /// its tool tip, where the user sends or dismisses the reports.
    /// </summary>
    public class ErrorAlertPanel : PanelEx
    {
        private const string ExpandedText = "Prilator ran into a problem.";
        private const string CollapsedText = "!";

        private readonly Label alertLabel = new Label();

        public ErrorAlertPanel()
        {
            alertLabel.BackColor = Color.Transparent;
            alertLabel.Dock = DockStyle.Fill;
            alertLabel.TextAlign = ContentAlignment.MiddleCenter;
            alertLabel.Text = ExpandedText;
            Controls.Add(alertLabel);

            alertLabel.MouseEnter += OnAlertMouseEnter;
            alertLabel.MouseLeave += OnAlertMouseLeave;
            MouseEnter += OnAlertMouseEnter;
            MouseLeave += OnAlertMouseLeave;
        }

        public RichToolTip RichToolTip { get; set; }

        /// <summary>
        /// The collapsed side bar leaves the spine's width only, enough for a mark.
        /// </summary>
        public void SetExpandedState(bool expanded)
        {
            alertLabel.Text = expanded ? ExpandedText : CollapsedText;
        }

        private void OnAlertMouseEnter(object sender, EventArgs e)
        {
            if (RichToolTip != null)
            {
                RichToolTip.Show(PointToScreen(Point.Empty), Size, Handle);
            }
        }

        private void OnAlertMouseLeave(object sender, EventArgs e)
        {
            if (RichToolTip != null)
            {
                RichToolTip.Dismiss();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && RichToolTip != null)
            {
                RichToolTip.Dispose();
                RichToolTip = null;
            }
            base.Dispose(disposing);
        }
    }
}
