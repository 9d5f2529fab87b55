using System;
using System.Collections.Generic;
using System.Linq;
namespace Priberex.Collections.Generic {
    /// <summary>
    /// <para>
    /// This is a <code>Lock</code>-protected, thread-safe Priority Queue whose
    /// items can be re-queued at a new priority.
    /// </para>
    /// </summary>
    /// <typeparam name="I">the item type</typeparam>
    /// <typeparam name="P">the priority type</typeparam>
    public class MutablePriorityQueue<I, P> where I : class {
        /// <summary>
        /// Constructs a MutablePriorityQueue with the default comparer
        /// <code>Comparer&lt;P&gt;.Default</code>.
        /// </summary>
        public MutablePriorityQueue() : this(Comparer<P>.Default) {}
        /// <summary>
        /// Constructs a MutablePriorityQueue with a specific comparer.
        /// </summary>
        /// <param name="priorityComparer">the comparer (or IComparer) to 
        /// use</param>
        public MutablePriorityQueue(IComparer<P> priorityComparer) {
            // The dictionary is sorted by the reversed comparer, so its first key is the highest
            // priority under the given comparer.
            _queue = new SortedDictionary<P, HashSet<I>>(new ReverseComparer<P>(priorityComparer));
        }

        public int Count {
            get {
                int count;
                lock (_queueGuard) {
                    // _backMap has one entry per queued item, so its size is the item count.
                    count = _backMap.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Adds a new item to the queue, or re-orders an existing item
        /// to take on its new priority.
        /// </summary>
        /// <param name="item">the item to queue.</param>
        /// <param name="newPriority">the new priority for the item.</param>
        public void Enqueue(I item, P newPriority) {
            if (item == null) { throw new ArgumentNullException("item"); }
            lock (_queueGuard) {
                // Removing first keeps an item in at most one priority set; this lock is
                // reentrant, so the nested locks in Remove and EnqueueImpl do not deadlock.
                Remove(item);
                EnqueueImpl(item, newPriority);
            }
        }
        /// <summary>
        /// Peeks at the highest priority item.
        /// </summary>
        /// <returns>the highest priority item; <code>null</code> if 
        /// nothing is present.</returns>
        public I Peek() {
            I item = default(I);
            lock (_queueGuard) {
                if (_queue.Count > 0) {
                    HashSet<I> preChangeHead = _queue.Values.First();
                    if (preChangeHead.Count > 0) {
                        // Within one priority the order comes from the HashSet and is not
                        // insertion order.
                        item = preChangeHead.First();
                    }
                }
            }
            return item;
        }
        /// <summary>
        /// Peeks at the next N items in queue until it gathers the requested 
        /// number of items or runs out of items to peek.
        /// </summary>
        /// <remarks>
        /// Taking the requested items from the queue could return less than the requested
        /// number if it runs out of items while iterating.  If you want to 
        /// preview the next X items while leaving them in the queue, use this
        /// method.
        /// </remarks>
        /// <exception cref="IndexOutOfRangeException">
        /// if you request less than 0 items.
        /// </exception>
        /// <param name="numItems">the desired number of items</param>
        /// <returns>collection of up to the requested number of items.</returns>
        public IEnumerable<I> Peek(int numItems) {
            // Zero returns an empty list; negative counts throw before the lock is taken.
            if (numItems < 0) { throw new IndexOutOfRangeException(); }
            var peekedItems = new List<I>();
            lock (_queueGuard) { 
                foreach (var pair in _queue.Values) {
                    int numLeftToPeek = numItems - peekedItems.Count;
                    peekedItems.AddRange( pair.Take( numLeftToPeek ) );
                    // Walking sets from highest priority down and taking only what is still needed
                    // stops once numItems are gathered.
                    if (peekedItems.Count == numItems) { break; }
                }
            }
            return peekedItems;
        }
        /// <summary>
        /// Dequeues the highest priority item.
        /// </summary>
        /// <returns>the highest priority item; <code>null</code> if 
        /// nothing is present.</returns>
        public I Dequeue() {
            I item = default(I);
            lock (_queueGuard) {
                if (_queue.Count > 0) {
                    var head = _queue.FirstOrDefault();
                    var headValue = head.Value;
                    // Empty sets are dropped in Remove, so any key present has at least one item.
                    item = headValue.First();
                    Remove(item);
                }
            }
            return item;
        }
        /// <summary>
        /// Removes an item from the queue.
        /// </summary>
        /// <param name="item">the item to remove.</param>
        public void Remove(I item) {
            if (item == null) { throw new ArgumentNullException("item"); }
            lock (_queueGuard) {
                KeyValuePair<P, HashSet<I>> priorityPair;
                if (_backMap.TryGetValue(item, out priorityPair)) {
                    priorityPair.Value.Remove(item);
                    // An empty set for a priority is dropped so Peek and Dequeue never meet an
                    // empty head.
                    if (priorityPair.Value.Count == 0) {
                        _queue.Remove(priorityPair.Key);
                    }
                    _backMap.Remove(item);
                }
            }
        }
        /// <summary>
        /// Returns whether or not a given item is in the queue.
        /// </summary>
        /// <param name="item">the item to check for.</param>
        /// <returns>whether or not the item is in the queue.</returns>
        public bool HasItem(I item) {
            if (item == null) { throw new ArgumentNullException("item"); }
            KeyValuePair<P, HashSet<I>> priorityPair = default(KeyValuePair<P, HashSet<I>>);
            bool hasItem;
            lock (_queueGuard) { hasItem = _backMap.TryGetValue(item, out priorityPair); }
            return hasItem;
        }
        private readonly object _queueGuard = new Object();
        private readonly SortedDictionary<P, HashSet<I>> _queue;
        /// <summary>
        /// Maps each item to its priority and the live set holding it, giving Remove a direct
        /// lookup without scanning priorities.
        /// </summary>
        private readonly Dictionary<I, KeyValuePair<P, HashSet<I>>> _backMap = new Dictionary<I,KeyValuePair<P,HashSet<I>>>();
        private void EnqueueImpl(I item, P priority) {
            if (item == null) { throw new ArgumentNullException("item"); }
            lock (_queueGuard) {
                HashSet<I> itemSetForPriority = null;
                if (!_queue.TryGetValue(priority, out itemSetForPriority)) {
                    itemSetForPriority = new HashSet<I>();
                    _queue[priority] = itemSetForPriority;
                }
                itemSetForPriority.Add(item);
                //Keep track of how the item's priority maps to the back section of the queue
                var priorityPair = new KeyValuePair<P, HashSet<I>>(priority, itemSetForPriority);
                // Stores the same set instance that _queue holds, so removing through this entry
                // updates the queue too.
                _backMap[item] = priorityPair;
            }
        }
    }
}
