/*
 * Keeps a person view in the navigation history. Activating the entry navigates the side bar back
 * to that person. Compare treats two entries as the same only when both hold a person with a node
 * and the node ids are equal.
 */
namespace Priberex.Merced.Outlook.Ui.Views
{
    using System.Windows.Forms;

    using Priberex.Merced.Core;
    using Priberex.Merced.Core.Block;
    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Model;
    using Priberex.Merced.Outlook.Ui.Panels;
    using Priberex.Merced.Outlook.Utilities;
    using Priberex.Merced.Utilities;

    /// <summary>
    /// Temporary history implementation which should in the future be replaced by something more flexible like a generic history type.
    /// </summary>
    internal class PersonViewHistoryItem : ViewHistoryItem
    {
        private PersonItem _person;

        public PersonViewHistoryItem(ViewPanel view, PersonItem person)
            : base(view)
        {
            _person = person;
        }

        /// <summary>
        /// Goes through the view's side bar controller, so returning to this entry follows the same
        /// path as the first visit to the person.
        /// </summary>
        public override void ActivateView(ViewActivatedEventArgs arguments)
        {
            View.SideBarController.NavigateToPerson(Person, arguments);
        }

        public PersonItem Person
        {
            get { return _person; }
        }

        #region implemented abstract members of ViewHistoryItem

        public override string ToString()
        {
            return _person.ToString();
        }

        public override bool Compare(ViewHistoryItem viewToCompare)
        {
            var nodeId = (this.Person != null && this.Person.Node != null) ? this.Person.Node.Id : Identity.Empty;
            var viewToCompareId = (viewToCompare as PersonViewHistoryItem != null && (viewToCompare as PersonViewHistoryItem).Person != null && (viewToCompare as PersonViewHistoryItem).Person.Node != null) ? (viewToCompare as PersonViewHistoryItem).Person.Node.Id : Identity.Empty;
            // An empty id never matches. Entries whose person or node is missing never equal
            // anything, not even each other, and an entry of another history type gets the empty
            // id and so never matches either.
            return !nodeId.IsEmpty && nodeId == viewToCompareId;
        }
        #endregion
    }
}
