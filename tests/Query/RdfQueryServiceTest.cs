/*
 * Indexes three sample messages into a temporary SQLite-backed RDF store and checks what the
 * query, attribute and feedback services read back. Open creates a store in the per-test folder.
 * OpenIndexed runs the indexer over Messages, flushes it and disposes it before returning the
 * store to the query service. Contact and Message are fixed implementations of the mail
 * interfaces, whose ids the tests compare against Messages[i].Id. xUnit makes one instance per
 * test, so each test gets its own folder, deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Attribute;
using Priberex.Merced.Core.Attribute.Rdf;
using Priberex.Merced.Core.Feedback;
using Priberex.Merced.Core.Feedback.Rdf;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Indexer.Rdf;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Core.Query.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.SqLite;
using Priberex.Merced.Core.Store.SqLite.Rdf;
using Xunit;

namespace Priberex.Tests.Query
{
    public class RdfQueryServiceTest : IDisposable
    {
        /// <summary>
        /// Unique per instance, and xUnit builds one instance per test, so tests never share a
        /// database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "query-test-" + Guid.NewGuid().ToString("N"));
        private static readonly Contact Ann = new Contact("Ann Lee", "ann.lee@example.com");
        private static readonly Contact Bob = new Contact("Bob Stone", "bob.stone@example.org");
        private static readonly Contact Carl = new Contact("Carl Best", "carl.best@example.net");

        public void Dispose()
        {
            // Runs after the test's using blocks have closed the store, removing the database with
            // the folder.
            Directory.Delete(_folder, true);
        }

        private class Contact : IEmailContact
        {
            public Contact(string name, string address) { Name = name; Address = address; }
            public string Name { get; private set; }
            public string Address { get; private set; }
            /// <summary>
            /// Every contact is SMTP, with no phone number and no source attributes.
            /// </summary>
            public AddressType AddressType { get { return AddressType.Smtp; } }
            public string PhoneNumber { get { return null; } }
            public IEnumerable<KeyValuePair<string, string>> SourceAttributes { get { return new KeyValuePair<string, string>[0]; } }
        }

        private class Message : IEmailMessage
        {
            public Message(int number, int day, IEmailContact sender, string subject, string body, params IEmailContact[] to)
            {
                // Each message is its own conversation, tagged apart by the kind string, so every
                // conversation below holds one message.
                Id = Identity.Hash("message", number);
                ConversationId = Identity.Hash("conversation", number);
                // Only the day varies: message 2 (day 5) is newest, then message 3 (day 3), then
                // message 1 (day 1).
                DateTime = new DateTime(2010, 3, day, 9, 0, 0);
                Sender = sender;
                Subject = subject;
                Body = body;
                ToList = to;
            }
            public Identity Id { get; private set; }
            public Identity ConversationId { get; private set; }
            /// <summary>
            /// All messages are received, which is why the From filter below finds none.
            /// </summary>
            public EmailMessageDirection Direction { get { return EmailMessageDirection.Received; } }
            public string ConversationSubject { get { return Subject; } }
            public string Subject { get; private set; }
            public string Body { get; private set; }
            public DateTime DateTime { get; private set; }
            public IEmailContact Sender { get; private set; }
            public IEnumerable<IEmailContact> ToList { get; private set; }
            public IEnumerable<IEmailContact> CcList { get { return new IEmailContact[0]; } }
            public IEnumerable<IEmailContact> BccList { get { return new IEmailContact[0]; } }
            public IEnumerable<IEmailAttachment> Attachments { get { return new IEmailAttachment[0]; } }
            public IEnumerable<KeyValuePair<string, string>> SourceAttributes { get { return new KeyValuePair<string, string>[0]; } }
        }

        /// <summary>
        /// Two messages from the first contact to the second, and one from the third contact to the
        /// second.
        /// </summary>
        private static readonly Message[] Messages =
        {
            new Message(1, 1, Ann, "Budget", "The quarterly budget review is on Friday.", Bob),
            new Message(2, 5, Ann, "Lunch", "Shall we have lunch on Tuesday?", Bob),
            new Message(3, 3, Carl, "Photos", "Here are the holiday photos.", Bob),
        };

        private RdfTripleSqLiteCoreStore Open()
        {
            // Database files are created in the per-test folder.
            return RdfTripleSqLiteCoreStore.Create(new SqLiteCoreStoreSettings { DatabaseLocation = _folder, Consistency = StoreConsistency.Normal });
        }

        /// <summary>
        /// The indexer's Dispose closes the store's queue for writing, so services that write
        /// through the queue get a store of their own.
        /// </summary>
        private RdfTripleSqLiteCoreStore OpenIndexed()
        {
            var store = Open();
            // Each message is submitted and awaited in turn, then Flush(true) runs while the queue
            // is still open, before disposing the indexer closes it.
            using (var indexer = RdfIndexerService.Create(new IndexerServiceSettings(false, false, null, null, IndexerServiceTestMode.None), store))
            {
                foreach (var message in Messages)
                    indexer.EndSubmitMessage(indexer.BeginSubmitMessage(IndexingPriority.Normal, message, null, null));
                indexer.Flush(true);
            }
            return store;
        }

        private static string Name(INode node)
        {
            // Results are compared as plain name strings.
            return node.Get<INamedProperty>().Name;
        }

        [Fact]
        public void IndexedMailAnswersAPersonsAddressesConversationsAndMessagesAndItsSearches()
        {
            using (var store = OpenIndexed())
            using (var query = RdfQueryService.Create(new QueryServiceSettings(), store))
            {
                INode ann;
                // Each Begin call is passed straight to its End call, which makes every query
                // synchronous.
                Assert.True(query.EndTryGetNodeByName(query.BeginTryGetNodeByName(NodeKind.Person, "Ann Lee", null, null), out ann));
                Assert.Equal(NodeKind.Person, ann.Kind);

                var addresses = query.EndGetPersonEmailAddresses(query.BeginGetPersonEmailAddresses(ann.Id, null, PagingSettings.Unlimited, null, null, null));
                Assert.Equal(new[] { "ann.lee@example.com" }, addresses.Select(Name));

                // Ordered by date, newest first: Lunch (day 5) before Budget (day 1); the Photos
                // message does not involve this person.
                var conversations = query.EndGetParticipantConversations(query.BeginGetParticipantConversations(ann.Id, null, PagingSettings.Unlimited, new[] { OrderBySettings.DateTime }, null, null));
                Assert.Equal(new[] { "Lunch", "Budget" }, conversations.Select(Name));
                // Each conversation has one message and two participants: the sender and the
                // single recipient.
                Assert.All(conversations, c => Assert.Equal(1, c.Get<IMessageBagProperty>().Count));
                Assert.All(conversations, c => Assert.Equal(2, c.Get<IParticipantBagProperty>().Count));

                // Newest first, one a page: the page holds one message, the total counts both.
                var page = query.EndSearchExchangedMessagesWithPerson(query.BeginSearchExchangedMessagesWithPerson(ann.Id, null, null, new PagingSettings(1), new[] { OrderBySettings.DateTime }, null, null));
                Assert.Equal(2, page.TotalCount);
                var newest = page.Single();
                // Messages[1] is the day 5 Lunch message.
                Assert.Equal(Messages[1].Id, newest.Id);
                Assert.Equal("Ann Lee", Name(newest.Get<ISentReceivedProperty>().Sender));
                Assert.Equal(ExchangedFlags.To, newest.Get<IFlagsProperty<ExchangedFlags>>().Flags);

                // Ann's messages were received: a filter for sent ones (From) leaves none.
                var sent = query.EndSearchExchangedMessagesWithPerson(query.BeginSearchExchangedMessagesWithPerson(ann.Id, null, new[] { query.CreateExchangedFlagsFilter(ExchangedFlags.From) }, PagingSettings.Unlimited, null, null, null));
                Assert.Empty(sent);

                // Only the first message's text holds this word, and the snippet returned with the
                // hit contains it.
                var found = query.EndSearchExchangedMessages(query.BeginSearchExchangedMessages("budget", null, PagingSettings.Unlimited, null, null, null));
                Assert.Equal(new[] { Messages[0].Id }, found.Select(n => n.Id));
                Assert.Contains("budget", found.Single().Get<ISearchSnippetProperty>().ContentSnippet.Text);
            }
        }

        [Fact]
        public void AttributeAndFeedbackValuesAreStoredAndReadBack()
        {
            using (var store = Open())
            using (var attributes = RdfAttributeService.Create(new AttributeServiceSettings(), store))
            using (var feedback = RdfFeedbackService.Create(store))
            {
                const string key = "http://schema.welvorix.priberex.com/Outlook/2009/EntryId";
                // Stores a value under an arbitrary key for the first message's id.
                attributes.EndSetKeyValue(attributes.BeginSetKeyValue(Messages[0].Id, key, "entry-1", null, null));
                // Feedback from message 3 about message 1, with the value -1.0.
                var feedbackId = feedback.EndSetFeedback(feedback.BeginSetFeedback(Messages[2].Id, Messages[0].Id, -1.0, null, null));
                // Flushes the store's queue so the writes above are readable below.
                store.Queue.Flush();

                string value;
                Assert.True(attributes.EndTryGetValue(attributes.BeginTryGetValue(Messages[0].Id, key, null, null), out value));
                Assert.Equal("entry-1", value);
                Identity id;
                // Reverse lookup: the first identity holding this key with this value.
                Assert.True(attributes.EndTryGetFirstIdentity(attributes.BeginTryGetFirstIdentity(key, "entry-1", null, null), out id));
                Assert.Equal(Messages[0].Id, id);

                // The feedback id is the hash of the two ids, in the order they were passed.
                Assert.Equal(Identity.Hash(Messages[2].Id, Messages[0].Id), feedbackId);
                Assert.Equal(-1.0, feedback.EndGetFeedbackValue(feedback.BeginGetFeedbackValue(Messages[2].Id, Messages[0].Id, null, null)));
                var all = feedback.EndGetFeedbacks(feedback.BeginGetFeedbacks(null, null)).Single();
                // ObjectNode is the first id passed to SetFeedback, SubjectNode the second.
                Assert.Equal(new[] { Messages[2].Id, Messages[0].Id }, new[] { all.ObjectNode.Id, all.SubjectNode.Id });
            }
        }
    }
}
