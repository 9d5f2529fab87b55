/*
 * A proxy that forwards every IBlockService call unchanged to the wrapped service. Each call runs
 * inside its own LogMethodInfoScope, which the using statement disposes when the call returns or
 * throws. Results and out values are exactly those of the inner service. Exceptions pass through
 * after the scope closes.
 */
using System;
using System.IO;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Block
{
  public sealed class LoggedBlockService : IBlockService
  {
    /// <summary>
    /// The wrapped service. No null check is made, so a null here fails only at the first forwarded
    /// call.
    /// </summary>
    private readonly IBlockService _service;

    /// <summary>
    /// Create a new BlockService Proxy
    /// </summary>
    /// <param name="service">BlockService real object</param>
    public LoggedBlockService(IBlockService service)
    {
      // The scope covers construction too, so creating the proxy is recorded like any other call.
      using (LogMethodInfoScope.Create())
      {
        _service = service;
      }
    }

    /// <summary>
    /// Disposing the proxy also disposes the wrapped service, so the proxy owns it and the caller
    /// should not dispose that service again.
    /// </summary>
    public void Dispose()
    {
      using (LogMethodInfoScope.Create())
      {
        _service.Dispose();
      }
    }

    /// <summary>
    /// The result is kept in ret so that the return comes after the using block; the scope is
    /// disposed before the value goes back.
    /// </summary>
    public bool HasBlock(Identity id)
    {
      bool ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.HasBlock(id);
      }
      return ret;
    }

    public void SetBlock(Identity id, BlockMetadata metadata, byte[] bytes)
    {
      using (LogMethodInfoScope.Create())
      {
        _service.SetBlock(id, metadata, bytes);
      }
    }

    public void SetBlock(Identity id, BlockMetadata metadata, IBlock block)
    {
      using (LogMethodInfoScope.Create())
      {
        _service.SetBlock(id, metadata, block);
      }
    }

    public void SetBlock(Identity id, BlockMetadata metadata, string fileName)
    {
      using (LogMethodInfoScope.Create())
      {
        _service.SetBlock(id, metadata, fileName);
      }
    }

    public void SetBlock(Identity id, BlockMetadata metadata, Stream stream)
    {
      using (LogMethodInfoScope.Create())
      {
        _service.SetBlock(id, metadata, stream);
      }
    }

    /// <summary>
    /// The out parameters are assigned by the inner call inside the scope. If that call throws, the
    /// scope is still disposed and the exception reaches the caller.
    /// </summary>
    public bool TryGetBlock(Identity id, out IBlock block, out BlockMetadata metadata)
    {
      bool ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.TryGetBlock(id, out block, out metadata);
      }
      return ret;
    }

    public bool TryGetBlock(Identity id, Stream stream, out BlockMetadata metadata)
    {
      bool ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.TryGetBlock(id, stream, out metadata);
      }
      return ret;
    }

    public bool TryGetBlock(Identity id, string fileName, out BlockMetadata metadata)
    {
      bool ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.TryGetBlock(id, fileName, out metadata);
      }
      return ret;
    }

    /// <summary>
    /// Only the start of the write is inside this scope. The work done between Begin and End is not
    /// inside any scope; EndWriteBlock opens its own scope.
    /// </summary>
    public IAsyncResult BeginWriteBlock(Identity id, BlockMetadata metadata, Stream stream, AsyncCallback callback, object state)
    {
      IAsyncResult ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.BeginWriteBlock(id, metadata, stream, callback, state);
      }
      return ret;
    }

    public bool TryGetBlockLength(Identity id, out long length)
    {
      bool ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.TryGetBlockLength(id, out length);
      }
      return ret;
    }

    /// <summary>
    /// The ar passed here must be the one this proxy's BeginWriteBlock returned, which is the inner
    /// service's own IAsyncResult.
    /// </summary>
    public Stream EndWriteBlock(IAsyncResult ar)
    {
      Stream ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.EndWriteBlock(ar);
      }
      return ret;
    }

    public IAsyncResult BeginReadBlock(Identity id, Stream stream, AsyncCallback callback, object state)
    {
      IAsyncResult ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.BeginReadBlock(id, stream, callback, state);
      }
      return ret;
    }

    /// <summary>
    /// Same pairing rule as EndWriteBlock: ar must come from BeginReadBlock on this proxy.
    /// </summary>
    public Stream EndReadBlock(IAsyncResult ar, out BlockMetadata metadata)
    {
      Stream ret;
      using (LogMethodInfoScope.Create())
      {
        ret = _service.EndReadBlock(ar, out metadata);
      }
      return ret;
    }

    public void Delete(Identity id)
    {
      using (LogMethodInfoScope.Create())
      {
        _service.Delete(id);
      }
    }

    public void CleanupAndDeleteExpired()
    {
      using (LogMethodInfoScope.Create())
      {
        _service.CleanupAndDeleteExpired();
      }
    }
  }
}
