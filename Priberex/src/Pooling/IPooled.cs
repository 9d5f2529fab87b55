using System;

namespace Priberex.Pooling
{
    /// <summary>
    /// Interface for a pooled object for manually invoking Enter() and Leave() on the underlying
    /// pooled item value (T). As long as you follow the standard dispense -> use -> dispose pattern, there
    /// is no need to manually invoke IPooled methods, however, if you have a situation where the object
    /// being pooled is explicitly used apart from a "using" block (via returned refernce to T, hence, you
    /// can call methods on both IPooled and T) - best practice is to manually Enter() and Leave() the
    /// underlying value in those methods.
    /// </summary>
    public interface IPooled<T> : IDisposable
    {
        T Value { get; }
        /// <summary>
        /// Pairs with Enter to mark the item as not in use.
        /// </summary>
        void Leave();
        void Enter();
    }
}
