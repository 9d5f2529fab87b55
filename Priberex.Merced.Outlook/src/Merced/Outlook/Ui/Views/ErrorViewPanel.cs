/*
 * View panel that shows a fixed "information unavailable" message, with its icon and title taken
 * from shared assets and resources and its colours taken from the style manager.
 */
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Properties;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class ErrorViewPanel : ViewPanel
    {
        #region Construction

        public ErrorViewPanel()
        {
            InitializeComponent();

            StyleName = "ErrorView";
            ViewIcon = Assets.Assets.LogoIcon;
            ViewTitle = Properties.Resources.ApplicationName;
        }

        #endregion

        #region Protected Methods

        public override void ApplyStyle()
        {
            // The colours change only when an ErrorView style exists; each GetColor call is given
            // the current colour as its last argument.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", BackColor);
            }
        }

        #endregion
    }
}
