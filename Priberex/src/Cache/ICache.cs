/*
 * Contract for a tag-keyed store of values, with a delegate type that creates one.
 */
namespace Priberex.Cache
{
    public interface ICache<T>
    {
        void Reset(string tag);
        void Set(string tag, T value);
        bool TryGet(string tag, out T value);
        void Flush();
    }

    public delegate ICache<T> CreateCacheHandler<T>();
}
