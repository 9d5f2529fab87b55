namespace Priberex.Merced.Outlook.Ui.Core
{
    partial class IncompleteInformationAlert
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pointerPictureBox = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.pointerPane = new Priberex.Merced.Outlook.Ui.Controls.PanelEx();
            this.contentPane = new Priberex.Merced.Outlook.Ui.Controls.PanelEx();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.alertLabel = new System.Windows.Forms.Label();
            this.closeButtonPanel = new Priberex.Merced.Outlook.Ui.Controls.PanelEx();
            this.closeButton = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            ((System.ComponentModel.ISupportInitialize)(this.pointerPictureBox)).BeginInit();
            this.pointerPane.SuspendLayout();
            this.contentPane.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.closeButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pointerPictureBox
            // 
            this.pointerPictureBox.BorderColor = System.Drawing.Color.Empty;
            this.pointerPictureBox.BorderWidth = 1;
            this.pointerPictureBox.CenterHorizontally = true;
            this.pointerPictureBox.CenterVertically = true;
            this.pointerPictureBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.pointerPictureBox.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.IndexingAlertArrow;
            this.pointerPictureBox.Location = new System.Drawing.Point(296, 0);
            this.pointerPictureBox.Name = "pointerPictureBox";
            this.pointerPictureBox.Size = new System.Drawing.Size(19, 10);
            this.pointerPictureBox.SizeMode = Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx.SizeModeEx.StretchImage;
            this.pointerPictureBox.StyleName = null;
            this.pointerPictureBox.TabIndex = 3;
            this.pointerPictureBox.TabStop = false;
            // 
            // pointerPane
            // 
            this.pointerPane.BackColor = System.Drawing.Color.Transparent;
            this.pointerPane.BackColorBegin = System.Drawing.Color.Empty;
            this.pointerPane.BackColorEnd = System.Drawing.Color.Empty;
            this.pointerPane.BaseColor = System.Drawing.Color.Empty;
            this.pointerPane.BorderColor = System.Drawing.Color.Empty;
            this.pointerPane.BorderCorner = global::Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.pointerPane.BorderSide = global::Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.pointerPane.BorderWidth = 0;
            this.pointerPane.Controls.Add(this.pointerPictureBox);
            this.pointerPane.CornerRadius = 0;
            this.pointerPane.CornerRadiusLeftBottom = 0;
            this.pointerPane.CornerRadiusLeftTop = 0;
            this.pointerPane.CornerRadiusRightBottom = 0;
            this.pointerPane.CornerRadiusRightTop = 0;
            this.pointerPane.Dock = System.Windows.Forms.DockStyle.Top;
            this.pointerPane.EnableGradient = false;
            this.pointerPane.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.pointerPane.Location = new System.Drawing.Point(0, 0);
            this.pointerPane.Name = "pointerPane";
            this.pointerPane.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.pointerPane.Size = new System.Drawing.Size(318, 10);
            this.pointerPane.StyleName = null;
            this.pointerPane.TabIndex = 0;
            // 
            // contentPane
            // 
            this.contentPane.BackColor = System.Drawing.Color.White;
            this.contentPane.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(210)))), ((int)(((byte)(50)))));
            this.contentPane.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(193)))), ((int)(((byte)(25)))));
            this.contentPane.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.contentPane.BorderColor = System.Drawing.Color.Empty;
            this.contentPane.BorderCorner = global::Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.contentPane.BorderSide = global::Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.contentPane.BorderWidth = 1;
            this.contentPane.Controls.Add(this.flowLayoutPanel);
            this.contentPane.Controls.Add(this.closeButtonPanel);
            this.contentPane.CornerRadius = 3;
            this.contentPane.CornerRadiusLeftBottom = 0;
            this.contentPane.CornerRadiusLeftTop = 0;
            this.contentPane.CornerRadiusRightBottom = 0;
            this.contentPane.CornerRadiusRightTop = 0;
            this.contentPane.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.contentPane.EnableGradient = true;
            this.contentPane.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.contentPane.Location = new System.Drawing.Point(0, 10);
            this.contentPane.Name = "contentPane";
            this.contentPane.Padding = new System.Windows.Forms.Padding(2);
            this.contentPane.Size = new System.Drawing.Size(318, 53);
            this.contentPane.StyleName = "IncompleteInformationAlert";
            this.contentPane.TabIndex = 2;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel.Controls.Add(this.alertLabel);
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(300, 53);
            this.flowLayoutPanel.TabIndex = 3;
            // 
            // alertLabel
            // 
            this.alertLabel.AutoSize = true;
            this.alertLabel.Location = new System.Drawing.Point(3, 0);
            this.alertLabel.Name = "alertLabel";
            this.alertLabel.Size = new System.Drawing.Size(260, 26);
            this.alertLabel.TabIndex = 0;
            this.alertLabel.Text = global::Priberex.Merced.Outlook.Properties.Resources.IncompleteInformationAlert;
            // 
            // closeButtonPanel
            // 
            this.closeButtonPanel.BackColor = System.Drawing.Color.Transparent;
            this.closeButtonPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.closeButtonPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.closeButtonPanel.BaseColor = System.Drawing.Color.Empty;
            this.closeButtonPanel.BorderColor = System.Drawing.Color.Empty;
            this.closeButtonPanel.BorderCorner = global::Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.closeButtonPanel.BorderSide = global::Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.closeButtonPanel.BorderWidth = 0;
            this.closeButtonPanel.Controls.Add(this.closeButton);
            this.closeButtonPanel.CornerRadius = 0;
            this.closeButtonPanel.CornerRadiusLeftBottom = 0;
            this.closeButtonPanel.CornerRadiusLeftTop = 0;
            this.closeButtonPanel.CornerRadiusRightBottom = 0;
            this.closeButtonPanel.CornerRadiusRightTop = 0;
            this.closeButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.closeButtonPanel.EnableGradient = false;
            this.closeButtonPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.closeButtonPanel.Location = new System.Drawing.Point(300, 0);
            this.closeButtonPanel.Name = "closeButtonPanel";
            this.closeButtonPanel.Padding = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.closeButtonPanel.Size = new System.Drawing.Size(18, 53);
            this.closeButtonPanel.StyleName = "IncompleteInformationAlertCloseButtonPanel";
            this.closeButtonPanel.TabIndex = 6;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.BackColor = System.Drawing.SystemColors.Control;
            this.closeButton.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.closeButton.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.closeButton.BaseColor = System.Drawing.Color.Empty;
            this.closeButton.BorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.closeButton.BorderWidth = 1;
            this.closeButton.CornerRadius = 3;
            this.closeButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.closeButton.Data = null;
            this.closeButton.DisplayName = null;
            this.closeButton.EnableGradient = false;
            this.closeButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(171, 217, 233);
            this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.closeButton.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.closeButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.closeButton.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.closeButton.HoveredBorderWidth = 1;
            this.closeButton.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.ClosePanel;
            this.closeButton.Location = new System.Drawing.Point(0, 2);
            this.closeButton.Margin = new System.Windows.Forms.Padding(0);
            this.closeButton.Name = "closeButton";
            this.closeButton.Selected = false;
            this.closeButton.Size = new System.Drawing.Size(16, 16);
            this.closeButton.StyleName = "ActionBarButton";
            this.closeButton.TabIndex = 0;
            this.closeButton.TabStop = false;
            this.closeButton.ToolTip = null;
            this.closeButton.UseVisualStyleBackColor = false;
            // 
            // IncompleteInformationAlert
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackColorBegin = System.Drawing.Color.Transparent;
            this.BackColorEnd = System.Drawing.Color.Transparent;
            this.BaseColor = System.Drawing.Color.Transparent;
            this.BorderWidth = 1;
            this.Controls.Add(this.contentPane);
            this.Controls.Add(this.pointerPane);
            this.CornerRadius = 3;
            this.Name = "IncompleteInformationAlert";
            this.Size = new System.Drawing.Size(318, 63);
            this.StyleName = "";
            ((System.ComponentModel.ISupportInitialize)(this.pointerPictureBox)).EndInit();
            this.pointerPane.ResumeLayout(false);
            this.contentPane.ResumeLayout(false);
            this.contentPane.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.closeButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx pointerPictureBox;
        private Priberex.Merced.Outlook.Ui.Controls.PanelEx pointerPane;
        private Priberex.Merced.Outlook.Ui.Controls.PanelEx contentPane;
        private Priberex.Merced.Outlook.Ui.Controls.PanelEx closeButtonPanel;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx closeButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private System.Windows.Forms.Label alertLabel;
    }
}
