using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Commands.Feedback
{
    /// <summary>
    /// Reports the user's feedback on an item shown for another (the initiating) item, such as
    /// "unrelated", to the feedback controller.
    /// </summary>
    public class ReportFeedbackCommand : CommandBase
    {
        private readonly Item _initiatingItem;
        private readonly Item _item;
        private readonly FeedbackStatus _feedback;

        public ReportFeedbackCommand(Item initiatingItem, Item item, FeedbackStatus feedback, ApplicationContext context)
            : base(context)
        {
            _initiatingItem = initiatingItem;
            _item = item;
            _feedback = feedback;
        }

        /// <summary>
        /// Feedback needs two different indexed items.
        /// </summary>
        public static bool IsEnabled(Item initiatingItem, Item item)
        {
            return initiatingItem != null && item != null && initiatingItem.Node != null && item.Node != null &&
                   initiatingItem.Node.Id != item.Node.Id;
        }

        public override bool Enabled
        {
            get { return IsEnabled(_initiatingItem, _item); }
        }

        protected override void ExecuteInternal()
        {
            Context.FeedbackController.ReportFeedback(_initiatingItem.Node.Id, _item.Node.Id, _feedback);
        }
    }
}
