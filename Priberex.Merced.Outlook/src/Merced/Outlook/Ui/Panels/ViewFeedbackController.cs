/*
 * Connects thumbs up/down feedback to a folder view panel. A thumbs up or down reports the rating
 * for the view's initiating and current node ids to the context's FeedbackController, then marks
 * the view's current item. OnUpdateNeeded asks for the stored rating asynchronously. The callback
 * sets the feedback panel's buttons on the UI thread, but only if the view still shows the same
 * pair of nodes.
 */
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Ui.Panels
{   
    /// <summary>
    /// Controls the interaction between thumbs up/down
    /// and folder view
    /// </summary>
    public class ViewFeedbackController : IFeedbackController
    {
        #region Data
        private Views.ViewPanel _view;
        private FeedbackPanel _feedbackPanel;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewFeedbackController(Views.ViewPanel view, FeedbackPanel _feedbackPanel)
        {
            _view = view;
            this._feedbackPanel = _feedbackPanel;
        }
        #endregion

        #region IFeedbackController Members

        public void OnThumbsUp()
        {
            // A missing node is reported as Identity.Empty instead of skipping the report, so the
            // rating is still sent when the view lacks either node.
            Identity initiatingNodeId = _view.InitiatingNode != null ? _view.InitiatingNode.Id : Identity.Empty;
            Identity relatedNodeId = _view.CurrentNode != null ? _view.CurrentNode.Id : Identity.Empty;
            FeedbackController.ReportFeedback(initiatingNodeId, relatedNodeId, FeedbackStatus.Positive);

            // The item's own status is changed only when an item is shown; the report above is
            // sent either way.
            if (View.CurrentItem != null)
            {
                View.CurrentItem.ChangeFeedbackStatus(FeedbackStatus.Positive);
            }
        }

        public void OnThumbsDown()
        {
            Identity initiatingNodeId = _view.InitiatingNode != null ? _view.InitiatingNode.Id : Identity.Empty;
            Identity relatedNodeId = _view.CurrentNode != null ? _view.CurrentNode.Id : Identity.Empty;
            FeedbackController.ReportFeedback(initiatingNodeId, relatedNodeId, FeedbackStatus.Negative);

            if (View.CurrentItem != null)
            {
                View.CurrentItem.ChangeFeedbackStatus(FeedbackStatus.Negative);
            }
        }

        public void OnUpdateNeeded()
        {
            // No request is made unless both nodes exist, since the lookup needs both ids.
            if (View.InitiatingNode != null && View.CurrentNode != null)
            {
                FeedbackController.BeginGetFeedback(_view.InitiatingNode.Id,
                                                    _view.CurrentNode.Id,
                                                    FeedbackCallback);
            }
        }

        void FeedbackCallback(Identity initiatingNodeId, Identity relatedNodeId, FeedbackStatus feedback)
        {
            Utilities.UiUtilities.Invoke((Ui.Core.OutlookSideBarController.Handler)(() =>
            {
                // The lookup is asynchronous and the view may have moved on, so comparing the
                // returned ids with the view's present pair drops stale answers.
                if (_view.InitiatingNode != null && _view.CurrentNode != null &&
                    _view.InitiatingNode.Id == initiatingNodeId &&
                    _view.CurrentNode.Id == relatedNodeId)
                {
                    switch (feedback)
                    {
                        // None leaves both buttons as they are; nothing here clears an earlier
                        // thumb.
                        case Model.FeedbackStatus.None:
                            break;
                        case Model.FeedbackStatus.Positive:
                            _feedbackPanel.ThumbsUp = true;
                            break;
                        case Model.FeedbackStatus.Negative:
                            _feedbackPanel.ThumbsDown = true;
                            break;
                    }
                }
            }));
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Returns the feedback controller
        /// </summary>
        private FeedbackController FeedbackController
        {
            // This is resolved on each access through the view's side bar controller context, so
            // it follows whatever the view currently holds.
            get { return _view.SideBarController.Context.FeedbackController; }
        }

        /// <summary>
        /// Returns the view
        /// </summary>
        private Views.ViewPanel View
        {
            get { return _view; }
        }
        #endregion
    }
}
