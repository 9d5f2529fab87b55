/*
 * Shows a file link in the preview area: the panel's controls are built by the designer code, and
 * the constructor then sets its style name and title. ApplyStyle reads colours and sizes for that
 * style from StyleManager. ActivateItem passes the link item to the actions panel and shows the
 * panel's file link as the label text.
 */
using System.Drawing;

using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class FilePreviewPanel : PreviewPanel
    {
        #region Constructors and Destructors

        public FilePreviewPanel()
        {
            InitializeComponent();
            // Set after InitializeComponent so ApplyStyle looks up the "FileView" style.
            StyleName = "FileView";
            ViewTitle = "File";
        }

        #endregion

        #region Public Methods

        public override void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color");
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor");
                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize");
                // Only the height is scaled; a height of 100 with a factor of 1.25 becomes 125,
                // with any fraction truncated.
                MinimizedSize = new Size(MinimizedSize.Width, (int)(MinimizedSize.Height * StyleManager.VerticalScalingFactor));
                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize");
            }
        }

        public override void ActivateItem(Item currentItem, Item initiatingItem)
        {
            base.ActivateItem(currentItem, initiatingItem);

            // A non-null item that is not a LinkItem makes this cast throw; a null item reaches
            // the early return and leaves the previous label text.
            LinkItem linkItem = (LinkItem)currentItem;

            if (linkItem == null)
            {
                return;
            }

            // The link item must be assigned before FileLink is read from the actions panel.
            actionsPanel.LinkItem = linkItem;
            filePathLabel.Text = actionsPanel.FileLink;
        }
        #endregion
    }
}
