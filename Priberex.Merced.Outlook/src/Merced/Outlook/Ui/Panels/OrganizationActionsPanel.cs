/*
 * An actions panel with a single "View in sidebar" button that sends the sidebar to an
 * organization. ShowOrganizationDetails clears the panel, stores the organization, then calls
 * OnControlLoaded. The button handler navigates to that stored organization, and ClearControl
 * drops it, so a click after clearing does nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Commands;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Views;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public sealed class OrganizationActionsPanel : ActionsPanel
    {
        #region Variable Declaration

        private IContainer components = null;

        private LinkButtonEx openOrganization;
        private OrganizationItem _organizationItem;

        #endregion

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
        /// Designer-generated layout for the one button; the panel itself is 262 by 25 pixels.
        /// </summary>
        private void InitializeComponent()
        {
            this.openOrganization = new Controls.LinkButtonEx();
            this.SuspendLayout();
            // 
            // openOrganization
            // 
            this.openOrganization.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.openOrganization.BackColor = System.Drawing.Color.White;
            this.openOrganization.Cursor = System.Windows.Forms.Cursors.Hand;
            this.openOrganization.Data = null;
            this.openOrganization.DisplayName = null;
            this.openOrganization.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.openOrganization.FlatAppearance.BorderSize = 0;
            this.openOrganization.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openOrganization.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.openOrganization.Location = new System.Drawing.Point(166, 1);
            this.openOrganization.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.openOrganization.Name = "openOrganization";
            this.openOrganization.Selected = false;
            this.openOrganization.Size = new System.Drawing.Size(94, 21);
            this.openOrganization.TabIndex = 2;
            this.openOrganization.TabStop = false;
            this.openOrganization.Text = "View in sidebar";
            this.openOrganization.UseVisualStyleBackColor = true;
            // 
            // OrganizationActionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.openOrganization);
            this.Name = "OrganizationActionsPanel";
            this.Size = new System.Drawing.Size(262, 25);
            this.ResumeLayout(false);

        }

        #endregion

        #region Construction

        public OrganizationActionsPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because openOrganization is created there before
            // being registered as a button.
            AddButtons();

            openOrganization.StyleName = "ActionsPanelButton";
            openOrganization.ApplyStyle();
            
            StyleName = "ActionsPanel";
        }

        protected override void AddButtons()
        {
            // Add buttons to the panel in the order they should appear.
            AddButton(openOrganization, OnNavigateToOrganization);
        }

        #endregion

        #region ActionsPanel Overrides
        
        public override void ClearControl()
        {
            base.ClearControl();
            _organizationItem = null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Show the current item as an organization.
        /// </summary>
        /// <param name="organizationItem">The item to use as the organization.</param>
        public void ShowOrganizationDetails(OrganizationItem organizationItem)
        {
            ClearControl();

            _organizationItem = organizationItem;

            OnControlLoaded();
        }
        #endregion


        /// <summary>
        /// ActivatedManually is set because this runs from a user click. SourceType becomes
        /// PreviewActionClick when the panel's parent is a PreviewPanel, and ActionClick otherwise.
        /// </summary>
        private void OnNavigateToOrganization(object sender, EventArgs e)
        {
            if (_organizationItem != null)
            {
                ViewActivatedEventArgs args = new ViewActivatedEventArgs()
                {
                    Source = this,
                    SourceType = (Parent is PreviewPanel) ? EventSourceType.PreviewActionClick :EventSourceType.ActionClick,
                    ActivatedManually = true
                };

                _organizationItem.Navigate(SideBarController, args);
            }
        }
    }
}
