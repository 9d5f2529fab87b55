/*
 * Runs the RDF indexer service against a SQLite triple store in a fresh temporary folder, then
 * reads the resulting graph back through store queries. Small in-memory doubles play the mail
 * source's contacts, attachments, messages and entities. Their identities are hashes of fixed
 * keys, so a test can compute the node it expects. Each submission uses its Begin/End pair and a
 * flush before the store is read. The tests cover what one message leaves in the store, how
 * earlier contacts and entities are recognized in later mail, and how conversations follow message
 * dates and deletions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Indexer.Rdf;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Merced.Core.Store.SqLite;
using Priberex.Merced.Core.Store.SqLite.Rdf;
using Xunit;

namespace Priberex.Tests.Indexer
{
    public class RdfIndexerServiceTest : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder name and so
        /// its own database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "indexer-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Runs after each test has disposed its store; the recursive delete removes the
            // database files together with the folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// An SMTP contact with no phone number and no source attributes.
        /// </summary>
        private class Contact : IEmailContact
        {
            public Contact(string name, string address) { Name = name; Address = address; }
            public string Name { get; private set; }
            public string Address { get; private set; }
            public AddressType AddressType { get { return AddressType.Smtp; } }
            public string PhoneNumber { get { return null; } }
            public IEnumerable<KeyValuePair<string, string>> SourceAttributes { get { return new KeyValuePair<string, string>[0]; } }
        }

        /// <summary>
        /// Serves as both the attachment and its file, so File returns the object itself.
        /// </summary>
        private class TextFile : IFile, IEmailAttachment
        {
            private readonly byte[] _bytes;
            public TextFile(string name, string text) { Name = name; _bytes = Encoding.UTF8.GetBytes(text); }
            /// <summary>
            /// The identity depends only on the name, so two attachments with the same name map to
            /// one node.
            /// </summary>
            public Identity Id { get { return Identity.Hash("attachment", Name); } }
            public IFile File { get { return this; } }
            public string Name { get; private set; }
            public int Size { get { return _bytes.Length; } }
            public int EstimatedSize { get { return _bytes.Length; } }
            /// <summary>
            /// Saving is always refused, with no completion handler, which leaves GetStream as the
            /// only way to reach the content.
            /// </summary>
            public bool TrySave(string fileName, out CompleteSaveHandler completeSaveHandler) { completeSaveHandler = null; return false; }
            /// <summary>
            /// Returns a new stream over the same bytes on every call, so each reader starts at
            /// position zero.
            /// </summary>
            public Stream GetStream() { return new MemoryStream(_bytes); }
            public void ClearCache() { }
            public IEnumerable<KeyValuePair<string, string>> TraceProperties { get { return new KeyValuePair<string, string>[0]; } }
            public IEnumerable<KeyValuePair<string, string>> SourceAttributes { get { return new KeyValuePair<string, string>[0]; } }
        }

        private class Message : IEmailMessage
        {
            /// <summary>
            /// number and conversation are hashed into the message and conversation identities, so
            /// messages built with the same conversation number share a conversation.
            /// </summary>
            public Message(int number, int conversation, DateTime dateTime, IEmailContact sender, string body, params IEmailContact[] to)
            {
                Id = Identity.Hash("message", number);
                ConversationId = Identity.Hash("conversation", conversation);
                DateTime = dateTime;
                Sender = sender;
                Body = body;
                ToList = to;
                Attachments = new IEmailAttachment[0];
            }
            public Identity Id { get; private set; }
            public Identity ConversationId { get; private set; }
            public EmailMessageDirection Direction { get { return EmailMessageDirection.Received; } }
            public string ConversationSubject { get { return "Site visit"; } }
            public string Subject { get { return "Site visit"; } }
            public string Body { get; private set; }
            public DateTime DateTime { get; private set; }
            public IEmailContact Sender { get; private set; }
            public IEnumerable<IEmailContact> ToList { get; private set; }
            public IEnumerable<IEmailContact> CcList { get { return new IEmailContact[0]; } }
            public IEnumerable<IEmailContact> BccList { get { return new IEmailContact[0]; } }
            /// <summary>
            /// The only settable property, so an object initializer can replace the empty
            /// attachment list the constructor set.
            /// </summary>
            public IEnumerable<IEmailAttachment> Attachments { get; set; }
            public IEnumerable<KeyValuePair<string, string>> SourceAttributes { get { return new KeyValuePair<string, string>[0]; } }
        }

        private class Entity : IEntity
        {
            public Entity(EntityType type, string name) { Type = type; Name = name; }
            public EntityType Type { get; private set; }
            public string Name { get; private set; }
            public IEnumerable<KeyValuePair<string, string>> SourceAttributes { get { return new KeyValuePair<string, string>[0]; } }
        }

        private static IEnumerable<string> Names(IStore store, IEnumerable<Identity> ids)
        {
            // Flattens the name values of all given nodes; a node with no name adds nothing, and a
            // node with several adds all of them.
            return ids.SelectMany(id => store.GetValues<string>(id, RdfCoreProperty.Name.Id));
        }

        private static Identity Single(IStore store, Identity node, RdfPredicate<Identity> predicate)
        {
            // Single throws unless the node has exactly one value for the predicate, so every use
            // also checks that no duplicate link was written.
            return store.GetValues<Identity>(node, predicate.Id).Single();
        }

        /// <summary>
        /// Each entity of the message as its kind and name, e.g. "Person John Smith".
        /// </summary>
        private static string[] Entities(IStore store, Identity messageId)
        {
            // Follows each occurrence link of the message to its entity node, which must have
            // exactly one type and exactly one name.
            return store.GetValues<Identity>(messageId, RdfCoreProperty.AtomicOccurrenceOfMessage.Id)
                .Select(e => store.GetValues<Identity>(e, RdfTypePredicate.Default.Id).Single().ToKind() + " " + Names(store, new[] { e }).Single())
                .ToArray();
        }

        private RdfTripleSqLiteCoreStore CreateStore()
        {
            // The database goes into this test's own folder.
            return RdfTripleSqLiteCoreStore.Create(new SqLiteCoreStoreSettings { DatabaseLocation = _folder, Consistency = StoreConsistency.Normal });
        }

        private static IIndexerService CreateIndexer(IRdfTripleStore store)
        {
            return RdfIndexerService.Create(new IndexerServiceSettings(true, false, null, null, IndexerServiceTestMode.None), store);
        }

        private static void Submit(IIndexerService indexer, params Message[] messages)
        {
            // Ending each submission right after beginning it handles the messages one at a time,
            // in the order given.
            foreach (var message in messages)
                indexer.EndSubmitMessage(indexer.BeginSubmitMessage(IndexingPriority.Normal, message, null, null));
            // Flushed once after the last message, so the store is read only after all of them
            // were submitted.
            indexer.Flush(true);
        }

        [Fact]
        public void SubmittedMessageLeavesItsConversationPeopleAttachmentAndEntitiesInTheStore()
        {
            var message = new Message(1, 1, new DateTime(2011, 3, 14, 9, 30, 0, DateTimeKind.Utc), new Contact("Ann Lee", "ann.lee@example.com"),
                "Hi, John Smith will visit 12 Main Street, Seattle on Friday. The plan is at http://www.example.com/docs today.",
                new Contact("stone, bob", "bob.stone@example.org"))
            {
                Attachments = new[] { new TextFile("agenda.txt", "Agenda: budget review and hiring") }
            };
            using (var store = CreateStore())
            {
                using (var indexer = CreateIndexer(store))
                {
                    // The End call returns the message's node, whose identity is the one the
                    // double hashed for itself.
                    var node = indexer.EndSubmitMessage(indexer.BeginSubmitMessage(IndexingPriority.Normal, message, null, null));
                    Assert.Equal(message.Id, node.Id);
                    // The indexer is flushed and then disposed before any assertion reads the
                    // store.
                    indexer.Flush(true);
                }

                // The message and its conversation, which starts and ends with it.
                Assert.Equal(message.ConversationId, Single(store, message.Id, RdfCoreProperty.ConversationOfMessage));
                // With a single message in the conversation, that message is both its head and its
                // tail.
                Assert.Equal(message.Id, Single(store, message.ConversationId, RdfCoreProperty.HeadMessageOfConversation));
                Assert.Equal(message.Id, Single(store, message.ConversationId, RdfCoreProperty.TailMessageOfConversation));

                // Both participants, each a person with its address.
                var participants = store.GetIdentities(RdfCoreProperty.MessageOfParticipant.Id, message.Id).ToArray();
                var people = participants.Select(p => Single(store, p, RdfCoreProperty.PersonOfParticipant)).ToArray();
                // The recipient was given surname first with a comma, and its person name comes
                // back in first-last order; sorting makes the order of the participants
                // irrelevant.
                Assert.Equal(new[] { "Ann Lee", "Bob Stone" }, Names(store, people).OrderBy(n => n));
                Assert.Equal(new[] { "ann.lee@example.com", "bob.stone@example.org" },
                    Names(store, people.Select(p => Single(store, p, RdfCoreProperty.PrimaryAddressOfPerson))).OrderBy(n => n));

                // The attachment's file and the text read from it.
                var attachment = store.GetIdentities(RdfCoreProperty.MessageOfAttachment.Id, message.Id).Single();
                // Goes from the attachment to its file and on to the file's content document,
                // whose text equals what GetStream supplied.
                var content = Single(store, Single(store, attachment, RdfCoreProperty.FileOfAttachment), RdfCoreProperty.ContentDocumentOfFile);
                Assert.Equal(new[] { "Agenda: budget review and hiring" }, store.GetValues<string>(content, RdfCoreProperty.Text.Id));

                // The entities found in the body, each weighted among the messages.
                var found = Entities(store, message.Id);
                Assert.Contains("Person John Smith", found);
                // The street address comes back as one entity, and the comma it had in the body is
                // not in its name.
                Assert.Contains("StreetAddress 12 Main Street Seattle", found);
                Assert.Contains("Url http://www.example.com/docs", found);
                // With this message the only one in the store, each of its entities has a weight
                // of exactly 1.0.
                Assert.All(store.GetValues<Identity>(message.Id, RdfCoreProperty.AtomicOccurrenceOfMessage.Id),
                    e => Assert.Equal(new[] { 1.0 }, store.GetValues<double>(e, RdfCoreProperty.EntityWeightInMessages.Id)));
            }
        }

        [Fact]
        public void ContactsAndEntitiesSubmittedBeforeAreFoundInLaterMail()
        {
            // The sender has an address but no name, so only the address can tie it to a known
            // person.
            var message = new Message(1, 1, DateTime.UtcNow, new Contact(null, "zq@example.com"), "Zorro Quixby talks about Quantum Widgets.");
            using (var store = CreateStore())
            using (var indexer = CreateIndexer(store))
            {
                // The contact is submitted first, with the same address and a surname-first name;
                // its returned node is the person the sender must resolve to.
                var person = indexer.EndSubmitContact(indexer.BeginSubmitContact(new Contact("quixby, zorro", "zq@example.com"), EmailContactSource.Local, null, null));
                indexer.EndSubmitEntity(indexer.BeginSubmitEntity(new Entity(EntityType.Topic, "Quantum Widgets"), null, null));
                indexer.Flush(true);
                Submit(indexer, message);

                // The sender, known by its address only, is the contact's person.
                Assert.Equal(new[] { "Zorro Quixby" }, Names(store, new[] { person.Id }));
                // The sender participant is the single one linked through
                // MessageOfSenderParticipant.
                var sender = store.GetIdentities(RdfCoreProperty.MessageOfSenderParticipant.Id, message.Id).Single();
                Assert.Equal(person.Id, Single(store, sender, RdfCoreProperty.PersonOfParticipant));

                // Neither name is in the taggers' word lists: the body finds them as the store knows them.
                Assert.Equal(new[] { "Person Zorro Quixby", "Topic Quantum Widgets" }, Entities(store, message.Id).OrderBy(e => e));
            }
        }

        [Fact]
        public void ConversationFollowsTheDatesOfItsMessagesAndGoesWithTheLastOfThem()
        {
            var sender = new Contact("Ann Lee", "ann.lee@example.com");
            // The later message has the lower number and is submitted first; both messages share
            // conversation 1.
            var later = new Message(1, 1, new DateTime(2011, 3, 15), sender, "Second");
            var earlier = new Message(2, 1, new DateTime(2011, 3, 14), sender, "First");
            using (var store = CreateStore())
            using (var indexer = CreateIndexer(store))
            {
                // The submission order is the reverse of the dates, so head and tail must come
                // from the dates and not from the order of arrival.
                Submit(indexer, later, earlier);
                Assert.Equal(earlier.Id, Single(store, later.ConversationId, RdfCoreProperty.HeadMessageOfConversation));
                Assert.Equal(later.Id, Single(store, later.ConversationId, RdfCoreProperty.TailMessageOfConversation));

                // An entity tied to a message that has a body.
                var topic = indexer.EndSubmitEntityForMessage(indexer.BeginSubmitEntityForMessage(new Entity(EntityType.Topic, "Budget"), later.Id, null, null));
                indexer.Flush(true);
                Assert.Contains(topic.Id, store.GetValues<Identity>(later.Id, RdfCoreProperty.AtomicOccurrenceOfMessage.Id));

                // Deleting one message leaves the conversation, because the other message still
                // belongs to it; deleting the last one removes the conversation node as well.
                indexer.EndDeleteNodes(indexer.BeginDeleteNodes(new[] { later.Id }, null, null));
                indexer.Flush(true);
                Assert.True(store.IsExistingNode(later.ConversationId));
                indexer.EndDeleteNodes(indexer.BeginDeleteNodes(new[] { earlier.Id }, null, null));
                indexer.Flush(true);
                Assert.False(store.IsExistingNode(later.ConversationId));
            }
        }
    }
}
