using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookMailbox;
using OutlookStandIn;
using Priberex.Merced.CommonShell;
using Priberex.Merced.Outlook.Commands.UI;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Utilities;
using Xunit;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Tests.Commands
{
    /// <summary>
    /// Starts the add-in once in the Outlook stand-in with the debug UI on (so the "&amp;Prilator"
    /// menu is built under Outlook 2010) and works its ribbon, menu and dialogs.
    /// </summary>
    public partial class CommandsTest : IClassFixture<CommandsTest.StartedAddIn>
    {
        private readonly Probe _addIn;

        public CommandsTest(StartedAddIn startedAddIn)
        {
            _addIn = startedAddIn.AddIn;
        }

        [Fact]
        public void ShowHideSidebarCommandFlipsTheOptionAndNotifies()
        {
            for (int run = 0; run < 2; run++)
            {
                bool[] state = _addIn.ShowHideSidebar();

                Assert.Equal(!state[0], state[1]);
                Assert.Equal(state[1], state[2]);
            }
        }

        [Fact]
        public void TheMenuAndTheRibbonCreateTheFeedbackAndTellAFriendMail()
        {
            Assert.Equal(_addIn.ResourceText("FeedbackEmailAddress") + "|" + _addIn.ResourceText("FeedbackSubject"), _addIn.ClickMenu("Send &Feedback..."));
            Assert.Equal("|" + _addIn.ResourceText("TellAFriendSubject"), _addIn.ClickRibbon("buttonTellAFriendHome"));
        }

        [Fact]
        public void TheSettingsDialogOpensOnItsTabAndAChangedOptionHoldsAfterARestart()
        {
            bool animations = _addIn.Animations();
            Assert.Equal("indexingTab", _addIn.ChangeAnimationsInSettings());
            try
            {
                Assert.Equal(!animations, _addIn.Animations());
            }
            finally
            {
                _addIn.ChangeAnimationsInSettings();
            }
        }

        [Fact]
        public void FindEmailInTheSettingsFindsAMailAndOpensIt()
        {
            string entryId = _addIn.MailEntryIds("Inbox").First();

            Assert.Equal(new[] { "True", entryId }, _addIn.FindEmailInSettings(entryId));
        }

        public sealed class StartedAddIn : StandInFixture<Probe>
        {
            public StartedAddIn()
                : base("commands")
            {
            }
        }

        /// <summary>
        /// Plays Outlook with a fresh profile, the first-launch experience done and the debug UI on,
        /// its ribbon shown; every step runs on its UI thread.
        /// </summary>
        public partial class Probe : StandInProbe, IStartable
        {
            private static ApplicationContext Context
            {
                get { return MercedAddIn.Context; }
            }

            public void Start(string mailboxPath)
            {
                StartOutlook(Mailbox.Load(mailboxPath), "commands", new Dictionary<string, object> { { "Startup.IsFirstLaunch", 0 }, { "_Debug.EnableDebugUi", 1 } },
                    () => _window.ShowRibbon(new RibbonBar(_host, _host.GetCustomUI("Microsoft.Outlook.Explorer"))));
                if (!WaitFor(() => Context != null && Context.InitializationManager.InitializationComplete && Menu() != null))
                    throw new InvalidOperationException("The add-in did not start with its menu.");
            }

            /// <summary>
            /// The sidebar option before and after one run of the command, and the value
            /// SidebarEnabling carried.
            /// </summary>
            public bool[] ShowHideSidebar()
            {
                return OnUi(() =>
                {
                    bool before = Context.HostContext.OptionsManager.EnableSidebar;
                    bool notified = before;
                    EventDispatcher.SidebarEnablingHandler handler = enable => notified = enable;
                    Context.HostContext.EventDispatcher.SidebarEnabling += handler;
                    new ShowHideSidebarCommand(Context).Execute();
                    Context.HostContext.EventDispatcher.SidebarEnabling -= handler;
                    return new[] { before, Context.HostContext.OptionsManager.EnableSidebar, notified };
                });
            }

            public string ResourceText(string name)
            {
                return new System.Resources.ResourceManager("Priberex.Merced.Outlook.Properties.Resources", typeof(MercedAddIn).Assembly).GetString(name);
            }

            /// <summary>
            /// Recipients and subject of the mail the click opened in a new inspector.
            /// </summary>
            public string ClickMenu(string caption)
            {
                return NewMail(() => Menu().Controls.Cast<CommandBarControl>().First(control => control.Caption == caption).Execute());
            }

            public string ClickRibbon(string id)
            {
                return NewMail(() => _host.AddIn.GetType().GetMethod("OnRibbonButtonClick").Invoke(_host.AddIn, new object[] { new RibbonControl(id) }));
            }

            /// <summary>
            /// As the next start reads it: from the stored settings.
            /// </summary>
            public bool Animations()
            {
                return new StateManager().GetPropertyValueAsBool("Animations.EnableAnimations", false);
            }

            /// <summary>
            /// Opens the settings on the indexing tab as the not-indexed view does, flips the
            /// animations box and presses OK; gives the tab it opened on.
            /// </summary>
            public string ChangeAnimationsInSettings()
            {
                string tab = null;
                WhenShown<SettingsDialog>(dialog =>
                {
                    tab = ((TabControl)Find(dialog, "tabControl")).SelectedTab.Name;
                    var box = (CheckBox)Find(dialog, "animationsCheckBox");
                    box.Checked = !box.Checked;
                    ((Button)Find(dialog, "buttonOk")).PerformClick();
                });
                OnUi(() => { new ShowSettingsDialogCommand(Context, SettingsDialog.TabName.Indexing).Execute(); return 0; });
                return tab;
            }

            /// <summary>
            /// Settings' Tools tab, Find Email, the entry id typed in: whether Open was enabled, and
            /// the entry id of the mail the inspector opened on.
            /// </summary>
            public string[] FindEmailInSettings(string entryId)
            {
                bool openEnabled = false;
                WhenShown<SettingsDialog>(dialog =>
                {
                    WhenShown<FindEmailDialog>(find =>
                    {
                        Find(find, "entryIdTextbox").Text = entryId;
                        openEnabled = Find(find, "openButton").Enabled;
                        ((Button)Find(find, "openButton")).PerformClick();
                        find.Close();
                    });
                    ((TabControl)Find(dialog, "tabControl")).SelectedTab = (TabPage)Find(dialog, "toolsTab");
                    ((Button)Find(dialog, "buttonFindEmail")).PerformClick();
                    dialog.Close();
                });
                int before = OnUi(() => _application.Inspectors.Count);
                OnUi(() => { new ShowSettingsDialogCommand(Context).Execute(); return 0; });
                return OnUi(() => new[] { openEnabled.ToString(), _application.Inspectors.Count > before ? (string)((dynamic)_application.Inspectors[_application.Inspectors.Count].CurrentItem).EntryID : null });
            }

            public string[] MailEntryIds(string folderName)
            {
                return Folder(folderName).Items.Where(item => item.IsMail).Select(item => item.EntryID).ToArray();
            }

            private CommandBarPopup Menu()
            {
                return _explorer.CommandBars.ActiveMenuBar.Controls.Cast<CommandBarControl>().OfType<CommandBarPopup>().FirstOrDefault(popup => popup.Caption == "&Prilator");
            }

            private string NewMail(Action click)
            {
                return OnUi(() =>
                {
                    int before = _application.Inspectors.Count;
                    click();
                    if (_application.Inspectors.Count == before)
                        return null;
                    var mail = (MailItem)_application.Inspectors[_application.Inspectors.Count].CurrentItem;
                    return mail.To + "|" + mail.Subject;
                });
            }

            private static Control Find(Form form, string name)
            {
                return form.Controls.Find(name, true).First();
            }

            /// <summary>
            /// Acts on the first shown form of the type, from a UI timer that ticks inside its modal loop
            /// (a failed act closes the form rather than leave a modal loop open); the timer can be
            /// disposed once the form can no longer come.
            /// </summary>
            private System.Windows.Forms.Timer WhenShown<TForm>(Action<TForm> act, Func<TForm, bool> which = null) where TForm : Form
            {
                return OnUi(() =>
                {
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (sender, e) =>
                    {
                        var form = System.Windows.Forms.Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible && (which == null || which(f)));
                        if (form != null)
                        {
                            timer.Dispose();
                            try
                            {
                                act(form);
                            }
                            catch (Exception)
                            {
                                form.Close();
                            }
                        }
                    };
                    timer.Start();
                    return timer;
                });
            }

            private class RibbonControl : IRibbonControl
            {
                public RibbonControl(string id)
                {
                    Id = id;
                }

                public string Id { get; private set; }
            }
        }
    }
}
