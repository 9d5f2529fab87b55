using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    partial class SocialMediaPanel
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnSubscribeFromEvents();
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.groupBoxFacebook = new System.Windows.Forms.GroupBox();
            this.buttonFacebookLogout = new ButtonEx();
            this.facebookFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.facebookLoggedInLabel = new System.Windows.Forms.Label();
            this.buttonFacebookLogin = new ButtonEx();
            this.groupBoxLinkedIn = new System.Windows.Forms.GroupBox();
            this.linkedInFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.linkedInLoggedInLabel = new System.Windows.Forms.Label();
            this.buttonLinkedInLogout = new ButtonEx();
            this.buttonLinkedInLogin = new ButtonEx();
            this.groupBoxFacebook.SuspendLayout();
            this.facebookFlowLayoutPanel.SuspendLayout();
            this.groupBoxLinkedIn.SuspendLayout();
            this.linkedInFlowLayoutPanel.SuspendLayout();
            this
                .SuspendLayout();
            // 
            // groupBoxFacebook
            // 
            this.groupBoxFacebook.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxFacebook.Controls.Add(this.buttonFacebookLogout);
            this.groupBoxFacebook.Controls.Add(this.facebookFlowLayoutPanel);
            this.groupBoxFacebook.Controls.Add(this.buttonFacebookLogin);
            this
                .groupBoxFacebook.Location = new System.Drawing.Point(1, 1);
            this.groupBoxFacebook.Name = "groupBoxFacebook";
            this.groupBoxFacebook.Size = new System.Drawing.Size(333, 100);
            this.groupBoxFacebook.TabIndex = 1;
            this.groupBoxFacebook.TabStop = false;
            this.groupBoxFacebook.Text = "Facebook";
            // 
            // buttonFacebookLogout
            // 
            this.buttonFacebookLogout.Anchor = ((
                System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top
                 | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFacebookLogout.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonFacebookLogout.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonFacebookLogout.BackgroundImage = global::Priberex.Merced.Outlook.Ui.Assets.Assets.FacebookLogout;
            this.buttonFacebookLogout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonFacebookLogout.BaseColor = System.Drawing.Color.Empty;
            this.buttonFacebookLogout.BorderColor = System.Drawing.Color.Empty;
            this.buttonFacebookLogout.BorderWidth = 0;
            this.buttonFacebookLogout.CornerRadius = 0;
            this.buttonFacebookLogout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonFacebookLogout.Data = null;
            this.buttonFacebookLogout.DisplayName = null;
            this.buttonFacebookLogout.EnableGradient = true;
            this.buttonFacebookLogout.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int) (((byte)(171))))
                , ((int) (((byte)(217)))), ((int) (((byte)(233)))));
            this.buttonFacebookLogout.FlatAppearance.BorderSize = 0;
            this.buttonFacebookLogout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFacebookLogout.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonFacebookLogout.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonFacebookLogout.HoveredBorderWidth = 0;
            this.buttonFacebookLogout.Location = new System.Drawing.Point(147, 56);
            this.buttonFacebookLogout.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFacebookLogout.Name = "buttonFacebookLogout";
            this.buttonFacebookLogout.Selected = false;
            this.buttonFacebookLogout.Size = new System.Drawing.Size(172, 24);
            this.buttonFacebookLogout.StyleName = "";
            this.buttonFacebookLogout.TabIndex = 2;
            this.buttonFacebookLogout.TabStop = false;
            this.buttonFacebookLogout.UseVisualStyleBackColor = false;
            // 
            // facebookFlowLayoutPanel
            // 
            this.facebookFlowLayoutPanel.Controls.Add(this.facebookLoggedInLabel);
            this.facebookFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.facebookFlowLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.facebookFlowLayoutPanel.Name = "facebookFlowLayoutPanel";
            this.facebookFlowLayoutPanel.Size = new System.Drawing.Size(327, 33);
            this.facebookFlowLayoutPanel.TabIndex = 3;
            // 
            // facebookLoggedInLabel
            // 
            this.facebookLoggedInLabel.AutoSize = true;
            this.facebookLoggedInLabel.Location = new System.Drawing.Point(3, 0);
            this.facebookLoggedInLabel.Name = "facebookLoggedInLabel";
            this.facebookLoggedInLabel.Size = new System.Drawing.Size(0, 13);
            this.facebookLoggedInLabel.TabIndex = 4;
            // 
            // buttonFacebookLogin
            // 
            this.buttonFacebookLogin.Anchor = ((
                System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top
                 | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFacebookLogin.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonFacebookLogin.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonFacebookLogin.BackgroundImage = global::Priberex.Merced.Outlook.Ui.Assets.Assets.FacebookLogin;
            this.buttonFacebookLogin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonFacebookLogin.BaseColor = System.Drawing.Color.Empty;
            this.buttonFacebookLogin.BorderColor = System.Drawing.Color.Empty;
            this.buttonFacebookLogin.BorderWidth = 0;
            this.buttonFacebookLogin.CornerRadius = 0;
            this.buttonFacebookLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonFacebookLogin.Data = null;
            this.buttonFacebookLogin.DisplayName = null;
            this.buttonFacebookLogin.EnableGradient = true;
            this.buttonFacebookLogin.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int) (((byte)(171))))
                , ((int) (((byte)(217)))), ((int) (((byte)(233)))));
            this.buttonFacebookLogin.FlatAppearance.BorderSize = 0;
            this.buttonFacebookLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFacebookLogin.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonFacebookLogin.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonFacebookLogin.HoveredBorderWidth = 0;
            this.buttonFacebookLogin.Location = new System.Drawing.Point(147, 56);
            this.buttonFacebookLogin.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFacebookLogin.Name = "buttonFacebookLogin";
            this.buttonFacebookLogin.Selected = false;
            this.buttonFacebookLogin.Size = new System.Drawing.Size(167, 24);
            this.buttonFacebookLogin.StyleName = "";
            this.buttonFacebookLogin.TabIndex = 1;
            this.buttonFacebookLogin.TabStop = false;
            this.buttonFacebookLogin.UseVisualStyleBackColor = false;
            // 
            // groupBoxLinkedIn
            // 
            this.groupBoxLinkedIn.Anchor = ((System.Windows.Forms.AnchorStyles)
                (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLinkedIn.Controls.Add(this.linkedInFlowLayoutPanel);
            this.groupBoxLinkedIn.Controls.Add(this.buttonLinkedInLogout);
            this.groupBoxLinkedIn.Controls.Add(this.buttonLinkedInLogin);
            this.groupBoxLinkedIn.Location = new System.Drawing.Point(1, 119);
            this.groupBoxLinkedIn.Name = "groupBoxLinkedIn";
            this.groupBoxLinkedIn.Size = new System.Drawing.Size(333, 100);
            this.groupBoxLinkedIn.TabIndex = 2;
            this.groupBoxLinkedIn.TabStop = false;
            this.groupBoxLinkedIn.Text = "LinkedIn";
            // 
            // linkedInFlowLayoutPanel
            // 
            this.linkedInFlowLayoutPanel.Controls.Add(this.linkedInLoggedInLabel);
            this.linkedInFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkedInFlowLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.linkedInFlowLayoutPanel.Name = "linkedInFlowLayoutPanel";
            this.linkedInFlowLayoutPanel.Size = new System.Drawing.Size(327, 33);
            this.linkedInFlowLayoutPanel.TabIndex = 7;
            // 
            // linkedInLoggedInLabel
            // 
            this.linkedInLoggedInLabel.AutoSize = true;
            this.linkedInLoggedInLabel.Location = new System.Drawing.Point(3, 0);
            this.linkedInLoggedInLabel.Name = "linkedInLoggedInLabel";
            this.linkedInLoggedInLabel.Size = new System.Drawing.Size(0, 13);
            this.linkedInLoggedInLabel.TabIndex = 6;
            // 
            // buttonLinkedInLogout
            // 
            this.buttonLinkedInLogout.Anchor = ((
                System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top
                 | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLinkedInLogout.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonLinkedInLogout.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonLinkedInLogout.BackgroundImage = global::Priberex.Merced.Outlook.Ui.Assets.Assets.LinkedInLogout;
            this.buttonLinkedInLogout.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonLinkedInLogout.BaseColor = System.Drawing.Color.Empty;
            this.buttonLinkedInLogout.BorderColor = System.Drawing.Color.Empty;
            this.buttonLinkedInLogout.BorderWidth = 0;
            this.buttonLinkedInLogout.CornerRadius = 0;
            this.buttonLinkedInLogout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonLinkedInLogout.Data = null;
            this.buttonLinkedInLogout.DisplayName = null;
            this.buttonLinkedInLogout.EnableGradient = true;
            this.buttonLinkedInLogout.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int) (((byte)(171))))
                , ((int) (((byte)(217)))), ((int) (((byte)(233)))));
            this.buttonLinkedInLogout.FlatAppearance.BorderSize = 0;
            this.buttonLinkedInLogout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLinkedInLogout.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonLinkedInLogout.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonLinkedInLogout.HoveredBorderWidth = 0;
            this.buttonLinkedInLogout.Location = new System.Drawing.Point(147, 61);
            this.buttonLinkedInLogout.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLinkedInLogout.Name = "buttonLinkedInLogout";
            this.buttonLinkedInLogout.Selected = false;
            this.buttonLinkedInLogout.Size = new System.Drawing.Size(172, 24);
            this.buttonLinkedInLogout.StyleName = "";
            this.buttonLinkedInLogout.TabIndex = 2;
            this.buttonLinkedInLogout.TabStop = false;
            this.buttonLinkedInLogout.UseVisualStyleBackColor = false;
            // 
            // buttonLinkedInLogin
            // 
            this.buttonLinkedInLogin.Anchor = ((
                System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top
                 | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLinkedInLogin.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonLinkedInLogin.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonLinkedInLogin.BackgroundImage = global::Priberex.Merced.Outlook.Ui.Assets.Assets.LinkedInLogin;
            this.buttonLinkedInLogin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonLinkedInLogin.BaseColor = System.Drawing.Color.Empty;
            this.buttonLinkedInLogin.BorderColor = System.Drawing.Color.Empty;
            this.buttonLinkedInLogin.BorderWidth = 0;
            this.buttonLinkedInLogin.CornerRadius = 0;
            this.buttonLinkedInLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonLinkedInLogin.Data = null;
            this.buttonLinkedInLogin.DisplayName = null;
            this.buttonLinkedInLogin.EnableGradient = true;
            this.buttonLinkedInLogin.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int) (((byte)(171))))
                , ((int) (((byte)(217)))), ((int) (((byte)(233)))));
            this.buttonLinkedInLogin.FlatAppearance.BorderSize = 0;
            this.buttonLinkedInLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLinkedInLogin.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonLinkedInLogin.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonLinkedInLogin.HoveredBorderWidth = 0;
            this.buttonLinkedInLogin.Location = new System.Drawing.Point(147, 61);
            this.buttonLinkedInLogin.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLinkedInLogin.Name = "buttonLinkedInLogin";
            this.buttonLinkedInLogin.Selected = false;
            this.buttonLinkedInLogin.Size = new System.Drawing.Size(167, 24);
            this.buttonLinkedInLogin.StyleName = "";
            this.buttonLinkedInLogin.TabIndex = 1;
            this.buttonLinkedInLogin.TabStop = false;
            this.buttonLinkedInLogin.UseVisualStyleBackColor = false;
            //
            // SocialMediaPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBoxLinkedIn);
            this.Controls.Add(this.groupBoxFacebook);
            this.Name = "SocialMediaPanel";
            this.Size = new System.Drawing.Size(335, 220);
            this.groupBoxFacebook.ResumeLayout(false);
            this.facebookFlowLayoutPanel.ResumeLayout(false);
            this.facebookFlowLayoutPanel.PerformLayout();
            this.groupBoxLinkedIn.ResumeLayout(false);
            this.linkedInFlowLayoutPanel.ResumeLayout(false);
            this.linkedInFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox groupBoxFacebook;
        private ButtonEx buttonFacebookLogout;
        private ButtonEx buttonFacebookLogin;

        private System.Windows.Forms.GroupBox groupBoxLinkedIn;
        private ButtonEx buttonLinkedInLogout;
        private ButtonEx buttonLinkedInLogin;
        private System.Windows.Forms.FlowLayoutPanel facebookFlowLayoutPanel;
        private System.Windows.Forms.Label facebookLoggedInLabel;
        private System.Windows.Forms.FlowLayoutPanel linkedInFlowLayoutPanel;
        private System.Windows.Forms.Label linkedInLoggedInLabel;
    }
}
