using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class FilePreviewPanel
    {
        #region Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            RectangleColors rectangleColors1 = new RectangleColors();
            this.actionsPanel = new FileActionsPanel();
            this.filePathLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.filePathLabel = new LabelEx(this.components);
            this.filePathLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionsPanel
            // 
            this.actionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.actionsPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.actionsPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.actionsPanel.BaseColor = System.Drawing.Color.Empty;
            this.actionsPanel.BorderColor = System.Drawing.Color.Empty;
            this.actionsPanel.BorderColors = rectangleColors1;
            this.actionsPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.actionsPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.actionsPanel.BorderWidth = 0;
            this.actionsPanel.CornerRadius = 0;
            this.actionsPanel.CornerRadiusLeftBottom = 0;
            this.actionsPanel.CornerRadiusLeftTop = 0;
            this.actionsPanel.CornerRadiusRightBottom = 0;
            this.actionsPanel.CornerRadiusRightTop = 0;
            this.actionsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.actionsPanel.EnableGradient = false;
            this.actionsPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.actionsPanel.IncludeInMinimizedView = false;
            this.actionsPanel.Location = new System.Drawing.Point(0, 85);
            this.actionsPanel.Name = "actionsPanel";
            this.actionsPanel.SeparateFromPreviousPanel = true;
            this.actionsPanel.Size = new System.Drawing.Size(300, 30);
            this.actionsPanel.SizeMode = Priberex.Merced.Outlook.Ui.Panels.DataPanel.PanelSizeMode.Fixed;
            this.actionsPanel.StyleName = "ActionsPanel";
            this.actionsPanel.TabIndex = 0;
            this.actionsPanel.View = null;
            // 
            // filePathLayout
            // 
            this.filePathLayout.Controls.Add(this.filePathLabel);
            this.filePathLayout.Dock = DockStyle.Top;
            this.filePathLayout.Location = new Point(0, 0);
            this.filePathLayout.Name = "filePathLayout";
            this.filePathLayout.Padding = new Padding(3);
            this.filePathLayout.Size = new Size(300, 85);
            this.filePathLayout.TabIndex = 1;
            this.filePathLabel.AutoSize = true;
            this.filePathLabel.EmptyText = "";
            this.filePathLabel.EmptyTextColor = Color.Gray;
            this.filePathLabel.Location = new Point(6, 3);
            this.filePathLabel.Name = "filePathLabel";
            this.filePathLabel.Size = new Size(0, 13);
            this.filePathLabel.StyleName = null;
            this.filePathLabel.TabIndex = 0;
            this.filePathLabel.TextToHighlight = null;
            // 
            // FilePreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.filePathLayout);
            this.Controls.Add(this.actionsPanel);
            this.Name = "FilePreviewPanel";
            this.Size = new System.Drawing.Size(300, 115);
            this.filePathLayout.ResumeLayout(false);
            this.filePathLayout.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Data Members

        private IContainer components;
        private FileActionsPanel actionsPanel;
        private FlowLayoutPanel filePathLayout;
        private LabelEx filePathLabel;

        #endregion
    }
}
