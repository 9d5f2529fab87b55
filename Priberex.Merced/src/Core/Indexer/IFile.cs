/*
 * A named file source with actual and estimated int sizes. Content is reached through a stream or
 * by TrySave, which also hands back a CompleteSaveHandler through its out parameter.
 */
using System.Collections.Generic;
using System.IO;

namespace Priberex.Merced.Core.Indexer
{
  // BEGIN TAG - IFile
  public interface IFile : ISource
  {
    string Name { get; }
    int Size { get; }
    int EstimatedSize { get; }

    bool TrySave(string fileName, out CompleteSaveHandler completeSaveHandler);
    Stream GetStream();
    void ClearCache();
    IEnumerable<KeyValuePair<string, string>> TraceProperties { get; }
  }
  // END TAG - IFile
}
