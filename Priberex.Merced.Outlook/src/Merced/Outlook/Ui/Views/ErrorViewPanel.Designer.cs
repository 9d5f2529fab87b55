using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class ErrorViewPanel : ViewPanel
    {
        private System.ComponentModel.IContainer components = null;

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer Generated Code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.infoLabel = new LabelEx(components);
            SuspendLayout();
            // 
            // infoLabel
            // 
            infoLabel.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            infoLabel.Cursor = Cursors.Default;
            infoLabel.Ellipsis = true;
            infoLabel.EmptyText = "";
            infoLabel.EmptyTextColor = Color.Gray;
            infoLabel.Font = new Font("Arial", 11.25F);
            infoLabel.ForeColor = Color.FromArgb(119, 119, 119);
            infoLabel.Location = new Point(10, 10);
            infoLabel.Name = "infoLabel";
            infoLabel.RangesToHighlight = null;
            infoLabel.Size = new Size(227, 661);
            infoLabel.StyleName = "InfoLabel";
            infoLabel.TabIndex = 0;
            infoLabel.Text = "The additional information from Prilator is currently unavailable. Please try again" +
                " later.";
            infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            infoLabel.TextToHighlight = null;
            infoLabel.ToolTip = null;
            infoLabel.WrapText = true;
            // 
            // ErrorViewPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(infoLabel);
            Name = "ErrorViewPanel";
            ResumeLayout(false);
        }

        #endregion
        private LabelEx infoLabel;

   }
}
