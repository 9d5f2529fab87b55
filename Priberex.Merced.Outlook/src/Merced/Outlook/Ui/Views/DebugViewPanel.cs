/*
 * Builds a debug view with a "Debug View" caption above an addresses panel, and registers both as
 * sub-panels of the view. ShowDebugContent fills the addresses panel with the addresses from
 * GetFakeAddresses, wrapped as direct street-address nodes. The view color comes from the style
 * manager when a "DebugView" style exists. History entries are DebugViewHistoryItem objects built
 * from this panel.
 */
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views {
	using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  public class DebugViewPanel : ViewPanel {
    private IContainer components;
    private AddressesPanel addressesPanel;
    private CaptionPanel captionPanel;

    protected override void Dispose(bool disposing) {
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

    private void InitializeComponent() {
      this.addressesPanel = new AddressesPanel();
      this.captionPanel = new CaptionPanel();
      this.SuspendLayout();
      // 
      // addressesPanel
      // 
      this.addressesPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.addressesPanel.BackColor = Color.White;
      this.addressesPanel.Direction = DirectionalListItemsPanel.ItemDirection.Mixed;
      this.addressesPanel.EnableFeedback = false;
      this.addressesPanel.EnableFiltering = false;
      this.addressesPanel.EnableItemIcons = true;
      this.addressesPanel.EnablePopupPreviews = true;
      this.addressesPanel.EnableSubSearch = false;
      this.addressesPanel.HeaderPrefix = "Addresses";
      this.addressesPanel.Location = new Point(0, 37);
      this.addressesPanel.Name = "addressesPanel";
      this.addressesPanel.OverrideKeyboardHandling = false;
      this.addressesPanel.RelationKind = Priberex.Merced.Outlook.Model.RelationKind.Metadata | Priberex.Merced.Outlook.Model.RelationKind.Direct | Priberex.Merced.Outlook.Model.RelationKind.Related;
      this.addressesPanel.ShowRelevanceInfo = false;
      this.addressesPanel.Size = new Size(247, 85);
      this.addressesPanel.TabIndex = 24;
      this.addressesPanel.View = null;
      // 
      // captionPanel
      // 
      this.captionPanel.BackColor = Color.White;
      this.captionPanel.Caption = "Debug View";
      this.captionPanel.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultBoldFont;
      this.captionPanel.Location = new Point(4, 3);
      this.captionPanel.Name = "captionPanel";
      this.captionPanel.Size = new Size(239, 24);
      this.captionPanel.TabIndex = 25;
      this.captionPanel.View = null;
      // 
      // DebugViewPanel
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = Color.White;
      this.Controls.Add(this.captionPanel);
      this.Controls.Add(this.addressesPanel);
      this.Name = "DebugViewPanel";
      this.Size = new Size(247, 681);
      this.ResumeLayout(false);

		}
		#endregion
    public DebugViewPanel() {
      InitializeComponent();

      StyleName = "DebugView";
      ViewIcon  = Assets.Assets.LogoIcon;

      AddPanel(CaptionPanel);
      AddPanel(AddressesPanel);
    }

    public override void ApplyStyle() {
      // If no DebugView style exists, the current ViewColor is kept; it is also passed to GetColor
      // as the fallback.
      if (StyleManager.HasStyle(StyleName))
        ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
    }

    public AddressesPanel AddressesPanel {
      get { return addressesPanel; }
    }

    public CaptionPanel CaptionPanel {
      get { return captionPanel; }
    }

    public override ViewHistoryItem CreateHistoryItem() {
      return new DebugViewHistoryItem(this);
    }

    public void ShowDebugContent() {
      AddressesPanel.InitializeData(new NodeEnumerator(AddressesPanel.GetFakeAddresses(),
                                                       Priberex.Merced.Core.NodeKind.StreetAddress, Priberex.Merced.Outlook.Model.RelationKind.Direct,
                                                       string.Empty));
    }
  }
}
