/*
 * A source with an Identity and the IFile it carries.
 */
namespace Priberex.Merced.Core.Indexer
{
  public interface IEmailAttachment : ISource
  {
    Identity Id { get; }
    IFile File { get; }
  }
}
