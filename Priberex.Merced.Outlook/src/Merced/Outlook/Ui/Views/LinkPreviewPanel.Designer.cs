namespace Priberex.Merced.Outlook.Ui.Views
{
    partial class LinkPreviewPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors2 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.linkActionsPanel = new Priberex.Merced.Outlook.Ui.Panels.LinkActionsPanel();
            this.linkInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.LinkInfoPanel();
            this.zoomValue = new System.Windows.Forms.ComboBox();
            this.zoomLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // linkActionsPanel
            // 
            this.linkActionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkActionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.linkActionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.linkActionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.linkActionsPanel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.linkActionsPanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.linkActionsPanel.BorderColors = rectangleColors1;
            this.linkActionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.linkActionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.linkActionsPanel.BorderWidth = 0;
            this.linkActionsPanel.CornerRadius = 0;
            this.linkActionsPanel.CornerRadiusLeftBottom = 0;
            this.linkActionsPanel.CornerRadiusLeftTop = 0;
            this.linkActionsPanel.CornerRadiusRightBottom = 0;
            this.linkActionsPanel.CornerRadiusRightTop = 0;
            this.linkActionsPanel.EnableGradient = false;
            this.linkActionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.linkActionsPanel.IncludeInMinimizedView = false;
            this.linkActionsPanel.Location = new System.Drawing.Point(1, 346);
            this.linkActionsPanel.Name = "linkActionsPanel";
            this.linkActionsPanel.SeparateFromPreviousPanel = true;
            this.linkActionsPanel.Size = new System.Drawing.Size(698, 28);
            this.linkActionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.linkActionsPanel.StyleName = "ActionsPanel";
            this.linkActionsPanel.TabIndex = 14;
            this.linkActionsPanel.View = null;
            // 
            // linkInfoPanel
            // 
            this.linkInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.linkInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.linkInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.linkInfoPanel.BaseColor = System.Drawing.Color.White;
            this.linkInfoPanel.BorderColor = System.Drawing.Color.White;
            this.linkInfoPanel.BorderColors = rectangleColors2;
            this.linkInfoPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.linkInfoPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.linkInfoPanel.BorderWidth = 0;
            this.linkInfoPanel.CornerRadius = 0;
            this.linkInfoPanel.CornerRadiusLeftBottom = 0;
            this.linkInfoPanel.CornerRadiusLeftTop = 0;
            this.linkInfoPanel.CornerRadiusRightBottom = 0;
            this.linkInfoPanel.CornerRadiusRightTop = 0;
            this.linkInfoPanel.EnableGradient = false;
            this.linkInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.linkInfoPanel.IncludeInMinimizedView = false;
            this.linkInfoPanel.Location = new System.Drawing.Point(1, 1);
            this.linkInfoPanel.Name = "linkInfoPanel";
            this.linkInfoPanel.SeparateFromPreviousPanel = true;
            this.linkInfoPanel.Size = new System.Drawing.Size(698, 342);
            this.linkInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.DynamicFlexible;
            this.linkInfoPanel.StyleName = "InfoPanel";
            this.linkInfoPanel.TabIndex = 13;
            this.linkInfoPanel.View = null;
            // 
            // zoomValue
            // 
            this.zoomValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.zoomValue.BackColor = System.Drawing.SystemColors.Window;
            this.zoomValue.FormattingEnabled = true;
            this.zoomValue.Items.AddRange(new object[] {
            "50",
            "70",
            "100",
            "125",
            "150",
            "175",
            "200"});
            this.zoomValue.Location = new System.Drawing.Point(47, 351);
            this.zoomValue.Name = "zoomValue";
            this.zoomValue.Size = new System.Drawing.Size(53, 21);
            this.zoomValue.TabIndex = 23;
            // 
            // zoomLabel
            // 
            this.zoomLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.zoomLabel.BackColor = System.Drawing.Color.Transparent;
            this.zoomLabel.Location = new System.Drawing.Point(6, 355);
            this.zoomLabel.Name = "zoomLabel";
            this.zoomLabel.Size = new System.Drawing.Size(37, 13);
            this.zoomLabel.TabIndex = 24;
            this.zoomLabel.Text = "Zoom:";
            // 
            // LinkPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.zoomLabel);
            this.Controls.Add(this.zoomValue);
            this.Controls.Add(this.linkActionsPanel);
            this.Controls.Add(this.linkInfoPanel);
            this.Name = "LinkPreviewPanel";
            this.Size = new System.Drawing.Size(700, 375);
            this.ResumeLayout(false);

        }

        #endregion

        private Priberex.Merced.Outlook.Ui.Panels.LinkActionsPanel linkActionsPanel;
        private Priberex.Merced.Outlook.Ui.Panels.LinkInfoPanel linkInfoPanel;
        private System.Windows.Forms.ComboBox zoomValue;
        private System.Windows.Forms.Label zoomLabel;
    }
}
