using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using OutlookStandIn;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Core;
using Xunit;

namespace Priberex.Tests.Sidebar
{
    /// <summary>
    /// The sidebar as the start leaves it: no error alert, the search box's hint, the views and the
    /// index status panel inside the pane, the Show Prilator toggles, the debug view and a notice.
    /// </summary>
    public partial class SidebarTest
    {
        [Fact]
        public void TheStartShowsNoErrorAlertAndTheSearchBoxShowsItsHintThenTheTypedText()
        {
            Assert.False(_sidebar.ErrorAlertShown());

            Assert.Equal(new[] { true, true }, _sidebar.SearchHint(""));
            Assert.Equal(new[] { false, true }, _sidebar.SearchHint("photo"));
            _sidebar.SearchHint("");
        }

        [Fact]
        public void TheViewsAndTheIndexStatusPanelFillTheExpandedPanel()
        {
            int[] layout = _sidebar.ExpandedPanelLayout();

            // Width, then the right edges of header, canvas and status panel; height, status bottom.
            Assert.Equal(new[] { layout[0], layout[0], layout[0], layout[0], layout[4], layout[4] }, layout);
        }

        [Fact]
        public void TheShowPrilatorTogglesArePressedExactlyWhenTheSidebarIsShown()
        {
            Assert.Equal(new[] { false, false }, _sidebar.LoadRibbon(false));
            Assert.Equal(new[] { true, true }, _sidebar.LoadRibbon(true));

            Assert.Equal(new[] { false, false, false }, _sidebar.ClickShowPrilator());
            Assert.Equal(new[] { true, true, true }, _sidebar.ClickShowPrilator());
        }

        [Fact]
        public void TheDebugViewListsTheFourAddresses()
        {
            Assert.Equal(4, _sidebar.DebugViewAddresses().Length);
        }

        [Fact]
        public void ANoticeKeepsItsTextInsideTheSidebar()
        {
            Assert.True(_sidebar.SocialMediaNoticeInsidePane());
        }

        public partial class Probe
        {
            public bool ErrorAlertShown()
            {
                return OnUi(() => Controller.SideBar.ErrorAlertPanel.Visible);
            }

            /// <summary>
            /// After the text is set: whether the hint shows, and whether it is tall enough for its
            /// text (Mono draws no line of a label that does not fit).
            /// </summary>
            public bool[] SearchHint(string text)
            {
                return OnUi(() =>
                {
                    Controller.SideBar.SearchBar.SearchText = text;
                    Label hint = Controller.SideBar.SearchBar.Controls.OfType<Label>().Single();
                    return new[] { hint.Visible, hint.Height >= hint.PreferredHeight };
                });
            }

            public int[] ExpandedPanelLayout()
            {
                return OnUi(() =>
                {
                    ExpandedPanel panel = Controller.SideBar.ExpandedPanel;
                    Control status = panel.Controls["indexStatusPanel"];
                    return new[] { panel.Width, panel.Controls["panelViewHeader"].Right, panel.Controls["viewCanvas"].Right, status.Right, panel.Height, status.Bottom };
                });
            }

            /// <summary>
            /// The ribbon loaded as at a start that finds the sidebar option so; the pressed state
            /// of its two Show Prilator toggles.
            /// </summary>
            public bool[] LoadRibbon(bool sidebarEnabled)
            {
                return OnUi(() =>
                {
                    MercedAddIn.Context.HostContext.OptionsManager.EnableSidebar = sidebarEnabled;
                    foreach (RibbonBar shown in _window.Controls.OfType<RibbonBar>().ToList())
                        shown.Dispose();
                    _window.ShowRibbon(new RibbonBar(_host, _host.GetCustomUI("Microsoft.Outlook.Explorer")));
                    return Toggles().Select(toggle => toggle.Checked).ToArray();
                });
            }

            /// <summary>
            /// Clicks the Home tab's toggle: whether the task pane shows, and both toggles' state.
            /// </summary>
            public bool[] ClickShowPrilator()
            {
                OnUi(() => Toggles().First().PerformClick());
                return OnUi(() => new[] { MercedRibbon.PrilatorCTP.Visible }.Concat(Toggles().Select(toggle => toggle.Checked)).ToArray());
            }

            public string[] DebugViewAddresses()
            {
                OnUi(() => MenuButton("Debug", "Show debug view").Execute());
                string[] addresses = null;
                WaitFor(() => (addresses = OnUi(() => ListItems(Controller.SideBar.ExpandedPanel.DebugView).Select(item => item.ToString()).ToArray())).Length > 0);
                // Back to the view before, which a selection of the same mail would not leave.
                Back();
                return addresses;
            }

            /// <summary>
            /// Shows the notice as Debug > Notifications does and checks that its texts stand inside
            /// the sidebar's open pane; Yes dismisses it again.
            /// </summary>
            public bool SocialMediaNoticeInsidePane()
            {
                OnUi(() => MenuButton("Debug", "Notifications", "Show Social Media Notification").Execute());
                bool inside = false;
                WaitFor(() => OnUi(() =>
                {
                    Control pane = Controller.SideBar.Controls["openPane"];
                    Rectangle paneBounds = pane.RectangleToScreen(pane.ClientRectangle);
                    Notification notice = Notice();
                    inside = notice != null && notice.Visible && notice.Controls.OfType<Label>().All(label => paneBounds.Contains(label.RectangleToScreen(label.ClientRectangle)));
                    return inside;
                }), 5000);
                OnUi(() => Notice().Controls.OfType<ButtonEx>().First().PerformClick());
                return inside;
            }

            private static Notification Notice()
            {
                return Controller.SideBar.NotificationPanel.Controls["contentPanel"].Controls.OfType<Notification>().FirstOrDefault();
            }

            private IEnumerable<ToolStripButton> Toggles()
            {
                return _window.Controls.OfType<RibbonBar>().Single().Items.OfType<ToolStripButton>().Where(button => button.Text == "Show Prilator");
            }

            private CommandBarButton MenuButton(params string[] captions)
            {
                CommandBarControl control = _explorer.CommandBars.ActiveMenuBar.Controls.Cast<CommandBarControl>().First(popup => popup.Caption == "&Prilator");
                foreach (string caption in captions)
                    control = ((CommandBarPopup)control).Controls.Cast<CommandBarControl>().First(child => child.Caption == caption);
                return (CommandBarButton)control;
            }
        }
    }
}
