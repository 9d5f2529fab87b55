/*
 * Stores, reads and deletes byte blocks keyed by Identity, each with BlockMetadata. Writes accept
 * four inputs: a byte array, an IBlock, a file name or a Stream. Reads return an IBlock, copy into
 * a caller's stream, or copy into a named file. Streamed writes and reads also come as Begin/End
 * pairs that hand a Stream back at End.
 */
using System;
using System.IO;

namespace Priberex.Merced.Core.Block
{
  // BEGIN TAG - IBlockService
  public interface IBlockService : IDisposable
  {
    bool HasBlock(Identity id);

    void SetBlock(Identity id, BlockMetadata metadata, byte[] bytes);
    void SetBlock(Identity id, BlockMetadata metadata, IBlock block);
    void SetBlock(Identity id, BlockMetadata metadata, string fileName);
    void SetBlock(Identity id, BlockMetadata metadata, Stream stream);

    /// <summary>
    /// The bool tells whether the id was found; the out values are set either way, as C# requires.
    /// </summary>
    bool TryGetBlock(Identity id, out IBlock block, out BlockMetadata metadata);
    bool TryGetBlock(Identity id, Stream stream, out BlockMetadata metadata);
    bool TryGetBlock(Identity id, string fileName, out BlockMetadata metadata);

    IAsyncResult BeginWriteBlock(Identity id, BlockMetadata metadata, Stream stream, AsyncCallback callback, Object state);
    bool TryGetBlockLength(Identity id, out long length);
    Stream EndWriteBlock(IAsyncResult ar);

    IAsyncResult BeginReadBlock(Identity id, Stream stream, AsyncCallback callback, Object state);
    Stream EndReadBlock(IAsyncResult ar, out BlockMetadata metadata);

    void Delete(Identity id);

    // Cleanup expired blocks
    void CleanupAndDeleteExpired();
  }
  // END TAG - IBlockService
}
