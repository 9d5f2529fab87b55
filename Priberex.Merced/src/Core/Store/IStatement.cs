namespace Priberex.Merced.Core.Store
{
    /// <summary>
    /// A statement made by IRelationalStore.WithStatement; only the store that made it reads it.
    /// </summary>
    public interface IStatement
    {
    }
}
