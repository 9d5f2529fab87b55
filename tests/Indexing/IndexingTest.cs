using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using OutlookMailbox;
using OutlookStandIn;
using Priberex.Merced.CommonShell;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Xunit;

namespace Priberex.Tests.Indexing
{
    /// <summary>
    /// Starts the add-in once, in the Outlook stand-in on the sample mailbox in its own AppDomain,
    /// and follows the indexing of its chosen folders (Inbox with Projects below it, Sent Items).
    /// </summary>
    public class IndexingTest : IClassFixture<IndexingTest.StartedAddIn>
    {
        /// <summary>
        /// The probe of the add-in that was started once for the whole class; every test sees the
        /// same index and mailbox.
        /// </summary>
        private readonly Probe _addIn;

        public IndexingTest(StartedAddIn startedAddIn)
        {
            _addIn = startedAddIn.AddIn;
        }

        [Fact]
        public void TheStartCrawlsTheChosenFoldersIntoTheIndexAndReportsItsProgress()
        {
            // The store writes what the indexer gave it in batches (at most 10 s later). The
            // Contacts folder's contacts are indexed too.
            var entryIds = _addIn.MailEntryIds("Inbox", "Projects", "Sent Items").Concat(_addIn.ContactEntryIds()).ToArray();
            // Each wait is a bounded poll, so one slow item fails only its own assertion; once all
            // have arrived, the index must hold exactly these entry ids, no more and no fewer.
            Assert.All(entryIds, entryId => Assert.True(_addIn.WaitUntilIndexed(entryId, true)));
            Assert.Equal(entryIds.OrderBy(id => id), _addIn.IndexedEntryIds().OrderBy(id => id));
            // The panel recorded at least one percentage line during the crawl; once the crawl is
            // over, the monitor is idle and the crawler has stopped.
            Assert.Contains(_addIn.StatusTexts(), text => text.StartsWith("Indexing your email... ") && text.EndsWith("% complete."));
            Assert.Equal(new[] { "Idle", "False" }, _addIn.ProgressState());
        }

        [Fact]
        public void AMailAddedToTheInboxIsIndexedAndAnnouncedToTheSidebar()
        {
            string entryId = _addIn.AddMail("Inbox", "Harbour crane permit");

            Assert.True(_addIn.WaitUntilIndexed(entryId, true));
            // AnnouncedEntryIds holds the ids the add-in raised through MailItemIndexed.
            Assert.Contains(entryId, _addIn.AnnouncedEntryIds());
        }

        [Fact]
        public void APausedCrawlHoldsNewMailUntilResumed()
        {
            _addIn.Pause(true);
            string entryId = _addIn.AddMail("Inbox", "Tender documents");
            try
            {
                // A 3 s wait must run out without the mail being indexed while the crawl is
                // paused.
                Assert.False(_addIn.WaitUntilIndexed(entryId, true, 3000));
                Assert.Equal("Paused", _addIn.ProgressState()[0]);
            }
            finally
            {
                // Resumed in finally so that later tests never find the shared crawler paused.
                _addIn.Pause(false);
            }
            Assert.True(_addIn.WaitUntilIndexed(entryId, true));
        }

        [Fact]
        public void AFolderUnselectedInTheSettingsIsLeftOutOfTheIndex()
        {
            var sentEntryIds = _addIn.MailEntryIds("Sent Items");
            _addIn.SelectFolder("Sent Items", false);
            try
            {
                // Unselecting takes the folder's mails out of the index, while the other folders'
                // mails stay in it.
                Assert.All(sentEntryIds, entryId => Assert.True(_addIn.WaitUntilIndexed(entryId, false)));
                Assert.All(_addIn.MailEntryIds("Inbox"), entryId => Assert.Contains(entryId, _addIn.IndexedEntryIds()));
            }
            finally
            {
                // Selecting the folder again re-indexes its mails, which the final assertion waits
                // for.
                _addIn.SelectFolder("Sent Items", true);
            }
            Assert.All(sentEntryIds, entryId => Assert.True(_addIn.WaitUntilIndexed(entryId, true)));
        }

        /// <summary>
        /// The store's idle jobs run after the crawl: the conversation starts with its earliest
        /// message (Bob's) and ends with its latest (Bob's reply of 3 May), and the entities of the
        /// text have their weights. No reply prefix "RE" is an entity.
        /// </summary>
        [Fact]
        public void AfterTheCrawlTheIdleJobsSetConversationsAndWeights()
        {
            Assert.True(_addIn.WaitForConversation("Inbox", "Bridge survey schedule", "Bob Stone", new DateTime(2024, 5, 3, 8, 40, 0)));
            Assert.True(_addIn.WaitForWeight(NodeKind.Organization, "IBM"));
            Assert.False(_addIn.HasNode(NodeKind.Abbreviation, "RE"));
        }

        /// <summary>
        /// The Contacts folder's contacts reach the index with their phone numbers, and so does a
        /// contact saved later, and again once its number is changed.
        /// </summary>
        [Fact]
        public void ContactsReachTheIndexWithTheirPhoneNumbers()
        {
            // The phone number of a contact that came from the mailbox's Contacts folder.
            Assert.True(_addIn.WaitForPhone("Bob Stone", "+1 555 0142"));

            _addIn.AddContact("Dev Patel", "dev.patel@example.com", "+46 8 555 0163");
            Assert.True(_addIn.WaitForPhone("Dev Patel", "+46 8 555 0163"));

            // The changed number must replace the old one on the person node.
            _addIn.ChangeContactPhone("Dev Patel", "+46 8 555 0199");
            Assert.True(_addIn.WaitForPhone("Dev Patel", "+46 8 555 0199"));
        }

        /// <summary>
        /// xUnit creates this fixture once for the class and hands its AddIn to every test
        /// instance.
        /// </summary>
        public sealed class StartedAddIn : StandInFixture<Probe>
        {
            public StartedAddIn()
                : base("indexing")
            {
            }
        }

        /// <summary>
        /// Plays Outlook with a fresh profile (so a fresh index) and the first-launch experience
        /// already done.
        /// </summary>
        public class Probe : StandInProbe, IStartable
        {
            /// <summary>
            /// Status lines recorded by RecordingPanel, which holds this same list and adds to it
            /// under its lock.
            /// </summary>
            private readonly List<string> _statusTexts = new List<string>();
            /// <summary>
            /// Filled by the MailItemIndexed handler and read by the tests, so both sides lock the
            /// list.
            /// </summary>
            private readonly List<string> _announcedEntryIds = new List<string>();

            /// <summary>
            /// Every query goes through the add-in's static context, so the probe keeps no index
            /// state of its own.
            /// </summary>
            private static ApplicationContext Context
            {
                get { return MercedAddIn.Context; }
            }

            public void Start(string mailboxPath)
            {
                // The settings mark the first launch as done, and the last delegate subscribes a
                // handler that records each indexed mail's entry id.
                StartOutlook(Mailbox.Load(mailboxPath), "indexing", new Dictionary<string, object> { { "Startup.IsFirstLaunch", "False" } },
                    () => Context.EventDispatcher.MailItemIndexed += mailItem => { lock (_announcedEntryIds) _announcedEntryIds.Add(mailItem.EntryId); });

                // The status panel's controller is made as soon as the crawler exists, before the
                // crawl starts, and records what it would show.
                Assert.True(WaitFor(() => Context.OutlookCrawler != null));
                // The controller is built but never kept; the panel it is given records the status
                // texts.
                new IndexStatusController(new RecordingPanel(_statusTexts));
                // Start returns only after initialization has finished, folders are known and the
                // crawl has stopped, so the tests begin with a complete index.
                Assert.True(WaitFor(() => Context.InitializationManager.InitializationComplete && Context.OutlookItemSynchronizer.TotalFolderCount > 0 && !Context.OutlookCrawler.IsCrawling));
            }

            public string[] MailEntryIds(params string[] folderNames)
            {
                // Only mail items count; other kinds of item in these folders are skipped.
                return folderNames.SelectMany(name => Folder(name).Items).Where(item => item.IsMail).Select(item => item.EntryID).ToArray();
            }

            public string[] ContactEntryIds()
            {
                return Folder("Contacts").Items.Select(item => item.EntryID).ToArray();
            }

            public string[] IndexedEntryIds()
            {
                // Every entry id the index has stored as an attribute value, with empty values
                // left out.
                return Context.AttributeService.GetValues(IndexerUtilities.EntryIdProperty).Select(pair => pair.Value).Where(value => !string.IsNullOrEmpty(value)).ToArray();
            }

            public string[] AnnouncedEntryIds()
            {
                lock (_announcedEntryIds)
                    return _announcedEntryIds.ToArray();
            }

            public string[] StatusTexts()
            {
                lock (_statusTexts)
                    return _statusTexts.ToArray();
            }

            public string[] ProgressState()
            {
                // Two strings, the monitor's status and whether the crawler is running, for
                // example Idle and False once everything is indexed.
                return new[] { Context.ProgressMonitor.CurrentProgressStatus.ToString(), Context.OutlookCrawler.IsCrawling.ToString() };
            }

            public string AddMail(string folderName, string subject)
            {
                var mail = new MailboxItem(_mailbox, "IPM.Note")
                {
                    Subject = subject,
                    Body = "Please see the attached notes on " + subject + ".",
                    SenderName = "Bob Stone",
                    SenderEmailAddress = "bob.stone@example.com",
                    SentOn = DateTime.Now,
                    ReceivedTime = DateTime.Now
                };
                Folder(folderName).Add(mail);
                return mail.EntryID;
            }

            /// <summary>
            /// Waits either way: with indexed false, it waits for the id to leave the index.
            /// </summary>
            public bool WaitUntilIndexed(string entryId, bool indexed, int timeout = Timeout)
            {
                return WaitFor(() => IndexedEntryIds().Contains(entryId) == indexed, timeout);
            }

            /// <summary>
            /// The conversation of the folder's first mail with that subject, as the index has it.
            /// </summary>
            public bool WaitForConversation(string folderName, string subject, string initiator, DateTime finishedOn)
            {
                // The first mail in the folder with this subject; First throws if there is none.
                string entryId = Folder(folderName).Items.First(item => item.Subject == subject).EntryID;
                return WaitFor(() =>
                {
                    INode node;
                    // While the entry id is not yet indexed, FirstOrDefault returns the default
                    // pair, whose null Value stops the check before the query runs.
                    var message = Context.AttributeService.GetValues(IndexerUtilities.EntryIdProperty).FirstOrDefault(pair => pair.Value == entryId);
                    // The message's node key leads to its conversation node, which is turned into
                    // a ConversationItem for its initiator, first message and finish time.
                    var conversation = message.Value != null && Context.QueryService.TryGetConversationOfMessage(message.Key, out node) ? ConversationItem.CreateFromNode(node) : null;
                    return conversation != null && conversation.Initiator != null && conversation.Initiator.DisplayName == initiator
                        && conversation.FirstMessage.Subject == subject && conversation.FinishedOn == finishedOn;
                });
            }

            public bool WaitForWeight(NodeKind kind, string name)
            {
                return WaitFor(() =>
                {
                    var node = Node(kind, name);
                    // True once the node exists, carries a weight property and its weight for
                    // email messages is positive.
                    return node != null && node.Has<IEntityWeightProperty>() && node.Get<IEntityWeightProperty>().EmailMessageEntityWeight > 0;
                });
            }

            public bool WaitForPhone(string person, string phoneNumber)
            {
                return WaitFor(() =>
                {
                    var node = Node(NodeKind.Person, person);
                    return node != null && PersonItem.CreateFromNode(node).PhoneNumber == phoneNumber;
                });
            }

            public bool HasNode(NodeKind kind, string name)
            {
                return Node(kind, name) != null;
            }

            /// <summary>
            /// Returns null for a name that is not yet in the index, which the waits treat as not
            /// done yet.
            /// </summary>
            private static INode Node(NodeKind kind, string name)
            {
                INode node;
                return Context.QueryService.TryGetNodeByName(kind, name, out node) ? node : null;
            }

            /// <summary>
            /// As a contact saved in its inspector (Add to Contacts) goes into the Contacts folder.
            /// </summary>
            public void AddContact(string name, string address, string phoneNumber)
            {
                var contact = new MailboxItem(_mailbox, "IPM.Contact") { FullName = name, Subject = name, Email1DisplayName = name, Email1Address = address, BusinessTelephoneNumber = phoneNumber };
                // The add goes through OnUi, so the folder change runs on the UI thread.
                OnUi(() => Folder("Contacts").Add(contact));
            }

            public void ChangeContactPhone(string name, string phoneNumber)
            {
                // The contact is looked up on the test thread; only the change and the save run on
                // the UI thread.
                var contact = Folder("Contacts").Items.First(item => item.FullName == name);
                OnUi(() =>
                {
                    contact.BusinessTelephoneNumber = phoneNumber;
                    contact.Save();
                });
            }

            public void Pause(bool pause)
            {
                if (pause)
                    Context.OutlookCrawler.PauseCrawler();
                else
                    Context.OutlookCrawler.ResumeCrawler();
            }

            /// <summary>
            /// As the settings dialog's folder tree does: the allow or deny list, then the
            /// notification.
            /// </summary>
            public void SelectFolder(string folderName, bool select)
            {
                var folder = Folder(folderName);
                if (select)
                {
                    Context.FolderSettingsManager.RemoveFolderFromBlackList(folder.EntryID, folder.Name);
                    Context.EventDispatcher.NotifyFolderSelectedForIndexing(folder.EntryID);
                }
                else
                {
                    Context.FolderSettingsManager.SaveFolderToBlackList(folder.EntryID, folder.Name);
                    Context.EventDispatcher.NotifyFolderUnselectedForIndexing(folder.EntryID);
                }
            }

        }

        /// <summary>
        /// An index status panel that keeps the status lines it is given.
        /// </summary>
        private class RecordingPanel : IndexStatusPanelBase
        {
            /// <summary>
            /// The same list the Probe reads, so both sides see the same lines.
            /// </summary>
            private readonly List<string> _statusTexts;

            public RecordingPanel(List<string> statusTexts)
            {
                _statusTexts = statusTexts;
            }

            public IndexStatusController Controller { get; set; }

            public System.Windows.Forms.Control Host
            {
                // The test has no real control to host the panel.
                get { return null; }
            }

            public string StatusText
            {
                get { return _statusTexts.LastOrDefault(); }
                // Every set is recorded, even one that repeats the previous line.
                set { lock (_statusTexts) _statusTexts.Add(value); }
            }

            public string ShortStatusText { get; set; }

            public string ExtendedStatusText { get; set; }

            public string PercentageComplete { get; set; }

            public bool IsUpdateRequired()
            {
                // Always reports that no update is needed, and UpdateControls does nothing.
                return false;
            }

            public void UpdateControls()
            {
            }
        }
    }
}
