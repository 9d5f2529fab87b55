/*
 * Feedback controller for a view panel. Thumbs up, thumbs down and reset each run a
 * ReportFeedbackCommand for the view's initiating and current items, with the matching status.
 * OnUpdateNeeded asks the FeedbackController for stored feedback on the current node pair. The
 * callback, run through UiUtilities.Invoke, applies the result only if the view still shows that
 * same pair, then sets the panel's visibility.
 */
using Priberex.Merced.Outlook.Commands.Feedback;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class ViewFeedbackController2 : IFeedbackController
    {
        private ViewPanel _view;
        private FeedbackPanel2 _feedbackPanel;

        public ViewFeedbackController2(ViewPanel view, FeedbackPanel2 feedbackPanel)
        {
            this._view = view;
            this._feedbackPanel = feedbackPanel;
        }

        public void OnThumbsUp()
        {
            // Argument order is initiating item, then current item. IsEnabled below takes them the
            // other way round.
            ReportFeedbackCommand command = new ReportFeedbackCommand(View.InitiatingItem, View.CurrentItem, FeedbackStatus.Positive, Context);
            command.Execute();
        }

        public void OnThumbsDown()
        {
            ReportFeedbackCommand command = new ReportFeedbackCommand(View.InitiatingItem, View.CurrentItem, FeedbackStatus.Negative, Context);
            command.Execute();
        }

        public void OnReset()
        {
            ReportFeedbackCommand command = new ReportFeedbackCommand(View.InitiatingItem, View.CurrentItem, FeedbackStatus.None, Context);
            command.Execute();
        }

        public void OnUpdateNeeded()
        {
            // Both nodes are needed to form the pair key; if either is missing, no request is sent
            // and the panel is left as is.
            if (View.InitiatingNode != null && View.CurrentNode != null)
            {
                FeedbackController.BeginGetFeedback(
                            View.InitiatingNode.Id, View.CurrentNode.Id, FeedbackCallback);
            }
        }

        private void FeedbackCallback(Priberex.Merced.Core.Identity initiatingNodeId, Priberex.Merced.Core.Identity relatedNodeId, FeedbackStatus feedback)
        {
            UiUtilities.Invoke((OutlookSideBarController.Handler)delegate
            {
                // Discards stale replies. If the user moved to another item while the request was
                // pending, the ids no longer match and nothing changes.
                if (View.InitiatingNode != null && View.CurrentNode != null
                    && View.InitiatingNode.Id == initiatingNodeId && View.CurrentNode.Id == relatedNodeId)
                {
                    switch (feedback)
                    {
                        // Only Negative touches Unrelated, setting it true. None and Positive
                        // leave whatever value the panel already has.
                        case FeedbackStatus.Negative:
                            _feedbackPanel.Unrelated = true;
                            break;
                        case FeedbackStatus.None:
                            break;
                        case FeedbackStatus.Positive:
                            break;
                    }

                    _feedbackPanel.Visible = ReportFeedbackCommand.IsEnabled(View.CurrentItem, View.InitiatingItem);
                }
            });
        }

        private ViewPanel View
        {
            get { return _view; }
        }

        /// <summary>
        /// Resolved through the view's sidebar controller on every access, not cached.
        /// </summary>
        private Priberex.Merced.Outlook.Core.ApplicationContext Context
        {
            get { return View.SideBarController.Context; }
        }

        private Priberex.Merced.Outlook.Core.FeedbackController FeedbackController
        {
            get { return Context.FeedbackController; }
        }
    }
}
