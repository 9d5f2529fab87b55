/*
 * Keeps up to a fixed number of tagged values in an array of slots, and evicts by a per-slot age
 * counter once every slot is in use. Each TryGet ages every occupied slot except the one holding
 * the tag it asks for, so age counts lookups of other tags since the slot was filled. Updating an
 * existing tag keeps its age. Set fills the first free slot or else overwrites the oldest, and one
 * lock covers all four operations.
 */
using System;

namespace Priberex.Cache
{
    public class LruCache<T> : ICache<T>
    {
        /// <summary>
        /// A slot whose Tag is null or empty counts as free, and Age goes back to 0 whenever the
        /// slot is filled or cleared.
        /// </summary>
        private struct Slot
        {
            public string Tag;
            public T Value;
            public int Age;
        }

        private readonly Slot[] _slots;
        private readonly object _guard = new object();

        public LruCache(int size)
        {
            // With a size of 0, Set returns without storing anything and TryGet finds nothing.
            _slots = new Slot[size];
        }

        #region ICache<T> Members

        public void Reset(string tag)
        {
            if (String.IsNullOrEmpty(tag))
                throw new ArgumentNullException();

            lock (_guard)
            {
                for (var i = 0; i < _slots.Length; i++)
                {
                    // Only the first slot with this tag is cleared; an unknown tag leaves the
                    // cache as it was.
                    if (_slots[i].Tag == tag)
                    {
                        _slots[i].Tag = null;
                        _slots[i].Value = default(T);
                        _slots[i].Age = 0;
                        return;
                    }
                }
            }
        }

        public void Set(string tag, T value)
        {
            if (String.IsNullOrEmpty(tag))
                throw new ArgumentNullException();

            lock (_guard)
            {
                if (_slots.Length == 0)
                    return;

                //find the oldest slot for possible replacement
                var oldestAge = 0;
                // The test below is strictly greater, so ties keep the lowest index: ages [2, 5,
                // 5] pick slot 1, and if every occupied slot is still at age 0, slot 0 is
                // overwritten.
                var oldestSlot = 0;
                var emptySlot = -1;

                for (var i = 0; i < _slots.Length; i++)
                {
                    // A slot that already holds this tag is preferred over any empty slot, so a
                    // tag never occupies two slots.
                    if (_slots[i].Tag == tag)
                    {
                        _slots[i].Value = value;
                        return;
                    }
                    else if (String.IsNullOrEmpty(_slots[i].Tag))
                    {
                        // Only the first free slot is remembered, but the scan goes on so that a
                        // later slot already holding the tag still wins.
                        if (emptySlot < 0)
                            emptySlot = i;
                    }
                    else if (_slots[i].Age > oldestAge)
                    {
                        oldestAge = _slots[i].Age;
                        oldestSlot = i;
                    }
                }

                if (emptySlot >= 0)
                {
                    _slots[emptySlot].Tag = tag;
                    _slots[emptySlot].Value = value;
                    _slots[emptySlot].Age = 0;
                    return;
                }

                //no room (or bad tag), take over the oldest slot
                _slots[oldestSlot].Tag = tag;
                _slots[oldestSlot].Value = value;
                _slots[oldestSlot].Age = 0;
            }
        }

        public bool TryGet(string tag, out T value)
        {
            if (string.IsNullOrEmpty(tag))
                throw new ArgumentNullException();

            value = default(T);
            var result = false;

            lock (_guard)
            {
                for (var i = 0; i < _slots.Length; i++)
                {
                    // The loop does not stop at the match, so every other occupied slot is still
                    // aged; the matching slot keeps its current age and is not reset.
                    if (_slots[i].Tag == tag)
                    {
                        value = _slots[i].Value;
                        result = true;
                    }
                    else if (!string.IsNullOrEmpty(_slots[i].Tag))
                    {
                        _slots[i].Age++;
                    }
                }
            }

            return result;
        }

        public void Flush()
        {
            lock (_guard)
            {
                for (var i = 0; i < _slots.Length; i++)
                {
                    if (!string.IsNullOrEmpty(_slots[i].Tag))
                    {
                        _slots[i].Tag = null;
                        _slots[i].Value = default(T);
                        _slots[i].Age = 0;
                    }
                }
            }
        }

        #endregion ICache<T> Members
    }
}
