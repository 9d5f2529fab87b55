/*
 * Shows one image preview inside a data panel, using a picture box that fills the panel and
 * centers the image, and lets an animations panel move or resize it. ShowImagePreview clears the
 * panel, sets the image only if it passes a validity check, forces a repaint and then reports the
 * panel as loaded. Double-clicks on the inner picture box are raised again as the panel's own
 * double-click.
 */
namespace Priberex.Merced.Outlook.Ui.Panels {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using Assets;
  using Controls;
  using Priberex.Merced.Outlook.Model;
  using Properties;
  using Utilities;

  public class ImagePreviewPanel : DataPanel, IAnimatable {
    private const    int               MinimumHeight = 100;
    private          AnimationsPanel   _animator;
    private          IContainer        components;
    private          PictureBoxEx      bitmapPreview;

    public ImagePreviewPanel() {
      InitializeComponent();
      SubscribeToEvents();
    }

    #region Implementation

    private void SubscribeToEvents() {
      // The picture box is docked to fill the panel, so it covers all but the padding and receives
      // most clicks; forwarding lets handlers on the panel see the double-click.
      bitmapPreview.DoubleClick += GenericUtilities.EventHandler<object, EventArgs>(OnImagePreviewDoubleClick).Invoke;
    }
    #endregion

    #region Public area
    /// <summary>
    ///   he contol should be cleared using control-specific logic
    /// </summary>
    public override void ClearControl() {
      base.ClearControl();

      bitmapPreview.Image = null;
    }

    public override int CalculateMinimumHeight() {
      // In DynamicFlexible mode the current height is reported as the minimum, so the panel keeps
      // whatever height it has. In any other mode the fixed 100 applies. For example, a flexible
      // panel 225 high reports 225.
      int heigth = (SizeMode == PanelSizeMode.DynamicFlexible) ? Height : MinimumHeight;
      return heigth;
    }

    public void ShowImagePreview(Image preview) {
      ClearControl();
      // A null image, or one that fails IsValid, leaves the picture box empty instead of showing
      // it.
      Image image = preview != null && preview.IsValid() ? preview : null;
      bitmapPreview.Image = image;
      bitmapPreview.Invalidate();
      bitmapPreview.Refresh();
      OnControlLoaded();
    }

    private void OnImagePreviewDoubleClick(object sender, EventArgs e) {
      OnDoubleClick(e);
    }    
    #endregion



    #region Component Designer generated code

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.bitmapPreview = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPreview)).BeginInit();
      this.SuspendLayout();
      // 
      // bitmapPreview
      // 
      this.bitmapPreview.BackColor = System.Drawing.Color.Transparent;
      this.bitmapPreview.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
      this.bitmapPreview.BorderWidth = 0;
      this.bitmapPreview.CenterHorizontally = true;
      this.bitmapPreview.CenterVertically = true;
      this.bitmapPreview.Dock = System.Windows.Forms.DockStyle.Fill;
      this.bitmapPreview.Location = new System.Drawing.Point(3, 3);
      this.bitmapPreview.Name = "bitmapPreview";
      this.bitmapPreview.Size = new System.Drawing.Size(241, 219);
      this.bitmapPreview.StyleName = "AttachmentPicture";
      this.bitmapPreview.TabIndex = 1;
      this.bitmapPreview.TabStop = false;
      // 
      // ImagePreviewPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.bitmapPreview);
      this.Name = "ImagePreviewPanel";
      this.Padding = new System.Windows.Forms.Padding(3);
      this.Size = new System.Drawing.Size(247, 225);
      ((System.ComponentModel.ISupportInitialize)(this.bitmapPreview)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    #region IAnimatable members

    public void SetAnimator(AnimationsPanel animator) {
      _animator = animator;
    }

    public UserControl AsUserControl {
      get { return this; }
    }

    public AnimationsPanel Animator {
      get { return _animator; }
    }

    public bool Animating { get; set; }

    public void Animate(Point location, Size size) {
      // _animator is null until SetAnimator has been called, so that call must come first.
      _animator.Animate(location, size);
    }
    #endregion
  }
}
