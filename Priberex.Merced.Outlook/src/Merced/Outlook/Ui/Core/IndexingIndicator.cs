/*
 * A transparent 32×32 animated picture box that dismisses its rich tooltip as soon as the
 * control's screen position no longer matches where that tooltip is anchored.
 */
namespace Priberex.Merced.Outlook.Ui.Core
{
    using System;
    using System.ComponentModel;
    using System.Drawing;

    using Priberex.Merced.Outlook.Ui.Controls;

    public class IndexingIndicator : AnimatedPictureBox
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.BackColor = System.Drawing.Color.Transparent;
            this.Size = new Size(32, 32);
        }

        public IndexingIndicator()
        {
            InitializeComponent();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            // Skips the check when there is no tooltip or it is disposed or being disposed, so
            // DismissNow only reaches a live tooltip.
            if ((RichToolTip == null) || RichToolTip.IsDisposed || RichToolTip.Disposing)
                return;

            // PointToScreen(Point.Empty) gives the control's top-left corner in screen
            // coordinates, so any move dismisses the tooltip.
            if (this.PointToScreen(Point.Empty) != RichToolTip.ControlLocation)
            {
                RichToolTip.DismissNow();
            }
        }
    }
}
