/*
 * Shows a link item in a preview view, with a zoom box that controls the browser zoom in the info
 * panel. The constructor builds the designer layout, attaches handlers, registers the info and
 * actions panels, and hides the zoom controls when the info panel has zoom disabled. Zoom values
 * come from the combo box text and are applied through SetBrowserZoom. When a document finishes
 * loading, the chosen zoom is applied again, or the browser's current zoom is copied into the box
 * if none is chosen. Handler delegates are kept in fields so that Dispose can detach the same
 * instances.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MSOUTLOOK = Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class LinkPreviewPanel : PreviewPanel
    {
        #region Constructor(s)

        public LinkPreviewPanel(bool allowPreviews)
        {

            InitializeComponent();
            // SubscribeToEvents must run after InitializeComponent, because it attaches to
            // zoomValue and the info panel's browser, and those fields are null before the
            // designer creates them.
            SubscribeToEvents();

            StyleName = "LinkView";
            ViewTitle = "Link";
            ViewIcon = Assets.Assets.LinkIcon;

            AddPanel(LinkInfoPanel);
            AddPanel(LinkActionsPanel);
            LinkActionsPanel.ApplyStyle();

            //Hide zoom functions if zooming is not enabled
            if (LinkInfoPanel.ZoomEnabled == false)
            {
                zoomLabel.Visible = false;
                zoomValue.Visible = false;
            }
        }

        #endregion

        #region Event Handling

        #region Subscribe/UnSubscribe

        /// <summary>
        /// These fields keep the exact delegate instances that were attached. Removing a newly
        /// built wrapper would not match the one that was added, so the handler would stay
        /// attached.
        /// </summary>
        private EventHandler _selectedIndexChangedHandler;
        private EventHandler _textChangedHandler;
        private WebBrowserDocumentCompletedEventHandler _documentCompletedHandler;
        private Outlook.Core.EventDispatcher.ItemPreviewHiddenHandler _itemPreviewHiddenHandler;

        private void SubscribeToEvents()
	    {
            _selectedIndexChangedHandler = GenericUtilities.EventHandler(new Action<object, EventArgs>(comboBox1_SelectedIndexChanged)).Invoke;
            _textChangedHandler = GenericUtilities.EventHandler(new Action<object, EventArgs>(comboBox1_TextChanged)).Invoke;
            _documentCompletedHandler = GenericUtilities.EventHandler(new Action<object, WebBrowserDocumentCompletedEventArgs>(webBrowser_DocumentCompleted)).Invoke;
            _itemPreviewHiddenHandler = GenericUtilities.EventHandler(new Action<Outlook.Core.ItemPreviewHiddenEventArgs>(OnItemPreviewHidden)).Invoke;

            zoomValue.SelectedIndexChanged += _selectedIndexChangedHandler;
            zoomValue.TextChanged += _textChangedHandler;
            this.LinkInfoPanel.GetBrowser().DocumentCompleted += _documentCompletedHandler;
            this.Context.EventDispatcher.ItemPreviewHidden += _itemPreviewHiddenHandler;
	    }

        /// <summary>
        /// This is called only from Dispose. It clears the fields after detaching, so the wrappers
        /// are not held after disposal.
        /// </summary>
        private void UnSubscribeFromEvents()
        {
            zoomValue.SelectedIndexChanged -= _selectedIndexChangedHandler;
            zoomValue.TextChanged -= _textChangedHandler;
            this.LinkInfoPanel.GetBrowser().DocumentCompleted -= _documentCompletedHandler;
            this.Context.EventDispatcher.ItemPreviewHidden -= _itemPreviewHiddenHandler;

            _selectedIndexChangedHandler = null;
            _textChangedHandler = null;
            _documentCompletedHandler = null;
            _itemPreviewHiddenHandler = null;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Unsubscribe from events
                UnSubscribeFromEvents();
            }
            base.Dispose(disposing);
        }

        #endregion

        public override void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color");
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor");

                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize");
                // Only the height is scaled, and the cast truncates. For example, a height of 101
                // with a factor of 1.25 gives 126.25, which becomes 126. The width stays as it is
                // in the style.
                MinimizedSize = new Size(MinimizedSize.Width, ((int)(MinimizedSize.Height * StyleManager.VerticalScalingFactor)));
                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize");
            }
        }

        #region Properties

        public Panels.LinkInfoPanel LinkInfoPanel
        {
            get { return linkInfoPanel; }
        }

        public Panels.LinkActionsPanel LinkActionsPanel
        {
            get { return linkActionsPanel; }
        }

        #endregion

        /// <summary>
        /// The base activation always runs. Details are shown only for a LinkItem whose Node is
        /// set; any other item leaves both panels unchanged.
        /// </summary>
        public override void ActivateItem(Model.Item item, Model.Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            //This panel can only preview link items.  Working on the premise that it's faster
            //to check for the single item we'll accept, instead of checking that any item
            //will work before checking its type.
            Model.LinkItem linkItem = item as Model.LinkItem;
            if (linkItem != null && linkItem.Node != null)
            {
                this.LinkInfoPanel.ShowLinkDetails(linkItem);
                this.LinkActionsPanel.ShowLinkDetails(linkItem);
            }
        }

        /// <summary>
        /// Suppose the box is empty and the browser's factor is 100. The text is set to "100",
        /// which also fires the TextChanged handler, and then 100 is applied here. A value the user
        /// already entered is parsed and applied again, so it carries over to each newly loaded
        /// document.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
           //When the document is completed loading we need to check if we have a default zoom factor and reset the zoom
           int currentDefault = this.LinkInfoPanel.GetBrowser().currentZoomFactor;

           if (String.IsNullOrEmpty(this.zoomValue.Text))
           {
               //If no default is set in the dropdown we set it to the current default
               this.zoomValue.Text = currentDefault.ToString();
           }
           else
           {
               //if a default is already set we use that one.
               currentDefault = int.Parse(this.zoomValue.Text);
           }
           //Apply the default zoom
           this.LinkInfoPanel.SetBrowserZoom(currentDefault);
        }

        /// <summary>
        /// Text that is not a number fails to parse, so the box is cleared and currentDefault stays
        /// 0. That skips the zoom call, because 0 is outside the 50 to 200 range. Text such as
        /// "250" parses but is ignored for the same reason, while "75" is applied.
        /// </summary>
        private void comboBox1_TextChanged(object sender, EventArgs e)
        {
            int currentDefault = 0;
            try
            {
                currentDefault = int.Parse(this.zoomValue.Text);
            }
            catch
            {
                this.zoomValue.Text = string.Empty;
            }

            //Limit zoom to 50 and 200 percents.
            if (50 <= currentDefault && currentDefault <= 200)
            {
                this.LinkInfoPanel.SetBrowserZoom(currentDefault);
            }
        }

        /// <summary>
        /// Every listed item ("50" through "200") parses and falls within the range the text
        /// handler enforces.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.LinkInfoPanel.SetBrowserZoom(int.Parse(zoomValue.Text));
        }

        /// <summary>
        /// Clearing the document text empties the browser when the preview is hidden, so the old
        /// link content does not linger.
        /// </summary>
        private void OnItemPreviewHidden(Outlook.Core.ItemPreviewHiddenEventArgs arguments)
        {
            this.LinkInfoPanel.GetBrowser().DocumentText = string.Empty;
        }
    }
}
