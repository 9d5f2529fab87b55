using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Assets;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    partial class FeedbackPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.buttonThumbsDown = new ButtonEx();
            this.buttonThumbsUp = new ButtonEx();
            this.SuspendLayout();
            //
            // buttonThumbsDown
            //
            this.buttonThumbsDown.BackColor = System.Drawing.Color.White;
            this.buttonThumbsDown.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonThumbsDown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(171, 217, 233);
            this.buttonThumbsDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonThumbsDown.Image = Assets.Assets.VoteThumbDown;
            this.buttonThumbsDown.Location = new System.Drawing.Point(26, 0);
            this.buttonThumbsDown.Margin = new System.Windows.Forms.Padding(0);
            this.buttonThumbsDown.Name = "buttonThumbsDown";
            this.buttonThumbsDown.Selected = false;
            this.buttonThumbsDown.Size = new System.Drawing.Size(23, 21);
            this.buttonThumbsDown.TabIndex = 31;
            this.buttonThumbsDown.TabStop = false;
            this.buttonThumbsDown.UseVisualStyleBackColor = true;
            this.buttonThumbsDown.Visible = false;
            //
            // buttonThumbsUp
            //
            this.buttonThumbsUp.BackColor = System.Drawing.Color.White;
            this.buttonThumbsUp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonThumbsUp.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(171, 217, 233);
            this.buttonThumbsUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonThumbsUp.Image = Assets.Assets.VoteThumbUp;
            this.buttonThumbsUp.Location = new System.Drawing.Point(1, 0);
            this.buttonThumbsUp.Margin = new System.Windows.Forms.Padding(0);
            this.buttonThumbsUp.Name = "buttonThumbsUp";
            this.buttonThumbsUp.Selected = false;
            this.buttonThumbsUp.Size = new System.Drawing.Size(23, 21);
            this.buttonThumbsUp.TabIndex = 30;
            this.buttonThumbsUp.TabStop = false;
            this.buttonThumbsUp.UseVisualStyleBackColor = true;
            this.buttonThumbsUp.Visible = false;
            //
            // FeedbackPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonThumbsDown);
            this.Controls.Add(this.buttonThumbsUp);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ActionsPanel";
            this.Size = new System.Drawing.Size(53, 23);
            this.ResumeLayout(false);

        }

        #endregion

        private ButtonEx buttonThumbsDown;
        private ButtonEx buttonThumbsUp;
    }
}
