/*
 * Preview panel that holds one map panel. ApplyStyle copies colors and minimized/maximized sizes
 * from the "AddressView" style when that style exists. Activating an AddressItem renders its map
 * HTML in an embedded browser, and any other item kind gets only the base activation.
 */
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// Preview of an address: the map of the address in a browser.
    /// </summary>
    public class AddressPreviewPanel : PreviewPanel
    {
        private readonly MapPanel mapPanel = new MapPanel();

        public AddressPreviewPanel(bool allowPreviews)
        {
            StyleName = "AddressView";

            AddPanel(mapPanel);
        }

        public override void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                // Each lookup is given the current value as its fallback argument.
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);

                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize", MinimizedSize);
                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize", MaximizedSize);
            }
        }

        public override void ActivateItem(Item item, Item initiatingItem)
        {
            // Base activation runs before the map is loaded, for every item type.
            base.ActivateItem(item, initiatingItem);

            AddressItem addressItem = item as AddressItem;
            if (addressItem != null)
            {
                mapPanel.ShowMap(addressItem);
            }
        }

        /// <summary>
        /// Data panel that renders an address map in a WebBrowser filling the panel.
        /// </summary>
        private sealed class MapPanel : DataPanel
        {
            private const int MapFrameBorderSize = 0;

            private readonly WebBrowser mapBrowser = new WebBrowser();

            public MapPanel()
            {
                mapBrowser.Dock = DockStyle.Fill;
                // Keeps the browser from showing script error dialogs while the map page runs.
                mapBrowser.ScriptErrorsSuppressed = true;
                Controls.Add(mapBrowser);
                // The starting size is 400x300, and ShowMap builds the HTML for whatever Size the
                // panel has at call time, so later resizes do not regenerate the map.
                Size = new Size(400, 300);
                SizeMode = PanelSizeMode.DynamicFlexible;
            }

            public void ShowMap(AddressItem addressItem)
            {
                mapBrowser.DocumentText = addressItem.GetMapHtml(Size, MapFrameBorderSize);
                // Signals that the panel's content has been loaded, after the browser has been
                // given the new document.
                OnControlLoaded();
            }
        }
    }
}
