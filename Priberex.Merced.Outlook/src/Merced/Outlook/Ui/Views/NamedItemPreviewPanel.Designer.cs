namespace Priberex.Merced.Outlook.Ui.Views
{
    partial class NamedItemPreviewPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.itemInfoPanel = new Priberex.Merced.Outlook.Ui.Panels.NamedItemInfoPanel();
            this.SuspendLayout();
            // 
            // itemInfoPanel
            // 
            this.itemInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.itemInfoPanel.BackColor = System.Drawing.Color.White;
            this.itemInfoPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.itemInfoPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.itemInfoPanel.BaseColor = System.Drawing.Color.White;
            this.itemInfoPanel.BorderColor = System.Drawing.Color.White;
            this.itemInfoPanel.BorderWidth = 0;
            this.itemInfoPanel.CornerRadius = 0;
            this.itemInfoPanel.EnableGradient = true;
            this.itemInfoPanel.EnableVoting = false;
            this.itemInfoPanel.FeedbackActionsController = null;
            this.itemInfoPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.itemInfoPanel.IncludeInMinimizedView = false;
            this.itemInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.itemInfoPanel.Name = "itemInfoPanel";
            this.itemInfoPanel.Size = new System.Drawing.Size(291, 201);
            this.itemInfoPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.itemInfoPanel.StyleName = "InfoPanel";
            this.itemInfoPanel.TabIndex = 13;
            this.itemInfoPanel.View = null;
            // 
            // NamedItemPreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.itemInfoPanel);
            this.Name = "NamedItemPreviewPanel";
            this.Size = new System.Drawing.Size(294, 204);
            this.ResumeLayout(false);
        }

        #endregion

        private Priberex.Merced.Outlook.Ui.Panels.NamedItemInfoPanel itemInfoPanel;
    }
}
