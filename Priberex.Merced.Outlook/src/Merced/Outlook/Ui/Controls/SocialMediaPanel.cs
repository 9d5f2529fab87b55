/*
 * Shows the Facebook and LinkedIn connection state in a WinForms panel and lets the user log in or
 * out of each. Construction scales the button images, wires the four Click handlers and, when the
 * add-in context exists, sets each section from its manager's logged-in flag. A login opens the
 * shared login dialog modally and then rereads both flags. A logout updates only its own section,
 * and only when the manager reports success. The handlers are kept in fields so Dispose can detach
 * them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Properties;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public partial class SocialMediaPanel : UserControl
    {
        /// <summary>
        /// Read from the add-in's static context on every access, so it may be null.
        /// </summary>
        protected static ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        #region Constructor
        public SocialMediaPanel()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the scaled bitmaps replace the unscaled images
            // the designer assigned.
            InitializeButtonImages();

            SubscribeToEvents();

            // With no context the managers can't be queried, so both labels keep their empty text
            // and all four buttons keep their designer visibility.
            if (Context == null)
                return;

            SetFacebookEnabled(Context.FacebookManager.IsUserLoggedIn);
            SetLinkedInEnabled(Context.LinkedInManager.IsUserLoggedIn);
        }

        private void InitializeButtonImages()
        {
            SetButtonBackground(buttonFacebookLogin, global::Priberex.Merced.Outlook.Ui.Assets.Assets.FacebookLogin);
            SetButtonBackground(buttonFacebookLogout, global::Priberex.Merced.Outlook.Ui.Assets.Assets.FacebookLogout);
            SetButtonBackground(buttonLinkedInLogin, global::Priberex.Merced.Outlook.Ui.Assets.Assets.LinkedInLogin);
            SetButtonBackground(buttonLinkedInLogout, global::Priberex.Merced.Outlook.Ui.Assets.Assets.LinkedInLogout);
        }

        /// <summary>
        /// Draws a copy of the image scaled by the style manager's factors, with each dimension
        /// truncated to int. For example, a 160x20 image at factors 1.25 and 1.5 becomes 200x30.
        /// The new bitmap, not the source image, becomes the button's background.
        /// </summary>
        private void SetButtonBackground(ButtonEx button, Image backgroundImage)
        {
            double horizontalScalingFactor = StyleManager.HorizontalScalingFactor;
            double verticalScalingFactor = StyleManager.VerticalScalingFactor;
            Image scaledBackgroundImage = new Bitmap((int) (backgroundImage.Width * horizontalScalingFactor),
                                                     (int) (backgroundImage.Height * verticalScalingFactor));
            // Only the Graphics object is disposed here; the bitmap stays alive because the button
            // holds it.
            using (Graphics scaledImageGraphicsContext = Graphics.FromImage(scaledBackgroundImage))
            {
                scaledImageGraphicsContext.DrawImage(backgroundImage, 0, 0,
                                                     (int) (backgroundImage.Width * horizontalScalingFactor),
                                                     (int) (backgroundImage.Height * verticalScalingFactor));
            }
            button.BackgroundImage = scaledBackgroundImage;
        }

        private void SubscribeToEvents()
        {
            // Each wrapped delegate is stored so that exactly the same instance can be removed in
            // UnSubscribeFromEvents.
            _facebookLogoutHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnFacebookLogoutButtonClicked).Invoke);
            _facebookLoginHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnFacebookLoginButtonClicked).Invoke);
            _linkedInLogoutHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnLinkedInLogoutButtonClicked).Invoke);
            _linkedInLoginHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnLinkedInLoginButtonClicked).Invoke);
            buttonFacebookLogout.Click += _facebookLogoutHandler;
            buttonFacebookLogin.Click += _facebookLoginHandler;
            buttonLinkedInLogout.Click += _linkedInLogoutHandler;
            buttonLinkedInLogin.Click += _linkedInLoginHandler;
        }

        /// <summary>
        /// Called from Dispose. Clearing the fields after removal drops the panel's references to
        /// the wrapped handlers.
        /// </summary>
        private void UnSubscribeFromEvents()
        {
            buttonFacebookLogout.Click -= _facebookLogoutHandler;
            buttonFacebookLogin.Click -= _facebookLoginHandler;
            buttonLinkedInLogout.Click -= _linkedInLogoutHandler;
            buttonLinkedInLogin.Click -= _linkedInLoginHandler;
            _facebookLogoutHandler = null;
            _facebookLoginHandler = null;
            _linkedInLogoutHandler = null;
            _linkedInLoginHandler = null;
        }
        #endregion

        #region Event Handlers

        private EventHandler _facebookLogoutHandler;
        private EventHandler _facebookLoginHandler;
        private EventHandler _linkedInLogoutHandler;
        private EventHandler _linkedInLoginHandler;

        private void OnFacebookLoginButtonClicked(object sender, EventArgs e)
        {
            // A true result means the message has already been shown, so the login is abandoned.
            if (NotifyNoNetwork())
                return;

            bool isAutoLogin = false;
            var dialog = new SocialNetworkLogin(Context, isAutoLogin);
            dialog.ShowFacebook();
            // ShowDialog blocks until the dialog closes. Both sections are then refreshed, because
            // the dialog works on the shared context.
            dialog.ShowDialog(this);

            SetFacebookEnabled(Context.FacebookManager.IsUserLoggedIn);
            SetLinkedInEnabled(Context.LinkedInManager.IsUserLoggedIn);
        }

        private void OnFacebookLogoutButtonClicked(object sender, EventArgs e)
        {
            // When Logout returns false, the section keeps showing the logged-in state.
            if (Context.FacebookManager.Logout())
            {
                SetFacebookEnabled(false);
            }
        }

        private void OnLinkedInLoginButtonClicked(object sender, EventArgs e)
        {
            if (NotifyNoNetwork())
                return;

            bool isAutoLogin = false;
            var dialog = new SocialNetworkLogin(Context, isAutoLogin);
            dialog.ShowLinkedIn();
            dialog.ShowDialog(this);

            SetFacebookEnabled(Context.FacebookManager.IsUserLoggedIn);
            SetLinkedInEnabled(Context.LinkedInManager.IsUserLoggedIn);
        }

        private void OnLinkedInLogoutButtonClicked(object sender, EventArgs e)
        {
            if (Context.LinkedInManager.Logout())
            {
                SetLinkedInEnabled(false);
            }
        }

        /// <summary>
        /// Display a messagebox if no network is available
        /// </summary>
        /// <returns>Returns true if there is no network, false otherwise.</returns>
        private bool NotifyNoNetwork()
        {
            // This only checks that some network interface is available; it doesn't confirm the
            // sites can be reached.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }
            MessageBox.Show(@"Prilator cannot connect to the network", @"No Network Connection");
            return true;
        }

        /// <summary>
        /// Both buttons of a group share one location, so exactly one is visible at a time and,
        /// together with the label, shows the state.
        /// </summary>
        private void SetFacebookEnabled(bool facebookEnabled)
        {
            if (facebookEnabled)
            {
                facebookLoggedInLabel.Text = Resources.Facebook_Connected;
                buttonFacebookLogout.Visible = true;
                buttonFacebookLogin.Visible = false;
            }
            else
            {
                facebookLoggedInLabel.Text = Resources.Facebook_Not_Connected;
                buttonFacebookLogout.Visible = false;
                buttonFacebookLogin.Visible = true;
            }
        }

        private void SetLinkedInEnabled(bool linkedInEnabled)
        {
            if (linkedInEnabled)
            {
                linkedInLoggedInLabel.Text = Resources.LinkedIn_Connected;
                buttonLinkedInLogout.Visible = true;
                buttonLinkedInLogin.Visible = false;
            }
            else
            {
                linkedInLoggedInLabel.Text = Resources.LinkedIn_Not_Connected;
                buttonLinkedInLogout.Visible = false;
                buttonLinkedInLogin.Visible = true;
            }
        }

        #endregion
    }
}
