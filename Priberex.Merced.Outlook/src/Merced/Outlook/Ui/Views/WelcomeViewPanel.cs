/*
 * A welcome view with a status line, a sub-status line and a logo picture that either cycles
 * through frames or shows one still image. The constructor builds the designer controls first,
 * then loads the animated logo, then sets the style name, icon and title. Callers update the two
 * texts and can switch the logo between its animated and static forms. ApplyStyle takes its colors
 * from the view's style when StyleManager defines that style.
 */
#region </> Using

using Priberex.Merced.Outlook.Ui.Panels;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Controls;

using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Properties;
using System.Drawing.Drawing2D;

#endregion

namespace Priberex.Merced.Outlook.Ui.Views
{
	public partial class WelcomeViewPanel : ViewPanel
    {
        public string Status
        {
            get { return labelStatus.Text; }
            // Reads and writes the upper label directly; the designer sets its initial text.
            set { labelStatus.Text = value; }
        }

	    public string SubStatus
        {
            get { return labelSubStatus.Text; }
            // Writes the lower label, which wraps its text and trims it with an ellipsis.
            set { labelSubStatus.Text = value; }
        }

        #region Constructors
        public WelcomeViewPanel()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates preloaderImage.
            InitializePreloaderImages();

            // ApplyStyle looks up its colors under this style name.
            StyleName = "WelcomeView";
			ViewIcon = Assets.Assets.LogoIcon;
			ViewTitle = "Welcome";
        }
        #endregion

        
        private void InitializePreloaderImages()
        {
            ShowAnimatedLogo();
        }

        public void ShowAnimatedLogo()
        {
               // Thirty-eight frames, in numeric order, make up the animation sequence.
               var preloaderImages = new List<Image>
                {
                    Resources.progress_logo0001,
                    Resources.progress_logo0002,
                    Resources.progress_logo0003,
                    Resources.progress_logo0004,
                    Resources.progress_logo0005,
                    Resources.progress_logo0006,
                    Resources.progress_logo0007,
                    Resources.progress_logo0008,
                    Resources.progress_logo0009,
                    Resources.progress_logo0010,
                    Resources.progress_logo0011,
                    Resources.progress_logo0012,
                    Resources.progress_logo0013,
                    Resources.progress_logo0014,
                    Resources.progress_logo0015,
                    Resources.progress_logo0016,
                    Resources.progress_logo0017,
                    Resources.progress_logo0018,
                    Resources.progress_logo0019,
                    Resources.progress_logo0020,
                    Resources.progress_logo0021,
                    Resources.progress_logo0022,
                    Resources.progress_logo0023,
                    Resources.progress_logo0024,
                    Resources.progress_logo0025,
                    Resources.progress_logo0026,
                    Resources.progress_logo0027,
                    Resources.progress_logo0028,
                    Resources.progress_logo0029,
                    Resources.progress_logo0030,
                    Resources.progress_logo0031,
                    Resources.progress_logo0032,
                    Resources.progress_logo0033,
                    Resources.progress_logo0034,
                    Resources.progress_logo0035,
                    Resources.progress_logo0036,
                    Resources.progress_logo0037,
                    Resources.progress_logo0038
                };

                preloaderImage.SetImages(preloaderImages, 40);
        }

        public void ShowStaticLogo()
        {
            var progressBarImages = new List<Image>
            {
                Resources.PreloaderStatic,
            };

            // Passes a single still frame, which is the same image the designer assigns, so
            // nothing cycles.
            preloaderImage.SetImages(progressBarImages);
        }

        public override void ApplyStyle()
        {
            // Colors change only when the style exists, and each color falls back to its current
            // value if its entry is missing.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", BackColor);
            }
        }
    }
}
