using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    partial class ListViewPanel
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
            if (disposing)
            {
                // In case a Click event is pending, the form might be disposed before the event fires.
                UnSubscribeFromEvents(); // Unsubscribe first to make sure no events are fired after disposed
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.showMore = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.diveInButton = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.listView = new Priberex.Merced.Outlook.Ui.Controls.ListViewEx();
            RectangleColors rectangleColors1 = new RectangleColors();
            this.panelShowMore = new Priberex.Merced.Outlook.Ui.Controls.PanelEx();
            this.panelShowMore.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.AllowDragItems = false;
            this.listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView.FullRowSelect = true;
            this.listView.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView.HighlightHoveredImage = true;
            this.listView.HoveredItem = null;
            this.listView.IsSingleLine = false;
            this.listView.ItemBackColorBegin = System.Drawing.Color.Empty;
            this.listView.ItemBackColorEnd = System.Drawing.Color.Empty;
            this.listView.ItemLayout = Priberex.Merced.Outlook.Ui.Controls.ListViewItemLayout.Horizontal;
            this.listView.ItemPreviewAreaHovered = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.OwnerDraw = true;
            this.listView.RowHeight = 16;
            this.listView.Scrollable = false;
            this.listView.ShowItemBadge = false;
            this.listView.ShowItemPreviews = false;
            this.listView.ShowSubItemCount = false;
            this.listView.Size = new System.Drawing.Size(240, 7);
            this.listView.TabIndex = 8;
            this.listView.TextToHighlight = null;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            // 
            // panelShowMore
            // 
            this.panelShowMore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelShowMore.BackColor = System.Drawing.Color.White;
            this.panelShowMore.BackColorBegin = System.Drawing.Color.Empty;
            this.panelShowMore.BackColorEnd = System.Drawing.Color.Empty;
            this.panelShowMore.BaseColor = System.Drawing.Color.Empty;
            this.panelShowMore.BorderColor = System.Drawing.Color.Empty;
            this.panelShowMore.BorderColors = rectangleColors1;
            this.panelShowMore.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.panelShowMore.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.panelShowMore.BorderWidth = 0;
            this.panelShowMore.Controls.Add(this.showMore);
            this.panelShowMore.CornerRadius = 0;
            this.panelShowMore.CornerRadiusLeftBottom = 0;
            this.panelShowMore.CornerRadiusLeftTop = 0;
            this.panelShowMore.CornerRadiusRightBottom = 0;
            this.panelShowMore.CornerRadiusRightTop = 0;
            this.panelShowMore.EnableGradient = false;
            this.panelShowMore.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelShowMore.Location = new System.Drawing.Point(0, 9);
            this.panelShowMore.Name = "panelShowMore";
            this.panelShowMore.Size = new System.Drawing.Size(240, 25);
            this.panelShowMore.StyleName = null;
            this.panelShowMore.TabIndex = 9;
            this.panelShowMore.Visible = false;
            // 
            // showMore
            // 
            this.showMore.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.showMore.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(20)))), ((int)(((byte)(147)))));
            this.showMore.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.showMore.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.showMore.BaseColor = System.Drawing.Color.White;
            this.showMore.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.showMore.BorderWidth = 1;
            this.showMore.CornerRadius = 3;
            this.showMore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.showMore.Data = null;
            this.showMore.DisplayName = null;
            this.showMore.EnableGradient = true;
            this.showMore.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(20)))), ((int)(((byte)(147)))));
            this.showMore.FlatAppearance.BorderSize = 0;
            this.showMore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showMore.Font = Assets.Assets.DefaultFont;
            this.showMore.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this.showMore.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.showMore.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.showMore.HoveredBorderWidth = 1;
            this.showMore.Location = new System.Drawing.Point(170, 3);
            this.showMore.Margin = new System.Windows.Forms.Padding(0);
            this.showMore.Name = "showMore";
            this.showMore.Selected = false;
            this.showMore.Size = new System.Drawing.Size(68, 20);
            this.showMore.StyleName = "ActionsPanelButton";
            this.showMore.TabIndex = 4;
            this.showMore.TabStop = false;
            this.showMore.Text = "Show All";
            this.showMore.UseVisualStyleBackColor = true;
            // 
            // diveInButton
            // 
            this.diveInButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.diveInButton.BackColorBegin = System.Drawing.Color.Empty;
            this.diveInButton.BackColorEnd = System.Drawing.Color.Empty;
            this.diveInButton.BaseColor = System.Drawing.Color.Empty;
            this.diveInButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.diveInButton.BorderWidth = 1;
            this.diveInButton.CornerRadius = 0;
            this.diveInButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.diveInButton.Data = null;
            this.diveInButton.DisplayName = null;
            this.diveInButton.EnableGradient = false;
            this.diveInButton.FlatAppearance.BorderColor = System.Drawing.Color.DarkGray;
            this.diveInButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.diveInButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.diveInButton.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))));
            this.diveInButton.HoveredBorderWidth = 1;
            this.diveInButton.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.DiveIn;
            this.diveInButton.Location = new System.Drawing.Point(149, 15);
            this.diveInButton.Margin = new System.Windows.Forms.Padding(0);
            this.diveInButton.Name = "diveInButton";
            this.diveInButton.Selected = false;
            this.diveInButton.Size = new System.Drawing.Size(14, 14);
            this.diveInButton.StyleName = "DiveInButton";
            this.diveInButton.TabIndex = 21;
            this.diveInButton.TabStop = false;
            this.diveInButton.UseVisualStyleBackColor = false;
            this.diveInButton.Visible = false;
            // 
            // ListViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.diveInButton);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.panelShowMore);
            this.Name = "ListViewPanel";
            this.Size = new System.Drawing.Size(240, 34);
            this.panelShowMore.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private LinkButtonEx showMore;
        private ButtonEx diveInButton;
        private ListViewEx listView;
        private PanelEx panelShowMore;

    }
}
