#region </> Using

using Priberex.Merced.Outlook.Ui.Panels;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Controls;

using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Properties;
using System.Drawing.Drawing2D;

#endregion

namespace Priberex.Merced.Outlook.Ui.Views
{
    partial class WelcomeViewPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
	        this.components = new System.ComponentModel.Container();
            this.labelSubStatus = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelStatus = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.preloaderImage = new Priberex.Merced.Outlook.Ui.Controls.AnimatedPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.preloaderImage)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSubStatus
            // 
            this.labelSubStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSubStatus.Ellipsis = true;
            this.labelSubStatus.EmptyText = "";
            this.labelSubStatus.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelSubStatus.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSubStatus.ForeColor = System.Drawing.Color.White;
            this.labelSubStatus.Location = new System.Drawing.Point(3, 625);
            this.labelSubStatus.Name = "labelSubStatus";
            this.labelSubStatus.RangesToHighlight = null;
            this.labelSubStatus.RichToolTip = null;
            this.labelSubStatus.Size = new System.Drawing.Size(241, 51);
            this.labelSubStatus.StyleName = null;
            this.labelSubStatus.TabIndex = 9;
            this.labelSubStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelSubStatus.TextToHighlight = null;
            this.labelSubStatus.ToolTip = null;
            this.labelSubStatus.WrapText = true;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatus.Ellipsis = true;
            this.labelStatus.EmptyText = "";
            this.labelStatus.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelStatus.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStatus.ForeColor = System.Drawing.Color.White;
            this.labelStatus.Location = new System.Drawing.Point(0, 283);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.RangesToHighlight = null;
            this.labelStatus.RichToolTip = null;
            this.labelStatus.Size = new System.Drawing.Size(247, 47);
            this.labelStatus.StyleName = null;
            this.labelStatus.TabIndex = 8;
            this.labelStatus.Text = "Initializing Prilator...";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelStatus.TextToHighlight = null;
            this.labelStatus.ToolTip = null;
            this.labelStatus.WrapText = true;
            // 
            // preloaderImage
            // 
            this.preloaderImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.preloaderImage.BackColor = System.Drawing.Color.Transparent;
            this.preloaderImage.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.preloaderImage.BorderWidth = 0;            
            this.preloaderImage.CenterHorizontally = true;
            this.preloaderImage.CenterVertically = true;
            this.preloaderImage.Image = global::Priberex.Merced.Outlook.Properties.Resources.PreloaderStatic;
            this.preloaderImage.Location = new System.Drawing.Point(6, 185);
            this.preloaderImage.Name = "preloaderImage";
            this.preloaderImage.RichToolTip = null;
            this.preloaderImage.Size = new System.Drawing.Size(238, 94);
            this.preloaderImage.StyleName = "PreloaderPicture";
            this.preloaderImage.TabIndex = 20;
            this.preloaderImage.TabStop = false;
            // 
            // WelcomeViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(64,64,65);
            this.Controls.Add(this.preloaderImage);
            this.Controls.Add(this.labelSubStatus);
            this.Controls.Add(this.labelStatus);
            this.Name = "WelcomeViewPanel";
            ((System.ComponentModel.ISupportInitialize)(this.preloaderImage)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Priberex.Merced.Outlook.Ui.Controls.LabelEx labelSubStatus;
        private Priberex.Merced.Outlook.Ui.Controls.LabelEx labelStatus;
        private Priberex.Merced.Outlook.Ui.Controls.AnimatedPictureBox preloaderImage;
    }
}
