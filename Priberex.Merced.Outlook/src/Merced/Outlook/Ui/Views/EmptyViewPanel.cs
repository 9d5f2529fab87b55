using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// The view shown when no mail is selected: the side bar's frame with nothing in it.
    /// </summary>
    public class EmptyViewPanel : ViewPanel
    {
        public EmptyViewPanel()
        {
            Name = "EmptyViewPanel";
            BackColor = System.Drawing.Color.White;
            StyleName = "EmptyView";
            ViewIcon = Assets.Assets.LogoIcon;
            ViewTitle = Properties.Resources.ApplicationName;
        }

        public override void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", BackColor);
            }
        }
    }
}
