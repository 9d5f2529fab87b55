/*
 * Defines the indexer contract and its enums. The service can be paused, resumed and flushed, and
 * raises events before and after each commit. Messages, contacts, entities (optionally tied to a
 * message Identity) and node deletions are submitted as Begin/End pairs, and each End except
 * deletion returns the resulting INode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Priberex.Merced.Core.Query;

namespace Priberex.Merced.Core.Indexer
{
  /// <summary>
  /// File | Stream is 3; None (0) selects neither.
  /// </summary>
  [Flags]
  public enum TextExtractionMode
  {
    None = 0,
    File = 0x01,
    Stream = 0x02,
  }

  /// <summary>
  /// None is first and so is 0, the default value.
  /// </summary>
  public enum EntityType
  {
    None,
    Person,
    Organization,
    Topic,
    PhoneNumber,
    StreetAddress,
    DateTime,
    Custom,
    Web,
  }

  [Flags]
  public enum IndexerServiceTestMode
  {
    None = 0,
    Text = 0x1,
  }

  /// <summary>
  /// Normal is 0, so default(IndexingPriority) is Normal; High (1) compares above Low (-1).
  /// </summary>
  public enum IndexingPriority
  {
    High = 1,
    Normal = 0,
    Low = -1,
  }

  // BEGIN TAG - IIndexerService
  public interface IIndexerService : IDisposable
  {
    void Pause();
    void Resume();
    bool IsPaused { get; }
    void Flush(bool forceJobs);

    event EventHandler<IndexerCommitEventArgs> OnBeforeCommit;
    event EventHandler<IndexerCommitEventArgs> OnAfterCommit;

    IAsyncResult BeginSubmitMessage(IndexingPriority priority, IEmailMessage content, AsyncCallback callback, Object state);
    INode EndSubmitMessage(IAsyncResult ar);

    IAsyncResult BeginSubmitContact(IEmailContact contact, EmailContactSource source, AsyncCallback callback, Object state);
    INode EndSubmitContact(IAsyncResult ar);

    IAsyncResult BeginSubmitEntity(IEntity entity, AsyncCallback callback, Object state);
    INode EndSubmitEntity(IAsyncResult ar);

    IAsyncResult BeginSubmitEntityForMessage(IEntity entity, Identity messageId, AsyncCallback callback, Object state);
    INode EndSubmitEntityForMessage(IAsyncResult ar);

    IAsyncResult BeginDeleteNodes(IEnumerable<Identity> nodeIds, AsyncCallback callback, Object state);
    void EndDeleteNodes(IAsyncResult ar);

    Dictionary<string, TextExtractionMode> GetTextExtractionModes(IEnumerable<string> extensions);

    void DumpStatitics(string fileName);
  }
  // END TAG - IIndexerService
}
