using System.ComponentModel;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class ItemsPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            RectangleColors rectangleColors1 = new RectangleColors();
            RectangleColors rectangleColors2 = new RectangleColors();
            this.panelHeader = new HeaderPanelInternal();
            this.contentPane = new PanelEx();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.panelHeader.BackColor = System.Drawing.Color.White;
            this.panelHeader.BackColorBegin = System.Drawing.Color.Empty;
            this.panelHeader.BackColorEnd = System.Drawing.Color.Empty;
            this.panelHeader.BaseColor = System.Drawing.Color.White;
            this.panelHeader.BorderColor = System.Drawing.Color.White;
            this.panelHeader.BorderColors = rectangleColors1;
            this.panelHeader.BorderCorner = RectangleCorner.All;
            this.panelHeader.BorderSide = RectangleSide.All;
            this.panelHeader.BorderWidth = 0;
            this.panelHeader.CornerRadius = 0;
            this.panelHeader.CornerRadiusLeftBottom = 0;
            this.panelHeader.CornerRadiusLeftTop = 0;
            this.panelHeader.CornerRadiusRightBottom = 0;
            this.panelHeader.CornerRadiusRightTop = 0;
            this.panelHeader.EnableGradient = true;
            this.panelHeader.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelHeader.Icon = null;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Margin = new Padding(0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Offset = 3;
            this.panelHeader.Size = new System.Drawing.Size(247, 27);
            this.panelHeader.StyleName = null;
            this.panelHeader.TabIndex = 14;
            this.panelHeader.Title = "";
            // 
            // contentPane
            // 
            this.contentPane.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.contentPane.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(196)))), ((int)(((byte)(228)))));
            this.contentPane.BackColorBegin = System.Drawing.Color.Empty;
            this.contentPane.BackColorEnd = System.Drawing.Color.Empty;
            this.contentPane.BaseColor = System.Drawing.Color.Empty;
            this.contentPane.BorderColor = System.Drawing.Color.Empty;
            this.contentPane.BorderColors = rectangleColors2;
            this.contentPane.BorderCorner = RectangleCorner.All;
            this.contentPane.BorderSide = RectangleSide.All;
            this.contentPane.BorderWidth = 0;
            this.contentPane.CornerRadius = 0;
            this.contentPane.CornerRadiusLeftBottom = 0;
            this.contentPane.CornerRadiusLeftTop = 0;
            this.contentPane.CornerRadiusRightBottom = 0;
            this.contentPane.CornerRadiusRightTop = 0;
            this.contentPane.EnableGradient = false;
            this.contentPane.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.contentPane.Location = new System.Drawing.Point(1, 31);
            this.contentPane.Name = "contentPane";
            this.contentPane.Size = new System.Drawing.Size(245, 78);
            this.contentPane.StyleName = null;
            this.contentPane.TabIndex = 8;
            // 
            // ItemsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.contentPane);
            this.Controls.Add(this.panelHeader);
            this.Name = "ItemsPanel";
            this.Size = new System.Drawing.Size(247, 110);
            this.ResumeLayout(false);
        }

        protected PanelEx contentPane;
        protected HeaderPanelInternal panelHeader;
    }
}
