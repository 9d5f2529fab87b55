/*
 * Displays a link in an embedded browser that fills this info panel. ShowLinkDetails stores the
 * link, blanks the browser and then navigates to the link's cleaned URL. The browser is resized to
 * the panel on every size change. Zoom requests are ignored unless the browser's major version is
 * at least 7.
 */
namespace Priberex.Merced.Outlook.Ui.Panels {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using Assets;
  using Controls;
  using Model;
  using Properties;
  using Utilities;

  public class LinkInfoPanel : InfoPanel {
    private const int MinimumHeight = 100;
    private IContainer components;
    private Label     labelStatus;

    private LinkItem   _currentLink;
    private ZoomBrowser webBrowser;

    public LinkInfoPanel() {
			InitializeComponent();
      SizeMode = PanelSizeMode.DynamicFlexible;
    }

    public override void ClearControl() {
      base.ClearControl();
      webBrowser.Url = new Uri("about:blank");
    }

    protected override void OnSizeChanged(EventArgs e) {
      base.OnSizeChanged(e);
      // A size change raised before InitializeComponent has created the browser is skipped.
      if (webBrowser == null)
        return;

      webBrowser.Width  = Width;
      webBrowser.Height = Height;
    }

    public override int CalculateMinimumHeight() {
      return MinimumHeight;
    }

    public void SetSize(Size size) {
      Size            = size;
      webBrowser.Size = size;
    }

    public void ShowLinkDetails(LinkItem link) {
      _currentLink = link;
      // ClearControl navigates to about:blank, so the previous page is gone before the new one
      // loads, and the browser stays blank when link is null.
      ClearControl();

      if (_currentLink != null) {
        string cleanUrl = WebUtilities.CleanUrl(_currentLink.GetLink());
        webBrowser.Url  = new Uri(cleanUrl);
      }
    }

    public ZoomBrowser GetBrowser() {
      return webBrowser;
    }

    public void SetBrowserZoom(int zoom) {
			if(!ZoomEnabled) return;
      webBrowser.Zoom(zoom);
    }

    public int BrowserMajorVersion {
      get { return webBrowser.Version.Major; }
    }

    public bool ZoomEnabled {
      // Zoom needs major version 7 or later; for example, version 6 makes SetBrowserZoom return
      // without zooming.
      get { return BrowserMajorVersion >= 7; }
    }

    protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
    private void InitializeComponent() {
      this.labelStatus = new System.Windows.Forms.Label();
      this.webBrowser = new Priberex.Merced.Outlook.Ui.Controls.ZoomBrowser();
      this.SuspendLayout();
      // 
      // labelStatus
      // 
      this.labelStatus.Location = new System.Drawing.Point(3, 115);
      this.labelStatus.BackColor = System.Drawing.Color.Transparent;
      this.labelStatus.Name = "labelStatus";
      this.labelStatus.Size = new System.Drawing.Size(241, 19);
      this.labelStatus.TabIndex = 24;
      this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // webBrowser
      // 
      this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.webBrowser.Location = new System.Drawing.Point(0, 0);
      this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
      this.webBrowser.Name = "webBrowser";
      this.webBrowser.ScriptErrorsSuppressed = true;
      this.webBrowser.Size = new System.Drawing.Size(427, 361);
      this.webBrowser.TabIndex = 26;
      // 
      // LinkInfoPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.webBrowser);
      this.Controls.Add(this.labelStatus);
      this.Name = "LinkInfoPanel";
      this.Size = new System.Drawing.Size(427, 361);
      this.StyleName = "InfoPanel";
      this.ResumeLayout(false);
    }
		#endregion
  }
}
