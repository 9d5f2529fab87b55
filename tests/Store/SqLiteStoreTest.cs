/*
 * xUnit tests that open a SQLite-backed RDF triple store in a fresh temporary folder and check
 * what it keeps: queued triples after a flush and a reopen, the isolation of an uncommitted write,
 * an idle job, full-text search, N-Triples parsing, single-value key policies, and node deletion.
 * Every test opens its store through Open on the same folder, so a second Open in one test reads
 * what the first one wrote. xUnit creates a new instance for each test, so each test gets its own
 * folder, and Dispose removes it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.NTriple;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Merced.Core.Store.SqLite;
using Priberex.Merced.Core.Store.SqLite.Rdf;
using Xunit;

namespace Priberex.Tests.Store
{
    public class SqLiteStoreTest : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no dashes) keeps test instances from sharing a
        /// database.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "store-test-" + Guid.NewGuid().ToString("N"));
        private static readonly Identity Person = Identity.FromString("urn:person/alice");
        private static readonly Identity Message = Identity.FromString("urn:message/1");
        private static readonly Identity Conversation = Identity.FromString("urn:conversation/1");

        public void Dispose()
        {
            // Recursive, so whatever the store created under the folder is removed with it; the
            // tests' using blocks have disposed their stores by then.
            Directory.Delete(_folder, true);
        }

        private RdfTripleSqLiteCoreStore Open()
        {
            // Each call creates a new store object over the same folder with Normal consistency.
            return RdfTripleSqLiteCoreStore.Create(new SqLiteCoreStoreSettings { DatabaseLocation = _folder, Consistency = StoreConsistency.Normal });
        }

        [Fact]
        public void TriplesQueuedInANewStoreComeBackAndSurviveAReopen()
        {
            using (var store = Open())
            {
                store.Queue.SetTriples(new RdfTriple[]
                {
                    RdfCoreClass.CreatePerson(Person),
                    RdfCoreProperty.Name.CreateTriple(Person, "Alice"),
                    RdfCoreProperty.ConversationOfMessage.CreateTriple(Message, Conversation),
                });
                // The flush writes the queued triples before this store is disposed, and the
                // second Open reads them back, so this checks persistence and not only what one
                // store object holds in memory.
                store.Queue.Flush();
            }
            using (var store = Open())
            {
                Assert.Equal(new[] { "Alice" }, store.GetValues<string>(Person, RdfCoreProperty.Name.Id).ToArray());
                Assert.Equal(new[] { Conversation }, store.GetValues<Identity>(Message, RdfCoreProperty.ConversationOfMessage.Id).ToArray());
                // GetIdentities reads the link in reverse, from a property and a value to the
                // subjects that hold it.
                Assert.Equal(new[] { Message }, store.GetIdentities(RdfCoreProperty.ConversationOfMessage.Id, Conversation).ToArray());
                // The type numbers are loaded from this store before GetTypeNumber supplies the
                // value for @kind.
                RdfNodeKindCache.InitializeTypeNumbers(store);
                // The bracketed table is named by the rdf:type property's URI; the query keeps
                // nodes whose type value is the Person number, and only Alice should match.
                var personKind = store.SelectKeys(store.WithStatement("select t.node from [http://www.w3.org/1999/02/22-rdf-syntax-ns#type] t where t.value = @kind"),
                    store.WithValue("@kind", RdfNodeKindCache.GetTypeNumber(NodeKind.Person)));
                Assert.Single(personKind);
            }
        }

        [Fact]
        public void AKeyDeclaredInAnOpenWriteIsReadAsEmptyElsewhereUntilItCommits()
        {
            var key = Identity.FromString("urn:key/nickname");
            using (var store = Open())
            {
                // The scope stays open while the other thread reads, so the key's value is not yet
                // committed at that point.
                using (var scope = store.BeginScope(true, null, null, null))
                {
                    store.SetKeyValue(Person, key, KeyPolicy.Default, "Ally");
                    // A thread of its own: a task not yet started when waited for runs inline, in this scope.
                    object elsewhere = null;
                    // The variable holds either the count or the exception, so a failure on the
                    // reader thread appears in the assertion and is not lost on that thread.
                    var reader = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            elsewhere = store.GetValues<string>(key, KeyPolicy.Default).Count();
                        }
                        catch (Exception exception)
                        {
                            elsewhere = exception;
                        }
                    });
                    reader.Start();
                    reader.Join();
                    // A boxed 0 is compared, so only an int count of zero passes; an exception or
                    // any other number fails.
                    Assert.Equal((object)0, elsewhere);
                    // SetComplete before the scope is disposed commits the write, and the value is
                    // then read as "Ally".
                    scope.SetComplete();
                }
                Assert.Equal("Ally", store.GetValues<string>(key, KeyPolicy.Default).Single().Value);
            }
        }

        /// <summary>
        /// A registered job runs by itself once no write has committed for a while (5 s); its own
        /// writes start no further run.
        /// </summary>
        [Fact]
        public void ARegisteredJobRunsOnceTheStoreIsIdle()
        {
            var key = Identity.FromString("urn:key/nickname");
            int runs = 0;
            using (var store = Open())
            {
                store.AddJob(s => { runs++; s.SetKeyValue(Person, key, KeyPolicy.Default, "Ally"); });
                store.SetKeyValue(Person, RdfCoreProperty.Name.Id, KeyPolicy.Default, "Alice");
                System.Threading.Thread.Sleep(2000);
                Assert.Equal(0, runs);
                // 2 s is less than the 5 s idle time, so the job has not run yet; after 12 s in
                // all it has run exactly once, which shows that its own write started no second
                // run.
                System.Threading.Thread.Sleep(10000);
                Assert.Equal(1, runs);
                Assert.Equal("Ally", store.GetValues<string>(key, KeyPolicy.Default).Single().Value);
            }
        }

        [Fact]
        public void FullTextSearchFindsANodeByAWordOfItsText()
        {
            using (var store = Open())
            {
                store.SetTriples(new RdfTriple[]
                {
                    RdfCoreProperty.Text.CreateTriple(Message, "The quarterly budget review is on Friday"),
                    RdfCoreProperty.Text.CreateTriple(Conversation, "Lunch plans"),
                });
                // "Text" names the indexed property, which matches the RdfCoreProperty.Text
                // triples written above.
                var search = new FullTextSearchRuntime2(store, "Text");
                // The kernel statement joins each match's docid to node.num to turn it into a node
                // id; each relation's column 0 is read as that Identity.
                var kernel = store.WithStatement("select n.id from [kernel] k join node n on n.num = k.docid");
                Assert.Equal(new[] { Message }, search.SelectRelations("budget", new[] { kernel }).Select(r => r.Get<Identity>(0)).ToArray());
                Assert.Empty(search.SelectRelations("holiday", new[] { kernel }).ToArray());
            }
        }

        [Fact]
        public void NTriplesLoadLinksAndLiterals()
        {
            using (var store = Open())
            {
                using (var reader = new StringReader("<urn:a> <urn:knows> <urn:b>.\n<urn:a> <urn:label> \"Line\\none\".\n"
                    + "<urn:a> <urn:mail> \"ann@example.org\"@en .\n<urn:a> <urn:path> \"C:\\\\new\\\\u0041 \\u0042\".\n"))
                    store.SetNTriples(reader);
                Assert.Equal(new[] { Identity.FromString("urn:b") }, store.GetValues<Identity>(Identity.FromString("urn:a"), Identity.FromString("urn:knows"), KeyPolicy.Default).ToArray());
                Assert.Equal(new[] { "Line\none" }, store.GetValues<string>(Identity.FromString("urn:a"), Identity.FromString("urn:label"), KeyPolicy.Default).ToArray());
                // An '@' in the literal stays, and an escaped backslash starts no other escape.
                Assert.Equal(new[] { "ann@example.org" }, store.GetValues<string>(Identity.FromString("urn:a"), Identity.FromString("urn:mail"), KeyPolicy.Default).ToArray());
                Assert.Equal(new[] { @"C:\new\u0041 B" }, store.GetValues<string>(Identity.FromString("urn:a"), Identity.FromString("urn:path"), KeyPolicy.Default).ToArray());
            }
        }

        [Fact]
        public void UniqueModesDecideWhichValueStaysAndAnIncompleteScopeKeepsNothing()
        {
            var first = Identity.FromString("urn:first");
            var last = Identity.FromString("urn:last");
            using (var store = Open())
            {
                // SingleFirst keeps the value written first, so "two" is dropped; SingleLast
                // replaces the value with the latest one, so "two" stays.
                store.SetKeyValue(Person, first, KeyPolicy.SingleFirst, "one");
                store.SetKeyValue(Person, first, KeyPolicy.SingleFirst, "two");
                store.SetKeyValue(Person, last, KeyPolicy.SingleLast, "one");
                store.SetKeyValue(Person, last, KeyPolicy.SingleLast, "two");
                // The scope is disposed without SetComplete, so the write to Message is rolled
                // back and the check below finds nothing.
                using (store.BeginReadWriteScope())
                    store.SetKeyValue(Message, last, KeyPolicy.SingleLast, "discarded");

                Assert.Equal(new[] { "one" }, store.GetValues<string>(Person, first, KeyPolicy.SingleFirst).ToArray());
                Assert.Equal(new[] { "two" }, store.GetValues<string>(Person, last, KeyPolicy.SingleLast).ToArray());
                Assert.Empty(store.GetValues<string>(Message, last, KeyPolicy.SingleLast));
            }
        }

        [Fact]
        public void DeletedNodesLoseTheirValuesAndTheLinksToThem()
        {
            using (var store = Open())
            {
                store.SetTriples(new RdfTriple[]
                {
                    RdfCoreProperty.Name.CreateTriple(Conversation, "Plans"),
                    RdfCoreProperty.ConversationOfMessage.CreateTriple(Message, Conversation),
                });
                // Deleting Conversation removes its own Name value and also the Message's link
                // that points to it.
                store.DeleteNodes(new[] { Conversation });
                Assert.False(store.IsExistingNode(Conversation));
                Assert.Empty(store.GetValues<Identity>(Message, RdfCoreProperty.ConversationOfMessage.Id));
                Assert.Empty(store.GetValues<string>(Conversation, RdfCoreProperty.Name.Id));
            }
        }
    }
}
