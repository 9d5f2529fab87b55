using System;
using System.Collections.Generic;
using System.Drawing;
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
using Priberex.Merced.Outlook.Utilities;
using Xunit;

namespace Priberex.Tests.Redemption
{
    /// <summary>
    /// Starts the add-in once in the Outlook stand-in on the sample mailbox (its own AppDomain) and
    /// reads and writes the mailbox through the add-in's Redemption helpers, then draws the Telerik-based
    /// panels.
    /// </summary>
    public class RedemptionTest : IClassFixture<RedemptionTest.StartedAddIn>
    {
        private readonly Probe _addIn;

        public RedemptionTest(StartedAddIn startedAddIn)
        {
            _addIn = startedAddIn.AddIn;
        }

        /// <summary>
        /// The contact look-up (MAPITable.ExecSQL over the Contacts folder) finds a contact by its
        /// address alone, and no contact for an unknown address.
        /// </summary>
        [Fact]
        public void TheContactLookUpFindsAContactByItsAddress()
        {
            Assert.Equal(new[] { "True", "False" }, _addIn.CanEditInContacts("bob.stone@example.com", "nobody@example.com"));
        }

        /// <summary>
        /// A known sender opens their own contact; an unknown one opens a new contact that, once
        /// saved, is in the Contacts folder, seen through Outlook and found by the look-up.
        /// </summary>
        [Fact]
        public void AddToContactsOpensAKnownSendersContactAndANewSenderIsSavedToContacts()
        {
            string bob = "Bob Stone|bob.stone@example.com|Contacts", dev = "Dev Patel|dev.patel@example.com|";
            Assert.Equal(new[] { bob, bob, "True" }, _addIn.AddSenderToContacts("Bridge survey schedule", false));
            Assert.Equal(new[] { dev, dev + "Contacts", "True" }, _addIn.AddSenderToContacts("Lunch on Friday?", true));
        }

        [Fact]
        public void MailItemHelperReadsTheSenderRecipientsAndAttachments()
        {
            string notes = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(RedemptionTest).Assembly.Location), "SampleMailbox", "files", "survey-notes.txt"));
            Assert.Equal(new[] { "Bob Stone <bob.stone@example.com>", "to ann.lee@example.org", "cc carla.diaz@example.net", "survey-notes.txt " + notes }, _addIn.ReadMail("Bridge survey schedule"));
        }

        /// <summary>
        /// The default folders never indexed are those the store has; one it lacks (a COMException,
        /// as Redemption gives) is left out.
        /// </summary>
        [Fact]
        public void TheFoldersNeverIndexedAreTheStoresDefaultFolders()
        {
            Assert.Equal(new[] { "Calendar", "Contacts", "Deleted Items", "Drafts", "Outbox" }, _addIn.FoldersNeverIndexed());
        }

        /// <summary>
        /// A forwarded mail saved as a draft is dated (MailItemHelper.DateTime) when it was saved.
        /// </summary>
        [Fact]
        public void ADraftIsDatedWhenItWasSaved()
        {
            var dates = _addIn.SaveForwardAsDraft("Site photos");
            Assert.InRange(dates[1], dates[0], dates[2]);
        }

        /// <summary>
        /// NotificationPanel slides a notification in (AnimatedPropertySetting) and ExpandedPanel
        /// slides its welcome view in (RadRotator), filling the rotator though the panel was
        /// resized during the slide; both draw in a form.
        /// </summary>
        [Fact]
        public void NotificationAndExpandedPanelsAnimateAndDrawInAForm()
        {
            Assert.Equal(new[] { "slid in", "notification drawn", "welcome view drawn" }, _addIn.DrawPanels());
        }

        public sealed class StartedAddIn : StandInFixture<Probe>
        {
            public StartedAddIn()
                : base("redemption")
            {
            }
        }

        /// <summary>
        /// Plays Outlook with a fresh profile, animations on and the first launch done; every step
        /// runs on its UI thread and gives plain values (an error as text).
        /// </summary>
        public class Probe : StandInProbe, IStartable
        {
            public void Start(string mailboxPath)
            {
                StartOutlook(Mailbox.Load(mailboxPath), "redemption", new Dictionary<string, object> { { "Startup.IsFirstLaunch", 0 }, { "Animations.EnableAnimations", 1 } });
                if (!WaitFor(() => MercedAddIn.Context != null && MercedAddIn.Context.InitializationManager.InitializationComplete))
                    throw new InvalidOperationException("The add-in did not start.");
            }

            public string[] CanEditInContacts(params string[] addresses)
            {
                return OnUi(() => addresses.Select(address => OutlookUtilities.CanEditInContacts(PersonItem.Create(null, string.Empty, address, "SMTP")).ToString()).ToArray());
            }

            /// <summary>
            /// Adds the mail's sender (as the sidebar makes it) to the contacts; gives the contact
            /// opened (name|address|folder), the same read through Outlook after the user saved it
            /// (when asked), and whether the look-up then finds the sender.
            /// </summary>
            public string[] AddSenderToContacts(string subject, bool save)
            {
                return OnUi(() =>
                {
                    var sender = (PersonItem)Helper(subject).Sender;
                    int before = _application.Inspectors.Count;
                    OutlookUtilities.AddToContacts(sender);
                    if (_application.Inspectors.Count == before)
                        return new[] { "no contact opened" };
                    var contact = (ContactItem)_application.Inspectors[_application.Inspectors.Count].CurrentItem;
                    Func<ContactItem, string> seen = c => c.FullName + "|" + c.Email1Address + "|" + (_mailbox.FindItem(c.EntryID) != null ? _mailbox.FindItem(c.EntryID).Parent.Name : "");
                    string opened = seen(contact);
                    if (save)
                        contact.Save();
                    return new[] { opened, seen((ContactItem)_application.Session.GetItemFromID(contact.EntryID)), OutlookUtilities.CanEditInContacts(sender).ToString() };
                });
            }

            /// <summary>
            /// The mail's sender, its To and Cc addresses, and each attachment's name and text as
            /// the indexer reads it.
            /// </summary>
            public string[] ReadMail(string subject)
            {
                return OnUi(() =>
                {
                    var mail = Helper(subject);
                    var sender = mail.Sender;
                    return new[] { sender.Name + " <" + sender.Address + ">" }
                        .Concat(mail.ToList.Select(person => "to " + person.Address))
                        .Concat(mail.CcList.Select(person => "cc " + person.Address))
                        .Concat(mail.Attachments.Select(attachment => attachment.File.Name + " " + new StreamReader(attachment.File.GetStream()).ReadToEnd()))
                        .ToArray();
                });
            }

            /// <summary>
            /// Shows a NotificationPanel with a notification and an ExpandedPanel in a form, waits
            /// for their slides to end and draws them.
            /// </summary>
            public string[] DrawPanels()
            {
                Form form = null;
                NotificationPanel notifications = null;
                try
                {
                    int start = OnUi(() =>
                    {
                        form = new Form { ClientSize = new Size(320, 480) };
                        notifications = new NotificationPanel { Location = new Point(0, 400), Width = 306 };
                        form.Controls.Add(notifications);
                        form.Controls.Add(new ExpandedPanel { Dock = DockStyle.Top, Height = 390 });
                        form.Show();
                        notifications.Initialize();
                        notifications.AddActiveNotification(new Notification { NotificationText = "Notified" });
                        return notifications.Top;
                    });
                    bool slid = WaitFor(() => OnUi(() => notifications.Top == 400 && notifications.Height >= 72 ? 1 : 0) == 1);
                    string[] shown = null;
                    WaitFor(() => !(shown = OnUi(() =>
                    {
                        var expanded = form.Controls.OfType<ExpandedPanel>().Single();
                        var pane = expanded.WelcomeView.Parent;
                        using (var shot = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
                        {
                            using (var g = Graphics.FromImage(shot))
                                g.CopyFromScreen(form.PointToScreen(Point.Empty), Point.Empty, shot.Size);
                            Func<int, int, bool> drawn = (x, y) => shot.GetPixel(x, y).ToArgb() != form.BackColor.ToArgb() && shot.GetPixel(x, y).ToArgb() != Color.Black.ToArgb();
                            return new[]
                            {
                                slid && start == 472 ? "slid in" : "from " + start + " to " + notifications.Bounds,
                                drawn(150, 430) ? "notification drawn" : "no notification",
                                expanded.ActiveView == expanded.WelcomeView && expanded.WelcomeView.Visible && pane.Bounds == pane.Parent.ClientRectangle && drawn(150, 200) ? "welcome view drawn" : "no welcome view"
                            };
                        }
                    })).Any(entry => entry.StartsWith("no ")));
                    return shown;
                }
                catch (System.Exception e)
                {
                    return new[] { e.ToString() };
                }
                finally
                {
                    if (form != null)
                        OnUi(() => { form.Dispose(); return 0; });
                }
            }

            public string[] FoldersNeverIndexed()
            {
                return new FolderSettingsManager(MercedAddIn.Context).FoldersToNeverInclude.Values.OrderBy(name => name).ToArray();
            }

            /// <summary>
            /// The time before the save, the draft's date as the add-in reads it, the time after.
            /// </summary>
            public DateTime[] SaveForwardAsDraft(string subject)
            {
                return OnUi(() =>
                {
                    var item = _mailbox.AllFolders.SelectMany(folder => folder.Items).First(i => i.Subject == subject);
                    var draft = ((MailItem)_application.Session.GetItemFromID(item.EntryID)).Forward();
                    var before = DateTime.UtcNow;
                    draft.Save();
                    var date = new MailItemHelper(OutlookUtilities.GetMailItemFromEntryId(draft.EntryID), MercedAddIn.Context).DateTime;
                    return new[] { before, date, DateTime.UtcNow };
                });
            }

            private MailItemHelper Helper(string subject)
            {
                var item = _mailbox.AllFolders.SelectMany(folder => folder.Items).First(i => i.Subject == subject);
                return new MailItemHelper(OutlookUtilities.GetMailItemFromEntryId(item.EntryID), MercedAddIn.Context);
            }

            private new T OnUi<T>(Func<T> call) where T : class
            {
                return (T)_window.Invoke((Func<object>)(() =>
                {
                    try
                    {
                        return call();
                    }
                    catch (System.Exception e)
                    {
                        return typeof(T) == typeof(string[]) ? new[] { e.ToString() } : null;
                    }
                }));
            }

            private int OnUi(Func<int> call)
            {
                return (int)_window.Invoke(call);
            }
        }
    }
}
