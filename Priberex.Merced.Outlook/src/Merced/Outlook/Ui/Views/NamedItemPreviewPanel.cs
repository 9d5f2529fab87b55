using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// A view that draws the view specific content in the preview panel
    /// </summary>
    public partial class NamedItemPreviewPanel : PreviewPanel
    {
        /// <summary>
        /// Created once per panel and kept so the feedback panel and the info panel share the same
        /// controller instance.
        /// </summary>
        private ViewFeedbackController _feebackActionsController;

        public NamedItemPreviewPanel(bool allowPreviews)
        {
            InitializeComponent();
            this.StyleName = "NamedItemView";

            // Add panels to the view
            AddPanel(this.ItemInfoPanel);

            // Create and attach the feedback action controller
            _feebackActionsController = new ViewFeedbackController(this, this.ItemInfoPanel.FeedbackPanel);
            // The info panel is built by InitializeComponent with no controller, so it must be
            // attached here before any item is shown.
            this.ItemInfoPanel.FeedbackActionsController = _feebackActionsController;
        }

        public override void ApplyStyle()
        {
            // Get and Set preview related style
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);

                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize", MinimizedSize);
                // Only the minimized height is scaled by the vertical factor; width and the
                // maximized size are used as the style gives them. A styled height of 100 with
                // factor 1.25 becomes 125.
                MinimizedSize = new Size(MinimizedSize.Width, (int)(MinimizedSize.Height * StyleManager.VerticalScalingFactor));
                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize", MaximizedSize);
            }
        }

        // Properties

        public NamedItemInfoPanel ItemInfoPanel { get { return itemInfoPanel; } }

        // Views functionalities

        /// <summary>
        /// Initialize the view with the Information related to item
        /// </summary>
        /// <param name="item"></param>
        public override void ActivateItem(Item item, Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            // Populate specific item value

            // Get Item object
            NamedItem namedItem = item as NamedItem;

            if (namedItem != null)
            {
                // An item without a node is left undisplayed, so the panel keeps whatever it
                // showed before.
                if (namedItem.Node != null)
                {
                    ItemInfoPanel.ShowItemDetails(namedItem);
                }
            }
        }
    }
}
