/*
 * Shares one disposable item per tag among callers by reference counting. The first DispenseItem
 * for a tag builds the item with the supplied factory, later calls reuse it, and the ReleaseItem
 * that brings the count to zero disposes the item and drops the tag. A single lock guards the map
 * and the counts, so each dispense must be matched by exactly one release.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Pooling
{
    public sealed class Dispenser<TTag, TItem>
        where TItem : IDisposable
    {
        private readonly Dictionary<TTag, Instance> _instances = new Dictionary<TTag, Instance>();
        private readonly object _guard = new object();

        public TItem DispenseItem(TTag tag, Func<TItem> ctor)
        {
            Instance instance;

            lock (_guard)
            {
                if (!_instances.TryGetValue(tag, out instance))
                {
                    // The factory runs inside the lock, so a slow constructor holds up every tag;
                    // if it throws, nothing is stored.
                    instance = new Instance(ctor());
                    _instances.Add(tag, instance);
                }

                instance.ReferenceCount++;
            }

            return instance.Item;
        }

        public void ReleaseItem(TTag tag)
        {
            Instance instance;

            lock (_guard)
            {
                // An unknown tag, including a release after the count already reached zero, is
                // ignored.
                if (_instances.TryGetValue(tag, out instance))
                {
                    instance.ReferenceCount--;

                    if (instance.ReferenceCount == 0)
                    {
                        var item = instance.Item;

                        item.Dispose();
                        _instances.Remove(tag);
                    }
                }
            }
        }

        private class Instance
        {
            public readonly TItem Item;
            public int ReferenceCount;

            public Instance(TItem item)
            {
                Item = item;
                ReferenceCount = 0;
            }
        }
    }
}
