/*
 * Shows a header strip with a view icon, a title label and an indexing alert button that starts
 * hidden. The designer method builds the child controls, and `ApplyStyle` pulls the label style,
 * location and size from `StyleManager` when the panel's style exists. `OnSizeChanged` then
 * stretches the title to the right edge and pins the alert button to the bottom-right corner.
 */
namespace Priberex.Merced.Outlook.Ui.Core
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Priberex.Merced.Outlook.Ui.Assets;
    using Priberex.Merced.Outlook.Ui.Controls;
    using Priberex.Merced.Outlook.Utilities;

    public class ViewHeaderPanel : PanelEx
    {
        #region Controls

        #region Generated

        private System.ComponentModel.IContainer components;
        LabelEx viewName;
        PictureBoxEx viewIcon;
        private LinkButtonEx indexingIcon;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.viewName = new LabelEx(this.components);
            this.viewIcon = new PictureBoxEx();
            this.indexingIcon = new LinkButtonEx();
            ((System.ComponentModel.ISupportInitialize)(this.viewIcon)).BeginInit();
            this.SuspendLayout();
            // viewName
            this.viewName.BackColor = System.Drawing.Color.Transparent;
            this.viewName.Location = new System.Drawing.Point(31, 4);
            this.viewName.Name = "viewName";
            this.viewName.Size = new System.Drawing.Size(171, 20);
            this.viewName.StyleName = null;
            this.viewName.TabIndex = 3;
            this.viewName.Text = "View Name";
            this.viewName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.viewName.TextToHighlight = null;
            // viewIcon
            this.viewIcon.BackColor = System.Drawing.Color.Transparent;
            this.viewIcon.BorderColor = System.Drawing.Color.Empty;
            this.viewIcon.BorderWidth = 1;
            this.viewIcon.CenterHorizontally = true;
            this.viewIcon.CenterVertically = true;
            this.viewIcon.Location = new System.Drawing.Point(4, 5);
            this.viewIcon.Name = "viewIcon";
            this.viewIcon.Size = new System.Drawing.Size(26, 20);
            this.viewIcon.StyleName = null;
            this.viewIcon.TabIndex = 25;
            this.viewIcon.TabStop = false;
            // indexingIcon
            this.indexingIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.indexingIcon.BackColor = System.Drawing.Color.Transparent;
            this.indexingIcon.BackColorBegin = System.Drawing.Color.Empty;
            this.indexingIcon.BackColorEnd = System.Drawing.Color.Empty;
            this.indexingIcon.BaseColor = System.Drawing.Color.Empty;
            this.indexingIcon.BorderColor = System.Drawing.Color.Empty;
            this.indexingIcon.BorderWidth = 0;
            this.indexingIcon.CornerRadius = 0;
            this.indexingIcon.Data = null;
            this.indexingIcon.DisplayName = null;
            this.indexingIcon.EnableGradient = false;
            this.indexingIcon.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.indexingIcon.FlatAppearance.BorderSize = 0;
            this.indexingIcon.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.indexingIcon.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.indexingIcon.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.indexingIcon.HoveredBorderColor = System.Drawing.Color.Empty;
            this.indexingIcon.HoveredBorderWidth = 0;
            this.indexingIcon.Image = Assets.IndexingAlertIcon;
            this.indexingIcon.Location = new System.Drawing.Point(211, 1);
            this.indexingIcon.Margin = new System.Windows.Forms.Padding(0);
            this.indexingIcon.Name = "indexingIcon";
            this.indexingIcon.Selected = false;
            this.indexingIcon.Size = new System.Drawing.Size(29, 29);
            this.indexingIcon.StyleName = "IndexingAlertIcon";
            this.indexingIcon.TabIndex = 26;
            this.indexingIcon.TabStop = false;
            this.indexingIcon.ToolTip = null;
            this.indexingIcon.UseVisualStyleBackColor = true;
            this.indexingIcon.Visible = false;
            // ViewHeaderPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.indexingIcon);
            this.Controls.Add(this.viewIcon);
            this.Controls.Add(this.viewName);
            this.Name = "ViewHeaderPanel";
            this.Size = new System.Drawing.Size(240, 30);
            ((System.ComponentModel.ISupportInitialize)(this.viewIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Generated

        #endregion Controls

        public ViewHeaderPanel()
        {
            this.InitializeComponent();
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();

            if (StyleManager.HasStyle(this.StyleName))
            {
                if (StyleManager.HasValue(this.StyleName, "LabelStyle"))
                {
                    this.viewName.StyleName = StyleManager.GetValue(this.StyleName, "LabelStyle");
                }

                this.Location = StyleManager.GetPoint(this.StyleName, "Location", this.Location);
                this.Size = StyleManager.GetSize(this.StyleName, "Size", this.Size);
            }
        }

        /// <summary>
        /// Exposed so callers can show the alert button, which starts hidden, and work with it.
        /// </summary>
        public LinkButtonEx IndexingIcon
        {
            get{ return this.indexingIcon; }
        }

        public string Title
        {
            get
            {
                return this.viewName.Text;
            }

            set
            {
                this.viewName.Text = value;
            }
        }

        public Image Icon
        {
            get
            {
                return this.viewIcon.Image;
            }

            set
            {
                this.viewIcon.Image = value;
            }
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;
                // Forces a repaint so the new background color appears right away.
                this.Invalidate();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Returns early if a size change arrives before `InitializeComponent` has created the
            // child controls.
            if (this.viewName == null)
            {
                return;
            }

            // The label runs from its left edge to the panel's right edge. For example, a 240-wide
            // panel with the label at x=31 gives it a width of 209.
            this.viewName.Width = this.Width - this.viewName.Left;
            // With a 240x30 panel and a 29x29 button, the button lands at (209, 1): 2 pixels from
            // the right and flush with the bottom.
            this.indexingIcon.Location = new Point(this.Width - this.indexingIcon.Width - 2, this.Height - this.indexingIcon.Height);
        }
    }
}
