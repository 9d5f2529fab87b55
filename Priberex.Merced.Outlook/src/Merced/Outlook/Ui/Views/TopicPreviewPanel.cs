/*
 * Provides the preview panel for topic items. The constructor builds one TopicInfoPanel through
 * the designer code, adds it to the base panel, and links a ViewFeedbackController between this
 * panel and the info panel's feedback panel. ApplyStyle loads colors and sizes from the
 * "TopicView" style. ActivateItem passes topic items that have a node on to the info panel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Utilities;
using Priberex.Merced.OutlookShell;
using System.Drawing.Drawing2D;

namespace Priberex.Merced.Outlook.Ui.Views
{
  public class TopicPreviewPanel : PreviewPanel
    {
    private Priberex.Merced.Outlook.Ui.Panels.ViewFeedbackController _feebackActionsController;

    #region ViewItems
    private TopicInfoPanel topicInfoPanel;
    #endregion

    #region TopicItems
    #endregion

    #region Windows controls
    /// <summary> 
        /// Required designer variable.
        /// </summary>
    private System.ComponentModel.IContainer components;
    #endregion

    /// <summary>
    /// InitializeComponent must run before the rest, because topicInfoPanel is created there and
    /// TopicInfoPanel would otherwise return null to AddPanel. The controller is created after the
    /// panel is added, then handed back to the info panel.
    /// </summary>
    public TopicPreviewPanel(bool allowPreviews) : base()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      this.StyleName = "TopicView";
      this.ViewIcon = global::Priberex.Merced.Outlook.Ui.Assets.Assets.ListItemTopic;
      this.ViewTitle = "Topic";

      this.AddPanel(TopicInfoPanel);
        _feebackActionsController = new Priberex.Merced.Outlook.Ui.Panels.ViewFeedbackController(this, TopicInfoPanel.FeedbackPanel);
        TopicInfoPanel.FeedbackActionsController = _feebackActionsController;
    }

    #region Style management
    public override void ApplyStyle()
    {
      // Nothing changes when the style is missing. Each lookup uses the current value as its
      // fallback.
      if (StyleManager.HasStyle(this.StyleName))
      {
        ViewColor = StyleManager.GetColor(this.StyleName, "Color", this.ViewColor);
        this.BackColor = StyleManager.GetColor(this.StyleName, "PreviewBackColor", this.BackColor);
        MinimizedSize = StyleManager.GetSize(this.StyleName, "PreviewMinimizedSize", this.MinimizedSize);
        // Only the minimized height is scaled, and the int cast truncates. For example, a height
        // of 40 with a factor of 1.25 becomes 50, and 41 becomes 51. The width and the maximized
        // size are left unscaled.
        MinimizedSize = new Size(MinimizedSize.Width, (int)(MinimizedSize.Height * StyleManager.VerticalScalingFactor));
        MaximizedSize = StyleManager.GetSize(this.StyleName, "PreviewMaximizedSize", this.MaximizedSize);
      }
    }
    #endregion

    public TopicInfoPanel TopicInfoPanel
    {
      get { return topicInfoPanel; }
    }

    public override void ActivateItem(Item item, Item initiatingItem)
    {
      // The base runs first. A non-topic item, or a topic without a node, leaves the info panel
      // showing its previous details.
      base.ActivateItem(item, initiatingItem);
      TopicItem topicItem = item as TopicItem;
      if (topicItem != null && topicItem.Node != null)
      {
        TopicInfoPanel.ShowTopicDetails(topicItem);
      }
    }

    #region Dispose
    /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
          // The designer container is disposed only on explicit disposal, not from a finalizer.
          if (disposing)
          {
              if (components != null) 
              {
                  components.Dispose();
              }
          }
          base.Dispose(disposing);
      }
      #endregion

    #region Component Designer generated code
    /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
        this.topicInfoPanel = new Priberex.Merced.Outlook.Ui.TopicInfoPanel();
        this.SuspendLayout();
        // 
        // topicInfoPanel
        // 
        this.topicInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.topicInfoPanel.BackColor = System.Drawing.Color.White;
        this.topicInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
        this.topicInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
        this.topicInfoPanel.BaseColor = System.Drawing.Color.White;
        this.topicInfoPanel.BorderColor = System.Drawing.Color.White;
        this.topicInfoPanel.BorderWidth = 0;
        this.topicInfoPanel.CornerRadius = 0;
        this.topicInfoPanel.EnableGradient = true;
        this.topicInfoPanel.EnableVoting = false;
        this.topicInfoPanel.FeedbackActionsController = null;
        this.topicInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
        this.topicInfoPanel.IncludeInMinimizedView = false;
        this.topicInfoPanel.Location = new System.Drawing.Point(0, 0);
        this.topicInfoPanel.Name = "topicInfoPanel";
        this.topicInfoPanel.Size = new System.Drawing.Size(291, 201);
        this.topicInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicFlexible;
        this.topicInfoPanel.StyleName = "InfoPanel";
        this.topicInfoPanel.TabIndex = 13;
        this.topicInfoPanel.View = null;
        // 
        // TopicPreviewPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.topicInfoPanel);
        this.Name = "TopicPreviewPanel";
        this.Size = new System.Drawing.Size(294, 204);
        this.ResumeLayout(false);

      }
      #endregion
    }
}
