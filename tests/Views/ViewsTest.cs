using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Tests.Sidebar;
using Xunit;

namespace Priberex.Tests.Views
{
    /// <summary>
    /// Starts the add-in once in the Outlook stand-in on the sample mailbox and opens the
    /// sidebar's views from the items in its lists, as a click on an item does.
    /// </summary>
    public class ViewsTest : IClassFixture<ViewsTest.StartedAddIn>
    {
        private const string Link = "http://www.harbourton.example/council/budget-2024";
        private readonly ViewsProbe _sidebar;

        public ViewsTest(StartedAddIn startedAddIn)
        {
            _sidebar = startedAddIn.AddIn;
        }

        /// <summary>
        /// A person (with a list that has nothing to show), their text attachment and the
        /// conversation, whose attachments panel takes the conversation's attachments.
        /// </summary>
        [Fact]
        public void APersonTheirTextAttachmentAndTheirConversationOpenWithTheirPanelsFilled()
        {
            Assert.True(_sidebar.ShowMail("Inbox", "Bridge survey schedule"));

            Assert.True(_sidebar.Open("Bob Stone", "PersonViewPanel", new[] { "Bridge survey schedule", "survey-notes.txt" },
                "Bob Stone", "bob.stone@example.com", "No exchanged links"));
            Assert.True(_sidebar.Open("survey-notes.txt", "AttachmentViewPanel", new[] { "Bridge survey schedule" },
                "survey-notes.txt", "274 bytes", "Bob Stone"));

            _sidebar.Back();
            Assert.True(_sidebar.WaitForView("PersonViewPanel", "survey-notes.txt"));
            Assert.True(_sidebar.Open("Bridge survey schedule", "ConversationViewPanel",
                new[] { "Ann Lee", "Carla Diaz", "Bob Stone", "RE: Bridge survey schedule", "survey-notes.txt" },
                "Bridge survey schedule", "3 emails, 3 people"));
        }

        [Fact]
        public void AnImageAttachmentOpensWithItsPicture()
        {
            Assert.True(_sidebar.ShowMail("Inbox", "Site photos"));

            Assert.True(_sidebar.Open("site-photo.png", "AttachmentViewPanel", new[] { "Site photos" }, "site-photo.png", "Carla Diaz"));
            Assert.True(_sidebar.ShowsPicture());
        }

        /// <summary>
        /// The dashboard lists what the index holds; its organisation (people from its mail
        /// domain; a cc of a received mail is no exchange, so the other lists show their empty
        /// state), its topic and the link's preview open.
        /// </summary>
        [Fact]
        public void TheDashboardListsTheIndexAndOpensItsOrganizationTopicAndLink()
        {
            Assert.True(_sidebar.Dashboard("Carla Diaz", "Dev Patel", "IBM", "climate change", Link, "site-photo.png", "survey-notes.txt"));

            Assert.True(_sidebar.Open("IBM", "OrganizationViewPanel", new[] { "Erin Walsh" }, "IBM", "No exchanged conversations", "No exchanged attachments"));
            Assert.True(_sidebar.Dashboard("climate change"));
            Assert.True(_sidebar.Open("climate change", "TopicViewPanel", new[] { "Budget review 2024" }, "climate change"));
            Assert.True(_sidebar.Dashboard(Link));
            Assert.True(_sidebar.PreviewLink(Link));
        }

        /// <summary>
        /// A mail dropped on the search bar: the search pad shows the mail and its entities, the
        /// view the messages sharing them, the box the mail's name until another view comes. A
        /// search result dropped after that does the same, and Back shows the results with their
        /// query in the box.
        /// </summary>
        [Fact]
        public void AMailDroppedOnTheSearchBarFillsTheSearchPadAndItsRelatedMessages()
        {
            Assert.True(_sidebar.ShowMail("Projects", "Budget review 2024"));

            Assert.True(_sidebar.Drop("Budget review 2024", "IBM", "climate change"));
            Assert.True(_sidebar.ShowMail("Inbox", "Bridge survey schedule"));
            Assert.Equal("", _sidebar.SearchBoxText());

            Assert.True(_sidebar.Search("Microsoft", "Budget review 2024"));
            Assert.True(_sidebar.DropResult("Budget review 2024", "IBM", "climate change"));

            _sidebar.Back();
            Assert.True(_sidebar.WaitForView("SearchViewPanel", "Budget review 2024"));
            Assert.Equal("Microsoft", _sidebar.SearchBoxText());
        }

        /// <summary>
        /// A drag leaving a list upwards moves the pointer above it (Mono's ListView.HitTest throws
        /// there): no error is reported.
        /// </summary>
        [Fact]
        public void APointerMovedAboveAListReportsNoError()
        {
            Assert.True(_sidebar.ShowMail("Inbox", "Bridge survey schedule"));

            Assert.True(_sidebar.MoveAboveList());
        }

        /// <summary>
        /// A panel disposed while its header buttons show (its view gone under the pointer): no
        /// error is reported.
        /// </summary>
        [Fact]
        public void APanelDisposedWhileItsHeaderIsHoveredReportsNoError()
        {
            Assert.True(_sidebar.DisposeHoveredPanel());
        }

        public sealed class StartedAddIn : StandInFixture<ViewsProbe>
        {
            public StartedAddIn()
                : base("views")
            {
            }
        }

        /// <summary>
        /// The sidebar probe, with the clicks that open views and the looks at their panels.
        /// </summary>
        public class ViewsProbe : SidebarTest.Probe
        {
            protected override int DebugUi
            {
                get { return 0; }
            }

            private static ViewActivatedEventArgs Click
            {
                get { return new ViewActivatedEventArgs { Source = Controller, SourceType = EventSourceType.ItemClick, ActivatedManually = true }; }
            }

            /// <summary>
            /// Selects the mail afresh (another first, so the same mail again is a new selection).
            /// </summary>
            public bool ShowMail(string folderName, string subject)
            {
                string other = subject == "Site photos" ? "Lunch on Friday?" : "Site photos";
                Select("Inbox", other);
                if (!Shows(other))
                    return false;
                Select(folderName, subject);
                return Shows(subject);
            }

            /// <summary>
            /// Clicks the item of the active view's lists, then waits for the view with the items
            /// in its lists and the texts on its panels.
            /// </summary>
            public bool Open(string name, string viewType, string[] items, params string[] texts)
            {
                Item clicked = null;
                if (!WaitFor(() => (clicked = OnUi(() => ListItems(Controller.ActiveView).FirstOrDefault(item => item.ToString() == name))) != null))
                    return false;
                OnUi(() => clicked.Navigate(Controller, Click));
                return WaitFor(() => OnUi(() => ActiveView() == viewType && Controller.ActiveView.CurrentItem.ToString() == name
                    && items.All(ShownItems().Contains) && texts.All(Texts(Controller.ActiveView).Contains)));
            }

            /// <summary>
            /// Opens the dashboard until it lists the items: it is filled from the index, whose
            /// weights settle a little after the crawl; as the user does, it is opened again.
            /// </summary>
            public bool Dashboard(params string[] items)
            {
                return WaitFor(() =>
                {
                    OnUi(() => Controller.NavigateToDashboard(Click));
                    return WaitFor(() => items.All(ShownItems().Contains), 5000);
                });
            }

            public bool ShowsPicture()
            {
                return WaitFor(() => OnUi(() => Controller.ActiveView.Controls.OfType<ImagePreviewPanel>()
                    .Any(panel => panel.Controls.OfType<PictureBox>().Any(box => box.Image != null && box.Image.Width > 16))));
            }

            public bool PreviewLink(string link)
            {
                OnUi(() => ListItems(Controller.ActiveView).First(item => item.ToString() == link)
                    .ShowPreview(Controller, new ActivatePreviewArguments { Location = Controller.SideBar.PointToScreen(System.Drawing.Point.Empty) }));
                return WaitFor(() => OnUi(() => Controller.SideBar.Preview.Visible && Controller.SideBar.Preview.ActiveView.GetType().Name == "LinkPreviewPanel"
                    && Controller.SideBar.Preview.ActiveView.CurrentItem.ToString() == link));
            }

            /// <summary>
            /// Drops the shown mail on the search bar; waits for its related messages loaded, the
            /// mail's name in the box and the mail and its entities in the search pad.
            /// </summary>
            public bool Drop(string subject, params string[] entities)
            {
                return Drop(OnUi(() => Controller.ActiveView.CurrentItem), subject, entities);
            }

            /// <summary>
            /// Drops the active view's list item of that subject (a search result) on the search
            /// bar, as Drop does.
            /// </summary>
            public bool DropResult(string subject, params string[] entities)
            {
                return Drop(OnUi(() => ListItems(Controller.ActiveView).First(item => item.ToString() == subject)), subject, entities);
            }

            public string SearchBoxText()
            {
                return OnUi(() => Controller.SideBar.SearchBar.SearchText);
            }

            private bool Drop(Item dropped, string subject, string[] entities)
            {
                DropOnSearchBar(dropped);
                return WaitFor(() => OnUi(() => ActiveView() == "RelatedMessagesViewPanel" && ShownItems().Contains(subject)
                    && Controller.SideBar.SearchBar.SearchText == subject
                    && Controller.ActiveView.Panels.All(panel => panel.LoadingState == DataPanel.PanelLoadingState.Loaded)
                    && ListItems(Controller.SideBar.SearchPad).Any(item => item.ToString() == subject)
                    && entities.All(Texts(Controller.SideBar.SearchPad).Contains)
                    && OnScreen(Controller.SideBar.SearchPad.Controls.Find("entityCloud", true).Single())));
            }

            /// <summary>
            /// Mono's window of the control is mapped (a Visible control can be left unmapped).
            /// </summary>
            private static bool OnScreen(Control control)
            {
                Type window = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
                object hwnd = window.GetMethod("ObjectFromHandle").Invoke(null, new object[] { control.Handle });
                return (bool)window.GetField("mapped", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hwnd);
            }

            /// <summary>
            /// Moves the pointer, the left button held, above the view's first list once it has items;
            /// true when no error alert came.
            /// </summary>
            public bool MoveAboveList()
            {
                ListViewEx list = null;
                if (!WaitFor(() => (list = OnUi(() => Lists(Controller.ActiveView).FirstOrDefault(view => view.Items.Count > 0))) != null))
                    return false;
                OnUi(() =>
                {
                    SideBarPanel.DismissErrorAlerts(false);
                    typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 0, 10, -20, 0) });
                });
                // The alert comes through the UI thread's queue, after the move.
                return OnUi(() => !Controller.SideBar.ErrorAlertPanel.Visible);
            }

            /// <summary>
            /// Shows a people panel in the sidebar with the pointer on its header until its header
            /// buttons show, disposes it and waits; true when no error alert came.
            /// </summary>
            public bool DisposeHoveredPanel()
            {
                var panel = OnUi(() =>
                {
                    SideBarPanel.DismissErrorAlerts(false);
                    var people = new PeoplePanel { Size = new System.Drawing.Size(250, 100) };
                    Controller.SideBar.Controls.Add(people);
                    people.BringToFront();
                    Cursor.Position = people.PointToScreen(new System.Drawing.Point(20, 10));
                    typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(people.Controls["panelHeader"], new object[] { EventArgs.Empty });
                    return people;
                });
                var headerHovered = typeof(ItemsPanel).GetProperty("HeaderHovered", BindingFlags.NonPublic | BindingFlags.Instance);
                if (!WaitFor(() => OnUi(() => (bool)headerHovered.GetValue(panel)), 5000))
                    return false;
                OnUi(() => panel.Dispose());
                System.Threading.Thread.Sleep(1000);
                return OnUi(() => !Controller.SideBar.ErrorAlertPanel.Visible);
            }

            private static IEnumerable<ListViewEx> Lists(Control control)
            {
                return control.Controls.OfType<ListViewEx>().Concat(control.Controls.Cast<Control>().SelectMany(Lists));
            }
        }
    }
}
