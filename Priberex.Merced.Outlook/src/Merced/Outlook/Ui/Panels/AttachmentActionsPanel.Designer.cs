using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public sealed partial class AttachmentActionsPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private LinkButtonEx openAttachment;
        private LinkButtonEx forwardAttachment;
        private LinkButtonEx saveAttachment;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.openAttachment = new LinkButtonEx();
            this.forwardAttachment = new LinkButtonEx();
            this.saveAttachment = new LinkButtonEx();
            this.SuspendLayout();

            this.openAttachment.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.openAttachment.BackColor = System.Drawing.Color.White;
            this.openAttachment.BackColorBegin = System.Drawing.Color.White;
            this.openAttachment.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.openAttachment.BaseColor = System.Drawing.Color.Empty;
            this.openAttachment.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.openAttachment.BorderWidth = 1;
            this.openAttachment.CornerRadius = 3;
            this.openAttachment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.openAttachment.Data = null;
            this.openAttachment.DisplayName = null;
            this.openAttachment.EnableGradient = true;
            this.openAttachment.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(141, 217, 233);
            this.openAttachment.FlatAppearance.BorderSize = 0;
            this.openAttachment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openAttachment.Font = Assets.Assets.DefaultFont;
            this.openAttachment.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.openAttachment.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.openAttachment.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.openAttachment.HoveredBorderWidth = 1;
            this.openAttachment.Location = new System.Drawing.Point(142, 5);
            this.openAttachment.Margin = new System.Windows.Forms.Padding(0,3,4,0);
            this.openAttachment.Name = "openAttachment";
            this.openAttachment.Selected = false;
            this.openAttachment.Size = new System.Drawing.Size(48, 21);
            this.openAttachment.StyleName = "ActionsPanelButton";
            this.openAttachment.TabIndex = 1;
            this.openAttachment.TabStop = false;
            this.openAttachment.Text = "Open";
            this.openAttachment.UseVisualStyleBackColor = false;

            this.forwardAttachment.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.forwardAttachment.BackColor = System.Drawing.Color.White;
            this.forwardAttachment.BackColorBegin = System.Drawing.Color.White;
            this.forwardAttachment.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.forwardAttachment.BaseColor = System.Drawing.Color.Empty;
            this.forwardAttachment.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.forwardAttachment.BorderWidth = 1;
            this.forwardAttachment.CornerRadius = 3;
            this.forwardAttachment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.forwardAttachment.Data = null;
            this.forwardAttachment.DisplayName = null;
            this.forwardAttachment.EnableGradient = true;
            this.forwardAttachment.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(141, 217, 233);
            this.forwardAttachment.FlatAppearance.BorderSize = 0;
            this.forwardAttachment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.forwardAttachment.Font = Assets.Assets.DefaultFont;
            this.forwardAttachment.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.forwardAttachment.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.forwardAttachment.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.forwardAttachment.HoveredBorderWidth = 1;
            this.forwardAttachment.Location = new System.Drawing.Point(194, 5);
            this.forwardAttachment.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.forwardAttachment.Name = "forwardAttachment";
            this.forwardAttachment.Selected = false;
            this.forwardAttachment.Size = new System.Drawing.Size(56, 21);
            this.forwardAttachment.StyleName = "ActionsPanelButton";
            this.forwardAttachment.TabIndex = 2;
            this.forwardAttachment.TabStop = false;
            this.forwardAttachment.Text = "Forward";
            this.forwardAttachment.UseVisualStyleBackColor = false;

            this.saveAttachment.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.saveAttachment.BackColor = System.Drawing.Color.White;
            this.saveAttachment.BackColorBegin = System.Drawing.Color.White;
            this.saveAttachment.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.saveAttachment.BaseColor = System.Drawing.Color.Empty;
            this.saveAttachment.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.saveAttachment.BorderWidth = 1;
            this.saveAttachment.CornerRadius = 3;
            this.saveAttachment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.saveAttachment.Data = null;
            this.saveAttachment.DisplayName = null;
            this.saveAttachment.EnableGradient = true;
            this.saveAttachment.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(171, 217, 233);
            this.saveAttachment.FlatAppearance.BorderSize = 0;
            this.saveAttachment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveAttachment.Font = Assets.Assets.DefaultFont;
            this.saveAttachment.ForeColor = System.Drawing.Color.FromArgb(0, 86, 150);
            this.saveAttachment.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.saveAttachment.HoveredBorderColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.saveAttachment.HoveredBorderWidth = 1;
            this.saveAttachment.Location = new System.Drawing.Point(254, 5);
            this.saveAttachment.Margin = new System.Windows.Forms.Padding(0,3,4,0);
            this.saveAttachment.Name = "saveAttachment";
            this.saveAttachment.Selected = false;
            this.saveAttachment.Size = new System.Drawing.Size(46, 21);
            this.saveAttachment.StyleName = "ActionsPanelButton";
            this.saveAttachment.TabIndex = 3;
            this.saveAttachment.TabStop = false;
            this.saveAttachment.Text = "Save";
            this.saveAttachment.UseVisualStyleBackColor = false;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.saveAttachment);
            this.Controls.Add(this.forwardAttachment);
            this.Controls.Add(this.openAttachment);
            this.Name = "AttachmentActionsPanel";
            this.Size = new System.Drawing.Size(303, 27);
            this.Controls.SetChildIndex(this.openAttachment, 0);
            this.Controls.SetChildIndex(this.forwardAttachment, 0);
            this.Controls.SetChildIndex(this.saveAttachment, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
