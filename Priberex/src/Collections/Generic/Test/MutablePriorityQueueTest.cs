/*
 * Exercises MutablePriorityQueue through its public members: ordering under the default and a
 * supplied comparer, several items sharing one priority, re-queuing at a new priority, removal,
 * Count bookkeeping, and Peek(n) leaving items in place. Most facts enqueue InternalItem objects
 * that carry their own priority, drain the queue by calling Dequeue until it returns null, then
 * check the order or number of what came out. Priorities are often drawn from Random, so those
 * facts check relations between values rather than fixed sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Utilities;
using Xunit;
using Thread = System.Threading.Thread;
namespace Priberex.Collections.Generic.Test {
    /// <summary>
    /// <para>
    /// Simple unit tests for <code>MutablePriorityQueue</code>.
    /// </para>
    /// 
    /// This test class is not thread-safe and cannot be run in
    /// parallel.  Running tests serially is fine though it's
    /// slower.
    /// 
    /// </summary>
    public class MutablePriorityQueueTest {

        private readonly Random _rnd = new Random();

        // Make a class with my specs
        private class InternalItem {
            private static Random __rnd = Priberex.Threading.ThreadSafeRandom.Rnd;

            /// <summary>
            /// Both priorities start equal, and only CanUpdateItemPriority changes MutablePriority
            /// later. The class has no Equals override, so the queue's HashSet and Dictionary tell
            /// items apart by reference even when their priorities match.
            /// </summary>
            public InternalItem(int originalPriority) { 
                OriginalPriority = originalPriority;
                MutablePriority  = originalPriority;
                RandomValue      = __rnd.Next();
            }
            public int OriginalPriority { get; private set; }
            public int MutablePriority  { get; set; }
            public int RandomValue      { get; private set; }
        }
        [Fact]
        public void DefaultComparerDequeuesInDecreasingPriority() {
            var priorities = new List<int>();
            for (int i = 0; i < 100; i++) {
                // Next(int.MinValue, int.MaxValue) never yields int.MaxValue and may repeat
                // values, which the >= check below tolerates.
                priorities.Add( _rnd.Next( int.MinValue, int.MaxValue ));
            }

            // A null comparer is passed straight to the queue constructor, and this fact expects
            // highest-value-first order from it.
            var dequeuedPriorities = EnqueueAndDequeue(priorities, null);
            // Starting at int.MaxValue lets the first comparison pass for any drawn value; each
            // later value must be no larger than the one dequeued before it.
            var lastPriority = int.MaxValue;
            foreach (var dequeuedPriority in dequeuedPriorities) {
                Assert.True(lastPriority >= dequeuedPriority, string.Format("lastPriority [{0}] was less than current dequeuedPriority [{1}]", lastPriority, dequeuedPriority));
                lastPriority = dequeuedPriority;
            }
        }
        [Fact]
        public void CustomComparerDequeuesInDecreasingPriority() {
            int[] priorities = {1, -5, 15};
            int[] sortedDec =  {-5, 1, 15};
            // Array.Sort leaves sortedDec ascending, {-5, 1, 15}; with ReverseComparer<int>
            // supplied, the queue must hand out the numerically smallest priority first.
            Array.Sort(sortedDec);
            var dequeuedDec = EnqueueAndDequeue(priorities, new ReverseComparer<int>()).ToArray();
            for (int i = 0; i < sortedDec.Length; i++) {
                Assert.Equal(sortedDec[i], dequeuedDec[i]);
            }
        }
        [Fact]
        public void MultipleItemsPermittedAtSamePriority() {
            int[] priorities = { 1, -5, 15, 1, 2, 15, 3, 1, -5 };
            // Repeated values such as the three 1s land in one shared per-priority set; their
            // order among themselves does not show, because they carry equal OriginalPriority.
            int[] sortedDec  = (priorities.Clone() as int[]).OrderBy(i => i).ToArray();
            Array.Sort(sortedDec);

            var dequeuedDec = EnqueueAndDequeue(priorities, new ReverseComparer<int>()).ToArray();
            for (int i = 0; i < sortedDec.Length; i++) {
                Assert.Equal(sortedDec[i], dequeuedDec[i]);
            }
        }
        [Fact]
        public void CanUpdateItemPriority() {
            var q = new MutablePriorityQueue<InternalItem, int>();
            var newHighPriorityItem = new InternalItem(-5);
            var items = new List<InternalItem> { 
                                                 new InternalItem(10), 
                                                 new InternalItem(-123),
                                                 new InternalItem(0),
                                                 newHighPriorityItem
                                               };
            items.ForEach(i => q.Enqueue(i, i.OriginalPriority));
            newHighPriorityItem.MutablePriority = int.MaxValue;
            // Enqueue on a queued item first removes it from its -5 set, so the item moves to
            // int.MaxValue instead of appearing twice; the results are expected to number four,
            // not five.
            q.Enqueue(newHighPriorityItem, newHighPriorityItem.MutablePriority);
            var results = new List<InternalItem>();
            InternalItem dequeued = null;
            while ((dequeued = q.Dequeue()) != null) {
                results.Add(dequeued);
            }
            Assert.Equal(newHighPriorityItem, results.First());
            Assert.Equal(items.Count, results.Count);
        }
        [Fact]
        public void CanRemoveItem() {
            var q = new MutablePriorityQueue<InternalItem, int>();
            var itemToRemove = new InternalItem(-5);
            var items = new List<InternalItem> { 
                                                 new InternalItem(10), 
                                                 new InternalItem(-123),
                                                 new InternalItem(0),
                                                 itemToRemove
                                               };
            items.ForEach(i => q.Enqueue(i, i.OriginalPriority));
            // Enqueuing the same item again replaces its entry rather than adding one, so a single
            // Remove leaves three items.
            q.Enqueue(itemToRemove, itemToRemove.OriginalPriority);
            q.Remove(itemToRemove);
            var results = new List<InternalItem>();
            InternalItem dequeued = null;
            while ((dequeued = q.Dequeue()) != null) {
                results.Add(dequeued);
            }
            Assert.Equal(items.Count-1, results.Count);
            Assert.DoesNotContain(itemToRemove, results);
        }
        [Fact]
        public void CountRemainsAccurate_EnqueueDequeue() {
            var q = new MutablePriorityQueue<object, int>();
            for (int i = 0; i < 11; i++) {
                // Items that happen to share a priority share one set, yet Count still rises by
                // one per item because it counts items, not priorities.
                q.Enqueue(new object(), _rnd.Next());
                Assert.Equal(i + 1, q.Count);
            }
            q.Dequeue();
            q.Dequeue();
            Assert.Equal(9, q.Count);
            // Dequeue returns null once the queue is empty, which ends this drain loop.
            while (null != q.Dequeue()) { }
            Assert.Equal(0, q.Count);
        }
        [Fact]
        public void CountRemainsAccurate_EnqueueRemove() {
            var q = new MutablePriorityQueue<object, int>();
            var toRemove = new object[] { new object(), new object(), new object() };
            foreach (var o in toRemove) {
                q.Enqueue(o, _rnd.Next());
            }
            for (int i = 0; i < toRemove.Length; i++) {
                q.Remove( toRemove[i] );
                Assert.Equal(toRemove.Length - (i + 1), q.Count);
            }
        }
        [Fact] public void ItemsWithSamePriority_AllDequeuedBeforeNextPriorityIsTouched() {
            var firstBatch = GenerateItemsAtSamePriority(5, Int32.MaxValue);
            var secondBatch = GenerateItemsAtSamePriority(2, Int32.MinValue);
            var q = new MutablePriorityQueue<InternalItem, int>();
            // The low batch is enqueued first, so insertion order cannot explain the high batch
            // coming out first.
            foreach (var item in secondBatch) {
                q.Enqueue(item, item.OriginalPriority);
            }
            foreach (var item in firstBatch) {
                q.Enqueue(item, item.OriginalPriority);
            }
            Assert.Equal( firstBatch.Count + secondBatch.Count, q.Count );
            // Items at one priority come out of a HashSet in no promised order, so each dequeue is
            // checked only for batch membership.
            for (int i = 0; i < firstBatch.Count; i++) {
                var dequeued = q.Dequeue();
                Assert.Contains(dequeued, firstBatch);
                Assert.DoesNotContain( dequeued, secondBatch );
            }
            for (int i = 0; i < secondBatch.Count; i++) {
                var dequeued = q.Dequeue();
                Assert.DoesNotContain(dequeued, firstBatch);
                Assert.Contains( dequeued, secondBatch );
            }
            Assert.Equal(0, q.Count);
            Assert.Null(q.Dequeue());
        }
        [Fact]
        public void Peek_NextN_Basic() {
            var q = new MutablePriorityQueue<InternalItem, int>();
            var smallerPriorityItems = new HashSet<InternalItem>();
            for (int i = 0; i < 10; i++) {
                // Ten low priorities from int.MinValue to int.MinValue+9, then five high ones from
                // int.MaxValue down to int.MaxValue-4.
                var item = new InternalItem(Int32.MinValue + i);
                smallerPriorityItems.Add(item);
                q.Enqueue(item, item.OriginalPriority);
            }

            var biggerPriorityItems = new HashSet<InternalItem>();
            for (int i = 0; i < 5; i++) {
                var item = new InternalItem(Int32.MaxValue - i);
                biggerPriorityItems.Add(item);
                q.Enqueue(item, item.OriginalPriority);
            }


            Assert.Equal(15, q.Count);
            var peekedItems = q.Peek(5);
            // Count is unchanged at 15, so Peek(5) read the five high items without removing them.
            Assert.Equal(15, q.Count);
            Assert.Equal(5, peekedItems.Count());
            foreach (var p in peekedItems) {
                Assert.True(biggerPriorityItems.Contains(p), "An item was missing from the 'peekItems' collection.");
            }
        }
        /// <summary>
        /// All the items share one priority, yet the HashSet keeps each one because equality is by
        /// reference.
        /// </summary>
        private HashSet<InternalItem> GenerateItemsAtSamePriority(int numItems, int priority) {
            var ret = new HashSet<InternalItem>();
            for (int i = 0; i < numItems; i++) {
                ret.Add(new InternalItem(priority));
            }
            return ret;
        }
        /// <summary>
        /// Enqueues one new item per priority into a queue built with the given comparer, which may
        /// be null. It then drains the queue, asserts nothing was lost and returns each
        /// OriginalPriority in dequeue order.
        /// </summary>
        private List<int> EnqueueAndDequeue(IEnumerable<int> priorities, IComparer<int> comparer) {
            var q = new MutablePriorityQueue<InternalItem, int>(comparer);
            int numPriorities = 0;
            foreach (var priority in priorities) {
                numPriorities++;
                q.Enqueue(new InternalItem(priority), priority);
            }

            var dequeuedPriorities = new List<int>();
            InternalItem dequeuedItem = null;
            while ((dequeuedItem = q.Dequeue()) != null) { 
                dequeuedPriorities.Add( dequeuedItem.OriginalPriority ); 
            }
            Assert.Equal(numPriorities, dequeuedPriorities.Count);
            return dequeuedPriorities;
        }
    }
}
