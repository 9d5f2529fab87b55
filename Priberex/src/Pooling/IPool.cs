using System;

namespace Priberex.Pooling
{
    /// <summary>
    /// A thread safe pool of pre-allocation items of type T that can be dispensed through Dispense() and
    /// recycled using Recycle(). After calling Dispose() on the pool itself, all outstanding pooled objects
    /// (IPooled) can be still be cleaned up via their respective Dispose methods, but they will dissociate
    /// themselves with the pool (IPool) they came from in this process.
    /// 
    /// Calling Recycle() on the pool will dispose all objects that aren't currently on loan - but you can
    /// start using the pool again via Dispense(), in which case objects are reused as necessarily - rather
    /// than only increasing capacity as needed they are "recycled" this way.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IPool<T> : IDisposable
    {
        /// <summary>
        /// Hands out an item on loan; disposing the returned wrapper gives it back.
        /// </summary>
        IPooled<T> Dispense();
        /// <summary>
        /// Disposes the idle items; the pool can still be used afterwards.
        /// </summary>
        void Recycle();
    }
}
