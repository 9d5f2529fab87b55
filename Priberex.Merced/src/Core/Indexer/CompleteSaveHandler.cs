/*
 * A callback taking a saved file's name and an Identity.
 */
namespace Priberex.Merced.Core.Indexer
{
  public delegate void CompleteSaveHandler(string fileName, Identity id);
}
