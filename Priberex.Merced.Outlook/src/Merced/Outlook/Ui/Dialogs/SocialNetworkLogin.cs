/*
 * Shows a two-tab sign-in dialog in which an embedded browser runs the Facebook and LinkedIn web
 * logins, and a connected panel at the same position and size takes its place once a network
 * reports a logged-in user. The constructor builds the controls, wires the events and stores the
 * application context. Unless told otherwise, it then opens the tab picked by ShowRelevant.
 * ShowLinkedIn and ShowFacebook record the current tab, choose between browser and panel from each
 * manager's IsUserLoggedIn, and start navigation to a login address. DocumentCompleted inspects
 * every loaded URL: an oauth_verifier query finishes the LinkedIn login, while code, access_token
 * and error values in Facebook URLs drive a code-then-token exchange. The logout button's Tag
 * records which network it signs out of, and tab captions and styles are refreshed after each
 * step.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Assets;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    /// <summary>
    /// Sign-in dialog for Facebook and LinkedIn. It watches the embedded browser's callbacks to
    /// complete each login, and swaps the browser for a connected panel with a logout button.
    /// </summary>
    public class SocialNetworkLogin : Form
    {
        #region Fields

        private IContainer components;

        private WebBrowser webBrowser;
        private Label labelHeader;
        private Label labelConnected;
        private FlowLayoutPanel connectedPanel;
        private Priberex.Merced.Outlook.Ui.Controls.ButtonEx buttonLogout;
        private Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx buttonDone;
        private Priberex.Merced.Outlook.Ui.Controls.PanelEx panel1;
        private Controls.PanelEx panelTopMargin;
        private Controls.LinkButtonEx buttonLinkedIn;
        private Controls.LinkButtonEx buttonFacebook;
        /// <summary>
        /// Backing field for Context. It is assigned only in the constructor, and every manager
        /// lookup in the dialog goes through it.
        /// </summary>
        private Outlook.Core.ApplicationContext _context;
        #endregion

        #region Constructors

        /// <summary>
        /// Disposes the designer container only when it exists and disposal is explicit, then lets
        /// the base form dispose its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// webBrowser and connectedPanel are both placed at (0, 83) with size 832x383, so they
        /// overlap exactly and only their Visible flags decide which one shows. connectedPanel is
        /// added to Controls before webBrowser, which puts it above the browser in z-order. The
        /// LinkedIn tab starts with the active style and Facebook with the inactive one, but
        /// UpdateControls overwrites both once a Show method runs.
        /// </summary>
        private void InitializeComponent()
        {
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors2 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelConnected = new System.Windows.Forms.Label();
            this.connectedPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new Priberex.Merced.Outlook.Ui.Controls.PanelEx();
            this.buttonLogout = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.panelTopMargin = new Priberex.Merced.Outlook.Ui.Controls.PanelEx();
            this.buttonFacebook = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.buttonLinkedIn = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.buttonDone = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.connectedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowser.Location = new System.Drawing.Point(0, 83);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(832, 383);
            this.webBrowser.TabIndex = 0;
            // 
            // labelHeader
            // 
            this.labelHeader.ForeColor = System.Drawing.Color.White;
            this.labelHeader.Location = new System.Drawing.Point(13, 13);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(699, 33);
            this.labelHeader.TabIndex = 1;
            this.labelHeader.Text = "Prilator gets its photos from Facebook and LinkedIn. " +
    "If you have an account with these services, please log in to see photos and get" +
    " additional information about your contacts.";
            // 
            // labelConnected
            // 
            this.labelConnected.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelConnected.BackColor = System.Drawing.SystemColors.Window;
            this.labelConnected.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelConnected.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelConnected.Location = new System.Drawing.Point(3, 0);
            this.labelConnected.Name = "labelConnected";
            this.labelConnected.Padding = new System.Windows.Forms.Padding(50, 0, 50, 0);
            this.labelConnected.Size = new System.Drawing.Size(825, 374);
            this.labelConnected.TabIndex = 4;
            this.labelConnected.Text = "You are connected to LinkedIn!";
            this.labelConnected.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // connectedPanel
            // 
            this.connectedPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.connectedPanel.BackColor = System.Drawing.SystemColors.Window;
            this.connectedPanel.Controls.Add(this.labelConnected);
            this.connectedPanel.Controls.Add(this.panel1);
            this.connectedPanel.Controls.Add(this.buttonLogout);
            this.connectedPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.connectedPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.connectedPanel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.connectedPanel.Location = new System.Drawing.Point(0, 83);
            this.connectedPanel.Name = "connectedPanel";
            this.connectedPanel.Size = new System.Drawing.Size(832, 383);
            this.connectedPanel.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackColorBegin = System.Drawing.Color.Empty;
            this.panel1.BackColorEnd = System.Drawing.Color.Empty;
            this.panel1.BaseColor = System.Drawing.Color.Empty;
            this.panel1.BorderColor = System.Drawing.Color.Empty;
            this.panel1.BorderColors = rectangleColors1;
            this.panel1.BorderCorner = Outlook.Utilities.RectangleCorner.All;
            this.panel1.BorderSide = Outlook.Utilities.RectangleSide.All;
            this.panel1.BorderWidth = 0;
            this.panel1.CornerRadius = 0;
            this.panel1.CornerRadiusLeftBottom = 0;
            this.panel1.CornerRadiusLeftTop = 0;
            this.panel1.CornerRadiusRightBottom = 0;
            this.panel1.CornerRadiusRightTop = 0;
            this.panel1.EnableGradient = false;
            this.panel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panel1.Location = new System.Drawing.Point(834, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(825, 68);
            this.panel1.StyleName = null;
            this.panel1.TabIndex = 9;
            // 
            // buttonLogout
            // 
            this.buttonLogout.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonLogout.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonLogout.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonLogout.BaseColor = System.Drawing.Color.Empty;
            this.buttonLogout.BorderColor = System.Drawing.Color.Empty;
            this.buttonLogout.BorderWidth = 0;
            this.buttonLogout.CornerRadius = 0;
            this.buttonLogout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonLogout.Data = null;
            this.buttonLogout.DisplayName = null;
            this.buttonLogout.EnableGradient = true;
            this.buttonLogout.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonLogout.FlatAppearance.BorderSize = 0;
            this.buttonLogout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLogout.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonLogout.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonLogout.HoveredBorderWidth = 0;
            this.buttonLogout.Location = new System.Drawing.Point(1160, 74);
            this.buttonLogout.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLogout.Name = "buttonLogout";
            this.buttonLogout.Selected = false;
            this.buttonLogout.Size = new System.Drawing.Size(172, 24);
            this.buttonLogout.StyleName = "";
            this.buttonLogout.TabIndex = 8;
            this.buttonLogout.TabStop = false;
            this.buttonLogout.ToolTip = null;
            this.buttonLogout.UseVisualStyleBackColor = false;
            // 
            // panelTopMargin
            // 
            this.panelTopMargin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTopMargin.BackColor = System.Drawing.Color.White;
            this.panelTopMargin.BackColorBegin = System.Drawing.Color.Empty;
            this.panelTopMargin.BackColorEnd = System.Drawing.Color.Empty;
            this.panelTopMargin.BaseColor = System.Drawing.Color.Empty;
            this.panelTopMargin.BorderColor = System.Drawing.Color.Empty;
            this.panelTopMargin.BorderColors = rectangleColors2;
            this.panelTopMargin.BorderCorner = Outlook.Utilities.RectangleCorner.All;
            this.panelTopMargin.BorderSide = Outlook.Utilities.RectangleSide.All;
            this.panelTopMargin.BorderWidth = 0;
            this.panelTopMargin.CornerRadius = 0;
            this.panelTopMargin.CornerRadiusLeftBottom = 0;
            this.panelTopMargin.CornerRadiusLeftTop = 0;
            this.panelTopMargin.CornerRadiusRightBottom = 0;
            this.panelTopMargin.CornerRadiusRightTop = 0;
            this.panelTopMargin.EnableGradient = false;
            this.panelTopMargin.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelTopMargin.Location = new System.Drawing.Point(0, 79);
            this.panelTopMargin.Name = "panelTopMargin";
            this.panelTopMargin.Size = new System.Drawing.Size(832, 4);
            this.panelTopMargin.StyleName = null;
            this.panelTopMargin.TabIndex = 8;
            // 
            // buttonFacebook
            // 
            this.buttonFacebook.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(178)))), ((int)(((byte)(178)))));
            this.buttonFacebook.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonFacebook.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonFacebook.BaseColor = System.Drawing.Color.Empty;
            this.buttonFacebook.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(82)))), ((int)(((byte)(82)))), ((int)(((byte)(82)))));
            this.buttonFacebook.BorderWidth = 0;
            this.buttonFacebook.CornerRadius = 0;
            this.buttonFacebook.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.buttonFacebook.Data = null;
            this.buttonFacebook.DisplayName = null;
            this.buttonFacebook.EnableGradient = true;
            this.buttonFacebook.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonFacebook.FlatAppearance.BorderSize = 0;
            this.buttonFacebook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonFacebook.Font = new System.Drawing.Font("Arial", 10F);
            this.buttonFacebook.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.buttonFacebook.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonFacebook.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(82)))), ((int)(((byte)(82)))), ((int)(((byte)(82)))));
            this.buttonFacebook.HoveredBorderWidth = 0;
            this.buttonFacebook.Location = new System.Drawing.Point(191, 54);
            this.buttonFacebook.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFacebook.Name = "buttonFacebook";
            this.buttonFacebook.Selected = false;
            this.buttonFacebook.Size = new System.Drawing.Size(183, 25);
            this.buttonFacebook.StyleName = "SocialMediaConnectorInactivePageButton";
            this.buttonFacebook.TabIndex = 7;
            this.buttonFacebook.TabStop = false;
            this.buttonFacebook.Text = "Facebook (not connected)";
            this.buttonFacebook.ToolTip = null;
            this.buttonFacebook.UseVisualStyleBackColor = true;
            // 
            // buttonLinkedIn
            // 
            this.buttonLinkedIn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.buttonLinkedIn.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonLinkedIn.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonLinkedIn.BaseColor = System.Drawing.Color.Empty;
            this.buttonLinkedIn.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(172)))), ((int)(((byte)(172)))));
            this.buttonLinkedIn.BorderWidth = 0;
            this.buttonLinkedIn.CornerRadius = 0;
            this.buttonLinkedIn.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.buttonLinkedIn.Data = null;
            this.buttonLinkedIn.DisplayName = null;
            this.buttonLinkedIn.EnableGradient = true;
            this.buttonLinkedIn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonLinkedIn.FlatAppearance.BorderSize = 0;
            this.buttonLinkedIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLinkedIn.Font = new System.Drawing.Font("Arial", 10F);
            this.buttonLinkedIn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.buttonLinkedIn.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonLinkedIn.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(172)))), ((int)(((byte)(172)))));
            this.buttonLinkedIn.HoveredBorderWidth = 0;
            this.buttonLinkedIn.Location = new System.Drawing.Point(4, 54);
            this.buttonLinkedIn.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLinkedIn.Name = "buttonLinkedIn";
            this.buttonLinkedIn.Selected = false;
            this.buttonLinkedIn.Size = new System.Drawing.Size(183, 25);
            this.buttonLinkedIn.StyleName = "SocialMediaConnectorActivePageButton";
            this.buttonLinkedIn.TabIndex = 7;
            this.buttonLinkedIn.TabStop = false;
            this.buttonLinkedIn.Text = "LinkedIn (not connected)";
            this.buttonLinkedIn.ToolTip = null;
            this.buttonLinkedIn.UseVisualStyleBackColor = true;
            // 
            // buttonDone
            // 
            this.buttonDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDone.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(144)))), ((int)(((byte)(155)))));
            this.buttonDone.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonDone.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonDone.BaseColor = System.Drawing.Color.Empty;
            this.buttonDone.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this.buttonDone.BorderWidth = 1;
            this.buttonDone.CornerRadius = 0;
            this.buttonDone.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.buttonDone.Data = null;
            this.buttonDone.DisplayName = null;
            this.buttonDone.EnableGradient = true;
            this.buttonDone.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonDone.FlatAppearance.BorderSize = 0;
            this.buttonDone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDone.Font = new System.Drawing.Font("Arial", 10F);
            this.buttonDone.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.buttonDone.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonDone.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
            this.buttonDone.HoveredBorderWidth = 0;
            this.buttonDone.Location = new System.Drawing.Point(730, 54);
            this.buttonDone.Margin = new System.Windows.Forms.Padding(0);
            this.buttonDone.Name = "buttonDone";
            this.buttonDone.Selected = false;
            this.buttonDone.Size = new System.Drawing.Size(98, 22);
            this.buttonDone.StyleName = "SocialMediaConnectorButton";
            this.buttonDone.TabIndex = 7;
            this.buttonDone.TabStop = false;
            this.buttonDone.Text = "Done";
            this.buttonDone.ToolTip = null;
            this.buttonDone.UseVisualStyleBackColor = true;
            // 
            // SocialNetworkLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(832, 466);
            this.Controls.Add(this.panelTopMargin);
            this.Controls.Add(this.buttonFacebook);
            this.Controls.Add(this.buttonLinkedIn);
            this.Controls.Add(this.buttonDone);
            this.Controls.Add(this.connectedPanel);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.webBrowser);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SocialNetworkLogin";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Prilator: Social Media Connection";
            this.connectedPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Passes true for showRelevant, so a dialog built this way always opens on the tab chosen
        /// by ShowRelevant.
        /// </summary>
        public SocialNetworkLogin(Outlook.Core.ApplicationContext context)
            : this(context, true)
        { }

        /// <summary>
        /// Drives UpdateControls and is set by each Show method, so its initial value is
        /// overwritten before display.
        /// </summary>
        private bool _facebookView = true;
        public SocialNetworkLogin(Outlook.Core.ApplicationContext context, bool showRelevant)
            : base()
        {
            // Must run before SubscribeToEvents, because the controls whose events are hooked are
            // created here and are null until then.
            this.InitializeComponent();
            this.SubscribeToEvents();

            // Must be set before ShowRelevant, which reads the managers through Context.
            this.Context = context;

            // With showRelevant false, no tab is chosen. The caller is expected to call
            // ShowLinkedIn or ShowFacebook.
            if (showRelevant) { this.ShowRelevant(); }

        }

        /// <summary>
        /// The two browser events carry the login flow. The four button clicks switch tabs, close
        /// the dialog and log out.
        /// </summary>
        private void SubscribeToEvents()
        {
            this.webBrowser.Navigated += new WebBrowserNavigatedEventHandler(Utilities.GenericUtilities.EventHandler<object, WebBrowserNavigatedEventArgs>(this.webBrowser_Navigated));
            this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(Utilities.GenericUtilities.EventHandler<object, WebBrowserDocumentCompletedEventArgs>(this.webBrowser_DocumentCompleted));

            this.buttonFacebook.Click += new EventHandler(Utilities.GenericUtilities.EventHandler<object, EventArgs>(this.labelFacebook_Click));
            this.buttonLinkedIn.Click += new EventHandler(Utilities.GenericUtilities.EventHandler<object, EventArgs>(this.labelLinkedIn_Click));
            this.buttonDone.Click += new EventHandler(Utilities.GenericUtilities.EventHandler<object, EventArgs>(this.doneButton_Click));
            this.buttonLogout.Click += new EventHandler(Utilities.GenericUtilities.EventHandler<object, EventArgs>(this.OnLogoutButtonClicked));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Private wrapper around _context with no checks. A null context is only noticed when a
        /// manager is first read, for example in ShowRelevant.
        /// </summary>
        private Outlook.Core.ApplicationContext Context
        {
            get { return _context; }
            set { _context = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the live IsUserLoggedIn of both managers on every call instead of caching it. This
        /// lets the captions be refreshed after any Show method or completed document.
        /// </summary>
        private void UpdateTabLabels()
        {
            if (this.Context.FacebookManager.IsUserLoggedIn)
            { this.buttonFacebook.Text = "Facebook (connected)"; }
            else
            { this.buttonFacebook.Text = "Facebook (not connected)"; }

            if (this.Context.LinkedInManager.IsUserLoggedIn)
            { this.buttonLinkedIn.Text = "LinkedIn (connected)"; }
            else
            { this.buttonLinkedIn.Text = "LinkedIn (not connected)"; }
        }

        /// <summary>
        /// Changes only the StyleName strings. The button captions are handled separately by
        /// UpdateTabLabels.
        /// </summary>
        private void UpdateControls()
        {
            // Exactly one tab carries the active style at a time.
            if (this._facebookView)
            {
                this.buttonFacebook.StyleName = "SocialMediaConnectorActivePageButton";
                this.buttonLinkedIn.StyleName = "SocialMediaConnectorInactivePageButton";
            } else
            {
                this.buttonLinkedIn.StyleName = "SocialMediaConnectorActivePageButton";
                this.buttonFacebook.StyleName = "SocialMediaConnectorInactivePageButton";
            }
        }

        #endregion

        #region Events

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            var webBrowser = sender as WebBrowser;

            // Handles the home address as soon as navigation occurs. DocumentCompleted also checks
            // it for pages that finish loading.
            if ((webBrowser != null) && webBrowser.Url.AbsoluteUri.Contains("vendor-home.example"))
            { this.Close(); this.UpdateTabLabels(); }
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser webBrowser = sender as WebBrowser;

            if (webBrowser != null)
            {
                // Set on every completed document so that script errors on the sign-in pages don't
                // raise error dialogs in the embedded browser.
                webBrowser.ScriptErrorsSuppressed = true;
                // Kept as the full absolute URI, so the Facebook and home-address checks below
                // also look at the path, query and fragment.
                string url = webBrowser.Url.AbsoluteUri;

                // LinkedIn's callback is recognised by an oauth_verifier in the query. It is
                // tested before the host checks, so such a page never enters the Facebook branch
                // below.
                if (webBrowser.Url.Query.Contains("oauth_verifier") )
                {
                    //We just logged in via the web control on behalf of LinkedIn

                    NameValueCollection queryString = System.Web.HttpUtility.ParseQueryString(webBrowser.Url.Query);
                    
                    // The test above is a substring match, so a query containing only a longer key
                    // with that text gives null here, and that null is passed straight to Login.
                    string verifier = queryString["oauth_verifier"];

                    Context.LinkedInManager.Login(verifier);

                    // The panel is swapped only when the login took effect. Otherwise the browser
                    // keeps showing the callback page.
                    if (this.Context.LinkedInManager.IsUserLoggedIn)
                    {
                        // Same swap as the connected branch of ShowLinkedIn, but the message
                        // chosen here also mentions the other network's state.
                        this.webBrowser.Visible = false;
                        this.connectedPanel.Visible = true;
                        this.buttonLogout.Visible = true;
                        this.buttonLogout.Image = Assets.Assets.LinkedInLogout;
                        this.buttonLogout.Tag = "LinkedIn";

                        // The message depends on whether the other network is also connected.
                        if(!this.Context.FacebookManager.IsUserLoggedIn)
                        {
                            this.labelConnected.Text = Properties.Resources.LinkedIn_Connected_And_Not_Facebook_Connected;
                        }
                        else
                        {
                            this.labelConnected.Text = Properties.Resources.LinkedIn_Connected;
                        }
                    }
                }
                else if (url.Contains("facebook.com"))
                {

                    #region code token fetch

                    // The code, access_token and error checks are independent substring tests on
                    // the whole URL. One page can match several of them, and they then run in this
                    // order.
                    if (url.Contains("code"))
                    {
                        string queryString = string.Empty;
                        string verificationCode = string.Empty;
                         
                        if(this.TryGetQueryString(webBrowser.Url.AbsoluteUri, out queryString))
                        {
                            NameValueCollection qscoll = System.Web.HttpUtility.ParseQueryString(queryString);
                            verificationCode = qscoll["code"];
                        }
                         
                        // If no query string was found, verificationCode is still empty. A null,
                        // empty or malformed token URL makes this return false and shows the
                        // failure text.
                        if (!this.TryLaunchAuthRequest(this.Context.FacebookManager.CreateAuthTokenRequestUrl(verificationCode)))
                        {
                            this.labelConnected.Text = Properties.Resources.Facebook_Connection_Failed;
                            this.connectedPanel.Visible = true;
                        }
                    }
                    #endregion

                    #region access token fetch

                    if (url.Contains("access_token"))
                    {
                        // expireTime is read from expires_in but is not passed to Login.
                        string queryString = string.Empty;
                        string accessToken = string.Empty;
                        string expireTime = string.Empty;

                        if (this.TryGetQueryString(webBrowser.Url.AbsoluteUri, out queryString))
                        {
                            // A fragment such as #access_token=abc&expires_in=3600 parses to
                            // access_token "abc". If the key is missing, the indexer returns null
                            // and that null is what Login receives.
                            NameValueCollection qscoll = System.Web.HttpUtility.ParseQueryString(queryString);
                            accessToken = qscoll["access_token"];
                            this.Context.FacebookManager.Login(accessToken);
                            expireTime = qscoll["expires_in"];
                        }
                    }
                    #endregion

                    #region error code
                    if (url.Contains("error"))
                    {
                        string queryString = string.Empty;
                        string error = string.Empty;

                        if (this.TryGetQueryString(webBrowser.Url.AbsoluteUri, out queryString))
                        {
                            NameValueCollection qscoll = System.Web.HttpUtility.ParseQueryString(queryString);
                            // Compared case-sensitively, so only the exact value access_denied
                            // matches.
                            error = qscoll["error"];
                            // Only access_denied closes the dialog. Any other error leaves the
                            // browser on the page.
                            if (!string.IsNullOrEmpty(error) && error == "access_denied") 
                            {
                                this.Close(); 
                            }
                        }
                    }
                    #endregion

                    // Runs after the token branches, so a login completed on this same page is
                    // already reflected here.
                    if (this.Context.FacebookManager.IsUserLoggedIn)
                    {
                        this.webBrowser.Visible = false;
                        this.connectedPanel.Visible = true;
                        this.buttonLogout.Visible = true;
                        this.buttonLogout.Image = Assets.Assets.FacebookLogout;
                        this.buttonLogout.Tag = "Facebook";

                        if (!this.Context.LinkedInManager.IsUserLoggedIn)
                        {
                            this.labelConnected.Text = Properties.Resources.Facebook_Connected_And_Not_LinkedIn_Connected;
                        }
                        else
                        {
                            this.labelConnected.Text = Properties.Resources.Facebook_Connected;
                        }
                    }
                    else if (url.Equals(this.Context.FacebookManager.LOGIN_FAILURE_URL))
                    { this.Close(); }
                }
                else if (url.Contains("vendor-home.example"))
                { this.Close(); }


                // Refreshed after every completed document, so the tab captions follow logins from
                // any branch above.
                this.UpdateTabLabels();
            }
        }

        private bool TryGetQueryString(string url, out string queryString)
        {
            queryString = string.Empty;

            // The cut position comes from the browser's current URL, so url must be that same
            // string. Every caller here passes webBrowser.Url.AbsoluteUri.
            if ((url.IndexOf("#") > 0) && (url.Length > url.IndexOf("#")))
            { queryString = url.Substring(this.webBrowser.Url.AbsoluteUri.IndexOf("#") + 1); }
            else if ((url.IndexOf("?") > 0) && (url.Length > url.IndexOf("?")))
            { queryString = url.Substring(this.webBrowser.Url.AbsoluteUri.IndexOf("?") + 1); }

            return !string.IsNullOrEmpty(queryString);
        }

        public void ShowRelevant()
        {
            // Opens Facebook only when LinkedIn is connected and Facebook isn't. Every other
            // combination opens LinkedIn.
            if ((this.Context.LinkedInManager.IsUserLoggedIn) && (!this.Context.FacebookManager.IsUserLoggedIn))
            { this.ShowFacebook(); }
            else
            { this.ShowLinkedIn(); }
            // Both Show methods already refresh these. Calling them again here keeps ShowRelevant
            // complete on its own.
            this.UpdateTabLabels();
            // For example, with LinkedIn connected and Facebook not, the Facebook tab opens. With
            // both connected, or with neither, the LinkedIn tab opens.
            this.UpdateControls();
        }

        public void ShowLinkedIn()
        {
            // Set first so that UpdateControls at the end styles the LinkedIn tab as active,
            // whichever branch runs.
            this._facebookView = false;
            // When LinkedIn is already connected, no navigation happens and the browser keeps
            // whatever page it last had, hidden behind the panel.
            if (this.Context.LinkedInManager.IsUserLoggedIn)
            {
                this.webBrowser.Visible = false;
                this.connectedPanel.Visible = true;
                this.labelConnected.Text = Properties.Resources.LinkedIn_Connected;
                this.buttonLogout.Visible = true;
                this.buttonLogout.Image = Assets.Assets.LinkedInLogout;
                this.buttonLogout.Tag = "LinkedIn";
            }
            else
            {
                this.webBrowser.Visible = true;
                this.connectedPanel.Visible = false;
                this.buttonLogout.Visible = false;
                // Clears the previous network's page first. If no login URI can be obtained, the
                // browser is left blank rather than showing the other network.
                webBrowser.Url = new Uri("about:blank");

                // loginUri is assigned to the browser only on success. ex starts as null so that a
                // failure without an exception is not reported.
                Uri loginUri;
                Exception ex = null;

                // On failure the connected panel is reused to show the error text, and ex is
                // reported only when one was supplied.
                if (Context.LinkedInManager.LinkedInApi.TryGetLoginUri(out loginUri, out ex))
                { webBrowser.Url = loginUri; }
                else
                {
                    this.labelConnected.Text = Properties.Resources.LinkedIn_Connection_Failed;
                    this.connectedPanel.Visible = true;
                    if (ex != null) { Utilities.ReportingUtilities.ReportException(ex, Priberex.Reporting.ReportingMode.ShowToUser); }
                }
            }
            
            this.UpdateTabLabels();
            this.UpdateControls();
        }

        public void ShowFacebook()
        {
            // Set before the branches for the same reason as in ShowLinkedIn, so the Facebook tab
            // gets the active style.
            this._facebookView = true;
            if (this.Context.FacebookManager.IsUserLoggedIn)
            {
                this.webBrowser.Visible = false;
                this.connectedPanel.Visible = true;
                this.labelConnected.Text = Properties.Resources.Facebook_Connected;
                this.buttonLogout.Visible = true;
                this.buttonLogout.Image = Assets.Assets.FacebookLogout;
                this.buttonLogout.Tag = "Facebook";
            }
            else
            {
                this.webBrowser.Visible = true;
                this.connectedPanel.Visible = false;
                this.buttonLogout.Visible = false;

                // Cleared for the same reason as in ShowLinkedIn before the verification-code
                // request is launched.
                webBrowser.Url = new Uri("about:blank");

                // Starts the first Facebook step. The resulting page is handled in
                // DocumentCompleted, where its code value is exchanged for a token request.
                if (!this.TryLaunchAuthRequest(Context.FacebookManager.CreateVerificationCodeRequestUrl()))
                {
                    this.labelConnected.Text = Properties.Resources.Facebook_Connection_Failed;
                    this.connectedPanel.Visible = true;
                }
            }

            this.UpdateTabLabels();
            this.UpdateControls();

        }

        /// <summary>
        /// Navigates the browser to loginUrl. Returns false for a null or empty URL, or after
        /// reporting a UriFormatException.
        /// </summary>
        private bool TryLaunchAuthRequest(string loginUrl)
        {
            // success becomes true only after the Uri is built and assigned. For example, "not a
            // url" throws UriFormatException, which is reported, and false is returned. Exceptions
            // of other types are not caught here.
            bool success = false;

            if (!string.IsNullOrEmpty(loginUrl))
            {
                try
                {
                    this.webBrowser.Url = new Uri(loginUrl);
                    success = true;
                }
                catch (UriFormatException ex) { Utilities.ExceptionHandler.HandleAndReport(ex); }
            }

            return success;
        }


        #endregion

        #region Eventhandlers

        private void labelLinkedIn_Click(object sender, EventArgs e)
        {
            // Switching tabs always goes through ShowLinkedIn, so a logged-out user is sent back
            // to a fresh login page each time.
            this.ShowLinkedIn();
        }

        private void labelFacebook_Click(object sender, EventArgs e)
        {
            this.ShowFacebook();
        }

        private void doneButton_Click(object sender, EventArgs e)
        {
            // Closes without touching any login state. A login completed earlier stays in the
            // managers.
            this.Close();
        }

        /// <summary>
        /// Tag holds the network last shown as connected. It is set by the Show methods and by the
        /// callback handling. Any tag other than "Facebook" goes to the LinkedIn logout.
        /// </summary>
        private void OnLogoutButtonClicked(object sender, EventArgs e)
        {
            // Because the Facebook test and Facebook Logout share one condition, a Facebook tag
            // whose Logout returns false falls through to the LinkedIn logout branch. The tab is
            // reshown only when a logout returns true.
            if (!string.IsNullOrEmpty(this.buttonLogout.Tag.ToString()))
            {
                if ((this.buttonLogout.Tag.ToString().Equals("Facebook")) && (this.Context.FacebookManager.Logout()))
                { this.ShowFacebook(); } 
                else if (this.Context.LinkedInManager.Logout())
                { this.ShowLinkedIn(); }
            }
        }

        #endregion
    }
}
