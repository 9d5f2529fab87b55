/*
 * The tests run the sidebar items' context menus, the About box and the debug test-message
 * generator end to end through Probe, whose exceptions reach the test only as text. ClickItemMenu
 * first waits, through Shown, until the sidebar shows the current item and lists the target item.
 * It then registers WhenShown handlers for the save dialog and the message box, builds the item's
 * menu through ListItemsPanel's non-public CreateContextMenuForItem, and clicks the command. It
 * returns the menu's captions, the newest inspector's item, the launched item and the message text
 * as four strings. Work on controls and Outlook objects goes through OnUi, and reads of generated
 * mailbox items take the mailbox's SyncRoot.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;
using Xunit;

namespace Priberex.Tests.Commands
{
    /// <summary>
    /// The sidebar items' context menus (built by ItemMenuFactory as the lists build them), the
    /// About box and the debug menu's test message generator.
    /// </summary>
    public partial class CommandsTest
    {
        [Fact]
        public void AMessageMenuOpensRepliesForwardsViewsAndMarksAsUnrelated()
        {
            // The first mail is selected, and its reply, which the sidebar lists beside it, is the
            // item whose menu is clicked.
            const string mail = "Bridge survey schedule", other = "RE: Bridge survey schedule";
            _addIn.Select(mail);
            // Element 1 is "type|subject|To+recipient count" of the inspector the command opened.
            // Reply gives one recipient, Reply to All two, Forward an empty To with none, and Open
            // Message opens the reply itself as it was sent.
            Assert.Equal("MailItem|RE: Bridge survey schedule|Bob Stone+1", _addIn.ClickItemMenu(mail, other, "Reply")[1]);
            Assert.Equal("MailItem|RE: Bridge survey schedule|Bob Stone+2", _addIn.ClickItemMenu(mail, other, "Reply to All")[1]);
            Assert.Equal("MailItem|FW: Bridge survey schedule|+0", _addIn.ClickItemMenu(mail, other, "Forward")[1]);
            Assert.Equal("MailItem|RE: Bridge survey schedule|Ann Lee+2", _addIn.ClickItemMenu(mail, other, "Open Message")[1]);

            // This caption comes from the resources, so the test matches whatever text the menu
            // builds.
            _addIn.ClickItemMenu(mail, other, _addIn.ResourceText("FeedbackMarkAsUnrelated"));
            // Feedback polls until the index has stored a rating for this pair, because it is
            // written later by a queue.
            Assert.Equal(FeedbackStatus.Negative, _addIn.Feedback(mail, other));

            _addIn.ClickItemMenu(mail, other, "View Message in Sidebar");
            Assert.Equal("DocumentViewPanel", _addIn.View(other));
            // Now the reply is the current item, and the first mail is the listed one whose sender
            // is opened.
            _addIn.ClickItemMenu(other, mail, "View Sender in Sidebar");
            Assert.Equal("PersonViewPanel", _addIn.View("Bob Stone"));
        }

        [Fact]
        public void AnAttachmentMenuSavesTheFileWhereTheDialogSays()
        {
            // A folder with a new GUID name keeps runs apart, and the finally block deletes it
            // with everything inside.
            string path = Path.Combine(Path.GetTempPath(), "menus-" + Guid.NewGuid().ToString("N"), "photo.png");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            try
            {
                _addIn.Select("Site photos");
                // Forward on an attachment opens a new mail with no recipients, whose subject
                // names the file.
                Assert.Equal("MailItem|File sent from Prilator: site-photo.png|+0", _addIn.ClickItemMenu("Site photos", "site-photo.png", "Forward")[1]);
                // savePath is passed on so the save dialog's handler types it in place of the
                // proposed file name.
                _addIn.ClickItemMenu("Site photos", "site-photo.png", "Save As...", path);
                // The saved bytes must equal the sample file that lies beside the test assembly.
                Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "SampleMailbox", "files", "site-photo.png")), File.ReadAllBytes(path));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }

        [Fact]
        public void APersonMenuSendsMailAndViewsThePersonWhoseAppointmentOpens()
        {
            _addIn.Select("Bridge survey schedule");
            // Send Email opens a mail with an empty subject, addressed to the person, with one
            // recipient.
            Assert.Equal("MailItem||bob.stone@example.com+1", _addIn.ClickItemMenu("Bridge survey schedule", "Bob Stone", "Send Email")[1]);
            // The appointment is added before the person view opens, because that view lists the
            // coming appointments when it is built.
            _addIn.AddAppointment("Bridge survey, third visit", "Bob Stone", "bob.stone@example.com");
            _addIn.ClickItemMenu("Bridge survey schedule", "Bob Stone", "View Person in Sidebar");
            // An appointment is not a MailItem, so the part after its subject is empty.
            Assert.Equal("AppointmentItem|Bridge survey, third visit|", _addIn.ClickItemMenu("Bob Stone", "Bridge survey, third visit", "Open Appointment")[1]);
        }

        [Fact]
        public void APersonMenuAddsToContactsAndOnceSavedEditsTheContact()
        {
            _addIn.Select("Lunch on Friday?");
            // Element 0 holds the menu's captions joined by "|". Before any contact exists, the
            // menu offers Add to Contacts and not Edit.
            string[] add = _addIn.ClickItemMenu("Lunch on Friday?", "Dev Patel", "Add to Contacts");
            Assert.DoesNotContain("Edit Contact Information", add[0]);
            Assert.Equal("ContactItem|Dev Patel|", add[1]);
            // Saving the contact in the newest inspector gives it an EntryID. From then on the
            // menu offers Edit, which must open that same contact.
            string entryId = _addIn.SaveOpenedItem();

            string[] edit = _addIn.ClickItemMenu("Lunch on Friday?", "Dev Patel", "Edit Contact Information");
            Assert.DoesNotContain("Add to Contacts", edit[0]);
            Assert.Equal(entryId, _addIn.OpenedEntryId());
        }

        [Fact]
        public void ALinkMenuOpensTheLink()
        {
            _addIn.AddMail("Survey form", "Please fill in http://www.example.com/survey before Friday.");
            _addIn.Select("Survey form");
            string[] open = _addIn.ClickItemMenu("Survey form", "http://www.example.com/survey", "Open Link");
            // Element 2 is the ToString of the item that the ItemLaunched event reported while the
            // click ran.
            Assert.Equal("http://www.example.com/survey", open[2]);
        }

        [Fact]
        public void TheMenuAndTheRibbonShowTheAboutBox()
        {
            // The box's Version label must carry the add-in assembly's version, both from the menu
            // (false) and from the ribbon (true).
            string version = "Version " + typeof(MercedAddIn).Assembly.GetName().Version;
            Assert.Equal(version, _addIn.About(false));
            Assert.Equal(version, _addIn.About(true));
        }

        [Fact]
        public void GeneratedTestMessagesLandInTheSelectedFolderAndGetIndexed()
        {
            // The four flags are: the count arrived, each item has 1 to 3 .bin attachments, each
            // item is indexed, and Start is enabled again.
            Assert.Equal(new[] { true, true, true, true }, _addIn.GenerateTestMessages("Lunch on Friday?", 2));
        }

        public partial class Probe
        {
            /// <summary>
            /// The first explorer wrapper is used, so the tests rely on a single explorer.
            /// </summary>
            private static Priberex.Merced.Outlook.Ui.Core.OutlookSideBarController Sidebar
            {
                get { return Context.UiManager.ExplorerWrappers.First().SideBarController; }
            }

            /// <summary>
            /// Waits for the sidebar to show the current item and list the item, builds the item's
            /// menu through its list and clicks the command (a save dialog gets the path, a message
            /// box is closed): the menu's commands, what a new inspector opened, the item launched
            /// and the message box's text.
            /// </summary>
            public string[] ClickItemMenu(string current, string itemName, string command, string savePath = null)
            {
                // Shown is called outside OnUi because it waits with WaitFor and makes its own
                // OnUi calls.
                ListViewItemEx shown = Shown(current, itemName);
                string message = null;
                // Both handlers are registered before the click, so they are in place when the
                // command shows a form. Each one acts only on forms whose type name matches.
                var saveDialog = WhenShown<Form>(dialog =>
                {
                    // The combo box holding the proposed file name, the item's file name, gets
                    // savePath, and then the Save button is clicked.
                    All(dialog).OfType<ComboBox>().First(box => box.Text == Path.GetFileName(itemName)).Text = savePath;
                    All(dialog).OfType<Button>().First(button => button.Text.Contains("Save")).PerformClick();
                }, form => form.GetType().Name == "DialogForm");
                // The message is the text of every control in the box, joined by spaces. The box
                // is then closed so the command can go on.
                var messageBox = WhenShown<Form>(box => { message = string.Join(" ", All(box).Select(control => control.Text)); box.Close(); }, form => form.GetType().Name == "MessageBoxForm");
                return OnUi(() =>
                {
                    var panel = (ListItemsPanel)Parents(shown.ListView).First(parent => parent is ListItemsPanel);
                    // The list's own non-public menu builder is invoked by reflection with the
                    // listed item, so the test gets the same menu that a right click builds.
                    using (var menu = (ContextMenuStrip)typeof(ListItemsPanel).GetMethod("CreateContextMenuForItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { shown.Item }))
                    {
                        var items = menu.Items.OfType<ToolStripMenuItem>().ToList();
                        // Inspectors is 1-based, so a new inspector shows as a larger count, and
                        // index Count is the newest.
                        int before = _application.Inspectors.Count;
                        string launched = null;
                        EventDispatcher.ItemLaunchedHandler onLaunched = e => launched = e.Item.ToString();
                        // The handler is attached only for the click, so launches from earlier or
                        // later steps are not recorded.
                        Context.EventDispatcher.ItemLaunched += onLaunched;
                        items.First(item => item.Text == command).PerformClick();
                        Context.EventDispatcher.ItemLaunched -= onLaunched;
                        // The watchers are disposed once the click has returned, so they cannot
                        // act on forms shown by later steps.
                        saveDialog.Dispose();
                        messageBox.Dispose();
                        string opened = null;
                        if (_application.Inspectors.Count > before)
                        {
                            dynamic item = _application.Inspectors[_application.Inspectors.Count].CurrentItem;
                            // The item is dynamic because it may be any Outlook item type. Only a
                            // MailItem adds its To line and recipient count.
                            opened = item.GetType().Name + "|" + item.Subject + "|" + (item is MailItem ? item.To + "+" + item.Recipients.Count : "");
                        }
                        // opened stays null when no inspector was added, and launched and message
                        // stay null when no launch or box happened.
                        return new[] { string.Join("|", items.Select(item => item.Text)), opened, launched, message };
                    }
                });
            }

            /// <summary>
            /// The view that comes to show the item.
            /// </summary>
            public string View(string current)
            {
                // A null item name makes Shown wait only for the sidebar to show the current item.
                Shown(current, null);
                return OnUi(() => Sidebar.ActiveView.GetType().Name);
            }

            public void AddMail(string subject, string body)
            {
                _mailbox.AllFolders.First(folder => folder.Name == "Inbox").Add(new OutlookMailbox.MailboxItem(_mailbox, "IPM.Note")
                {
                    Subject = subject, Body = body, SenderName = "Bob Stone", SenderEmailAddress = "bob.stone@example.com", SentOn = DateTime.Now, ReceivedTime = DateTime.Now
                });
            }

            /// <summary>
            /// A meeting with the attendee tomorrow (the person view lists the coming week's).
            /// </summary>
            public void AddAppointment(string subject, string attendee, string address)
            {
                // The start is tomorrow so that it falls within the coming week that the person
                // view lists.
                var appointment = new OutlookMailbox.MailboxItem(_mailbox, "IPM.Appointment") { Subject = subject, Start = DateTime.Now.AddDays(1), End = DateTime.Now.AddDays(1).AddHours(1), MeetingStatus = 1 };
                appointment.Recipients.Add(new OutlookMailbox.MailRecipient(attendee, address, 1));
                _mailbox.AllFolders.First(folder => folder.Name == "Calendar").Add(appointment);
            }

            public string SaveOpenedItem()
            {
                return OnUi(() =>
                {
                    // The newest inspector is the last one, and saving its item assigns the
                    // EntryID that is returned.
                    dynamic item = _application.Inspectors[_application.Inspectors.Count].CurrentItem;
                    item.Save();
                    return (string)item.EntryID;
                });
            }

            public string OpenedEntryId()
            {
                return OnUi(() => (string)((dynamic)_application.Inspectors[_application.Inspectors.Count].CurrentItem).EntryID);
            }

            /// <summary>
            /// The feedback the index holds (once written) for the item listed beside the mail.
            /// </summary>
            public FeedbackStatus Feedback(string current, string itemName)
            {
                return Plain(() => FeedbackOf(current, itemName));
            }

            private FeedbackStatus FeedbackOf(string current, string itemName)
            {
                ListViewItemEx shown = Shown(current, itemName);
                // Feedback is stored per pair, keyed by the listed item and the item the sidebar
                // is showing.
                Identity initiating = OnUi(() => Sidebar.ActiveView.CurrentItem.Node.Id);
                FeedbackStatus status = FeedbackStatus.None;
                Exception error = null;
                // Until the store's queue writes the first feedback its table does not exist.
                WaitFor(() =>
                {
                    try
                    {
                        // The Begin/End pair is used synchronously here: End is called at once on
                        // Begin's result.
                        status = FeedbackController.DoubleToFeedbackStatus(Context.FeedbackService.EndGetFeedbackValue(
                            Context.FeedbackService.BeginGetFeedbackValue(shown.Item.Node.Id, initiating, null, null)));
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                    return status != FeedbackStatus.None;
                });
                if (status == FeedbackStatus.None && error != null)
                    throw error;
                return status;
            }

            /// <summary>
            /// Clicks About on the menu or the ribbon; gives the version line the box showed.
            /// </summary>
            public string About(bool ribbon)
            {
                string version = null;
                // The handler reads the label starting with "Version" and closes the box, so the
                // click that shows it can return.
                WhenShown<AboutBox>(box =>
                {
                    version = All(box).OfType<Label>().First(label => label.Text.StartsWith("Version")).Text;
                    box.Close();
                });
                if (ribbon)
                    OnUi(() => _host.AddIn.GetType().GetMethod("OnRibbonButtonClick").Invoke(_host.AddIn, new object[] { new RibbonControl("buttonAbout") }));
                else
                    OnUi(() => { MenuButton("&About Prilator").Execute(); return 0; });
                return version;
            }

            /// <summary>
            /// Selects the mail, asks the debug menu's dialog for the messages (with attachments)
            /// and waits for them in the mail's folder, then for each in the index and for the
            /// dialog's Start to come back.
            /// </summary>
            public bool[] GenerateTestMessages(string subject, int count)
            {
                Select(subject);
                // The test waits until the sidebar shows the mail, so the generator works from the
                // mail's own folder.
                Shown(subject, null);
                GenerateTestEmailDialog shown = null;
                WhenShown<GenerateTestEmailDialog>(dialog =>
                {
                    shown = dialog;
                    // The dialog gets the count, attachments turned on and a largest attachment
                    // size of 4096, and then Start is clicked.
                    dialog.Controls.Find("tbNumMsgs", true).First().Text = count.ToString();
                    ((CheckBox)dialog.Controls.Find("chkAttachments", true).First()).Checked = true;
                    dialog.Controls.Find("tbAttSizeMax", true).First().Text = "4096";
                    ((Button)dialog.Controls.Find("bnStart", true).First()).PerformClick();
                });
                OnUi(() => { MenuButton("Debug", "Generate Test Messages...").Execute(); return 0; });
                // The target folder is the first one that holds an item with the selected subject.
                var folder = _mailbox.AllFolders.First(f => f.Items.Any(item => item.Subject == subject));
                Func<OutlookMailbox.MailboxItem[]> generated = () =>
                {
                    // Each snapshot is copied under the mailbox's SyncRoot, so the folder is not
                    // read while it is being changed.
                    lock (_mailbox.SyncRoot)
                        return folder.Items.Where(item => item.Subject != null && item.Subject.StartsWith("Test message subject")).ToArray();
                };
                // Generating and indexing get twice the usual timeout.
                bool added = WaitFor(() => generated().Length == count, 2 * Timeout);
                // Attachments are checked once, on the items present at this point, without
                // waiting.
                bool attached = generated().All(item => item.Attachments.Count >= 1 && item.Attachments.Count <= 3 && item.Attachments.All(a => a.FileName.EndsWith(".bin")));
                // An item counts as indexed once MessageItem.CreateFromMailItem returns an item
                // for its EntryID.
                bool indexed = WaitFor(() => generated().All(item => MessageItem.CreateFromMailItem(OutlookUtilities.GetMailItemFromEntryId(item.EntryID)) != null), 2 * Timeout);
                // Start being enabled again shows that the dialog has finished its run.
                bool reset = WaitFor(() => OnUi(() => shown.Controls.Find("bnStart", true).First().Enabled));
                OnUi(() => { shown.Close(); return 0; });
                return new[] { added, attached, indexed, reset };
            }

            /// <summary>
            /// The project's exceptions cannot cross to the test's AppDomain: their text does.
            /// </summary>
            private static T Plain<T>(Func<T> call)
            {
                try
                {
                    return call();
                }
                catch (Exception exception)
                {
                    // The new exception carries the whole original ToString, stack included, as
                    // its message.
                    throw new InvalidOperationException(exception.ToString());
                }
            }

            /// <summary>
            /// The "&amp;Prilator" menu's button, through the popups named before it.
            /// </summary>
            private CommandBarButton MenuButton(params string[] captions)
            {
                // Starting at the top menu, each caption descends into a popup, and the last
                // control reached is cast to a button. For example, ("Debug", "Generate Test
                // Messages...") goes through the Debug popup to its item.
                CommandBarControl control = Menu();
                foreach (string caption in captions)
                    control = ((CommandBarPopup)control).Controls.Cast<CommandBarControl>().First(child => child.Caption == caption);
                return (CommandBarButton)control;
            }

            public void Select(string subject)
            {
                OnUi(() =>
                {
                    // The selection is cleared first so that only the first item in any folder
                    // with this subject is selected.
                    _explorer.ClearSelection();
                    _explorer.AddToSelection(_application.Session.GetItemFromID(_mailbox.AllFolders.SelectMany(f => f.Items).First(item => item.Subject == subject).EntryID));
                    return 0;
                });
            }

            /// <summary>
            /// Waits until the sidebar shows the item (a mail by its subject) and lists the other.
            /// </summary>
            private ListViewItemEx Shown(string current, string itemName)
            {
                ListViewItemEx shown = null;
                // A MessageItem is named by its subject, null stays null, and any other item by
                // its ToString.
                Func<Item, string> name = item => item is MessageItem ? ((MessageItem)item).Subject : item == null ? null : item.ToString();
                string seen = null;
                if (!WaitFor(() => OnUi(() =>
                {
                    var view = Sidebar.ActiveView;
                    var items = All(view).OfType<ListView>().SelectMany(list => list.Items.OfType<ListViewItemEx>()).ToList();
                    shown = items.FirstOrDefault(item => name(item.Item) == itemName);
                    // seen keeps the last state observed, so a timeout can report what the sidebar
                    // showed instead.
                    seen = view + ": " + name(view.CurrentItem) + ": " + string.Join(", ", items.Select(item => name(item.Item)));
                    // Done when the current item matches, and, when an item name is given, that
                    // item is listed.
                    return name(view.CurrentItem) == current && (itemName == null || shown != null);
                }), 2 * Timeout))
                    throw new InvalidOperationException("The sidebar shows " + seen);
                return shown;
            }

            private static System.Collections.Generic.IEnumerable<Control> All(Control control)
            {
                // The result lists every descendant depth-first, each control before its own
                // children, without the control itself. Null gives an empty sequence.
                return control == null ? Enumerable.Empty<Control>() : control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
            }

            private static System.Collections.Generic.IEnumerable<Control> Parents(Control control)
            {
                // Ancestors come from the nearest outward, and the control itself is not included.
                for (var parent = control.Parent; parent != null; parent = parent.Parent)
                    yield return parent;
            }
        }
    }
}
