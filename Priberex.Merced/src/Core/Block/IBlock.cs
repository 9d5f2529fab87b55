/*
 * A disposable view over a byte array, with an offset and a length.
 */
using System;

namespace Priberex.Merced.Core.Block
{
  public interface IBlock : IDisposable
  {
    byte[] Bytes { get; }
    long Offset { get; }
    long Length { get; }
  }

}
