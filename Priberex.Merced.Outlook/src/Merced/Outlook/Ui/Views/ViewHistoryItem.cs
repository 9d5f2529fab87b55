using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// One entry of the view history: the view it was made from, how to bring it back, its name
    /// (the back button's tool tip) and whether another entry stands for the same place.
    /// </summary>
    public abstract class ViewHistoryItem
    {
        private readonly ViewPanel _view;

        protected ViewHistoryItem(ViewPanel view)
        {
            _view = view;
        }

        /// <summary>
        /// The view the entry was made from; its SideBarController navigates back to the entry.
        /// </summary>
        public ViewPanel View
        {
            get { return _view; }
        }

        public abstract void ActivateView(ViewActivatedEventArgs arguments);

        public abstract override string ToString();

        public abstract bool Compare(ViewHistoryItem viewToCompare);
    }
}
