namespace Priberex.Merced.Outlook.Ui.Panels
{
    partial class ConversationPreviewActionsPanel
    {
        private System.ComponentModel.IContainer components;
        private Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx viewConversation;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.viewConversation = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.SuspendLayout();
            // 
            // viewConversation
            // 
            this.viewConversation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.viewConversation.BackColor = System.Drawing.Color.White;
            this.viewConversation.Cursor = System.Windows.Forms.Cursors.Hand;
            this.viewConversation.Data = null;
            this.viewConversation.DisplayName = null;
            this.viewConversation.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(171, 217, 233);
            this.viewConversation.FlatAppearance.BorderSize = 0;
            this.viewConversation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.viewConversation.ForeColor = System.Drawing.Color.FromArgb(65, 105, 225);
            this.viewConversation.Location = new System.Drawing.Point(166, 2);
            this.viewConversation.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.viewConversation.Name = "openOrganization";
            this.viewConversation.Selected = false;
            this.viewConversation.Size = new System.Drawing.Size(94, 21);
            this.viewConversation.TabIndex = 2;
            this.viewConversation.TabStop = false;
            this.viewConversation.Text = "View in sidebar";
            this.viewConversation.UseVisualStyleBackColor = true;
            // 
            // ConversationPreviewActionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.viewConversation);
            this.Name = "ConversationPreviewActionsPanel";
            this.Size = new System.Drawing.Size(262, 25);
            this.ResumeLayout(false);
        }
    }
}
