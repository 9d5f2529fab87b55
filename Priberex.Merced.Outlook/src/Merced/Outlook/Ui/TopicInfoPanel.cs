/*
 * Shows the details of one topic: its name, a voting panel, a logo, a description, and home page
 * and Wikipedia links. There are also buttons that open a Google search, the Wikipedia article or
 * Twitter in the browser. ShowTopicDetails records the topic, clears the panel and asks the query
 * service for extended information without waiting. When that answer arrives, the callback fills
 * the description and links and starts the logo, first from the block-service cache and otherwise
 * by a thread-pool download that stores the image back into the cache. Every asynchronous step
 * first checks, through its stored node id string, that the same topic is still shown, and
 * otherwise discards its result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Core;
using Priberex.Merced.Core.Block;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Threading;    

namespace Priberex.Merced.Outlook.Ui
{
    public class TopicInfoPanel : Panels.InfoPanel
    {
        #region Constants

        private const string TopicPictureIdSuffix = "Picture";

        #endregion

        #region Members

        private System.ComponentModel.IContainer components = null;

        private Controls.LabelEx labelTopic;
        private System.Windows.Forms.RichTextBox labelDescription;
        private Controls.PictureBoxEx pictureLogo;
        private System.Windows.Forms.LinkLabel linkHomePage;
        private Panels.FeedbackPanel _feedbackPanel;
        private Controls.ButtonEx buttonGoogleSearch;
        private Controls.ButtonEx buttonWikipedia;
        private Controls.ButtonEx buttonTwitterStatus;

        /// <summary>
        /// The wrapped click delegates are kept so the very same instances can be removed again; a
        /// newly built wrapper would not match the one that was added.
        /// </summary>
        private EventHandler _openHomePageHandler;
        private EventHandler _googleSearchHandler;
        private EventHandler _openWikipediaHandler;
        private EventHandler _twitterStatusHandler;

        /// <summary>
        /// The topic currently shown, or null. It is the reference against which late async results
        /// are checked.
        /// </summary>
        private TopicItem _currentTopic;

        /// <summary>
        /// Links from the last extended-information result. An empty string means none, and the
        /// matching click handler then does nothing.
        /// </summary>
        private string _wikipediaLink = string.Empty;
        private string _homePageLink = string.Empty;

        #endregion

        #region Constructors

        public TopicInfoPanel()
        {
            InitializeComponent();
            SubscribeToEvents();
            buttonGoogleSearch.ToolTip = "Search this topic in Google";
            buttonWikipedia.ToolTip = "Open article about this topic in Wikipedia";
            buttonTwitterStatus.ToolTip = "View Twitter status for this topic";
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Click handlers are detached before the designer container and the base class are
                // disposed.
                DisposeImpl();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Returns while pictureLogo is still unset, because the size can change before
            // InitializeComponent has created the child controls.
            if (pictureLogo == null)
            {
                return;
            }

            // The logo stays pinned 3 px from the right edge, and the other controls size to it.
            // With the designer size 293 and a logo width of 80, Left is 210, so labelTopic and
            // linkHomePage get 210-3 = 207. labelDescription reaches the logo's right edge, 290-25
            // = 265. The feedback panel sits at 210-49-8 = 153, which are the designer positions.
            pictureLogo.Left = this.Width - 3 - pictureLogo.Width;
            labelTopic.Width = pictureLogo.Left - labelTopic.Left;
            linkHomePage.Width = pictureLogo.Left - linkHomePage.Left;
            labelDescription.Width = pictureLogo.Right - labelDescription.Left;
            _feedbackPanel.Left = pictureLogo.Left - _feedbackPanel.Width - 8;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets every topic-specific field, including the stored links, so the buttons cannot
        /// open the previous topic's pages. The Wikipedia button and home link stay hidden until a
        /// new result supplies URLs.
        /// </summary>
        public override void ClearControl()
        {
            base.ClearControl();
            _feedbackPanel.ClearControl();
            labelTopic.Text = string.Empty;
            linkHomePage.Text = string.Empty;
            labelDescription.Text = string.Empty;
            pictureLogo.Image = Assets.Assets.TopicPlaceholder;
            _wikipediaLink = string.Empty;
            _homePageLink = string.Empty;
            buttonWikipedia.Visible = false;
            linkHomePage.Visible = false;
        }

        public void ShowTopicDetails(TopicItem topic)
        {
            // _currentTopic is assigned before anything is cleared or requested, so callbacks
            // still running for the previous topic compare against the new id and drop their
            // results. A null topic leaves the panel cleared and sends no request.
            _currentTopic = topic;
            ClearControl();
            if (_currentTopic != null)
            {
                labelTopic.Text = _currentTopic.Name;
                RequestExtendedInformation();
                // The voting state is refreshed only when voting is enabled and a controller is
                // attached.
                if (FeedbackPanel.EnableVoting && FeedbackPanel.Controller != null)
                {
                    FeedbackPanel.Controller.OnUpdateNeeded();
                }
                OnControlLoaded();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Forwards to the embedded feedback panel, so setting it here is the same as setting
        /// FeedbackPanel.Controller.
        /// </summary>
        public IFeedbackController FeedbackActionsController
        {
            get
            {
                return _feedbackPanel.Controller;
            }
            set
            {
                _feedbackPanel.Controller = value;
            }
        }

        public FeedbackPanel FeedbackPanel
        {
            get
            {
                return _feedbackPanel;
            }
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

        #endregion

        #region Private Methods

        private void InitializeComponent()
        {
            this.labelTopic = new Priberex.Merced.Outlook.Ui.Controls.LabelEx();
            this.labelDescription = new System.Windows.Forms.RichTextBox();
            this.pictureLogo = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.linkHomePage = new System.Windows.Forms.LinkLabel();
            this._feedbackPanel = new Priberex.Merced.Outlook.Ui.Panels.FeedbackPanel();
            this.buttonGoogleSearch = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonWikipedia = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.buttonTwitterStatus = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTopic
            // 
            this.labelTopic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTopic.AutoEllipsis = true;
            this.labelTopic.BackColor = System.Drawing.Color.Transparent;
            this.labelTopic.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultBoldFont;
            this.labelTopic.Location = new System.Drawing.Point(3, 3);
            this.labelTopic.Name = "labelTopic";
            this.labelTopic.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelTopic.Size = new System.Drawing.Size(199, 13);
            this.labelTopic.TabIndex = 17;
            this.labelTopic.Text = "Topic";
            this.labelTopic.WrapText = false;
            // 
            // labelDescription
            // 
            this.labelDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDescription.BackColor = System.Drawing.Color.White;
            this.labelDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.labelDescription.ForeColor = System.Drawing.Color.Gray;
            this.labelDescription.Location = new System.Drawing.Point(25, 66);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.ReadOnly = true;
            this.labelDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.labelDescription.Size = new System.Drawing.Size(266, 121);
            this.labelDescription.TabIndex = 23;
            this.labelDescription.Text = "";
            // 
            // pictureLogo
            // 
            this.pictureLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureLogo.BorderColor = System.Drawing.Color.Empty;
            this.pictureLogo.BorderWidth = 0;
            this.pictureLogo.CenterHorizontally = true;
            this.pictureLogo.CenterVertically = true;
            this.pictureLogo.Image = ((System.Drawing.Image)(Priberex.Merced.Outlook.Ui.Assets.Assets.OrganizationPlaceholder));
            this.pictureLogo.Location = new System.Drawing.Point(210, 3);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.Size = new System.Drawing.Size(80, 55);
            this.pictureLogo.StyleName = "PersonPicture";
            this.pictureLogo.TabIndex = 26;
            this.pictureLogo.TabStop = false;
            // 
            // linkHomePage
            // 
            this.linkHomePage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linkHomePage.BackColor = System.Drawing.Color.Transparent;
            this.linkHomePage.Location = new System.Drawing.Point(3, 16);
            this.linkHomePage.Name = "linkHomePage";
            this.linkHomePage.Size = new System.Drawing.Size(201, 13);
            this.linkHomePage.TabIndex = 27;
            // 
            // _feedbackPanel
            // 
            this._feedbackPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._feedbackPanel.BackColor = System.Drawing.Color.White;
            this._feedbackPanel.Controller = null;
            this._feedbackPanel.EnableVoting = false;
            this._feedbackPanel.Location = new System.Drawing.Point(153, 35);
            this._feedbackPanel.Margin = new System.Windows.Forms.Padding(0);
            this._feedbackPanel.Name = "_feedbackPanel";
            this._feedbackPanel.Size = new System.Drawing.Size(49, 23);
            this._feedbackPanel.TabIndex = 28;
            this._feedbackPanel.ThumbsDown = false;
            this._feedbackPanel.ThumbsUp = false;
            // 
            // buttonGoogleSearch
            // 
            this.buttonGoogleSearch.BackColor = System.Drawing.Color.White;
            this.buttonGoogleSearch.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonGoogleSearch.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonGoogleSearch.BaseColor = System.Drawing.Color.Empty;
            this.buttonGoogleSearch.BorderColor = System.Drawing.Color.Empty;
            this.buttonGoogleSearch.BorderWidth = 0;
            this.buttonGoogleSearch.CornerRadius = 0;
            this.buttonGoogleSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonGoogleSearch.Data = null;
            this.buttonGoogleSearch.DisplayName = null;
            this.buttonGoogleSearch.EnableGradient = true;
            this.buttonGoogleSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonGoogleSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonGoogleSearch.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonGoogleSearch.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonGoogleSearch.HoveredBorderWidth = 0;
            this.buttonGoogleSearch.Image = ((System.Drawing.Image)(Priberex.Merced.Outlook.Ui.Assets.Assets.GoogleSearch));
            this.buttonGoogleSearch.Location = new System.Drawing.Point(6, 35);
            this.buttonGoogleSearch.Margin = new System.Windows.Forms.Padding(0);
            this.buttonGoogleSearch.Name = "buttonGoogleSearch";
            this.buttonGoogleSearch.Selected = false;
            this.buttonGoogleSearch.Size = new System.Drawing.Size(23, 23);
            this.buttonGoogleSearch.StyleName = "";
            this.buttonGoogleSearch.TabIndex = 30;
            this.buttonGoogleSearch.TabStop = false;
            this.buttonGoogleSearch.UseVisualStyleBackColor = true;
            // 
            // buttonWikipedia
            // 
            this.buttonWikipedia.BackColor = System.Drawing.Color.White;
            this.buttonWikipedia.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonWikipedia.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonWikipedia.BaseColor = System.Drawing.Color.Empty;
            this.buttonWikipedia.BorderColor = System.Drawing.Color.Empty;
            this.buttonWikipedia.BorderWidth = 0;
            this.buttonWikipedia.CornerRadius = 0;
            this.buttonWikipedia.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonWikipedia.Data = null;
            this.buttonWikipedia.DisplayName = null;
            this.buttonWikipedia.EnableGradient = true;
            this.buttonWikipedia.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonWikipedia.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonWikipedia.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonWikipedia.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonWikipedia.HoveredBorderWidth = 0;
            this.buttonWikipedia.Image = ((System.Drawing.Image)(Priberex.Merced.Outlook.Ui.Assets.Assets.WikipediaLink));
            this.buttonWikipedia.Location = new System.Drawing.Point(31, 35);
            this.buttonWikipedia.Margin = new System.Windows.Forms.Padding(0);
            this.buttonWikipedia.Name = "buttonWikipedia";
            this.buttonWikipedia.Selected = false;
            this.buttonWikipedia.Size = new System.Drawing.Size(23, 23);
            this.buttonWikipedia.StyleName = "";
            this.buttonWikipedia.TabIndex = 29;
            this.buttonWikipedia.TabStop = false;
            this.buttonWikipedia.UseVisualStyleBackColor = true;
            // 
            // buttonTwitterStatus
            // 
            this.buttonTwitterStatus.BackColor = System.Drawing.Color.White;
            this.buttonTwitterStatus.BackColorBegin = System.Drawing.Color.Empty;
            this.buttonTwitterStatus.BackColorEnd = System.Drawing.Color.Empty;
            this.buttonTwitterStatus.BaseColor = System.Drawing.Color.Empty;
            this.buttonTwitterStatus.BorderColor = System.Drawing.Color.Empty;
            this.buttonTwitterStatus.BorderWidth = 0;
            this.buttonTwitterStatus.CornerRadius = 0;
            this.buttonTwitterStatus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonTwitterStatus.Data = null;
            this.buttonTwitterStatus.DisplayName = null;
            this.buttonTwitterStatus.EnableGradient = true;
            this.buttonTwitterStatus.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.buttonTwitterStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonTwitterStatus.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.buttonTwitterStatus.HoveredBorderColor = System.Drawing.Color.Empty;
            this.buttonTwitterStatus.HoveredBorderWidth = 0;
            this.buttonTwitterStatus.Image = ((System.Drawing.Image)(Priberex.Merced.Outlook.Ui.Assets.Assets.TwitterStatus));
            this.buttonTwitterStatus.Location = new System.Drawing.Point(56, 35);
            this.buttonTwitterStatus.Margin = new System.Windows.Forms.Padding(0);
            this.buttonTwitterStatus.Name = "buttonTwitterStatus";
            this.buttonTwitterStatus.Selected = false;
            this.buttonTwitterStatus.Size = new System.Drawing.Size(23, 23);
            this.buttonTwitterStatus.StyleName = "";
            this.buttonTwitterStatus.TabIndex = 32;
            this.buttonTwitterStatus.TabStop = false;
            this.buttonTwitterStatus.UseVisualStyleBackColor = true;
            // 
            // TopicInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonTwitterStatus);
            this.Controls.Add(this.buttonGoogleSearch);
            this.Controls.Add(this.buttonWikipedia);
            this.Controls.Add(this._feedbackPanel);
            this.Controls.Add(this.linkHomePage);
            this.Controls.Add(this.pictureLogo);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelTopic);
            this.Name = "TopicInfoPanel";
            this.Size = new System.Drawing.Size(293, 188);
            this.StyleName = "InfoPanel";
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            this.ResumeLayout(false);
        }

        private void DisposeImpl()
        {
            UnsubscribeFromEvents();
        }

        private void SubscribeToEvents()
        {
            _openHomePageHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnOpenHomePage));
            linkHomePage.Click += _openHomePageHandler;

            _googleSearchHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnGoogleSearch));
            buttonGoogleSearch.Click += _googleSearchHandler;

            _openWikipediaHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnOpenWikipediaArticle));
            buttonWikipedia.Click += _openWikipediaHandler;

            _twitterStatusHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnTwitterStatus));
            buttonTwitterStatus.Click += _twitterStatusHandler;
        }

        /// <summary>
        /// Each handler is detached only if still set and then nulled, so a second call does
        /// nothing.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            if (_openHomePageHandler != null)
            {
                linkHomePage.Click -= _openHomePageHandler;
                _openHomePageHandler = null;
            }

            if (_googleSearchHandler != null)
            {
                buttonGoogleSearch.Click -= _googleSearchHandler;
                _googleSearchHandler = null;
            }

            if (_openWikipediaHandler != null)
            {
                buttonWikipedia.Click -= _openWikipediaHandler;
                _openWikipediaHandler = null;
            }

            if (_twitterStatusHandler != null)
            {
                buttonTwitterStatus.Click -= _twitterStatusHandler;
                _twitterStatusHandler = null;
            }
        }

        private void RequestExtendedInformation()
        {
            // The topic's node id string travels as the async state. The callback compares it with
            // _currentTopic to decide whether the answer is still wanted.
            Context.QueryService.BeginTryGetExtendedInformation(
                _currentTopic.Node.Id,
                PagingSettings.Unlimited,
                (IEnumerable<OrderBySettings>)null,
                RequestExtendedInformationCallback,
                _currentTopic.Node.Id.ToString()
                );
        }

        private void RequestExtendedInformationCallback(IAsyncResult ar)
        {
            INode extendedNode;
            // Thanks to short-circuiting, extendedNode is only examined when
            // EndTryGetExtendedInformation succeeded. If it failed, or the node carries no
            // IExtendedProperty, the panel keeps its cleared state.
            if (Context.QueryService.EndTryGetExtendedInformation(ar, out extendedNode)
                && extendedNode.Has<IExtendedProperty>())
            {
                IExtendedProperty extendedProperty = extendedNode.Get<IExtendedProperty>();
                UiUtilities.Invoke(
                    () =>
                        {
                            string nodeId = ar.AsyncState as string;
                            // The check runs inside the invoked block, so it sees which topic is
                            // shown at the moment the controls are updated.
                            bool isCurrentTopic = _currentTopic != null && _currentTopic.Node.Id.ToString() == nodeId;
                            if (isCurrentTopic)
                            {
                                if (extendedProperty.AbstractText != null)
                                {
                                    labelDescription.Text = extendedProperty.AbstractText;
                                }

                                // Only the first image URL is used, thanks to the break. With no
                                // URLs, the placeholder set by ClearControl remains.
                                foreach (Uri imageUrl in extendedProperty.ImageUrls)
                                {
                                    string logoUrl = imageUrl.ToString();
                                    InitializeLogo(logoUrl, nodeId);
                                    break;
                                }

                                if (extendedProperty.HomepageUrl != null)
                                {
                                    _homePageLink = extendedProperty.HomepageUrl.ToString();
                                    linkHomePage.Visible = true;
                                    linkHomePage.Text = _homePageLink;
                                }

                                if (extendedProperty.WikiUrl != null)
                                {
                                    _wikipediaLink = extendedProperty.WikiUrl.ToString();
                                    buttonWikipedia.Visible = true;
                                }
                            }
                        }
                    );
            }
        }

        /// <summary>
        /// A logo is looked up in the block service under an Identity made from its URL string. If
        /// the lookup fails, the URL and node id are queued for a background download.
        /// </summary>
        private void InitializeLogo(string logoUrl, string nodeId)
        {
            bool logoLoaded = false;
            Identity logoId = Identity.FromString(logoUrl);
            Image logoImage;
            BlockMetadata metadata;
            if (Context.BlockService.HasBlock(logoId)
                && Context.BlockService.TryGetImage(logoId, out logoImage, out metadata))
            {
                SetLogoImage(logoImage);
                logoLoaded = true;
            }

            if (!logoLoaded)
            {
                ItemDownloadState state = new ItemDownloadState
                    {
                        Url = logoUrl,
                        NodeId = nodeId
                    };
                ThreadPoolEx.QueueItem<ItemDownloadState>(InitializeLogoInternal, state);
            }
        }

        /// <summary>
        /// Runs on the thread pool. An empty URL or a failed download leaves the placeholder, and
        /// the image is applied and cached only if the same topic is still shown.
        /// </summary>
        private void InitializeLogoInternal(ItemDownloadState state)
        {
            string logoUrl = state.Url;
            if (!string.IsNullOrEmpty(logoUrl))
            {
                Image logoImage = WebUtilities.DownloadImageFromUrl(logoUrl);
                if (logoImage != null)
                {
                    UiUtilities.Invoke(
                        () =>
                            {
                                string currentNodeId = _currentTopic != null
                                    ? _currentTopic.Node.Id.ToString()
                                    : string.Empty;
                                if (!string.IsNullOrEmpty(currentNodeId) && currentNodeId == state.NodeId)
                                {
                                    SetLogoImage(logoImage);
                                    Identity logoId = Identity.FromString(logoUrl);
                                    // Stores the image under the same URL-derived id that
                                    // InitializeLogo checks, so the next showing of this logo
                                    // comes from the cache.
                                    BlockServiceExtension.SetImage(Context.BlockService, logoId, BlockMetadata.New(), logoImage);
                                }
                            }
                        );
                }
            }
        }

        private void SetLogoImage(Image logoImage)
        {
            pictureLogo.Image = logoImage;
        }

        private void OnGoogleSearch(object sender, EventArgs e)
        {
            if (_currentTopic != null)
            {
                WebUtilities.LaunchGoogleSearch(_currentTopic.Name);
            }
        }

        private void OnOpenWikipediaArticle(object sender, EventArgs e)
        {
            if (_currentTopic != null && !string.IsNullOrEmpty(_wikipediaLink))
            {
                WebUtilities.LaunchUrl(_wikipediaLink);
            }
        }

        /// <summary>
        /// A known Twitter id opens that profile directly. Otherwise a name search opens, and with
        /// debug UI enabled a dialog lets the user save an id for this topic name. A saved id then
        /// re-navigates to the topic so the panel is rebuilt.
        /// </summary>
        private void OnTwitterStatus(object sender, EventArgs e)
        {
            if (_currentTopic != null)
            {
                string twitterId = FeedUtilities.TwitterIdLookup(_currentTopic.Name);
                if (!string.IsNullOrEmpty(twitterId))
                {
                    WebUtilities.LaunchTwitterProfile(twitterId);
                    return;
                }

                WebUtilities.LaunchTwitterNameSearch(_currentTopic.Name);
                if (MercedAddIn.Context.OptionsManager.EnableDebugUi)
                {
                    TwitterIdForm twitterIdForm = new TwitterIdForm(_currentTopic.Name)
                        {
                            StartPosition = FormStartPosition.CenterParent
                        };
                    // Nothing is saved unless the dialog returns OK with a non-empty id.
                    if (twitterIdForm.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(twitterIdForm.TwitterId))
                    {
                        twitterId = twitterIdForm.TwitterId;
                        FeedUtilities.SaveTwitterId(_currentTopic.Name, twitterId);
                        ViewActivatedEventArgs args = new ViewActivatedEventArgs();
                        _currentTopic.Navigate(SideBarController, args);
                    }
                }
            }
        }

        private void OnOpenHomePage(object sender, EventArgs e)
        {
            if (_currentTopic != null && !string.IsNullOrEmpty(_homePageLink))
            {
                WebUtilities.LaunchUrl(_homePageLink);
            }
        }

        #endregion
    }
}
