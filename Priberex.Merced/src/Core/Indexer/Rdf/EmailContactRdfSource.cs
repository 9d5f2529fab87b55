/*
 * Local is 1 here but 0 in EmailContactSource, so casting between the two shifts values.
 */
namespace Priberex.Merced.Core.Indexer.Rdf
{
  public enum EmailContactRdfSource
  {
    Message,
    Local,
    Directory
  }
}
