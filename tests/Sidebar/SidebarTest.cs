using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using OutlookMailbox;
using OutlookStandIn;
using Priberex.Merced.CommonShell;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Views;
using Xunit;

namespace Priberex.Tests.Sidebar
{
    /// <summary>
    /// Starts the add-in once in the Outlook stand-in on the sample mailbox (its own AppDomain),
    /// waits for the index, and drives the explorer's sidebar as the user does.
    /// </summary>
    public partial class SidebarTest : IClassFixture<SidebarTest.StartedAddIn>
    {
        private readonly Probe _sidebar;

        public SidebarTest(StartedAddIn startedAddIn)
        {
            _sidebar = startedAddIn.AddIn;
        }

        [Fact]
        public void SelectingAMailShowsItsPeopleAttachmentAndConversation()
        {
            _sidebar.Select("Inbox", "Bridge survey schedule");
            Assert.True(_sidebar.Shows("Bridge survey schedule", "Carla Diaz", "RE: Bridge survey schedule"));

            // Of the sample's attachments only the picture's kind is indexed by default.
            _sidebar.Select("Inbox", "Site photos");
            Assert.True(_sidebar.Shows("Site photos", "Carla Diaz", "site-photo.png"));
            Assert.Equal("DocumentViewPanel", _sidebar.ActiveView());
        }

        [Fact]
        public void ASearchShowsMatchingMessagesAndAttachmentsAndBackReturnsToTheMail()
        {
            _sidebar.Select("Inbox", "Site photos");
            Assert.True(_sidebar.Shows("Site photos", "Carla Diaz"));

            Assert.True(_sidebar.Search("photo", "Site photos", "site-photo.png"));
            Assert.Equal("SearchViewPanel", _sidebar.ActiveView());
            Assert.True(_sidebar.Search("Carla", "Carla Diaz"));

            _sidebar.Back();
            Assert.True(_sidebar.WaitForView("DocumentViewPanel", "Carla Diaz"));
            Assert.Equal("Site photos", _sidebar.CurrentItem());
        }

        [Fact]
        public void AnEmptySearchEmptiesTheSearchViewAndAMailOutsideTheIndexGetsTheNotIndexedView()
        {
            Assert.True(_sidebar.Search("survey", "Bridge survey schedule"));
            Assert.True(_sidebar.Search("", new string[0]));
            Assert.Empty(_sidebar.ShownItems());

            _sidebar.Select("Deleted Items", _sidebar.AddMail("Deleted Items", "Old notice"));
            Assert.True(_sidebar.WaitForView("NotIndexedViewPanel"));
            _sidebar.Select(null, null);
            Assert.True(_sidebar.WaitForView("EmptyViewPanel"));
        }

        /// <summary>
        /// With the debug UI on, the search pad's entities carry their kind and weight in their
        /// tool tips.
        /// </summary>
        [Fact]
        public void AMailDroppedOnTheSearchBarShowsItsEntitiesUnderTheDebugUi()
        {
            _sidebar.Select("Projects", "Budget review 2024");
            Assert.True(_sidebar.Shows("Budget review 2024"));

            Assert.True(_sidebar.DropShowsEntities("IBM", "climate change"));
        }

        [Fact]
        public void HoveringAPersonShowsThePersonPreview()
        {
            _sidebar.Select("Inbox", "Bridge survey schedule");
            Assert.True(_sidebar.Shows("Bridge survey schedule", "Carla Diaz"));

            Assert.True(_sidebar.Preview("Carla Diaz"));
        }

        public sealed class StartedAddIn : StandInFixture<Probe>
        {
            public StartedAddIn()
                : base("sidebar")
            {
            }
        }

        /// <summary>
        /// Plays Outlook with a fresh profile (so a fresh index), the first launch done, the debug
        /// UI on, no update check and its ribbon shown; every look at the sidebar runs on its UI thread.
        /// </summary>
        public partial class Probe : StandInProbe, IStartable
        {
            protected static OutlookSideBarController Controller
            {
                get { return MercedAddIn.Context.UiManager.ExplorerWrappers.First().SideBarController; }
            }

            /// <summary>
            /// The debug UI (the Debug menu) is on for the sidebar's own tests; it changes the views.
            /// </summary>
            protected virtual int DebugUi
            {
                get { return 1; }
            }

            public void Start(string mailboxPath)
            {
                StartOutlook(Mailbox.Load(mailboxPath), "sidebar", new Dictionary<string, object> { { "Startup.IsFirstLaunch", "False" }, { "_Debug.EnableDebugUi", DebugUi }, { "Updates.Enabled", 0 }, { "Inspector.EnableSidebar", 1 } },
                    () => { _window.ShowRibbon(new RibbonBar(_host, _host.GetCustomUI("Microsoft.Outlook.Explorer"))); ShowItemWindows(); });
                Assert.True(WaitFor(() => MercedAddIn.Context.InitializationManager.InitializationComplete && !MercedAddIn.Context.OutlookCrawler.IsCrawling
                    && MercedAddIn.Context.UiManager.ExplorerWrappers.Any(wrapper => wrapper.SideBarController != null)));
            }

            /// <summary>
            /// Selects the mail in the explorer (nothing with a null subject).
            /// </summary>
            public void Select(string folderName, string subject)
            {
                OnUi(() =>
                {
                    _explorer.ClearSelection();
                    if (subject != null)
                        _explorer.AddToSelection(_application.Session.GetItemFromID(Mail(folderName, subject).EntryID));
                });
            }

            /// <summary>
            /// Waits until the sidebar shows the mail with the given names among its lists.
            /// </summary>
            public bool Shows(string subject, params string[] names)
            {
                return WaitFor(() => OnUi(() => CurrentItem() == subject && names.All(ShownItems().Contains)));
            }

            /// <summary>
            /// Types the text into the sidebar's search bar and waits for the search view's lists.
            /// </summary>
            public bool Search(string text, params string[] names)
            {
                OnUi(() => Controller.SideBar.SearchBar.SearchText = text);
                return WaitFor(() => OnUi(() => names.All(ShownItems().Contains)));
            }

            public void Back()
            {
                OnUi(() => Controller.NavigateBack(new ViewActivatedEventArgs { Source = this, SourceType = EventSourceType.ActionClick, ActivatedManually = true, Backwards = true }));
            }

            /// <summary>
            /// As the lists do when the pointer rests on an item: the item shows its preview.
            /// </summary>
            public bool Preview(string name)
            {
                OnUi(() =>
                {
                    Item item = ListItems(Controller.ActiveView).First(listItem => listItem.ToString() == name);
                    item.ShowPreview(Controller, new ActivatePreviewArguments { Location = Controller.SideBar.PointToScreen(System.Drawing.Point.Empty) });
                });
                return WaitFor(() => OnUi(() => Controller.SideBar.Preview.Visible && Controller.SideBar.Preview.ActiveView is PersonPreviewPanel
                    && Controller.SideBar.Preview.ActiveView.CurrentItem.ToString() == name));
            }

            public bool WaitForView(string viewType, params string[] names)
            {
                return WaitFor(() => OnUi(() => ActiveView() == viewType && names.All(ShownItems().Contains)));
            }

            public string ActiveView()
            {
                return OnUi(() => Controller.ActiveView.GetType().Name);
            }

            public string CurrentItem()
            {
                return OnUi(() => Controller.ActiveView.CurrentItem is MessageItem ? ((MessageItem)Controller.ActiveView.CurrentItem).Subject : null);
            }

            public string[] ShownItems()
            {
                return OnUi(() => ListItems(Controller.ActiveView).Select(item => item is MessageItem ? ((MessageItem)item).Subject : item.ToString()).ToArray());
            }

            public string AddMail(string folderName, string subject)
            {
                Folder(folderName).Add(new MailboxItem(_mailbox, "IPM.Note")
                {
                    Subject = subject,
                    Body = "This notice is out of date.",
                    SenderName = "Dev Patel",
                    SenderEmailAddress = "dev.patel@example.com",
                    SentOn = DateTime.Now,
                    ReceivedTime = DateTime.Now
                });
                return subject;
            }

            /// <summary>
            /// Drops the shown mail on the search bar; true once the search pad shows the entities,
            /// with no error alert.
            /// </summary>
            public bool DropShowsEntities(params string[] entities)
            {
                OnUi(() => SideBarPanel.DismissErrorAlerts(false));
                DropOnSearchBar(OnUi(() => Controller.ActiveView.CurrentItem));
                return WaitFor(() => OnUi(() => entities.All(Texts(Controller.SideBar.SearchPad).Contains)))
                    && OnUi(() => !Controller.SideBar.ErrorAlertPanel.Visible);
            }

            protected void DropOnSearchBar(Item item)
            {
                OnUi(() => Controller.SideBar.SearchBar.SearchItem(new DataObject(typeof(Item).ToString(), item)));
            }

            protected static string[] Texts(Control control)
            {
                return control.Controls.Cast<Control>().Where(child => child.Visible)
                    .SelectMany(child => Texts(child).Concat(new[] { child.Text })).ToArray();
            }

            protected static IEnumerable<Item> ListItems(Control control)
            {
                var listView = control as ListView;
                var items = listView != null ? listView.Items.OfType<ListViewItemEx>().Select(listItem => listItem.Item) : Enumerable.Empty<Item>();
                return items.Concat(control.Controls.Cast<Control>().SelectMany(ListItems));
            }

            private MailboxItem Mail(string folderName, string subject)
            {
                return Folder(folderName).Items.First(item => item.Subject == subject);
            }
        }
    }
}
