using Priberex.Merced.Outlook.Utilities;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    partial class FindEmailDialog
    {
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
            this.label1 = new System.Windows.Forms.Label();
            this.entryIdTextbox = new System.Windows.Forms.TextBox();
            this.openButton = new System.Windows.Forms.Button();
            this.emailNotFoundLabel = new System.Windows.Forms.Label();
            this.forwardButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(191, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Enter the entry ID of the email or folder:";
            // 
            // entryIdTextbox
            // 
            this.entryIdTextbox.Location = new System.Drawing.Point(16, 30);
            this.entryIdTextbox.Name = "entryIdTextbox";
            this.entryIdTextbox.Size = new System.Drawing.Size(272, 20);
            this.entryIdTextbox.TabIndex = 1;
            // 
            // openButton
            // 
            this.openButton.Location = new System.Drawing.Point(213, 78);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(75, 23);
            this.openButton.TabIndex = 2;
            this.openButton.Text = "Open";
            this.openButton.UseVisualStyleBackColor = true;
            // 
            // emailNotFoundLabel
            // 
            this.emailNotFoundLabel.AutoSize = true;
            this.emailNotFoundLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.emailNotFoundLabel.Location = new System.Drawing.Point(13, 53);
            this.emailNotFoundLabel.Name = "emailNotFoundLabel";
            this.emailNotFoundLabel.Size = new System.Drawing.Size(121, 13);
            this.emailNotFoundLabel.TabIndex = 3;
            this.emailNotFoundLabel.Text = "Email or folder not found";
            // 
            // forwardButton
            // 
            this.forwardButton.Location = new System.Drawing.Point(132, 78);
            this.forwardButton.Name = "forwardButton";
            this.forwardButton.Size = new System.Drawing.Size(75, 23);
            this.forwardButton.TabIndex = 4;
            this.forwardButton.Text = "Forward";
            this.forwardButton.UseVisualStyleBackColor = true;
            // 
            // FindEmailDialog
            // 
            this.AcceptButton = this.openButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(300, 113);
            this.Controls.Add(this.forwardButton);
            this.Controls.Add(this.emailNotFoundLabel);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.entryIdTextbox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindEmailDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Find Email or Folder";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button openButton;
        private TextBox entryIdTextbox;
        private Label emailNotFoundLabel;
        private Button forwardButton;
    }
}
