using System;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using OutlookStandIn;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Core;
using Xunit;

namespace Priberex.Tests.Sidebar
{
    /// <summary>
    /// With Inspector.EnableSidebar on, an opened mail's window has the sidebar in its task pane.
    /// </summary>
    public partial class SidebarTest
    {
        [Fact]
        public void AnOpenedMailsWindowShowsItsMessageViewAndClosingItLeavesTheExplorersSidebar()
        {
            // The item window is built asynchronously after NewInspector, so the next check waits
            // through WaitFor rather than asserting at once.
            _sidebar.Open("Inbox", "Bridge survey schedule");
            Assert.True(_sidebar.ItemWindowShows("Bridge survey schedule", "Carla Diaz", "RE: Bridge survey schedule"));
            Assert.True(_sidebar.ItemWindowExpanded());

            // Closing and waiting for the wrapper to go first means the following Select is
            // answered by the explorer's sidebar, not the item window's controller.
            _sidebar.CloseItemWindow();
            _sidebar.Select("Inbox", "Site photos");
            Assert.True(_sidebar.Shows("Site photos", "Carla Diaz", "site-photo.png"));
        }

        public partial class Probe
        {
            private static OutlookInspectorUiController ItemWindowController
            {
                get
                {
                    // Only the first inspector wrapper is read, so the helpers assume at most one
                    // item window is open; with none open the property yields null, which
                    // ItemWindowShows checks for.
                    InspectorWrapper wrapper = MercedAddIn.Context.UiManager.InspectorWrappers.FirstOrDefault();
                    return wrapper != null ? wrapper.Controller : null;
                }
            }

            /// <summary>
            /// An opened item gets its window, as in OutlookStandIn.exe.
            /// </summary>
            private void ShowItemWindows()
            {
                // BeginInvoke runs the form creation on _window's thread after the event handler
                // returns; the form is stored under its inspector and removed again when it
                // closes, so the map holds only open windows.
                _application.Inspectors.NewInspector += inspector => _window.BeginInvoke((Action)(() =>
                {
                    var itemWindow = new InspectorForm(inspector);
                    _taskPanes.Windows[inspector] = itemWindow;
                    itemWindow.FormClosed += (sender, e) => _taskPanes.Windows.Remove(inspector);
                    // Showing the form as owned by _window is what lets CloseItemWindow find it
                    // among _window.OwnedForms.
                    itemWindow.Show(_window);
                }));
            }

            /// <summary>
            /// Opens the mail in its own window, as a double-click in the explorer does.
            /// </summary>
            public void Open(string folderName, string subject)
            {
                // The mail is fetched again from the session by its EntryID before Display(false),
                // which is non-modal, so this returns while the window is still opening.
                OnUi(() => ((MailItem)_application.Session.GetItemFromID(Mail(folderName, subject).EntryID)).Display(false));
            }

            /// <summary>
            /// Waits until the item window's sidebar shows the mail with the given names among its lists.
            /// </summary>
            public bool ItemWindowShows(string subject, params string[] names)
            {
                // Holds only when the current item is a MessageItem with the given subject and
                // every name appears among the list entries, comparing message entries by subject
                // and others by ToString; WaitFor retries until it holds.
                return WaitFor(() => OnUi(() => ItemWindowController != null && ItemWindowController.ActiveView.CurrentItem is MessageItem
                    && ((MessageItem)ItemWindowController.ActiveView.CurrentItem).Subject == subject
                    && names.All(ListItems(ItemWindowController.ActiveView).Select(item => item is MessageItem ? ((MessageItem)item).Subject : item.ToString()).Contains)));
            }

            public bool ItemWindowExpanded()
            {
                return OnUi(() => ItemWindowController.SideBar.Visible && ItemWindowController.Expanded);
            }

            public void CloseItemWindow()
            {
                // Assumes the item window is the first form owned by _window; the wait then
                // confirms the add-in has dropped its wrapper.
                OnUi(() => _window.OwnedForms.First().Close());
                Assert.True(WaitFor(() => OnUi(() => !MercedAddIn.Context.UiManager.InspectorWrappers.Any())));
            }
        }
    }
}
