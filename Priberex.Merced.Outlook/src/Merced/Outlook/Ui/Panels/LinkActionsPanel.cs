/*
 * Shows Open, Copy and Send buttons for a single LinkItem and applies the chosen action to it.
 * ShowLinkDetails clears the panel, stores the item and then signals that the control is loaded.
 * ClearControl drops the item, after which every button handler does nothing. Sending wraps the
 * link in a small HTML body and passes it to OutlookUtilities.SendHtmlEmail along with two empty
 * strings.
 */
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using System;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Panels
{	/// <summary>
	/// Displays the general actionable commands of a selected link
	/// </summary>
	public sealed class LinkActionsPanel : ActionsPanel
	{
		/// <summary>
		/// {0} becomes the href target and {1} the visible text. OnSendLink fills both with the
		/// same link.
		/// </summary>
		private const string LinkHtmlFormat = "<body><p><a href=\"{0}\">{1}</a></p><p></p></body>";

		private LinkItem _linkItem;

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private LinkButtonEx openLink;
		private LinkButtonEx copyLink;
		private LinkButtonEx sendLink;
		private GroupBox separator;

		private void InitializeComponent()
		{
			this.openLink = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
			this.copyLink = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
			this.sendLink = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
			this.separator = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// openLink
			// 
			this.openLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.openLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.openLink.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.openLink.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
			this.openLink.BaseColor = System.Drawing.Color.Empty;
			this.openLink.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
			this.openLink.BorderWidth = 1;
			this.openLink.CornerRadius = 3;
			this.openLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.openLink.Data = null;
			this.openLink.DisplayName = null;
			this.openLink.EnableGradient = true;
			this.openLink.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
			this.openLink.FlatAppearance.BorderSize = 0;
			this.openLink.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.openLink.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
			this.openLink.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
			this.openLink.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.openLink.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
			this.openLink.HoveredBorderWidth = 1;
			this.openLink.Location = new System.Drawing.Point(275, 5);
			this.openLink.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
			this.openLink.Name = "openLink";
			this.openLink.Selected = false;
			this.openLink.Size = new System.Drawing.Size(69, 21);
			this.openLink.StyleName = "ActionsPanelButton";
			this.openLink.TabIndex = 2;
			this.openLink.TabStop = false;
			this.openLink.Text = "Open Link";
			this.openLink.UseVisualStyleBackColor = false;
			// 
			// copyLink
			// 
			this.copyLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.copyLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.copyLink.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.copyLink.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
			this.copyLink.BaseColor = System.Drawing.Color.Empty;
			this.copyLink.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
			this.copyLink.BorderWidth = 1;
			this.copyLink.CornerRadius = 3;
			this.copyLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.copyLink.Data = null;
			this.copyLink.DisplayName = null;
			this.copyLink.EnableGradient = true;
			this.copyLink.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
			this.copyLink.FlatAppearance.BorderSize = 0;
			this.copyLink.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.copyLink.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
			this.copyLink.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
			this.copyLink.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.copyLink.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
			this.copyLink.HoveredBorderWidth = 1;
			this.copyLink.Location = new System.Drawing.Point(350, 5);
			this.copyLink.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
			this.copyLink.Name = "copyLink";
			this.copyLink.Selected = false;
			this.copyLink.Size = new System.Drawing.Size(69, 21);
			this.copyLink.StyleName = "ActionsPanelButton";
			this.copyLink.TabIndex = 3;
			this.copyLink.TabStop = false;
			this.copyLink.Text = "Copy Link";
			this.copyLink.UseVisualStyleBackColor = false;
			// 
			// sendLink
			// 
			this.sendLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.sendLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.sendLink.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.sendLink.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
			this.sendLink.BaseColor = System.Drawing.Color.Empty;
			this.sendLink.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
			this.sendLink.BorderWidth = 1;
			this.sendLink.CornerRadius = 3;
			this.sendLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.sendLink.Data = null;
			this.sendLink.DisplayName = null;
			this.sendLink.EnableGradient = true;
			this.sendLink.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
			this.sendLink.FlatAppearance.BorderSize = 0;
			this.sendLink.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.sendLink.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
			this.sendLink.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
			this.sendLink.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.sendLink.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
			this.sendLink.HoveredBorderWidth = 1;
			this.sendLink.Location = new System.Drawing.Point(422, 5);
			this.sendLink.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
			this.sendLink.Name = "sendLink";
			this.sendLink.Selected = false;
			this.sendLink.Size = new System.Drawing.Size(69, 21);
			this.sendLink.StyleName = "ActionsPanelButton";
			this.sendLink.TabIndex = 4;
			this.sendLink.TabStop = false;
			this.sendLink.Text = "Send Link";
			this.sendLink.UseVisualStyleBackColor = false;
			// 
			// separator
			// 
			this.separator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.separator.Location = new System.Drawing.Point(-3, 0);
			this.separator.Name = "separator";
			this.separator.Size = new System.Drawing.Size(499, 3);
			this.separator.TabIndex = 23;
			this.separator.TabStop = false;
			// 
			// LinkActionsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.separator);
			this.Controls.Add(this.sendLink);
			this.Controls.Add(this.copyLink);
			this.Controls.Add(this.openLink);
			this.Name = "LinkActionsPanel";
			this.Size = new System.Drawing.Size(493, 31);
			this.ResumeLayout(false);
		}
	    #endregion

        public LinkActionsPanel()
		{
			InitializeComponent();

			// Add the known buttons to the panel
			AddButtons();
			
			// Set the style
			StyleName = "ActionsPanel";

		}

		protected override void AddButtons()
		{
			// Runs from the constructor after InitializeComponent, so all three button fields
			// already exist. Each button is tied to its handler here.
			AddButton(sendLink, OnSendLink);
			AddButton(copyLink, OnCopyLink);
			AddButton(openLink, OnOpenLink);
		}

		public override void ClearControl()
		{
			base.ClearControl();
			
            _linkItem = null;
		}

        public void ShowLinkDetails(LinkItem linkItem)
        {
            // ClearControl nulls _linkItem, so the new item has to be assigned after it, not
            // before.
            ClearControl();
            _linkItem = linkItem;
            OnControlLoaded();
        }

		private void OnOpenLink(object sender, System.EventArgs e)
		{
			if (_linkItem != null)
				_linkItem.Launch();
		}

		private void OnCopyLink(object sender, System.EventArgs e)
		{
			// Passing true as the second argument asks Windows Forms to keep the copied link on
			// the clipboard after the application exits.
			if (_linkItem != null)
				Clipboard.SetDataObject(_linkItem.GetLink(), true);
		}

		private void OnSendLink(object sender, System.EventArgs e)
		{
			if (_linkItem != null)
			{
				// Create an html version of the link
				var html = string.Format(LinkHtmlFormat, _linkItem.GetLink(), _linkItem.GetLink());
				OutlookUtilities.SendHtmlEmail(string.Empty, string.Empty, html);
			}
		}
	}
}
