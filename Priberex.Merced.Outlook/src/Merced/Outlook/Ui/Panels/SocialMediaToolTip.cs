/*
 * Builds a prompt panel, hosted in a RichToolTip, that invites the user to connect to social
 * networks. CreateRichTooltip creates the panel from the controller's context and wraps it in a
 * tooltip positioned to the left. It then gives the panel a back-reference, so a Connect click can
 * dismiss the tooltip before opening the SocialNetworkLogin dialog. The click handler is kept in a
 * field so Dispose can detach it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Utilities;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class SocialMediaToolTip : PanelEx
    {
        private IContainer components;

        private ButtonEx connectButton;
        private Label getConnectedLabel;

        #region Event handlers

        /// <summary>
        /// Kept so the same delegate instance can be removed later; building a fresh wrapper in
        /// UnsubscribeFromEvents would not match the one attached.
        /// </summary>
        private EventHandler _connectClickedHandler;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The Connect handler is detached before the container is disposed.
                UnsubscribeFromEvents();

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
            this.connectButton = new Merced.Outlook.Ui.Controls.ButtonEx();
            this.getConnectedLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // connectButton
            // 
            ((System.Windows.Forms.Control)(this.connectButton)).BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.connectButton.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.connectButton.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.connectButton.BaseColor = System.Drawing.Color.Empty;
            this.connectButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(180)))), ((int)(((byte)(184)))));
            this.connectButton.BorderWidth = 1;
            this.connectButton.CornerRadius = 3;
            this.connectButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.connectButton.Data = null;
            this.connectButton.DisplayName = null;
            this.connectButton.EnableGradient = true;
            this.connectButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.connectButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.connectButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.connectButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this.connectButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.connectButton.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.connectButton.HoveredBorderWidth = 1;
            this.connectButton.Location = new System.Drawing.Point(209, 54);
            this.connectButton.Margin = new System.Windows.Forms.Padding(0);
            this.connectButton.Name = "connectButton";
            this.connectButton.RichToolTip = null;
            this.connectButton.Selected = false;
            this.connectButton.Size = new System.Drawing.Size(61, 21);
            this.connectButton.StyleName = "NotificationPanelButtonDone";
            this.connectButton.TabIndex = 2;
            this.connectButton.TabStop = false;
            this.connectButton.Text = "Connect";
            this.connectButton.ToolTip = null;
            this.connectButton.UseVisualStyleBackColor = true;
            // 
            // getConnectedLabel
            // 
            this.getConnectedLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.getConnectedLabel.BackColor = System.Drawing.Color.Transparent;
            this.getConnectedLabel.Location = new System.Drawing.Point(5, 6);
            this.getConnectedLabel.Name = "getConnectedLabel";
            this.getConnectedLabel.Size = new System.Drawing.Size(265, 41);
            this.getConnectedLabel.TabIndex = 3;
            this.getConnectedLabel.Text = "Get connected to Facebook and LinkedIn to see pictures of other people";
            // 
            // SocialMediaToolTip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(210)))), ((int)(((byte)(50)))));
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(160)))), ((int)(((byte)(9)))));
            this.BorderColors = new Merced.Outlook.Utilities.RectangleColors();
            this.Controls.Add(this.getConnectedLabel);
            this.Controls.Add(this.connectButton);
            this.Name = "SocialMediaToolTip";
            this.Size = new System.Drawing.Size(276, 81);
            this.StyleName = "SocialMediaToolTipContent";
            this.ResumeLayout(false);

        }

        #endregion


        private ApplicationContext Context { get; set; }
        public RichToolTip Tooltip { get; set; }

        public SocialMediaToolTip(ApplicationContext context)
        {
            InitializeComponent();

            SubscribeToEvents();

            Context = context;
        }

        public static RichToolTip CreateRichTooltip(OutlookSideBarController controller)
        {
            var smTooltip = new SocialMediaToolTip(controller.Context);
            var tooltip = new RichToolTip(smTooltip, RichToolTip.Position.Left, controller.GetWindowHandle());
            // Without this back-reference, Tooltip stays null and OnConnect skips dismissing the
            // tooltip.
            smTooltip.Tooltip = tooltip;

            return tooltip;
        }

        #region Private methods

        private void SubscribeToEvents()
        {
            _connectClickedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnConnect).Invoke);
            connectButton.Click += _connectClickedHandler;
        }

        private void UnsubscribeFromEvents()
        {
            if (_connectClickedHandler != null)
            {
                connectButton.Click -= _connectClickedHandler;
                _connectClickedHandler = null;
            }
        }

        private void OnConnect(object sender, EventArgs e)
        {
            // The tooltip is dismissed before the modal dialog opens, so it does not stay on
            // screen while ShowDialog blocks.
            if (Tooltip != null)
                Tooltip.DismissNow();

            var uiManager = new SocialNetworkLogin(Context);
            uiManager.ShowRelevant();
            uiManager.ShowDialog();
        }

        #endregion
    }
}
