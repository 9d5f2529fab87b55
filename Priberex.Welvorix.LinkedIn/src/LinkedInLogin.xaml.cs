/*
 * Hosts the LinkedIn login page in a frame and pulls the OAuth verifier out of wherever the
 * browser ends up. Window_Loaded navigates the frame to the login URL. Closing the window checks
 * for a verifier and, if none is found, asks the user before letting the window close. Callers
 * read Verifier after the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DotNetOpenAuth.OAuth;

namespace Priberex.Welvorix.LinkedIn
{
    /// <summary>
    /// Provides a modal window for displaying the LinkedIn authentication and permission user interface.
    /// </summary>
    public partial class LinkedInLogin : Window
    {
        private string _loginUrl;

        public LinkedInLogin(string loginUrl)
        {
            _loginUrl = loginUrl;

            InitializeComponent();
        }

        /// <summary>
        /// Each read runs TryGetVerifier again, so it can set Verifier and open the verifier dialog
        /// as a side effect.
        /// </summary>
        public bool AuthenticatedSuccessfully
        {
            get 
            {
                return TryGetVerifier();
            }
        }

        private string _verifier = string.Empty;

        public string Verifier
        {
            get { return _verifier; }
            set { _verifier = value; }
        }

        public bool TryGetVerifier()
        {
            // The type check is exact, so only a plain WebBrowser in the frame is inspected.
            if (this.uiFrameLogin.Content != null && this.uiFrameLogin.Content.GetType() == typeof(WebBrowser))
            {
                WebBrowser contentWebBrowser = (WebBrowser)this.uiFrameLogin.Content;
                if (contentWebBrowser.Source != null)
                {
                    // Redirect case: a query such as "?oauth_token=a&oauth_verifier=123" yields
                    // "123". The Contains test matches the name anywhere in the query.
                    if (contentWebBrowser.Source.Query.Contains("oauth_verifier"))
                    {
                        var queryString = System.Web.HttpUtility.ParseQueryString(contentWebBrowser.Source.Query);
                        this.Verifier = queryString["oauth_verifier"];
                        return true;
                    }
                    // The browser stopped on the submit page with no verifier in its URL, so the
                    // user types it in; an empty entry falls through to false.
                    if (contentWebBrowser.Source.AbsoluteUri.Equals("https://api.linkedin.com/uas/oauth/authorize/submit"))
                    {
                        VerifierInputForm verifierInput = new VerifierInputForm();
                        verifierInput.ShowDialog();
                        if (!string.IsNullOrEmpty(verifierInput.Verifer))
                        {
                            this.Verifier = verifierInput.Verifer;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        ///////////////////////////////////////////////////////////
        // Interaction and Navigation Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            uiFrameWait.Content = "Please close this window when you have completed the LinkedIn login process";
            uiFrameLogin.Source = new Uri(_loginUrl);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((!AuthenticatedSuccessfully) && (MessageBox.Show("You have not logged in properly, continue to exit?", 
                              "Error", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No))
            {
                // Cancelling keeps the window open so the login can be finished.
                e.Cancel = true;
            }
        }
    }
}
