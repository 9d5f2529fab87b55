using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using OutlookMailbox;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using Xunit;

namespace Priberex.Tests.Restart
{
    /// <summary>
    /// Starts the add-in twice with the same profile (so the same index), each time in the Outlook
    /// stand-in on a new load of the sample mailbox in an AppDomain of its own, as Outlook is closed
    /// and started again.
    /// </summary>
    public class RestartTest
    {
        [Fact]
        public void ARestartOnAnIndexedMailboxIndexesNothingAgainAndKeepsTheFolderChoices()
        {
            string binDirectory = Path.GetDirectoryName(typeof(RestartTest).Assembly.Location);
            string mailboxPath = Path.Combine(binDirectory, "SampleMailbox", "mailbox.xml");
            string profile = "restart-" + Guid.NewGuid().ToString("N");
            var domains = new List<AppDomain>();
            Func<Probe> newProbe = () =>
            {
                domains.Add(AppDomain.CreateDomain("restart", null, new AppDomainSetup { ApplicationBase = binDirectory }));
                return (Probe)domains.Last().CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
            };
            // Mono may crash in an AppDomain made after one was unloaded: both are unloaded at the end.
            try
            {
                var first = newProbe();
                first.Start(mailboxPath, profile, null);
                try
                {
                    Assert.True(first.UnselectSentItemsOnceAllIsIndexed());
                    Assert.NotEqual(0, first.ContactIndexedCount);
                }
                finally
                {
                    first.Stop();
                }
                // Mono writes a registry change to its file within 3 s.
                Thread.Sleep(4000);

                // The mail moved while Outlook was closed is known by its stable id, under its new entry id.
                var second = newProbe();
                second.Start(mailboxPath, profile, "Site photos");
                try
                {
                    Assert.True(second.IndexHoldsJustInboxAndProjects());
                    Assert.Equal(0, second.IndexStartedCount);
                    // Outlook keeps a contact's creation time, so the add-in knows the contact again.
                    Assert.Equal(0, second.ContactIndexedCount);
                    Assert.True(second.ActionStripShowsItsButtons());
                }
                finally
                {
                    second.ForgetFolderChoices();
                    second.Stop();
                }
            }
            finally
            {
                domains.ForEach(AppDomain.Unload);
            }
        }

        public class Probe : StandInProbe
        {
            private int _indexStartedCount;
            private int _contactIndexedCount;

            private static ApplicationContext Context
            {
                get { return MercedAddIn.Context; }
            }

            public int IndexStartedCount
            {
                get { return _indexStartedCount; }
            }

            public int ContactIndexedCount
            {
                get { return _contactIndexedCount; }
            }

            /// <summary>
            /// Starts Outlook on the mailbox file (with the mail of this subject moved from the Inbox
            /// to Projects first) and waits until the start's crawl is done.
            /// </summary>
            public void Start(string mailboxPath, string profile, string movedSubject)
            {
                var mailbox = Mailbox.Load(mailboxPath);
                if (movedSubject != null)
                    mailbox.AllFolders.First(f => f.Name == "Projects").Add(mailbox.AllFolders.First(f => f.Name == "Inbox").Items.First(i => i.Subject == movedSubject));
                StartOutlook(mailbox, profile, new Dictionary<string, object> { { "Startup.IsFirstLaunch", "False" } },
                    () =>
                    {
                        Context.EventDispatcher.MailItemIndexStarted += itemState => Interlocked.Increment(ref _indexStartedCount);
                        Context.EventDispatcher.ContactItemIndexFinished += entryId => Interlocked.Increment(ref _contactIndexedCount);
                    }, false);
                Assert.True(WaitFor(() => Context.InitializationManager.InitializationComplete && Context.OutlookItemSynchronizer.TotalFolderCount > 0 && !Context.OutlookCrawler.IsCrawling));
            }

            public bool UnselectSentItemsOnceAllIsIndexed()
            {
                if (!WaitFor(() => IndexHolds("Inbox", "Projects", "Sent Items")))
                    return false;
                var sentItems = Folder("Sent Items");
                Context.FolderSettingsManager.SaveFolderToBlackList(sentItems.EntryID, sentItems.Name);
                Context.EventDispatcher.NotifyFolderUnselectedForIndexing(sentItems.EntryID);
                return WaitFor(() => IndexHolds("Inbox", "Projects"));
            }

            public bool IndexHoldsJustInboxAndProjects()
            {
                return WaitFor(() => IndexHolds("Inbox", "Projects"), 15000);
            }

            /// <summary>
            /// The sidebar's action strip shows its bottom buttons (tell a friend, settings, about,
            /// feedback) within it.
            /// </summary>
            public bool ActionStripShowsItsButtons()
            {
                return WaitFor(() => OnUi(() =>
                {
                    var strip = Context.UiManager.ExplorerWrappers.First().SideBarController.SideBar.Spine;
                    return strip.Controls.OfType<ButtonEx>().Count(button => button.Visible && button.Top >= 0 && button.Bottom <= strip.Height) >= 4;
                }), 15000);
            }

            public void ForgetFolderChoices()
            {
                Context.FolderSettingsManager.RemoveFolderFromBlackList(Folder("Sent Items").EntryID, "Sent Items");
            }

            /// <summary>
            /// The index's entry ids are those of these folders' mails and of the Contacts folder's contacts.
            /// </summary>
            private bool IndexHolds(params string[] folderNames)
            {
                var entryIds = folderNames.SelectMany(name => Folder(name).Items).Where(item => item.IsMail).Concat(Folder("Contacts").Items).Select(item => item.EntryID);
                var indexed = Context.AttributeService.GetValues(IndexerUtilities.EntryIdProperty).Select(pair => pair.Value).Where(value => !string.IsNullOrEmpty(value));
                return indexed.OrderBy(id => id).SequenceEqual(entryIds.OrderBy(id => id));
            }
        }
    }
}
