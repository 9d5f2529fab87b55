/*
 * Keeps a topic view in the navigation history; activating the entry navigates back to the topic,
 * and two topic entries are the same when their topics' node ids are equal.
 */
namespace Priberex.Merced.Outlook.Ui.Views
{
    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Model;

    /// <summary>
    /// Temporary history implementation which should in the future be replaced by something more flexible like a generic history type.
    /// </summary>
    internal class TopicViewHistoryItem : ViewHistoryItem
    {
        private TopicItem _topic;

        public TopicViewHistoryItem(ViewPanel view, TopicItem topic)
            : base(view)
        {
            _topic = topic;
        }

        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            View.SideBarController.NavigateToTopic(Topic, arguments);
        }

        public TopicItem Topic
        {
            get { return _topic; }
        }
        #region implemented abstract members of ViewHistoryItem

        public override string ToString()
        {
            return _topic.ToString();
        }

        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            // Any other kind of history entry is never equal. For two topic entries, the
            // comparison reads both topics' nodes directly, with no null checks.
            return viewToCompare is TopicViewHistoryItem && (viewToCompare as TopicViewHistoryItem).Topic.Node.Id == Topic.Node.Id;
        }
        #endregion
    }
}
