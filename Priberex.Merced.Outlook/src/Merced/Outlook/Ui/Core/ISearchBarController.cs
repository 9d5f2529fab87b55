/*
 * Declares a search-bar controller that runs a text search with arguments, searches for an item as
 * a message or an attachment, and exposes its host control.
 */
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;

using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public interface ISearchBarController
    {
        void Search(string text, SearchEventArgs arguments);
        
        Control Host { get; }
        void SearchAttachment(Item item, ViewActivatedEventArgs viewArgs);
        void SearchMessage(Item item, ViewActivatedEventArgs viewArgs);
    }
}
