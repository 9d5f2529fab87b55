/*
 * Property exposing two snippets, NameSnippet and ContentSnippet, each an ISnippet.
 */
namespace Priberex.Merced.Core.Query
{
    public interface ISearchSnippetProperty : IProperty
    {
        ISnippet NameSnippet { get; }
        ISnippet ContentSnippet { get; }
    }
}
