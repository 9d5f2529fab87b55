namespace Priberex.Merced.Outlook.Ui.Panels
{
    #region Namespaces

    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Priberex.Merced.Core.Query;
    using Priberex.Merced.Outlook.Ui.Controls;
    using Priberex.Merced.Outlook.Utilities;

    #endregion

    /// <summary>
    /// Represents a <c>TextPreviewPanel</c> object.
    /// </summary>
    public class TextPreviewPanel : DataPanel, IAnimatable
    {
        #region Constants

        /// <summary>
        /// Returned as-is regardless of the text length.
        /// </summary>
        private const int MinimumHeight = 100;

        #endregion

        #region Fields
        
        private ContextMenu _contextMenu = new ContextMenu();


        private EventHandler _contextMenuPopupHandler;
        private MenuItem _menuItemCopy;
        private AnimationsPanel _animator;

        private System.Windows.Forms.RichTextBox labelDescription;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextPreviewPanel"/> class.
        /// </summary>
        public TextPreviewPanel()
        {
            InitializeComponent();

            _menuItemCopy = _contextMenu.MenuItems.Add("Copy", OnCopy);

            SubscribeToEvents();

            labelDescription.ContextMenu = _contextMenu;
            this.StyleName = "TextPreviewPanel";
            this.SizeMode = PanelSizeMode.DynamicFlexible;
        }
        #endregion

        #region Methods

        private void DisposeImpl()
        {
            UnsubscribeFromEvents();
        }

        private void SubscribeToEvents()
        {
            // The handler is kept in a field so the exact same delegate can be removed in
            // UnsubscribeFromEvents.
            _contextMenuPopupHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>((o, e) => OnUpdateContextMenu(o, e)).Invoke);
            _contextMenu.Popup += _contextMenuPopupHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // Guarded and nulled so repeated disposal does not unsubscribe twice.
            if (_contextMenuPopupHandler != null)
            {
                _contextMenu.Popup -= _contextMenuPopupHandler;
                _contextMenuPopupHandler = null;
            }
        }

        /// <summary>
        /// Clears the data from the control.
        /// </summary>
        public override void ClearControl()
        {
            // Clear the base class.
            base.ClearControl();

            // Clear our custom controls.
            this.labelDescription.Text = string.Empty;
            // Clearing the highlight here means a new preview shows no highlights until
            // TextToHighlight is set again.
            this.TextToHighlight = string.Empty;
        }

        /// <summary>
        /// Calculates the minimum height of this control.
        /// </summary>
        /// <returns>The minimum height in pixels.</returns>
        public override int CalculateMinimumHeight()
        {
            return MinimumHeight;
        }

        /// <summary>
        /// Shows the preview text.
        /// </summary>
        /// <param name="preview">The preview.</param>
        public void ShowTextPreview(string preview)
        {
            // Clear the prior items in the panel first
            this.ClearControl();

            // Don't bother if the value is empty
            if (!string.IsNullOrEmpty(preview))
            {
                // Prepare the preview text
                PreparePreviewText(ref preview);

                // The old text box is swapped for a fresh copy on every preview, so any formatting
                // left by earlier highlighting is dropped along with it.
                RichTextBox control = Clone(labelDescription);
                    
                // Disposing removes the old box from the panel, so it is not left alongside the
                // copy.
                labelDescription.Dispose();
                labelDescription = control;

                // Text is set only after the swap so highlighting below runs against the new box.
                this.labelDescription.Text = preview;


                UpdateHighlightedText();

                // Update our control visibility now.
                base.OnControlLoaded();
            }
        }

        private RichTextBox Clone(RichTextBox richTextBox)
        {
            RichTextBox source = new RichTextBox();
            source.BackColor = richTextBox.BackColor;
            source.BorderStyle = richTextBox.BorderStyle;
            source.Dock = richTextBox.Dock;
            source.Location = richTextBox.Location;
            source.Name = richTextBox.Name;
            source.ReadOnly = richTextBox.ReadOnly;
            source.ScrollBars = richTextBox.ScrollBars;
            source.Size = richTextBox.Size;
            source.TabIndex = richTextBox.TabIndex;
            // The context menu is read from the field, not the parameter; both are the same box
            // here because the swap happens only after this call returns.
            source.ContextMenu = labelDescription.ContextMenu;

            // The copy wires only LinkClicked; any other handler on the old box is not carried
            // over.
            source.LinkClicked += new LinkClickedEventHandler(OnLinkClicked);
            // Added before the old box is disposed, so the panel always has a text box in its
            // controls.
            this.Controls.Add(source);
            return source;
        }

        /// <summary>
        /// Prepares the preview text.
        /// </summary>
        /// <param name="preview">The preview to clean.</param>
        private void PreparePreviewText(ref string preview)
        {
            // Trim the text if necessary
            preview = preview.Trim();

            // As per bug 15603, get rid of the double-extraneous carriage returns that Exchange sometimes gives us.
            preview = preview.Replace("\r\n\r\n\r\n\r\n", "\r\n\r\n");

            preview = preview.Replace("\r\n\r\n\u00A0\r\n\r\n", "\r\n\r\n");

            // FB 1119 - Replace the vertical tab due to Word signatures.
            preview = preview.Replace("\v", "\r\n");
        }

        /// <summary>
        /// Updates the text being highlighted in our control.
        /// </summary>
        protected override void UpdateHighlightedText()
        {
            base.UpdateHighlightedText();

            // Don't bother if there isn't any text to work with
            if ((string.IsNullOrEmpty(TextToHighlight)))
            {
                return;
            }

            // Clear our existing highlights
            labelDescription.Select(0, 0);

            // Ranges are offsets into the cleaned text, so they must be computed after
            // PreparePreviewText has run.
            ISnippet snippet = SnippetUtility.CreateDetail(labelDescription.Text, SnippetUtility.PrepareSearch(TextToHighlight));
            
            if (snippet != null)
            {
                // Falls back to the box's current selection colour when the style has no entry for
                // the key.
                Color backgroundColor = Priberex.Merced.Outlook.Utilities.StyleManager.GetColor(string.Empty, "HighlightedBorderColor", labelDescription.SelectionBackColor);

                // Apply our styling to each range.
                foreach (SnippetRange range in snippet.Ranges)
                {
                    // The colour is set before each Select; in the rich text box setting
                    // SelectionBackColor after selecting would be needed to colour that range, so
                    // the order decides what gets painted.
                    labelDescription.SelectionBackColor = backgroundColor;
                    labelDescription.Select(range.Offset, range.Length);
                }

                // Reset items highlighting.
                labelDescription.SelectionBackColor = backgroundColor;
                // Collapsing the selection leaves the caret at the start with no visible
                // selection.
                labelDescription.Select(0, 0);
            }
        }

        #endregion 

        #region Context Menu Methods

        private void OnCopy(object sender, EventArgs e)
        {
            // Copy the selected text to the clipboard
            this.labelDescription.Copy();
        }

        #endregion

        #region Event Handlers

        #region MouseEvents

        private void OnUpdateContextMenu(object sender, EventArgs e)
        {
            // Copy is enabled only when some text is selected at the moment the menu opens.
            _menuItemCopy.Enabled = !string.IsNullOrEmpty(this.labelDescription.SelectedText);
        }

        #endregion

        private void OnLinkClicked(object sender, LinkClickedEventArgs e)
        {
            // The link text is passed on as shown in the preview; the box detects links itself.
            WebUtilities.LaunchUrl(e.LinkText);
        }

        #endregion

        #region IAnimatable Members

        /// <summary>
        /// Sets the animator.
        /// </summary>
        /// <param name="animator">The animator.</param>
        public void SetAnimator(AnimationsPanel animator)
        {
            _animator = animator;
        }

        /// <summary>
        /// Gets the user control.
        /// </summary>
        /// <value>The user control.</value>
        public UserControl AsUserControl
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the animator.
        /// </summary>
        /// <value>The animator.</value>
        public AnimationsPanel Animator
        {
            get { return _animator; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this panel is animating.
        /// </summary>
        /// <value><c>true</c> if animating; otherwise, <c>false</c>.</value>
        public bool Animating
        {
            get;
            set;
        }

        /// <summary>
        /// Animates the panel to the given location and size.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="size">The size.</param>
        public void Animate(Point location, Size size)
        {
            // Requires SetAnimator to have been called first, otherwise this throws.
            _animator.Animate(location, size);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeImpl();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelDescription = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            this.labelDescription.BackColor = System.Drawing.Color.White;
            this.labelDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDescription.Location = new System.Drawing.Point(4, 4);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.ReadOnly = true;
            this.labelDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.labelDescription.Size = new System.Drawing.Size(239, 79);
            this.labelDescription.TabIndex = 19;
            this.labelDescription.Text = "";
            this.labelDescription.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.OnLinkClicked);

            // 
            // TextPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelDescription);
            this.Name = "TextPreviewPanel";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Size = new System.Drawing.Size(247, 87);
            this.ResumeLayout(false);

        }
    }
}
