/*
 * Lends out a fixed number of lazily built objects, each tied to the thread that holds it.
 * _slotThreadIds marks each slot index as free or owned by a managed thread id, and
 * _dispensedCount counts owned slots; both change only under _guard. Dispense waits for a free
 * slot and enters the first one, and the returned handle gives Value only to its owning thread.
 * Leave or Dispose on the handle frees the slot and wakes waiters. With a recycle count, a value
 * is destroyed after that many leaves and rebuilt on the next entry, and pool Dispose waits until
 * every handle is left.
 */
using System;
using System.Threading;

namespace Priberex.Pooling
{
    /// <summary>
    /// Pool of objects with fixed size.
    /// </summary>
    /// <typeparam name="T">Object type.</typeparam>
    /// <remarks>Thread-safe.</remarks>
    public class FixedPool<T> : IPool<T>, IDisposable
    {
        private const int DefaultSize = 1;
        private const int DisabledInitialCountToRecycle = -1;
        private const int FreeThreadId = -1;

        private class PooledSlot : IPooled<T>, IDisposable
        {
            private readonly FixedPool<T> _pool;
            private readonly int _index;
            private bool _isCted;
            private T _value;
            private int _countToRecycle;

            public PooledSlot(FixedPool<T> pool, int index)
            {
                _pool = pool;
                _index = index;
                _countToRecycle = _pool._initialCountToRecycle;
            }

            public void Dispose()
            {
                Leave();
            }

            /// <summary>
            /// The constructor runs only when the slot holds no value, which happens at first entry
            /// and after a recycle or DisposeValue. Callers hold _guard at this point, so a slow
            /// constructor stalls every other pool call.
            /// </summary>
            public void BeforeEnter()
            {
                if (!_isCted)
                {
                    _value = _pool._ctor();
                    _isCted = true;
                }
            }

            /// <summary>
            /// Example: with an initial count of 3, the third leave brings the count to 0, the
            /// value is destroyed, and the next entry builds a new one; the value -1 skips counting
            /// entirely.
            /// </summary>
            public void AfterLeave()
            {
                if (_countToRecycle != DisabledInitialCountToRecycle)
                {
                    _countToRecycle--;

                    if (_countToRecycle == 0)
                    {
                        DisposeValue();
                    }
                }
            }

            /// <summary>
            /// Exceptions from the destructor are swallowed so that one failing value cannot stop
            /// Recycle or Dispose from clearing the remaining slots; either way the slot is marked
            /// unbuilt and its count reset.
            /// </summary>
            public void DisposeValue()
            {
                if (_isCted)
                {
                    try
                    {
                        _pool._dtor(_value);
                    }
                    catch
                    {
                    }

                    _isCted = false;
                    _countToRecycle = _pool._initialCountToRecycle;
                }
            }

            #region IPooled<T> Members

            public T Value
            {
                get
                {
                    _pool.CheckEntered(_index);
                    return _value;
                }
            }

            public void Leave()
            {
                _pool.Leave(_index);
            }

            public void Enter()
            {
                _pool.Enter(_index);
            }

            #endregion
        }

        private readonly Func<T> _ctor;
        private readonly Action<T> _dtor;
        private readonly object _guard = new object();
        private readonly PooledSlot[] _slots;
        private readonly int[] _slotThreadIds;
        private readonly int _initialCountToRecycle;
        /// <summary>
        /// Always equals the number of entries in _slotThreadIds that are not FreeThreadId, because
        /// EnterInternal and LeaveInternal change both together under _guard; Dispense relies on
        /// this to find a free slot after its wait.
        /// </summary>
        private int _dispensedCount;

        /// <summary>
        /// Creates an instance of FixedPool class.
        /// </summary>
        /// <param name="ctor">Pooled object constructor.</param>
        /// <param name="dtor">Pooled object destructor.</param>
        public FixedPool(Func<T> ctor, Action<T> dtor)
            : this(ctor, dtor, DefaultSize)
        {
        }

        /// <summary>
        /// Creates an instance of FixedPool class.
        /// </summary>
        /// <param name="ctor">Pooled object constructor.</param>
        /// <param name="dtor">Pooled object destructor.</param>
        /// <param name="size">Pool size.</param>
        public FixedPool(Func<T> ctor, Action<T> dtor, int size)
            : this(ctor, dtor, size, DisabledInitialCountToRecycle)
        {
        }

        /// <summary>
        /// Creates an instance of FixedPool class.
        /// </summary>
        /// <param name="ctor">Pooled object constructor.</param>
        /// <param name="dtor">Pooled object destructor.</param>
        /// <param name="size">Pool size.</param>
        /// <param name="initialCountToRecycle">Pool recycle count.</param>
        public FixedPool(Func<T> ctor, Action<T> dtor, int size, int initialCountToRecycle)
        {
            _ctor = ctor;
            _dtor = dtor;
            _slots = new PooledSlot[size];
            _slotThreadIds = new int[size];
            _initialCountToRecycle = initialCountToRecycle;

            for (int i = 0; i < _slots.Length; i++)
            {
                _slots[i] = new PooledSlot(this, i);
                _slotThreadIds[i] = FreeThreadId;
            }
        }

        /// <summary>
        /// Dispenses pooled object value.
        /// </summary>
        /// <remarks>Blocks current thread if there are no free objects.</remarks>
        public IPooled<T> Dispense()
        {
            IPooled<T> slot = null;

            lock (_guard)
            {
                // This is a loop, not a single wait, because Leave wakes every waiter and another
                // Dispense or Enter may take the freed slot first.
                while (_dispensedCount == _slots.Length)
                {
                    Monitor.Wait(_guard);
                }

                for (int i = 0; i < _slots.Length; i++)
                {
                    if (_slotThreadIds[i] == FreeThreadId)
                    {
                        // If the constructor throws inside EnterInternal, the slot stays free and
                        // uncounted and the exception reaches the caller.
                        slot = EnterInternal(i);
                        break;
                    }
                }
            }

            return slot;
        }

        /// <summary>
        /// Re-creates unused pooled objects.
        /// </summary>
        public void Recycle()
        {
            // Only free slots are cleared; slots in use keep their values. Each cleared slot is
            // rebuilt on its next entry. After pool Dispose this throws ObjectDisposedException.
            lock (_guard)
            {
                for (int i = 0; i < _slots.Length; i++)
                {
                    CheckDisposedInternal(i);
                    
                    if (_slotThreadIds[i] == FreeThreadId)
                    {
                        _slots[i].DisposeValue();
                    }
                }
            }
        }

        /// <summary>
        /// Destroys pooled objects.
        /// </summary>
        /// <remarks>Blocks current thread until the pool is free.</remarks>
        public void Dispose()
        {
            lock (_guard)
            {
                // Waits until every dispensed handle has been left, so no value is destroyed while
                // a thread holds it; a handle that is never left keeps this call blocked.
                while (_dispensedCount != 0)
                {
                    Monitor.Wait(_guard);
                }

                for (int i = 0; i < _slots.Length; i++)
                {
                    CheckDisposedInternal(i);
                    _slots[i].DisposeValue();
                    // A null slot is the disposed marker that CheckDisposedInternal tests, so any
                    // later Dispense, Enter, Leave, Value or Recycle on this pool throws
                    // ObjectDisposedException.
                    _slots[i] = null;
                }
            }
        }

        private void Enter(int index)
        {
            lock (_guard)
            {
                while (_slotThreadIds[index] != FreeThreadId)
                {
                    Monitor.Wait(_guard);
                }

                EnterInternal(index);
            }
        }

        private void Leave(int index)
        {
            lock (_guard)
            {
                LeaveInternal(index);
                // PulseAll rather than Pulse, because Dispense, Enter on one index and Dispose
                // wait for different conditions on the same monitor.
                Monitor.PulseAll(_guard);
            }
        }

        private void CheckEntered(int index)
        {
            lock (_guard)
            {
                CheckDisposedInternal(index);
                CheckEnteredInternal(index);
            }
        }

        private void CheckEnteredInternal(int index)
        {
            if (_slotThreadIds[index] != CurrentThreadId)
            {
                throw new InvalidOperationException("Pooled is left or is entered on different thread");
            }
        }

        private void CheckDisposedInternal(int index)
        {
            if (_slots[index] == null)
            {
                throw new ObjectDisposedException("Pool");
            }
        }

        private PooledSlot EnterInternal(int index)
        {
            CheckDisposedInternal(index);
            _slots[index].BeforeEnter();
            _slotThreadIds[index] = CurrentThreadId;
            _dispensedCount++;

            return _slots[index];
        }

        /// <summary>
        /// Only the owning thread may leave. The slot is freed before AfterLeave, so a recycled
        /// value is destroyed while no thread owns it, still under _guard.
        /// </summary>
        private void LeaveInternal(int index)
        {
            CheckDisposedInternal(index);
            CheckEnteredInternal(index);
            _slotThreadIds[index] = FreeThreadId;
            _dispensedCount--;
            _slots[index].AfterLeave();
        }

        private static int CurrentThreadId
        {
            get
            {
                int managedThreadId = Thread.CurrentThread.ManagedThreadId;
                return managedThreadId;
            }
        }
    }
}
