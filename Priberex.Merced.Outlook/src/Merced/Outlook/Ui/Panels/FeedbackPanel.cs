/*
 * Shows a pair of vote buttons and keeps an up/down vote where only one side is set by a click. A
 * click sets one flag, clears the other, redraws the buttons and then notifies the controller if
 * one is assigned. Every state setter redraws through UpdateVotingControls, and the buttons stay
 * hidden unless voting is enabled.
 */
using System;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class FeedbackPanel : UserControl
    {
        private IFeedbackController _controller;
        private bool _enableVoting;
        private bool _thumbsUp;
        private bool _thumbsDown;

        public FeedbackPanel()
        {
            InitializeComponent();
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            buttonThumbsDown.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnThumbsDown).Invoke);
            buttonThumbsUp.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnThumbsUp).Invoke);
        }

        public void ClearControl()
        {
            // Clears both votes but leaves EnableVoting unchanged.
            _thumbsUp = false;
            _thumbsDown = false;

            UpdateVotingControls();
        }

        public IFeedbackController Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        public bool EnableVoting
        {
            get { return _enableVoting; }
            set
            {
                // The value is only stored when the add-in context exists and its debug UI option
                // is on; otherwise the assignment is ignored and EnableVoting keeps its previous
                // value.
                bool debug = MercedAddIn.Context != null && MercedAddIn.Context.OptionsManager.EnableDebugUi;

                if (debug)
                {
                    _enableVoting = value;
                    UpdateVotingControls();
                }
            }
        }

        public bool ThumbsUp
        {
            get { return _thumbsUp; }
            set { _thumbsUp = value; UpdateVotingControls(); }
        }

        public bool ThumbsDown
        {
            get { return _thumbsDown; }
            set { _thumbsDown = value; UpdateVotingControls(); }
        }

        private void OnThumbsUp(object sender, EventArgs e)
        {
            // Both flags are updated before the controller is notified, and each property setter
            // redraws the buttons on its own.
            ThumbsUp = true;
            ThumbsDown = false;

            if (Controller != null) { Controller.OnThumbsUp(); }
        }

        private void OnThumbsDown(object sender, EventArgs e)
        {
            ThumbsUp = false;
            ThumbsDown = true;

            if (Controller != null) { Controller.OnThumbsDown(); }
        }

        private void UpdateVotingControls()
        {
            buttonThumbsUp.Visible = EnableVoting;
            buttonThumbsDown.Visible = EnableVoting;

            // Selection is only copied while voting is enabled; a vote set while disabled is kept
            // and shown once EnableVoting becomes true, because its setter calls this method.
            if (EnableVoting)
            {
                buttonThumbsUp.Selected = ThumbsUp;
                buttonThumbsDown.Selected = ThumbsDown;
            }
        }
    }
}
