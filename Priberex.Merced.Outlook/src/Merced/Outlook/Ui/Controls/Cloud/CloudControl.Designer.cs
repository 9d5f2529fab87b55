using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls.Cloud {
    partial class CloudControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.contentPane = new PanelEx();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // contentPane
            // 
            this.contentPane.AutoScroll = true;
            this.contentPane.BackColor = System.Drawing.Color.Transparent;
            this.contentPane.BackColorBegin = System.Drawing.Color.Empty;
            this.contentPane.BackColorEnd = System.Drawing.Color.Empty;
            this.contentPane.BaseColor = System.Drawing.Color.Empty;
            this.contentPane.BorderColor = System.Drawing.Color.Empty;
            this.contentPane.BorderCorner = RectangleCorner.All;
            this.contentPane.BorderSide = RectangleSide.All;
            this.contentPane.BorderWidth = 0;
            this.contentPane.CornerRadius = 0;
            this.contentPane.CornerRadiusLeftBottom = 0;
            this.contentPane.CornerRadiusLeftTop = 0;
            this.contentPane.CornerRadiusRightBottom = 0;
            this.contentPane.CornerRadiusRightTop = 0;
            this.contentPane.Controls.Add(this.flowLayoutPanel);
            this.contentPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentPane.EnableGradient = false;
            this.contentPane.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.contentPane.Location = new System.Drawing.Point(3, 2);
            this.contentPane.Name = "contentPane";
            this.contentPane.Size = new System.Drawing.Size(242, 172);
            this.contentPane.StyleName = null;
            this.contentPane.TabIndex = 0;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel.Location = new System.Drawing.Point(3, 2);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(242, 0);
            this.flowLayoutPanel.TabIndex = 1;
            // 
            // CloudControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.BaseColor = System.Drawing.Color.FromArgb(240, 15, 41);
            this.BorderColor = System.Drawing.Color.FromArgb(168, 168, 168);
            this.BorderWidth = 1;
            this.Controls.Add(this.contentPane);
            this.Name = "CloudControl";
            this.Padding = new System.Windows.Forms.Padding(3, 2, 3, 4);
            this.Size = new System.Drawing.Size(248, 178);
            this.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            this.StyleName = "EntityCloud";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private PanelEx contentPane;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
    }
}
