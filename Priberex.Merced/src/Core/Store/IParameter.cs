namespace Priberex.Merced.Core.Store
{
    /// <summary>
    /// A parameter made by IRelationalStore.WithValue, WithNull or WithMultipleValues; only the
    /// store that made it binds it.
    /// </summary>
    public interface IParameter
    {
    }
}
