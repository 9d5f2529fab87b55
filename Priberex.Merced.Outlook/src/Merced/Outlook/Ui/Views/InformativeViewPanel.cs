/*
 * A first-launch panel that plays an intro video in a WPF player hosted inside WinForms, then
 * shows three image-framed buttons. The constructor builds the controls, picks a style from the OS
 * major version, wires the button clicks and assigns images. ExecuteFirstLaunchExperience starts
 * the video and a periodic timer that samples the video's colour so the panel background can
 * follow it. When the video ends or fails, the video and its labels are hidden and the options
 * style is applied. The "use" button hides the options, shows a launching label and notifies the
 * event dispatcher.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms.Integration;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Threading;
using BorderStyle = System.Windows.Forms.BorderStyle;
using Rectangle = System.Drawing.Rectangle;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public class InformativeViewPanel : ViewPanel
    {
        /// <summary>
        /// Gray bounds are exclusive on both ends, so each of R, G and B must lie in 174..202. For
        /// example, (180, 190, 200) passes, while (173, 190, 200) fails on R.
        /// </summary>
        private const int MaxGrayColor = 203;
        private const int MinGrayColor = 173;

        private IContainer components;
        private ElementHost videoHost;
        private VideoPlayer videoPlayer;
        private LabelEx statusLabel;
        private ButtonEx learnMoreButton;
        private ButtonEx usePrilatorButton;
        private LabelEx currentMessageLabel;
        private ButtonEx visitWebsiteButton;
        private PictureBoxEx logoPictureBox;
        private ButtonPictureBox learnMorePictureBox;
        private ButtonPictureBox visitWebsitePictureBox;
        private ButtonPictureBox usePrilatorPictureBox;
        private LabelEx labelLaunchingPrilator;

        private EventHandler _learnMoreClickedHandler;
        private EventHandler _startUsingClickedHandler;
        private EventHandler _viewWebsiteClickedHandler;
        /// <summary>
        /// Null until ExecuteFirstLaunchExperience creates it; DisposeImpl disposes it only if it
        /// was created.
        /// </summary>
        private PeriodicTimer _backColorDelayTimer;
        private IndexingItemController _indexingItemController;

        /// <summary>
        /// Passed as is to WebUtilities.LaunchUrl when the website button is clicked.
        /// </summary>
        private string PrilatorWebsite = "www.product-home.example";

        public InformativeViewPanel()
        {
            InitializeComponent();

            ViewIcon = Assets.Assets.LogoIcon;
            ViewTitle = Properties.Resources.ApplicationName;

            // The controller is given currentMessageLabel and is disposed in DisposeImpl.
            _indexingItemController = new IndexingItemController(currentMessageLabel);

            //If OS iss greater than Windows XP 
            if (Environment.OSVersion.Version.Major >= 6) 
                StyleName = "InformativeViewVideo7";
            else
                StyleName = "InformativeViewVideoXP";

            // Handlers are stored in fields so that UnsubscribeFromEvents can remove the exact
            // delegates that were added.
            SubscribeToEvents();
            SetImages();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always sets components, so DisposeImpl runs on every disposing
            // call that follows normal construction.
            if (disposing && components != null)
            {
                components.Dispose();
                DisposeImpl();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            videoHost = new ElementHost();
            videoPlayer = new VideoPlayer();
            statusLabel = new LabelEx(components);
            learnMoreButton = new ButtonEx();
            usePrilatorButton = new ButtonEx();
            currentMessageLabel = new LabelEx(components);
            visitWebsiteButton = new ButtonEx();
            logoPictureBox = new PictureBoxEx();
            learnMorePictureBox = new ButtonPictureBox(components);
            visitWebsitePictureBox = new ButtonPictureBox(components);
            usePrilatorPictureBox = new ButtonPictureBox(components);
            labelLaunchingPrilator = new LabelEx(components);
            ((ISupportInitialize)logoPictureBox).BeginInit();
            ((ISupportInitialize)learnMorePictureBox).BeginInit();
            ((ISupportInitialize)visitWebsitePictureBox).BeginInit();
            ((ISupportInitialize)usePrilatorPictureBox).BeginInit();
            SuspendLayout();
            // 
            // videoHost
            // 
            videoHost.Anchor = System.Windows.Forms.AnchorStyles.Top;
            videoHost.BackColor = Color.Transparent;
            videoHost.Location = new System.Drawing.Point(7, 0);
            videoHost.Name = "videoHost";
            videoHost.Size = new System.Drawing.Size(233, 540);
            videoHost.TabIndex = 0;
            videoHost.Text = "elementHost1";
            videoHost.Child = videoPlayer;
            // 
            // statusLabel
            // 
            statusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            statusLabel.Cursor = System.Windows.Forms.Cursors.Default;
            statusLabel.Ellipsis = true;
            statusLabel.EmptyText = "";
            statusLabel.EmptyTextColor = Color.Gray;
            statusLabel.Font = new Font("Arial", 8.25F);
            statusLabel.ForeColor = Color.FromArgb(119, 119, 119);
            statusLabel.Location = new System.Drawing.Point(7, 687);
            statusLabel.Name = "statusLabel";
            statusLabel.RangesToHighlight = null;
            statusLabel.RichToolTip = null;
            statusLabel.Size = new System.Drawing.Size(232, 30);
            statusLabel.StyleName = "InformativeInfoLabel";
            statusLabel.TabIndex = 1;
            statusLabel.TextAlign = ContentAlignment.MiddleCenter;
            statusLabel.TextToHighlight = null;
            statusLabel.ToolTip = null;
            statusLabel.WrapText = true;
            // 
            // learnMoreButton
            // 
            learnMoreButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            ((System.Windows.Forms.Control)learnMoreButton).BackColor = Color.FromArgb(0, 255, 255, 255);
            learnMoreButton.BackColorBegin = Color.Empty;
            learnMoreButton.BackColorEnd = Color.Empty;
            learnMoreButton.BaseColor = Color.Empty;
            learnMoreButton.BorderColor = Color.Empty;
            learnMoreButton.BorderWidth = 0;
            learnMoreButton.CornerRadius = 0;
            learnMoreButton.Cursor = System.Windows.Forms.Cursors.Hand;
            learnMoreButton.Data = null;
            learnMoreButton.DisplayName = null;
            learnMoreButton.EnableGradient = false;
            learnMoreButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            learnMoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            learnMoreButton.Font = new Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            learnMoreButton.ForeColor = Color.FromArgb(255, 255, 255);
            learnMoreButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            learnMoreButton.HoveredBorderColor = Color.Empty;
            learnMoreButton.HoveredBorderWidth = 0;
            learnMoreButton.Location = new System.Drawing.Point(75, 228);
            learnMoreButton.Margin = new System.Windows.Forms.Padding(0);
            learnMoreButton.Name = "learnMoreButton";
            learnMoreButton.RichToolTip = null;
            learnMoreButton.Selected = false;
            learnMoreButton.Size = new System.Drawing.Size(153, 40);
            learnMoreButton.StyleName = "InformativeViewButton";
            learnMoreButton.TabIndex = 3;
            learnMoreButton.TabStop = false;
            learnMoreButton.Text = "See how Prilator works";
            learnMoreButton.ToolTip = null;
            learnMoreButton.UseVisualStyleBackColor = false;
            // 
            // usePrilatorButton
            // 
            usePrilatorButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            ((System.Windows.Forms.Control)usePrilatorButton).BackColor = Color.FromArgb(0, 255, 255, 255);
            usePrilatorButton.BackColorBegin = Color.Empty;
            usePrilatorButton.BackColorEnd = Color.Empty;
            usePrilatorButton.BaseColor = Color.Empty;
            usePrilatorButton.BorderColor = Color.Empty;
            usePrilatorButton.BorderWidth = 0;
            usePrilatorButton.CornerRadius = 0;
            usePrilatorButton.Cursor = System.Windows.Forms.Cursors.Hand;
            usePrilatorButton.Data = null;
            usePrilatorButton.DisplayName = null;
            usePrilatorButton.EnableGradient = false;
            usePrilatorButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            usePrilatorButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            usePrilatorButton.Font = new Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            usePrilatorButton.ForeColor = Color.FromArgb(255, 255, 255);
            usePrilatorButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            usePrilatorButton.HoveredBorderColor = Color.Empty;
            usePrilatorButton.HoveredBorderWidth = 0;
            usePrilatorButton.Location = new System.Drawing.Point(75, 358);
            usePrilatorButton.Margin = new System.Windows.Forms.Padding(0);
            usePrilatorButton.Name = "usePrilatorButton";
            usePrilatorButton.RichToolTip = null;
            usePrilatorButton.Selected = false;
            usePrilatorButton.Size = new System.Drawing.Size(153, 40);
            usePrilatorButton.StyleName = "InformativeViewButton";
            usePrilatorButton.TabIndex = 5;
            usePrilatorButton.TabStop = false;
            usePrilatorButton.Text = "Use Prilator now";
            usePrilatorButton.ToolTip = null;
            usePrilatorButton.UseVisualStyleBackColor = false;
            // 
            // currentMessageLabel
            // 
            currentMessageLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            currentMessageLabel.AutoEllipsis = true;
            currentMessageLabel.Cursor = System.Windows.Forms.Cursors.Default;
            currentMessageLabel.Ellipsis = true;
            currentMessageLabel.EmptyText = "";
            currentMessageLabel.EmptyTextColor = Color.Gray;
            currentMessageLabel.Font = new Font("Arial", 8.25F);
            currentMessageLabel.ForeColor = Color.FromArgb(119, 119, 119);
            currentMessageLabel.Location = new System.Drawing.Point(7, 723);
            currentMessageLabel.Name = "currentMessageLabel";
            currentMessageLabel.RangesToHighlight = null;
            currentMessageLabel.RichToolTip = null;
            currentMessageLabel.Size = new System.Drawing.Size(232, 14);
            currentMessageLabel.StyleName = "InformativeInfoLabel";
            currentMessageLabel.TabIndex = 2;
            currentMessageLabel.TextToHighlight = null;
            currentMessageLabel.ToolTip = null;
            currentMessageLabel.WrapText = false;
            // 
            // visitWebsiteButton
            // 
            visitWebsiteButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            ((System.Windows.Forms.Control)visitWebsiteButton).BackColor = Color.FromArgb(0, 255, 255, 255);
            visitWebsiteButton.BackColorBegin = Color.Empty;
            visitWebsiteButton.BackColorEnd = Color.Empty;
            visitWebsiteButton.BaseColor = Color.Empty;
            visitWebsiteButton.BorderColor = Color.Empty;
            visitWebsiteButton.BorderWidth = 0;
            visitWebsiteButton.CornerRadius = 0;
            visitWebsiteButton.Cursor = System.Windows.Forms.Cursors.Hand;
            visitWebsiteButton.Data = null;
            visitWebsiteButton.DisplayName = null;
            visitWebsiteButton.EnableGradient = false;
            visitWebsiteButton.FlatAppearance.BorderColor = Color.FromArgb(171, 217, 233);
            visitWebsiteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            visitWebsiteButton.Font = new Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            visitWebsiteButton.ForeColor = Color.FromArgb(255, 255, 255);
            visitWebsiteButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            visitWebsiteButton.HoveredBorderColor = Color.Empty;
            visitWebsiteButton.HoveredBorderWidth = 0;
            visitWebsiteButton.Location = new System.Drawing.Point(75, 293);
            visitWebsiteButton.Margin = new System.Windows.Forms.Padding(0);
            visitWebsiteButton.Name = "visitWebsiteButton";
            visitWebsiteButton.RichToolTip = null;
            visitWebsiteButton.Selected = false;
            visitWebsiteButton.Size = new System.Drawing.Size(153, 40);
            visitWebsiteButton.StyleName = "InformativeViewButton";
            visitWebsiteButton.TabIndex = 4;
            visitWebsiteButton.TabStop = false;
            visitWebsiteButton.Text = "Visit Prilator website";
            visitWebsiteButton.ToolTip = null;
            visitWebsiteButton.UseVisualStyleBackColor = false;
            // 
            // logoPictureBox
            // 
            logoPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            logoPictureBox.BackColor = Color.Transparent;
            logoPictureBox.BorderColor = Color.Empty;
            logoPictureBox.BorderWidth = 1;
            logoPictureBox.CenterHorizontally = true;
            logoPictureBox.CenterVertically = true;
            logoPictureBox.Location = new System.Drawing.Point(23, 86);
            logoPictureBox.Name = "logoPictureBox";
            logoPictureBox.RichToolTip = null;
            logoPictureBox.Size = new System.Drawing.Size(201, 41);
            logoPictureBox.StyleName = null;
            logoPictureBox.TabIndex = 6;
            logoPictureBox.TabStop = false;
            // 
            // learnMorePictureBox
            // 
            learnMorePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            learnMorePictureBox.BackColor = Color.Transparent;
            learnMorePictureBox.BorderColor = Color.Empty;
            learnMorePictureBox.BorderWidth = 1;
            learnMorePictureBox.Button = null;
            learnMorePictureBox.CenterHorizontally = true;
            learnMorePictureBox.CenterVertically = true;
            learnMorePictureBox.Location = new System.Drawing.Point(20, 216);
            learnMorePictureBox.Name = "learnMorePictureBox";
            learnMorePictureBox.RichToolTip = null;
            learnMorePictureBox.Size = new System.Drawing.Size(55, 55);
            learnMorePictureBox.StyleName = "ButtonPictureBox";
            learnMorePictureBox.TabIndex = 7;
            learnMorePictureBox.TabStop = false;
            // 
            // visitWebsitePictureBox
            // 
            visitWebsitePictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            visitWebsitePictureBox.BackColor = Color.Transparent;
            visitWebsitePictureBox.BorderColor = Color.Empty;
            visitWebsitePictureBox.BorderWidth = 1;
            visitWebsitePictureBox.Button = null;
            visitWebsitePictureBox.CenterHorizontally = true;
            visitWebsitePictureBox.CenterVertically = true;
            visitWebsitePictureBox.Location = new System.Drawing.Point(20, 281);
            visitWebsitePictureBox.Name = "visitWebsitePictureBox";
            visitWebsitePictureBox.RichToolTip = null;
            visitWebsitePictureBox.Size = new System.Drawing.Size(55, 55);
            visitWebsitePictureBox.StyleName = "ButtonPictureBox";
            visitWebsitePictureBox.TabIndex = 8;
            visitWebsitePictureBox.TabStop = false;
            // 
            // usePrilatorPictureBox
            // 
            usePrilatorPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            usePrilatorPictureBox.BackColor = Color.Transparent;
            usePrilatorPictureBox.BorderColor = Color.Empty;
            usePrilatorPictureBox.BorderWidth = 1;
            usePrilatorPictureBox.Button = null;
            usePrilatorPictureBox.CenterHorizontally = true;
            usePrilatorPictureBox.CenterVertically = true;
            usePrilatorPictureBox.Location = new System.Drawing.Point(20, 346);
            usePrilatorPictureBox.Name = "usePrilatorPictureBox";
            usePrilatorPictureBox.RichToolTip = null;
            usePrilatorPictureBox.Size = new System.Drawing.Size(55, 55);
            usePrilatorPictureBox.StyleName = "ButtonPictureBox";
            usePrilatorPictureBox.TabIndex = 9;
            usePrilatorPictureBox.TabStop = false;
            // 
            // labelLaunchingPrilator
            // 
            labelLaunchingPrilator.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            labelLaunchingPrilator.BackColor = Color.Transparent;
            labelLaunchingPrilator.Cursor = System.Windows.Forms.Cursors.Default;
            labelLaunchingPrilator.Ellipsis = true;
            labelLaunchingPrilator.EmptyText = "";
            labelLaunchingPrilator.EmptyTextColor = Color.Gray;
            labelLaunchingPrilator.Font = new Font("Arial", 8.25F);
            labelLaunchingPrilator.ForeColor = Color.FromArgb(119, 119, 119);
            labelLaunchingPrilator.Location = new System.Drawing.Point(7, 228);
            labelLaunchingPrilator.Name = "labelLaunchingPrilator";
            labelLaunchingPrilator.RangesToHighlight = null;
            labelLaunchingPrilator.RichToolTip = null;
            labelLaunchingPrilator.Size = new System.Drawing.Size(232, 30);
            labelLaunchingPrilator.StyleName = "InformativeInfoLabel";
            labelLaunchingPrilator.TabIndex = 10;
            labelLaunchingPrilator.Text = "Launching Prilator...";
            labelLaunchingPrilator.TextAlign = ContentAlignment.MiddleCenter;
            labelLaunchingPrilator.TextToHighlight = null;
            labelLaunchingPrilator.ToolTip = null;
            labelLaunchingPrilator.Visible = false;
            labelLaunchingPrilator.WrapText = true;
            // 
            // InformativeViewPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(labelLaunchingPrilator);
            Controls.Add(videoHost);
            Controls.Add(usePrilatorPictureBox);
            Controls.Add(visitWebsitePictureBox);
            Controls.Add(learnMorePictureBox);
            Controls.Add(logoPictureBox);
            Controls.Add(visitWebsiteButton);
            Controls.Add(currentMessageLabel);
            Controls.Add(statusLabel);
            Controls.Add(learnMoreButton);
            Controls.Add(usePrilatorButton);
            Name = "InformativeViewPanel";
            Size = new System.Drawing.Size(247, 752);
            StyleName = "InformativeViewVideo7";
            ((ISupportInitialize)logoPictureBox).EndInit();
            ((ISupportInitialize)learnMorePictureBox).EndInit();
            ((ISupportInitialize)visitWebsitePictureBox).EndInit();
            ((ISupportInitialize)usePrilatorPictureBox).EndInit();
            ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // The images are assigned again here, after the constructor's first call to SetImages.
            SetImages();
        }

        private void SetImages()
        {
            Bitmap backgrounImage = Assets.Assets.VideoLinkButtonBackground;
            Bitmap hoveredBorderImage = Assets.Assets.VideoLinkButtonBackgroundHovered;
            Bitmap pressedBorderImage = Assets.Assets.VideoLinkButtonBackgroundPressed;

            logoPictureBox.Image = Assets.Assets.PrilatorLogoFirstLaunch;
            // The plain background image is passed in both the first and last positions, and the
            // other two buttons follow the same pattern with their own images.
            learnMoreButton.SetFrameImages(backgrounImage, hoveredBorderImage, pressedBorderImage, backgrounImage);
            usePrilatorButton.SetFrameImages(Assets.Assets.StartPrilatorButtonBackground, Assets.Assets.StartPrilatorButtonBackgroundHovered, Assets.Assets.StartPrilatorButtonBackgroundPressed, Assets.Assets.StartPrilatorButtonBackground);
            visitWebsiteButton.SetFrameImages(Assets.Assets.WebLinkButtonBackground, Assets.Assets.WebLinkButtonBackgroundHovered, Assets.Assets.WebLinkButtonBackgroundPressed, Assets.Assets.WebLinkButtonBackground);

            learnMorePictureBox.Image = Assets.Assets.ViewVideoButtonPic;
            // Each picture box is linked to the button beside it through SetButton.
            learnMorePictureBox.SetButton(learnMoreButton);
            visitWebsitePictureBox.Image = Assets.Assets.GoLinkButtonPic;
            visitWebsitePictureBox.SetButton(visitWebsiteButton);
            usePrilatorPictureBox.Image = Assets.Assets.StartPrilatorButtonPic;
            usePrilatorPictureBox.SetButton(usePrilatorButton);
        }

        private void SubscribeToEvents()
        {
            // The wrapped delegate is kept in a field, because removing a handler with -= only
            // works with a delegate equal to the one that was added.
            _learnMoreClickedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnLearnMoreButtonClick).Invoke;
            learnMoreButton.Click += _learnMoreClickedHandler;

            _startUsingClickedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnStartUsingPrilatorButtonClick).Invoke;
            usePrilatorButton.Click += _startUsingClickedHandler;

            _viewWebsiteClickedHandler = GenericUtilities.EventHandler<object, EventArgs>(OnVisitWebsiteButtonClick).Invoke;
            visitWebsiteButton.Click += _viewWebsiteClickedHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // Each handler is removed only if it is set and is then nulled, so a second call does
            // nothing.
            if (_learnMoreClickedHandler != null)
            {
                learnMoreButton.Click -= _learnMoreClickedHandler;
                _learnMoreClickedHandler = null;
            }
            if (_startUsingClickedHandler != null)
            {
                usePrilatorButton.Click -= _startUsingClickedHandler;
                _startUsingClickedHandler = null;
            }
            if (_viewWebsiteClickedHandler != null)
            {
                visitWebsiteButton.Click -= _viewWebsiteClickedHandler;
                _viewWebsiteClickedHandler = null;
            }
        }

        private void OnVisitWebsiteButtonClick(object sender, EventArgs e)
        {
            WebUtilities.LaunchUrl(PrilatorWebsite);
        }

        private void DisposeImpl()
        {
            UnsubscribeFromEvents();
            if (_indexingItemController != null)
            {
                _indexingItemController.Dispose();
                _indexingItemController = null;
            }
            if (_backColorDelayTimer != null)
            {
                _backColorDelayTimer.Dispose();
                _backColorDelayTimer = null;
            }
        }

        /// <summary>
        /// Gets the path to the video source file
        /// </summary>
        public Uri VideoSource
        {
            get
            {
                // The path is built as the assembly's directory plus "\Resources" and then the
                // file name. For an assembly in C:\App, this gives a file URI for
                // C:\App\Resources\IntroVideo.wmv.
                string basePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string sourcePath = Path.Combine(basePath + @"\Resources", "IntroVideo.wmv");
                return new Uri(sourcePath);
            }
        }

        /// <summary>
        /// Gets or sets statusLabel's text
        /// </summary>
        public string Status
        {
            set { statusLabel.Text = value; }
            get { return statusLabel.Text; }
        }

        /// <summary>
        /// Handles the click event of learnMoreButton
        /// </summary>
        private void OnLearnMoreButtonClick(object sender, EventArgs e)
        {
            // Shown modeless, and a new dialog is created on every click.
            LearnMoreDialog dialog = new LearnMoreDialog();
            dialog.Show();
            dialog.BringToFront();
        }

        /// <summary>
        /// Handles the click event of usePrilatorButton
        /// </summary>
        private void OnStartUsingPrilatorButtonClick(object sender, EventArgs e)
        {
            LeaveView();
        }

        /// <summary>
        /// Executes first launch experience's logic
        /// </summary>
        public void ExecuteFirstLaunchExperience()
        {
            // Both the end and the failure handlers pause the timer and call HideVideo, so either
            // outcome leads to the options layout.
            videoPlayer.MediaPlayer.MediaEnded += GenericUtilities.EventHandler<object, RoutedEventArgs>(OnMediaPlayerMediaEnded).Invoke;
            videoPlayer.MediaPlayer.MediaFailed += GenericUtilities.EventHandler<object, ExceptionRoutedEventArgs>(OnMediaPlayerMediaFailed).Invoke;
            videoPlayer.MediaPlayer.Source = VideoSource;
            videoPlayer.MediaPlayer.Play();
            // The timer calls ChangeBackColor until that method pauses it.
            _backColorDelayTimer = new PeriodicTimer(ChangeBackColor, 300);
            _backColorDelayTimer.Resume();
        }

        private void OnMediaPlayerMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            _backColorDelayTimer.Pause();
            HideVideo();
        }

        private void OnMediaPlayerMediaEnded(object sender, RoutedEventArgs e)
        {
            _backColorDelayTimer.Pause();
            HideVideo();
        }

        private int _backgroundRefreshCount = 0;

        /// <summary>
        /// Change elementHost's background color to its snapshot's color
        /// </summary>
        private void ChangeBackColor()
        {
            // The timer callback may arrive off the UI thread, so the call is re-posted to the UI
            // thread and this pass returns.
            if (UiUtilities.InvokeRequired)
            {
                UiUtilities.Invoke(() => ChangeBackColor());
                return;
            }

            // The counter is never reset. On the fourth call the count becomes 4 and the timer is
            // paused, but that call still takes its sample, so one run samples four times.
            _backgroundRefreshCount += 1;
            if (_backgroundRefreshCount > 3)
            {
                _backColorDelayTimer.Pause();    
            }

            // The host is drawn to a bitmap the size of the host, and the pixel at (5, 5) near its
            // top-left corner is read. The bitmap is disposed once the pixel has been read.
            Bitmap snapshot = new Bitmap(videoHost.Width, videoHost.Height);
            Color pixelColor;
            using (snapshot)
            {
                videoHost.DrawToBitmap(snapshot, new Rectangle(0, 0, videoHost.Width, videoHost.Height));
                pixelColor = snapshot.GetPixel(5, 5);
            }

            // The colour is applied only if it is gray and differs from the current BackColor. It
            // is set on both the host and the panel, and OnStyleNameChanged is called afterwards.
            if (ColorIsInGrayRange(pixelColor) && pixelColor != BackColor)
            {
                videoHost.BackColor = pixelColor;
                BackColor = pixelColor;
                OnStyleNameChanged();
            }
        }

        /// <summary>
        /// Determines whether the specified color is a gray tone
        /// </summary>
        private bool ColorIsInGrayRange(Color color)
        {
            bool greaterThanMin = color.R > MinGrayColor && color.G > MinGrayColor && color.B > MinGrayColor;
            bool lesserThanMax = color.R < MaxGrayColor && color.G < MaxGrayColor && color.B < MaxGrayColor;
            return greaterThanMin && lesserThanMax;
        }

        /// <summary>
        /// Hide video and related controls
        /// </summary>
        private void HideVideo()
        {
            // Hides the video and both status labels and switches to the "InformativeViewOptions"
            // style.
            videoHost.Hide();
            statusLabel.Hide();
            currentMessageLabel.Hide();
            StyleName = "InformativeViewOptions";
        }

        private void OnFadeOutAnimationCompleted(object sender, EventArgs e)
        {
            videoHost.Hide();
        }

        private void LeaveView()
        {
            // The controls are swapped first, so the launching label is already visible when the
            // dispatcher is notified.
            PrepareToLauncPrilator();

            Context.EventDispatcher.NotifyFirstExperienceComplete();
        }

        private void PrepareToLauncPrilator()
        {
            // labelLaunchingPrilator sits at the same top position as learnMoreButton, so every
            // logo, picture box and button is hidden before the label is shown in their place.
            logoPictureBox.Hide();
            learnMorePictureBox.Hide();
            visitWebsitePictureBox.Hide();
            usePrilatorPictureBox.Hide();
            learnMoreButton.Hide();
            visitWebsiteButton.Hide();
            usePrilatorButton.Hide();

            labelLaunchingPrilator.Show();
        }
    }
}
