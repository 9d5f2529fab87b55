/*
 * Shows a named item's name in a bold label above a child feedback panel. ShowItemDetails stores
 * the item, clears the panel, writes the name, asks the feedback controller to refresh when voting
 * is on, then signals that loading finished. Feedback properties forward straight to the child
 * panel.
 */
using System;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Assets;

namespace Priberex.Merced.Outlook.Ui.Panels
{
	public class NamedItemInfoPanel : InfoPanel
	{
		/// <summary>
		/// Last item passed to ShowItemDetails, including null.
		/// </summary>
		private Model.NamedItem _currentItem;
		private System.ComponentModel.IContainer components;
		private Label labelItemName;
		private FeedbackPanel _feedbackPanel;

		public NamedItemInfoPanel()
		{
			this.InitializeComponent();
		}

		public override void ClearControl()
		{
			base.ClearControl();
			this.FeedbackPanel.ClearControl();
			this.labelItemName.Text = string.Empty;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Size can change before InitializeComponent creates the label, so resizing waits
			// until it exists.
			if (this.labelItemName == null)
				return;
			// Keeps the right margin equal to the left: Left 3 in a 293-wide panel gives 287.
			this.labelItemName.Width = this.Width - 2 * this.labelItemName.Left;
		}

		public IFeedbackController FeedbackActionsController
		{
			get { return this._feedbackPanel.Controller; }
			set { this._feedbackPanel.Controller = value; }
		}

		public FeedbackPanel FeedbackPanel
		{
			get { return this._feedbackPanel; }
		}

		public bool EnableVoting
		{
			get { return this._feedbackPanel.EnableVoting; }
			set { this._feedbackPanel.EnableVoting = value; }
		}

		public void ShowItemDetails(Model.NamedItem item)
		{
			this._currentItem = item;

			// Clearing blanks the name and feedback, so it must precede writing the new name. A
			// null item leaves the panel cleared and skips OnControlLoaded.
			this.ClearControl();
			if (this._currentItem != null)
			{
			    this.labelItemName.Text = this._currentItem.Name;

                // With InitializeComponent's defaults (voting off, controller null), no refresh is
                // requested.
                if (this.FeedbackPanel.EnableVoting && this.FeedbackPanel.Controller != null) {
                    this.FeedbackPanel.Controller.OnUpdateNeeded();
                }

                // Runs last, after the name and feedback are set.
                this.OnControlLoaded();
            }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The label spans the width via its anchors and truncates long names with an ellipsis; the
		/// feedback panel sits below it at y 40.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelItemName = new System.Windows.Forms.Label();
			this._feedbackPanel = new FeedbackPanel();
			this.SuspendLayout();
			// 
			// labelItemName
			// 
			this.labelItemName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right)));
			this.labelItemName.AutoEllipsis = true;
			this.labelItemName.BackColor = System.Drawing.Color.Transparent;
			this.labelItemName.Font = Assets.Assets.DefaultBoldFont;
			this.labelItemName.Location = new System.Drawing.Point(3, 3);
			this.labelItemName.Name = "labelItemName";
			this.labelItemName.Padding = new Padding(0,0,5,0);
			this.labelItemName.Size = new System.Drawing.Size(289, 32);
			this.labelItemName.TabIndex = 17;
			this.labelItemName.Text = "Item name";
			// 
			// _feedbackPanel
			// 
			this._feedbackPanel.BackColor = System.Drawing.Color.White;
			this._feedbackPanel.Controller = null;
			this._feedbackPanel.EnableVoting = false;
			this._feedbackPanel.Location = new System.Drawing.Point(3, 40);
			this._feedbackPanel.Margin = new Padding(0);
			this._feedbackPanel.Name = "_feedbackPanel";
			this._feedbackPanel.Size = new System.Drawing.Size(49, 23);
			this._feedbackPanel.TabIndex = 28;
			this._feedbackPanel.ThumbsDown = false;
			this._feedbackPanel.ThumbsUp = false;
			// 
			// NamedItemInfoPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._feedbackPanel);
			this.Controls.Add(this.labelItemName);
			this.Name = "NamedItemInfoPanel";
			this.Size = new System.Drawing.Size(293, 64);
			this.StyleName = "InfoPanel";
			this.ResumeLayout(false);
		}
	}
}
