/*
 * Shows a dialog that plays a fixed network video in a WPF VideoPlayer hosted through an
 * ElementHost. On load, MediaFailed is hooked before Source is set and playback starts, so a
 * failure to open the video is caught. On failure the hidden status label is brought in front of
 * the host and shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Views;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    public class LearnMoreDialog : DialogBase
    {
        private IContainer components;
        private ElementHost videoHost;
        private LabelEx videoStatusLabel;
        private VideoPlayer videoPlayer;

        Uri VideoSource = new Uri("http://support.example/LearnMore.wmv");

        public LearnMoreDialog()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowVideo();
        }

        private void ShowVideo()
        {
            videoHost.Show();

            videoPlayer.MediaPlayer.MediaFailed += OnMediaPlayerMediaFailed;
            
            videoPlayer.MediaPlayer.Source = VideoSource;
            videoPlayer.MediaPlayer.Play();
        }

        private void OnMediaPlayerMediaFailed(object sender, System.Windows.ExceptionRoutedEventArgs e)
        {
            videoStatusLabel.BringToFront();
            videoStatusLabel.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The host and the status label both fill the client area; the label starts hidden and
        /// only the MediaFailed handler makes it visible.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            videoHost = new ElementHost();
            videoPlayer = new VideoPlayer();
            videoStatusLabel = new LabelEx(components);
            SuspendLayout();

            videoHost.BackColor = Color.White;
            videoHost.Dock = DockStyle.Fill;
            videoHost.Location = new Point(0, 0);
            videoHost.Name = "videoHost";
            videoHost.Size = new Size(644, 497);
            videoHost.TabIndex = 0;
            videoHost.Child = videoPlayer;

            videoStatusLabel.Dock = DockStyle.Fill;
            videoStatusLabel.Ellipsis = true;
            videoStatusLabel.EmptyText = "";
            videoStatusLabel.EmptyTextColor = Color.Gray;
            videoStatusLabel.Location = new Point(0, 0);
            videoStatusLabel.Name = "videoStatusLabel";
            videoStatusLabel.RangesToHighlight = null;
            videoStatusLabel.RichToolTip = null;
            videoStatusLabel.Size = new Size(644, 497);
            videoStatusLabel.StyleName = "LearnMoreDialogLabel";
            videoStatusLabel.TabIndex = 1;
            videoStatusLabel.Text = "The network video cannot be found.";
            videoStatusLabel.TextAlign = ContentAlignment.MiddleCenter;
            videoStatusLabel.TextToHighlight = null;
            videoStatusLabel.ToolTip = null;
            videoStatusLabel.Visible = false;
            videoStatusLabel.WrapText = true;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(644, 497);
            Controls.Add(videoHost);
            Controls.Add(videoStatusLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "LearnMoreDialog";
            Text = "See how Prilator works";
            ResumeLayout(false);
        }
    }
}
