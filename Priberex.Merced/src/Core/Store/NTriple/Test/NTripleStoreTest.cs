/*
 * Tests that SetNTriples turns N-Triples text into SetKeyValues calls on a store. The expected
 * shape is: the second term is the key, the first term is the node, and the third term is a value.
 * The stub store records only SetKeyValues, in its public Keys map, and the tests inspect that map
 * directly. Every other store member is a no-op or an empty result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Priberex.Merced.Core.Store.NTriple.Test
{
    public sealed class NTripleStoreTest
    {
        /// <summary>
        /// In-memory IStore stub. Every member except SetKeyValues does nothing or returns an empty
        /// or fixed result, so only key values can be checked.
        /// </summary>
        private class Store : IStore
        {
            #region IStore Members

            public void Dispose()
            {
            }

            public void AddJob(JobHandler handler)
            {
            }

            public void ForceJobs()
            {
            }

            public IScope BeginScope(
                    bool isWriting, 
                    IEnumerable<string> dropOnDisposeTableNames,
                    IEnumerable<AttachedDatabase> attachedDatabase,
                    object causality
                )
            {
                // A new, inert Scope is returned even though CurrentScope always reports null.
                return new Scope();
            }

            public IScope CurrentScope
            {
                get { return null; }
            }

            public bool IsExistingNode(Identity nodeId)
            {
                return false;
            }

            public bool IsKeyDeclared(Identity keyId)
            {
                return false;
            }

            public void EnsureKey<T>(Identity keyId, KeyPolicy keyPolicy)
            {
            }

            /// <summary>
            /// Merges the values for each node into the existing list rather than replacing it.
            /// Union puts the new values first, then appends the stored values of type T that are
            /// not already present. Duplicates in either source therefore collapse. Example: node
            /// a1 under key r0 receives c0, c1, c1 across calls and ends with two entries. Stored
            /// values of another type are dropped by OfType&lt;T&gt;.
            /// </summary>
            public void SetKeyValues<T>(Identity keyId, KeyPolicy policy, IEnumerable<KeyValuePair<Identity, IEnumerable<T>>> nodeValues)
            {
                Dictionary<Identity, List<object>> d;
                if (!Keys.TryGetValue(keyId, out d)) {
                    d = new Dictionary<Identity, List<object>>();
                    Keys.Add(keyId, d);
                }
                foreach (var kn in nodeValues) {
                    List<object> l;
                    // A newly created list is not stored here. The assignment after the union
                    // stores it.
                    if (!d.TryGetValue(kn.Key, out l))
                        l = new List<object>();
                    l = kn.Value.Union(l.OfType<T>()).OfType<object>().ToList();
                    d[kn.Key] = l;
                }
            }

            public void DeleteKeyValues<T>(Identity keyId, KeyPolicy keyPolicy, IEnumerable<Identity> nodeIds)
            {
            }

            public void DeleteKeyValues<T>(Identity keyId, KeyPolicy keyPolicy)
            {
            }

            public void DeleteNodes(IEnumerable<Identity> nodeIds)
            {
            }

            public IEnumerable<KeyScheme> KeySchemata
            {
                get
                {
                    // yield break turns the getter into an iterator that produces an empty
                    // sequence.
                    yield break;
                }
            }

            public IEnumerable<T> GetValues<T>(IEnumerable<Identity> nodeIds, Identity keyId, KeyPolicy keyPolicy)
            {
                yield break;
            }

            public IEnumerable<KeyValuePair<Identity, T>> GetValues<T>(Identity keyId, KeyPolicy keyPolicy)
            {
                yield break;
            }

            public IEnumerable<Identity> GetIdentities<T>(Identity keyId, KeyPolicy keyPolicy, T value)
            {
                yield break;
            }

            public IEnumerable<Identity> GetIdentities(Identity keyId, KeyPolicy keyPolicy)
            {
                yield break;
            }

            public string EngineName
            {
                get { return "NTripleStore"; }
            }

            public string EngineVersion
            {
                get { return "1.0"; }
            }

            public string EngineOptions
            {
                get { return "Uknown"; }
            }

            #endregion

            private class Scope : IScope
            {
                public void Dispose()
                {
                }

                public object Causality
                {
                    get { return null; }
                }

                public void SetComplete()
                {
                }

                public void Attach()
                {
                }

                public void Detach()
                {
                }

                public void Cancel()
                {
                }
            }

            /// <summary>
            /// Layout is key id to node id to the list of values. The map is public so the tests
            /// can assert on it.
            /// </summary>
            public readonly Dictionary<Identity, Dictionary<Identity, List<object>>>
                Keys = new Dictionary<Identity, Dictionary<Identity, List<object>>>();
        }

        [Fact]
        public void TestReference()
        {
            // Six triples with IRI objects. The fourth line repeats the third, which checks that
            // duplicate values for a node are stored once.
            var s = 
                "<a0> <r0> <c0>.\r\n" +
                "<a1> <r0> <c0>.\r\n" +
                "<a1> <r0> <c1>.\r\n" +
                "<a1> <r0> <c1>.\r\n" +
                "<a0> <r1> <c0>.\r\n" +
                "<a0> <r1> <c1>.\r\n"
            ;

            var store = new Store();
            // The whole string is read through a StringReader, and null is passed as the second
            // argument.
            using (var reader = new StringReader(s))
                store.SetNTriples(reader, null);
            
            // Expected shape: keys r0 and r1. r0 holds nodes a0 (c0) and a1 (c0, c1), and r1 holds
            // a0 (c0, c1).
            Assert.Equal(2, store.Keys.Count);    // r0, r1
            Assert.True(store.Keys.ContainsKey(Identity.FromString("r0")));
            Assert.True(store.Keys.ContainsKey(Identity.FromString("r1")));

            Assert.Equal(2, store.Keys[Identity.FromString("r0")].Count);    // a0, a1
            Assert.Equal(1, store.Keys[Identity.FromString("r1")].Count);    // a0
            Assert.True(store.Keys[Identity.FromString("r0")].ContainsKey(Identity.FromString("a0")));
            Assert.True(store.Keys[Identity.FromString("r0")].ContainsKey(Identity.FromString("a1")));
            Assert.True(store.Keys[Identity.FromString("r1")].ContainsKey(Identity.FromString("a0")));

            Assert.Equal(1, store.Keys[Identity.FromString("r0")][Identity.FromString("a0")].Count);    // c0
            // a1 appears three times under r0 with c1 repeated, so the count of 2 checks the
            // duplicate collapse.
            Assert.Equal(2, store.Keys[Identity.FromString("r0")][Identity.FromString("a1")].Count);    // c0, c1
            Assert.Equal(2, store.Keys[Identity.FromString("r1")][Identity.FromString("a0")].Count);    // c0, c1
            // IRI objects are expected as Identity values. List Contains relies on Identity's
            // Equals to match a freshly created Identity.
            Assert.True(store.Keys[Identity.FromString("r0")][Identity.FromString("a0")].Contains(Identity.FromString("c0")));
            Assert.True(store.Keys[Identity.FromString("r0")][Identity.FromString("a1")].Contains(Identity.FromString("c0")));
            Assert.True(store.Keys[Identity.FromString("r0")][Identity.FromString("a1")].Contains(Identity.FromString("c1")));
            Assert.True(store.Keys[Identity.FromString("r1")][Identity.FromString("a0")].Contains(Identity.FromString("c0")));
            Assert.True(store.Keys[Identity.FromString("r1")][Identity.FromString("a0")].Contains(Identity.FromString("c1")));
        }

        [Fact]
        public void TestString()
        {
            // Same layout as TestReference, but with quoted literal objects instead of IRIs.
            var s =
                "<a0> <b0> \"0\".\r\n" +
                "<a1> <b0> \"0\".\r\n" +
                "<a1> <b0> \"1\".\r\n" +
                "<a1> <b0> \"1\".\r\n" +
                "<a0> <b1> \"0\".\r\n" +
                "<a0> <b1> \"1\".\r\n"
            ;

            var store = new Store();
            using (var reader = new StringReader(s))
                store.SetNTriples(reader, null);

            Assert.Equal(2, store.Keys.Count);    // b0, b1
            Assert.True(store.Keys.ContainsKey(Identity.FromString("b0")));
            Assert.True(store.Keys.ContainsKey(Identity.FromString("b1")));

            Assert.Equal(2, store.Keys[Identity.FromString("b0")].Count);    // a0, a1
            Assert.Equal(1, store.Keys[Identity.FromString("b1")].Count);    // a0
            Assert.True(store.Keys[Identity.FromString("b0")].ContainsKey(Identity.FromString("a0")));
            Assert.True(store.Keys[Identity.FromString("b0")].ContainsKey(Identity.FromString("a1")));
            Assert.True(store.Keys[Identity.FromString("b1")].ContainsKey(Identity.FromString("a0")));

            Assert.Equal(1, store.Keys[Identity.FromString("b0")][Identity.FromString("a0")].Count);    // "0"
            // The repeated "1" literal for a1 must also collapse to a single entry.
            Assert.Equal(2, store.Keys[Identity.FromString("b0")][Identity.FromString("a1")].Count);    // "0", "1"
            Assert.Equal(2, store.Keys[Identity.FromString("b1")][Identity.FromString("a0")].Count);    // "0", "1"
            // Literals are expected as plain strings without their surrounding quotes.
            Assert.True(store.Keys[Identity.FromString("b0")][Identity.FromString("a0")].Contains("0"));
            Assert.True(store.Keys[Identity.FromString("b0")][Identity.FromString("a1")].Contains("0"));
            Assert.True(store.Keys[Identity.FromString("b0")][Identity.FromString("a1")].Contains("1"));
            Assert.True(store.Keys[Identity.FromString("b1")][Identity.FromString("a0")].Contains("0"));
            Assert.True(store.Keys[Identity.FromString("b1")][Identity.FromString("a0")].Contains("1"));
        }
    }
}
