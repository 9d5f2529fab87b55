/*
 * Shows one organization in a WinForms panel: its name, home page link, description and logo, plus
 * buttons that open web searches and links for it. ShowOrganizationDetails stores the
 * organization, clears the panel, sets the name and asks the query service for extended
 * information without waiting for it. The callback fills the description, home page, Wikipedia
 * link and logo. The logo comes from the block service if it holds one; otherwise it is downloaded
 * on a thread pool worker and written to the block service after it is shown. Both background
 * paths compare the node id captured when the request started with the current organization's id,
 * so results that arrive late for an organization no longer shown are dropped.
 */
namespace Priberex.Merced.Outlook.Ui.Panels
{
    using Priberex.Merced.Core.Query;

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Priberex.Merced.Core;
    using Priberex.Threading;

    using Controls;
    using Model;
    using Priberex.Merced.Outlook.Utilities;

    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Ui.Dialogs;
    using Priberex.Merced.Core.Block;

    public class OrganizationInfoPanel
        : InfoPanel
    {
        /// <summary>
        /// Wikipedia article URL with organization extended information.
        /// </summary>
        string _wikipediaLink = String.Empty;

        /// <summary>
        /// Home page URL with organization extended information.
        /// </summary>
        string _homePageLink = String.Empty;

        /// <summary>
        /// The wrapped click handlers are kept in fields so UnsubscribeFromEvents can remove the
        /// same delegate instances it added; a newly built wrapper would not be equal to the
        /// subscribed one, and the removal would do nothing.
        /// </summary>
        EventHandler _linkedInSearchHandler;

        EventHandler _googleSearchHandler;

        EventHandler _wikipediaHandler;

        EventHandler _homePageHandler;

        EventHandler _twitterStatusHandler;

        /// <summary>
        /// Null while nothing is shown; every click handler checks it first, and the background
        /// callbacks compare their captured node id against it.
        /// </summary>
        OrganizationItem _currentOrganization;

        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationInfoPanel"/> class.
        /// </summary>
        public OrganizationInfoPanel()
        {
            // Must come before SubscribeToEvents, because the buttons and the link that get
            // handlers are created inside InitializeComponent.
            this.InitializeComponent();
            this.SubscribeToEvents();

            _buttonTwitterStatus.ToolTip = "View Twitter status updates for this organization";
            _buttonGoogleSearch.ToolTip = "Search this organization in Google";
            _buttonLinkedInSearch.ToolTip = "Search people from this organization in LinkedIn";
            _buttonWikipedia.ToolTip = "Open article about this organization in Wikipedia";
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // Runs after the base styling so the read-only rich text box uses the panel's
            // background color instead of the White set by the designer.
            _labelDescription.BackColor = this.BackColor;
        }

        void DisposeImpl()
        {
            UnsubscribeFromEvents();
        }

        void SubscribeToEvents()
        {
            // Each handler wraps a method with GenericUtilities.EventHandler and takes its Invoke
            // method, then stores it in the matching field for later removal.
            _linkedInSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnLinkedInSearch).Invoke;
            _buttonLinkedInSearch.Click += _linkedInSearchHandler;

            _googleSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnGoogleSearch).Invoke;
            _buttonGoogleSearch.Click += _googleSearchHandler;

            _wikipediaHandler = GenericUtilities.EventHandler<object, EventArgs>(OnOpenWikipediaArticle).Invoke;
            _buttonWikipedia.Click += _wikipediaHandler;

            _homePageHandler = GenericUtilities.EventHandler<object, EventArgs>(OnOpenHomePage).Invoke;
            _linkHomePage.Click += _homePageHandler;

            _twitterStatusHandler = GenericUtilities.EventHandler<object, EventArgs>(OnTwitterStatus).Invoke;
            _buttonTwitterStatus.Click += _twitterStatusHandler;
        }

        void UnsubscribeFromEvents()
        {
            _buttonLinkedInSearch.Click -= _linkedInSearchHandler;

            _buttonGoogleSearch.Click -= _googleSearchHandler;

            _buttonWikipedia.Click -= _wikipediaHandler;

            _linkHomePage.Click -= _homePageHandler;

            _buttonTwitterStatus.Click -= _twitterStatusHandler;
        }

        public IFeedbackController FeedbackActionsController
        {
            set { _feedbackPanel.Controller = value; }
            get { return _feedbackPanel.Controller; }
        }

        public FeedbackPanel FeedbackPanel
        {
            get { return _feedbackPanel; }
        }

        public bool EnableVoting
        {
            get
            {
                return _feedbackPanel.EnableVoting;
            }
            set
            {
                _feedbackPanel.EnableVoting = value;
            }
        }

        #region Overriden Members

        /// <summary>
        /// Resets to the empty state while keeping _currentOrganization. The Wikipedia button stays
        /// disabled and the home page link stays hidden until the extended information callback
        /// supplies their URLs.
        /// </summary>
        public override void ClearControl()
        {
            base.ClearControl();

            _feedbackPanel.ClearControl();

            _labelName.Text = string.Empty;
            _linkHomePage.Text = String.Empty;
            _labelDescription.Text = String.Empty;
            SetLogoImage(null);

            _wikipediaLink = String.Empty;
            _homePageLink = String.Empty;
            _buttonWikipedia.Enabled = false;
            _linkHomePage.Visible = false;
        }

        protected override void UpdateHighlightedText()
        {
            base.UpdateHighlightedText();

            _labelName.TextToHighlight = TextToHighlight;

            // With no search text the name loses all highlight ranges; otherwise the ranges come
            // from a snippet matched against the name. If no snippet is found, the previous ranges
            // are left as they are.
            if (string.IsNullOrEmpty(TextToHighlight))
            {
                _labelName.RangesToHighlight = null;

                return;
            }

            var snippet = SnippetUtility.CreateDetail(_labelName.Text, SnippetUtility.PrepareSearch(TextToHighlight));
            if (snippet != null)
            {
                _labelName.RangesToHighlight = QueryUtilities.ConvertToCharacterRanges(snippet);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // This can be raised before InitializeComponent has created the child controls, for
            // example while the base constructor sets the initial size.
            if (_pictureLogo == null)
            {
                return;
            }

            // Keeps the logo 6 pixels from the right edge and sizes the other controls against it.
            // At the designer width of 293: logo Left = 293 - 6 - 80 = 207, name width = 207 - 8 =
            // 199, description width = 287 - 6 = 281, and feedback Left = 104 + 5 = 109.
            _pictureLogo.Left = Width - 6 - _pictureLogo.Width;

            _labelName.Width = _pictureLogo.Left - _labelName.Left;
            _linkHomePage.Width = _pictureLogo.Left - _linkHomePage.Left;
            _labelDescription.Width = _pictureLogo.Right - _labelDescription.Left;

            _feedbackPanel.Left = _buttonTwitterStatus.Right + 5;
        }

        #endregion

        /// <summary>
        /// The organization is stored before ClearControl so that later code and callbacks see the
        /// new value. A null argument leaves the panel empty and skips OnControlLoaded.
        /// </summary>
        public void ShowOrganizationDetails(OrganizationItem organization)
        {
            _currentOrganization = organization;
            ClearControl();

            if (_currentOrganization == null)
            {
                return;
            }

            _labelName.Text = _currentOrganization.Name;
            RequestExtendedInformation();

            // The feedback controller is asked to update only when voting is enabled and a
            // controller has been assigned.
            if(this.FeedbackPanel.EnableVoting && this.FeedbackPanel.Controller != null)
            {
                this.FeedbackPanel.Controller.OnUpdateNeeded();
            }

            OnControlLoaded();
        }

        private void RequestExtendedInformation()
        {
            // The node id string is passed as the async state; the callback uses it to tell
            // whether its result still belongs to the organization on display.
            Context.QueryService.BeginTryGetExtendedInformation(_currentOrganization.Node.Id, PagingSettings.Unlimited, null, RequestExtendedInformationCallback, _currentOrganization.Node.Id.ToString());
        }

        private void RequestExtendedInformationCallback(IAsyncResult ar)
        {
            	INode outputNode;
            // If the lookup fails, or the node has no IExtendedProperty, the panel keeps the
            // cleared state set by ShowOrganizationDetails.
            if (Context.QueryService.EndTryGetExtendedInformation(ar, out outputNode))
            {
                if (outputNode.Has<IExtendedProperty>())
                {
                    var extendedNode = outputNode.Get<IExtendedProperty>();

                    UiUtilities.Invoke(delegate
                    {
                        var originalNodeId = ar.AsyncState as string;
                        // The check runs inside the delegate given to UiUtilities.Invoke, so it
                        // compares against _currentOrganization as it is when the delegate runs,
                        // not when the callback started.
                        var valid = _currentOrganization != null && _currentOrganization.Node.Id.ToString() == originalNodeId;

                        if (valid)
                        {
                            if (extendedNode.AbstractText != null)
                            {
                                _labelDescription.Text = extendedNode.AbstractText;
                            }

                            // Only the first image URL is used; the break ends the loop after the
                            // first item.
                            foreach (var imageUrl in extendedNode.ImageUrls)
                            {
                                var url = imageUrl.ToString();

                                InitializeLogo(url, originalNodeId);
                                break;
                            }

                            if (extendedNode.HomepageUrl != null)
                            {
                                _homePageLink = extendedNode.HomepageUrl.ToString();

                                _linkHomePage.Visible = true;
                                _linkHomePage.Text = _homePageLink;
                            }

                            if (extendedNode.WikiUrl != null)
                            {
                                _wikipediaLink = extendedNode.WikiUrl.ToString();
                                _buttonWikipedia.Enabled = true;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Looks in the block service for an image stored under an identity built from the URL. If
        /// there is no block, or the image can't be read, it queues a download that carries the URL
        /// and the requesting node id.
        /// </summary>
        private void InitializeLogo(string logoUrl, string nodeId)
        {
            var loaded = false;

            var logoIdentity = Identity.FromString(logoUrl);
            Image logoImage;
            BlockMetadata blockMetadata;
            if (Context.BlockService.HasBlock(logoIdentity))
            {
                if (Context.BlockService.TryGetImage(logoIdentity, out logoImage, out blockMetadata))
                {
                    SetLogoImage(logoImage);
                    loaded = true;
                }
            }

            if(loaded == false)
            {
                var state = new ItemDownloadState()
                {
                    Url = logoUrl,
                    NodeId = nodeId
                };

                ThreadPoolEx.QueueItem(InitializeLogoInternal, state);
            }
        }

        /// <summary>
        /// Runs on a thread pool worker. An empty URL or a failed download leaves the logo
        /// unchanged.
        /// </summary>
        private void InitializeLogoInternal(ItemDownloadState state)
        {
            var logoUrl = state.Url;
            if (String.IsNullOrEmpty(logoUrl))
            {
                return;
            }

            var logoImage = WebUtilities.DownloadImageFromUrl(logoUrl);
            if (logoImage != null)
            {
                UiUtilities.Invoke(delegate
                {
                    var currentNodeId = _currentOrganization != null ? _currentOrganization.Node.Id.ToString() : String.Empty;

                    // The image is shown and cached only if the same organization is still
                    // displayed, so a slow download can't put a logo on a different organization.
                    if (!String.IsNullOrEmpty(currentNodeId) && currentNodeId == state.NodeId)
                    {
                        SetLogoImage(logoImage);

                        var logoIdentity = Identity.FromString(logoUrl);
                        Context.BlockService.SetImage(logoIdentity, BlockMetadata.New(), logoImage);
                    }
                });
            }
        }

        /// <summary>
        /// A null image also hides the picture box, which ClearControl relies on.
        /// </summary>
        private void SetLogoImage(Image logoImage)
        {
            _pictureLogo.Image = logoImage;
            _pictureLogo.Visible = logoImage != null;
        }

        private void OnSmarterDocumentsSearch(object sender, EventArgs e)
        {
            if (_currentOrganization == null)
            {
                return;
            }

            SideBarController.SearchInteractively(_currentOrganization.Name, new SearchEventArgs());
        }

        private void OnTwitterStatus(object sender, EventArgs e)
        {
            if (_currentOrganization == null)
            {
                return;
            }

            // A stored Twitter id opens that profile directly. Without one, a name search is
            // opened instead.
            string twitterId = FeedUtilities.TwitterIdLookup(_currentOrganization.Name);
            if (!string.IsNullOrEmpty(twitterId))
            {
                WebUtilities.LaunchTwitterProfile(twitterId);

                return;
            }
            else
            {
                WebUtilities.LaunchTwitterNameSearch(_currentOrganization.Name);

                // With the debug UI enabled, the user can enter an id after the search. A
                // non-empty id is saved for this organization name, and the current organization
                // is then navigated again through SideBarController.
                if (MercedAddIn.Context.OptionsManager.EnableDebugUi)
                {
                    var twitterNameForm = new TwitterIdForm(_currentOrganization.Name);
                    twitterNameForm.StartPosition = FormStartPosition.CenterParent;
                    if (twitterNameForm.ShowDialog() == DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(twitterNameForm.TwitterId))
                        {
                            twitterId = twitterNameForm.TwitterId;
                            FeedUtilities.SaveTwitterId(_currentOrganization.Name, twitterId);

                            var activateArgs = new ViewActivatedEventArgs();
                            _currentOrganization.Navigate(SideBarController, activateArgs);
                        }
                    }
                }
            }
        }

        private void OnGoogleSearch(object sender, EventArgs e)
        {
            if (_currentOrganization != null)
            {
                WebUtilities.LaunchGoogleSearch(_currentOrganization.Name);
            }
        }

        private void OnLinkedInSearch(object sender, EventArgs e)
        {
            if (_currentOrganization != null)
            {
                WebUtilities.LaunchLinkedInOrgSearch(_currentOrganization.Name);
            }
        }

        private void OnOpenWikipediaArticle(object sender, EventArgs e)
        {
            // The link is non-empty only after the extended information callback has set it;
            // ClearControl empties it again.
            if (_currentOrganization != null && !string.IsNullOrEmpty(_wikipediaLink))
            {
                WebUtilities.LaunchUrl(_wikipediaLink);
            }
        }

        private void OnOpenHomePage(object sender, EventArgs e)
        {
            if (_currentOrganization != null && !string.IsNullOrEmpty(_homePageLink))
            {
                WebUtilities.LaunchUrl(_homePageLink);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on explicit disposal, before the designer components and
            // the base class are disposed.
            if (disposing)
            {
                DisposeImpl();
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
            this._buttonLinkedInSearch = new Controls.ButtonEx();
            this._buttonGoogleSearch = new Controls.ButtonEx();
            this._buttonWikipedia = new Controls.ButtonEx();
            this._pictureLogo = new Controls.PictureBoxEx();
            this._labelName = new Controls.LabelEx();
            this._labelDescription = new System.Windows.Forms.RichTextBox();
            this._linkHomePage = new System.Windows.Forms.LinkLabel();
            this._feedbackPanel = new FeedbackPanel();
            this._buttonTwitterStatus = new Controls.ButtonEx();
            this._actionBar = new Controls.PanelEx();

            ((System.ComponentModel.ISupportInitialize)(this._pictureLogo)).BeginInit();
            this.SuspendLayout();

            // _buttonLinkedInSearch
            this._buttonLinkedInSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this._buttonLinkedInSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonLinkedInSearch.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonLinkedInSearch.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this._buttonLinkedInSearch.BaseColor = System.Drawing.Color.Empty;
            this._buttonLinkedInSearch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonLinkedInSearch.BorderWidth = 1;
            this._buttonLinkedInSearch.CornerRadius = 3;
            this._buttonLinkedInSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this._buttonLinkedInSearch.Data = null;
            this._buttonLinkedInSearch.DisplayName = null;
            this._buttonLinkedInSearch.EnableGradient = true;
            this._buttonLinkedInSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this._buttonLinkedInSearch.FlatStyle = FlatStyle.Flat;
            this._buttonLinkedInSearch.Font = Ui.Assets.Assets.DefaultFont;
            this._buttonLinkedInSearch.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this._buttonLinkedInSearch.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._buttonLinkedInSearch.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonLinkedInSearch.HoveredBorderWidth = 1;
            this._buttonLinkedInSearch.Image = Ui.Assets.Assets.LinkedInSearch;
            this._buttonLinkedInSearch.Location = new System.Drawing.Point(31, 160);
            this._buttonLinkedInSearch.Margin = new Padding(0);
            this._buttonLinkedInSearch.Name = "buttonLinkedInSearch";
            this._buttonLinkedInSearch.Selected = false;
            this._buttonLinkedInSearch.Size = new System.Drawing.Size(23, 23);
            this._buttonLinkedInSearch.StyleName = "ActionBarButton";
            this._buttonLinkedInSearch.TabIndex = 20;
            this._buttonLinkedInSearch.TabStop = false;
            this._buttonLinkedInSearch.UseVisualStyleBackColor = true;

            // _buttonGoogleSearch
            this._buttonGoogleSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this._buttonGoogleSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonGoogleSearch.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonGoogleSearch.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this._buttonGoogleSearch.BaseColor = System.Drawing.Color.Empty;
            this._buttonGoogleSearch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonGoogleSearch.BorderWidth = 1;
            this._buttonGoogleSearch.CornerRadius = 3;
            this._buttonGoogleSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this._buttonGoogleSearch.Data = null;
            this._buttonGoogleSearch.DisplayName = null;
            this._buttonGoogleSearch.EnableGradient = true;
            this._buttonGoogleSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this._buttonGoogleSearch.FlatStyle = FlatStyle.Flat;
            this._buttonGoogleSearch.Font = Ui.Assets.Assets.DefaultFont;
            this._buttonGoogleSearch.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this._buttonGoogleSearch.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._buttonGoogleSearch.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonGoogleSearch.HoveredBorderWidth = 1;
            this._buttonGoogleSearch.Image = Ui.Assets.Assets.GoogleSearch;
            this._buttonGoogleSearch.Location = new System.Drawing.Point(6, 160);
            this._buttonGoogleSearch.Margin = new Padding(0);
            this._buttonGoogleSearch.Name = "buttonGoogleSearch";
            this._buttonGoogleSearch.Selected = false;
            this._buttonGoogleSearch.Size = new System.Drawing.Size(23, 23);
            this._buttonGoogleSearch.StyleName = "ActionBarButton";
            this._buttonGoogleSearch.TabIndex = 21;
            this._buttonGoogleSearch.TabStop = false;
            this._buttonGoogleSearch.UseVisualStyleBackColor = true;

            // _buttonWikipedia
            this._buttonWikipedia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this._buttonWikipedia.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonWikipedia.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonWikipedia.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this._buttonWikipedia.BaseColor = System.Drawing.Color.Empty;
            this._buttonWikipedia.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonWikipedia.BorderWidth = 1;
            this._buttonWikipedia.CornerRadius = 3;
            this._buttonWikipedia.Cursor = System.Windows.Forms.Cursors.Hand;
            this._buttonWikipedia.Data = null;
            this._buttonWikipedia.DisplayName = null;
            this._buttonWikipedia.EnableGradient = true;
            this._buttonWikipedia.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this._buttonWikipedia.FlatStyle = FlatStyle.Flat;
            this._buttonWikipedia.Font = Ui.Assets.Assets.DefaultFont;
            this._buttonWikipedia.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this._buttonWikipedia.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._buttonWikipedia.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonWikipedia.HoveredBorderWidth = 1;
            this._buttonWikipedia.Image = Ui.Assets.Assets.WikipediaLink;
            this._buttonWikipedia.Location = new System.Drawing.Point(56, 160);
            this._buttonWikipedia.Margin = new Padding(0);
            this._buttonWikipedia.Name = "buttonWikipedia";
            this._buttonWikipedia.Selected = false;
            this._buttonWikipedia.Size = new System.Drawing.Size(23, 23);
            this._buttonWikipedia.StyleName = "ActionBarButton";
            this._buttonWikipedia.TabIndex = 20;
            this._buttonWikipedia.TabStop = false;
            this._buttonWikipedia.UseVisualStyleBackColor = true;

            // _pictureLogo
            this._pictureLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureLogo.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this._pictureLogo.BorderWidth = 0;
            this._pictureLogo.CenterHorizontally = true;
            this._pictureLogo.CenterVertically = true;
            this._pictureLogo.Image = Ui.Assets.Assets.OrganizationPlaceholder;
            this._pictureLogo.Location = new System.Drawing.Point(207, 7);
            this._pictureLogo.Name = "pictureLogo";
            this._pictureLogo.Size = new System.Drawing.Size(80, 55);
            this._pictureLogo.StyleName = "OrganizationPicture";
            this._pictureLogo.TabIndex = 19;
            this._pictureLogo.TabStop = false;

            // _labelName
            this._labelName.AutoEllipsis = true;
            this._labelName.BackColor = System.Drawing.Color.Transparent;
            this._labelName.Font = Ui.Assets.Assets.DefaultBoldFont;
            this._labelName.Location = new System.Drawing.Point(8, 9);
            this._labelName.Name = "labelName";
            this._labelName.Padding = new Padding(0, 0, 5, 0);
            this._labelName.Size = new System.Drawing.Size(190, 13);
            this._labelName.TabIndex = 18;
            this._labelName.Text = "Name";
            this._labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._labelName.WrapText = false;

            // _labelDescription
            this._labelDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._labelDescription.BackColor = System.Drawing.Color.White;
            this._labelDescription.BorderStyle = BorderStyle.None;
            this._labelDescription.ForeColor = System.Drawing.Color.Gray;
            this._labelDescription.Location = new System.Drawing.Point(6, 74);
            this._labelDescription.Name = "labelDescription";
            this._labelDescription.ReadOnly = true;
            this._labelDescription.ScrollBars = RichTextBoxScrollBars.Vertical;
            this._labelDescription.Size = new System.Drawing.Size(285, 79);
            this._labelDescription.TabIndex = 22;
            this._labelDescription.Text = "";

            // _linkHomePage
            this._linkHomePage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._linkHomePage.BackColor = System.Drawing.Color.Transparent;
            this._linkHomePage.Location = new System.Drawing.Point(8, 24);
            this._linkHomePage.Name = "linkHomePage";
            this._linkHomePage.Size = new System.Drawing.Size(190, 13);
            this._linkHomePage.TabIndex = 23;

            // _feedbackPanel
            this._feedbackPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this._feedbackPanel.BackColor = System.Drawing.Color.Transparent;
            this._feedbackPanel.Controller = null;
            this._feedbackPanel.EnableVoting = false;
            this._feedbackPanel.Location = new System.Drawing.Point(151, 159);
            this._feedbackPanel.Margin = new Padding(0);
            this._feedbackPanel.Name = "_feedbackPanel";
            this._feedbackPanel.Size = new System.Drawing.Size(51, 26);
            this._feedbackPanel.TabIndex = 27;
            this._feedbackPanel.ThumbsDown = false;
            this._feedbackPanel.ThumbsUp = false;
            this._feedbackPanel.Visible = false;

            // _buttonTwitterStatus
            this._buttonTwitterStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this._buttonTwitterStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonTwitterStatus.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._buttonTwitterStatus.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this._buttonTwitterStatus.BaseColor = System.Drawing.Color.Empty;
            this._buttonTwitterStatus.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonTwitterStatus.BorderWidth = 1;
            this._buttonTwitterStatus.CornerRadius = 3;
            this._buttonTwitterStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this._buttonTwitterStatus.Data = null;
            this._buttonTwitterStatus.DisplayName = null;
            this._buttonTwitterStatus.EnableGradient = true;
            this._buttonTwitterStatus.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this._buttonTwitterStatus.FlatStyle = FlatStyle.Flat;
            this._buttonTwitterStatus.Font = Ui.Assets.Assets.DefaultFont;
            this._buttonTwitterStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this._buttonTwitterStatus.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._buttonTwitterStatus.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this._buttonTwitterStatus.HoveredBorderWidth = 1;
            this._buttonTwitterStatus.Image = Ui.Assets.Assets.TwitterStatus;
            this._buttonTwitterStatus.Location = new System.Drawing.Point(81, 160);
            this._buttonTwitterStatus.Margin = new Padding(0);
            this._buttonTwitterStatus.Name = "buttonTwitterStatus";
            this._buttonTwitterStatus.Selected = false;
            this._buttonTwitterStatus.Size = new System.Drawing.Size(23, 23);
            this._buttonTwitterStatus.StyleName = "ActionBarButton";
            this._buttonTwitterStatus.TabIndex = 29;
            this._buttonTwitterStatus.TabStop = false;
            this._buttonTwitterStatus.UseVisualStyleBackColor = true;
            this._buttonTwitterStatus.Visible = false;

            // _actionBar
            this._actionBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._actionBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this._actionBar.BackColorBegin = System.Drawing.Color.Empty;
            this._actionBar.BackColorEnd = System.Drawing.Color.Empty;
            this._actionBar.BaseColor = System.Drawing.Color.White;
            this._actionBar.BorderColor = System.Drawing.Color.White;
            this._actionBar.BorderColors = new RectangleColors();
            this._actionBar.BorderCorner = RectangleCorner.All;
            this._actionBar.BorderSide = RectangleSide.All;
            this._actionBar.BorderWidth = 0;
            this._actionBar.CornerRadius = 0;
            this._actionBar.CornerRadiusLeftBottom = 0;
            this._actionBar.CornerRadiusLeftTop = 0;
            this._actionBar.CornerRadiusRightBottom = 0;
            this._actionBar.CornerRadiusRightTop = 0;
            this._actionBar.EnableGradient = false;
            this._actionBar.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._actionBar.Location = new System.Drawing.Point(0, 158);
            this._actionBar.Name = "actionBar";
            this._actionBar.Size = new System.Drawing.Size(293, 29);
            this._actionBar.StyleName = "InfoPanel";
            this._actionBar.TabIndex = 30;

            // OrganizationInfoPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColors = new RectangleColors();
            this.Controls.Add(this._feedbackPanel);
            this.Controls.Add(this._linkHomePage);
            this.Controls.Add(this._labelDescription);
            this.Controls.Add(this._buttonWikipedia);
            this.Controls.Add(this._buttonLinkedInSearch);
            this.Controls.Add(this._buttonGoogleSearch);
            this.Controls.Add(this._buttonTwitterStatus);
            this.Controls.Add(this._pictureLogo);
            this.Controls.Add(this._labelName);
            this.Controls.Add(this._actionBar);
            this.Name = "OrganizationInfoPanel";
            this.Size = new System.Drawing.Size(293, 187);
            this.StyleName = "InfoPanel";

            ((System.ComponentModel.ISupportInitialize)(this._pictureLogo)).EndInit();

            this.ResumeLayout(false);
        }
        #endregion

        private ButtonEx _buttonLinkedInSearch;
        private Controls.PictureBoxEx _pictureLogo;
        private LabelEx _labelName;
        private RichTextBox _labelDescription;
        private LinkLabel _linkHomePage;
        private ButtonEx _buttonGoogleSearch;
        private ButtonEx _buttonWikipedia;

        private FeedbackPanel _feedbackPanel;
        
        /// <summary>
        /// The designer sets this button to hidden; OnSizeChanged places the feedback panel 5
        /// pixels to the right of it.
        /// </summary>
        ButtonEx _buttonTwitterStatus;

        PanelEx _actionBar;
    }
}
