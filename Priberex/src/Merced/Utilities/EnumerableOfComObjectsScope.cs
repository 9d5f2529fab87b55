/*
 * Owns a sequence of COM objects for the length of a using block and passes each one to
 * ComUtilities.ReleaseComObject when disposed or finalized. Objects throws ObjectDisposedException
 * once disposal has started. Create returns null for a null sequence, so a using statement over
 * its result simply skips disposal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Priberex.Merced.Utilities
{
    public class EnumerableOfComObjectsScope<T> : IDisposable where T : class
    {
        private volatile bool _isDisposed;
        private IEnumerable<T> _objects;

        public EnumerableOfComObjectsScope(IEnumerable<T> comObjects)
        {
            _objects = comObjects;
        }

        public IEnumerable<T> Objects
        {
            get
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                return _objects;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public static EnumerableOfComObjectsScope<T> Create(IEnumerable<T> comObjects)
        {
            if (comObjects == null)
            {
                return null;
            }

            return new EnumerableOfComObjectsScope<T>(comObjects);
        }

        // Protected implementation of Dispose pattern. 
        protected void Dispose(bool isDisposing)
        {
            // The flag is set before any release, so a second Dispose, or the finalizer after an
            // explicit Dispose, does nothing.
            if (!_isDisposed)
            {
                _isDisposed = true;

                if (isDisposing)
                {
                    // Only the explicit path suppresses finalization; the finalizer reaches this
                    // method with false.
                    GC.SuppressFinalize(this);
                }

                if (_objects != null)
                {
                    foreach (var comObject in _objects)
                    {
                        ComUtilities.ReleaseComObject(comObject);
                    }

                    _objects = null;
                }
            }
        }

        ~EnumerableOfComObjectsScope()
        {
            Dispose(false);
        }
    }
}
