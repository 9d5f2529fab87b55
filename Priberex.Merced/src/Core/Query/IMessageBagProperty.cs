/*
 * A bag property that also exposes its first and last message nodes.
 */
namespace Priberex.Merced.Core.Query
{
  public interface IMessageBagProperty : IBagProperty, IProperty
  {
    INode FirstMessage { get; }
    INode LastMessage { get; }
  }
}
