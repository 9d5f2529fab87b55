/*
 * A small actions panel with a single "View in sidebar" link button. ShowPersonDetails clears the
 * panel, stores the person and calls OnControlLoaded. Clicking the button navigates to that person
 * in the sidebar controller, with event args marking the click as a manual preview action.
 */
using System;
using Core = Priberex.Merced.Outlook.Core;
using Model = Priberex.Merced.Outlook.Model;
using Ui = Priberex.Merced.Outlook.Ui.Panels;

namespace Priberex.Merced.Outlook.Ui.Panels
{
	public sealed class PersonPreviewActionsPanel : ActionsPanel
	{
		private System.ComponentModel.IContainer components = null;
		private Controls.LinkButtonEx viewPerson;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The button is anchored top-right, so it stays at the right edge when the panel is
		/// resized.
		/// </summary>
		private void InitializeComponent()
		{
			this.viewPerson = new Controls.LinkButtonEx();
			this.SuspendLayout();
			// 
			// viewPerson
			// 
			this.viewPerson.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.viewPerson.BackColor = System.Drawing.Color.White;
			this.viewPerson.Cursor = System.Windows.Forms.Cursors.Hand;
			this.viewPerson.Data = null;
			this.viewPerson.DisplayName = null;
			this.viewPerson.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
			this.viewPerson.FlatAppearance.BorderSize = 0;
			this.viewPerson.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.viewPerson.ForeColor = System.Drawing.Color.FromArgb(65, 105, 225);
			this.viewPerson.Location = new System.Drawing.Point(166, 2);
			this.viewPerson.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
			this.viewPerson.Name = "openOrganization";
			this.viewPerson.Selected = false;
			this.viewPerson.Size = new System.Drawing.Size(94, 21);
			this.viewPerson.TabIndex = 2;
			this.viewPerson.TabStop = false;
			this.viewPerson.Text = "View in sidebar";
			this.viewPerson.UseVisualStyleBackColor = true;
			// 
			// PersonPreviewActionsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.viewPerson);
			this.Name = "PersonPreviewActionsPanel";
			this.Size = new System.Drawing.Size(262, 25);
			this.ResumeLayout(false);
		}

		#region Private fields

		private Model.PersonItem _personItem;

		#endregion

		#region Constructors

		public PersonPreviewActionsPanel()
		{
			// InitializeComponent must run first, because it creates the viewPerson button that
			// AddButtons registers.
			InitializeComponent();
			AddButtons();
			StyleName = "ActionsPanel";
		}

		#endregion

		#region Protected methods

		protected override void AddButtons()
		{
			AddButton(viewPerson, OnNavigateToPerson);
		}

		#endregion

		#region Public Methods

		public override void ClearControl()
		{
			base.ClearControl();
			_personItem = null;
		}

		public void ShowPersonDetails(Model.PersonItem personItem)
		{
			// Clearing first drops the previous person before the new one is stored.
			ClearControl();
			_personItem = personItem;
			OnControlLoaded();
		}

		#endregion

		#region Event handlers

		private void OnNavigateToPerson(object sender, EventArgs e)
		{
			// Clicking does nothing when no person is shown.
			if (_personItem != null)
			{
				var viewActivatedEventArgs = new Outlook.Core.ViewActivatedEventArgs
				{
					Source = this,
					SourceType = Outlook.Core.EventSourceType.PreviewActionClick,
					ActivatedManually = true
				};
				_personItem.Navigate(SideBarController, viewActivatedEventArgs);
			}
		}

		#endregion
	}
}
