using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Core
{
    partial class ExpandedPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private IndexStatusPanel indexStatusPanel;
        private PanelEx viewCanvas;
        private ViewHeaderPanel panelViewHeader;
        private Telerik.WinControls.UI.RadRotator viewSwitcher;
        private PanelEx contentPane;
        private IncompleteInformationAlert incompleteInformationAlert;

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true to flag that the managed resources should be disposed, otherwise false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeImpl();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required by the Visual Studio designer.
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelViewHeader = new ViewHeaderPanel();
            this.viewCanvas = new PanelEx();
            this.contentPane = new PanelEx();
            this.viewSwitcher = new Telerik.WinControls.UI.RadRotator();
            this.incompleteInformationAlert = new IncompleteInformationAlert();
            this.indexStatusPanel = new IndexStatusPanel();
            this.viewCanvas.SuspendLayout();
            this.contentPane.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.viewSwitcher)).BeginInit();
            this.SuspendLayout();
            // 
            // panelViewHeader
            // 
            this.panelViewHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelViewHeader.BackColor = System.Drawing.Color.Transparent;
            this.panelViewHeader.BackColorBegin = System.Drawing.Color.FromArgb(0, 158, 229);
            this.panelViewHeader.BackColorEnd = System.Drawing.Color.FromArgb(0, 97, 176);
            this.panelViewHeader.BaseColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.panelViewHeader.BorderColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.panelViewHeader.BorderColors = new RectangleColors();
            this.panelViewHeader.BorderCorner = RectangleCorner.All;
            this.panelViewHeader.BorderSide = RectangleSide.All;
            this.panelViewHeader.BorderWidth = 1;
            this.panelViewHeader.CornerRadius = 0;
            this.panelViewHeader.CornerRadiusLeftBottom = 0;
            this.panelViewHeader.CornerRadiusLeftTop = 3;
            this.panelViewHeader.CornerRadiusRightBottom = 0;
            this.panelViewHeader.CornerRadiusRightTop = 3;
            this.panelViewHeader.EnableGradient = true;
            this.panelViewHeader.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelViewHeader.Icon = null;
            this.panelViewHeader.Location = new System.Drawing.Point(0, 0);
            this.panelViewHeader.Margin = new System.Windows.Forms.Padding(0);
            this.panelViewHeader.Name = "panelViewHeader";
            this.panelViewHeader.Size = new System.Drawing.Size(306, 30);
            this.panelViewHeader.StyleName = "ViewHeader";
            this.panelViewHeader.TabIndex = 16;
            this.panelViewHeader.Title = "View Name";
            // 
            // viewCanvas
            // 
            this.viewCanvas.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.viewCanvas.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.viewCanvas.BackColorBegin = System.Drawing.Color.Empty;
            this.viewCanvas.BackColorEnd = System.Drawing.Color.Empty;
            this.viewCanvas.BaseColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.viewCanvas.BorderColor = System.Drawing.Color.Empty;
            this.viewCanvas.BorderColors = new RectangleColors();
            this.viewCanvas.BorderCorner = RectangleCorner.All;
            this.viewCanvas.BorderSide = RectangleSide.All;
            this.viewCanvas.BorderWidth = 1;
            this.viewCanvas.Controls.Add(this.contentPane);
            this.viewCanvas.Controls.Add(this.incompleteInformationAlert);
            this.viewCanvas.CornerRadius = 0;
            this.viewCanvas.CornerRadiusLeftBottom = 3;
            this.viewCanvas.CornerRadiusLeftTop = 0;
            this.viewCanvas.CornerRadiusRightBottom = 3;
            this.viewCanvas.CornerRadiusRightTop = 0;
            this.viewCanvas.EnableGradient = false;
            this.viewCanvas.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.viewCanvas.Location = new System.Drawing.Point(0, 30);
            this.viewCanvas.Name = "viewCanvas";
            this.viewCanvas.Padding = new System.Windows.Forms.Padding(5, 1, 5, 4);
            this.viewCanvas.Size = new System.Drawing.Size(306, 511);
            this.viewCanvas.StyleName = "ViewCanvas";
            this.viewCanvas.TabIndex = 15;
            // 
            // contentPane
            // 
            this.contentPane.BackColor = System.Drawing.Color.Transparent;
            this.contentPane.BackColorBegin = System.Drawing.Color.Empty;
            this.contentPane.BackColorEnd = System.Drawing.Color.Empty;
            this.contentPane.BaseColor = System.Drawing.Color.Empty;
            this.contentPane.BorderColor = System.Drawing.Color.Empty;
            this.contentPane.BorderColors = new RectangleColors();
            this.contentPane.BorderCorner = RectangleCorner.All;
            this.contentPane.BorderSide = RectangleSide.All;
            this.contentPane.BorderWidth = 0;
            this.contentPane.Controls.Add(this.viewSwitcher);
            this.contentPane.CornerRadius = 0;
            this.contentPane.CornerRadiusLeftBottom = 0;
            this.contentPane.CornerRadiusLeftTop = 0;
            this.contentPane.CornerRadiusRightBottom = 0;
            this.contentPane.CornerRadiusRightTop = 0;
            this.contentPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPane.EnableGradient = false;
            this.contentPane.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.contentPane.Location = new System.Drawing.Point(5, 40);
            this.contentPane.Name = "contentPane";
            this.contentPane.Size = new System.Drawing.Size(296, 467);
            this.contentPane.StyleName = null;
            this.contentPane.TabIndex = 17;
            // 
            // viewSwitcher
            // 
            this.viewSwitcher.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.viewSwitcher.AnimationFrames = 9;
            this.viewSwitcher.Location = new System.Drawing.Point(-1, -1);
            this.viewSwitcher.LocationAnimation = new System.Drawing.SizeF(1F, 0F);
            this.viewSwitcher.Name = "viewSwitcher";
            this.viewSwitcher.Running = false;
            this.viewSwitcher.Size = new System.Drawing.Size(298, 469);
            this.viewSwitcher.TabIndex = 18;
            this.viewSwitcher.Text = "radRotator1";
            // 
            // incompleteInformationAlert
            // 
            this.incompleteInformationAlert.Dock = System.Windows.Forms.DockStyle.Top;
            this.incompleteInformationAlert.Location = new System.Drawing.Point(5, 0);
            this.incompleteInformationAlert.Name = "incompleteInformationAlert";
            this.incompleteInformationAlert.Size = new System.Drawing.Size(296, 40);
            this.incompleteInformationAlert.TabIndex = 18;
            this.incompleteInformationAlert.Visible = false;
            // 
            // indexStatusPanel
            // 
            this.indexStatusPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.indexStatusPanel.BackColor = System.Drawing.Color.FromArgb(217, 196, 228);
            this.indexStatusPanel.BackColorBegin = System.Drawing.Color.FromArgb(124, 126, 148);
            this.indexStatusPanel.BackColorEnd = System.Drawing.Color.FromArgb(109, 111, 133);
            this.indexStatusPanel.BaseColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.indexStatusPanel.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.indexStatusPanel.BorderColors = new RectangleColors();
            this.indexStatusPanel.BorderCorner = RectangleCorner.All;
            this.indexStatusPanel.BorderSide = RectangleSide.All;
            this.indexStatusPanel.BorderWidth = 1;
            this.indexStatusPanel.Controller = null;
            this.indexStatusPanel.CornerRadius = 3;
            this.indexStatusPanel.CornerRadiusLeftBottom = 0;
            this.indexStatusPanel.CornerRadiusLeftTop = 0;
            this.indexStatusPanel.CornerRadiusRightBottom = 0;
            this.indexStatusPanel.CornerRadiusRightTop = 0;
            this.indexStatusPanel.EnableGradient = true;
            this.indexStatusPanel.ExtendedStatusText = "";
            this.indexStatusPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.indexStatusPanel.Location = new System.Drawing.Point(0, 544);
            this.indexStatusPanel.Margin = new System.Windows.Forms.Padding(0);
            this.indexStatusPanel.Name = "indexStatusPanel";
            this.indexStatusPanel.PercentageComplete = null;
            this.indexStatusPanel.ShortStatusText = null;
            this.indexStatusPanel.Size = new System.Drawing.Size(306, 36);
            this.indexStatusPanel.StatusText = " ";
            this.indexStatusPanel.StyleName = "IndexingStatusPanel";
            this.indexStatusPanel.TabIndex = 14;
            // 
            // ExpandedPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelViewHeader);
            this.Controls.Add(this.viewCanvas);
            this.Controls.Add(this.indexStatusPanel);
            this.Name = "ExpandedPanel";
            this.Size = new System.Drawing.Size(306, 580);
            this.viewCanvas.ResumeLayout(false);
            this.contentPane.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.viewSwitcher)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
