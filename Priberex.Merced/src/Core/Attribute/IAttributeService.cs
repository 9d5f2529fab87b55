/*
 * Stores string values under an Identity and a string key. Lookups run three ways: from an id and
 * key to a value, from a key and value back to an identity, and from a key to all identity-value
 * pairs. Each synchronous call also has a Begin/End pair in the .NET asynchronous programming
 * pattern, where End takes the IAsyncResult that Begin returned.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Attribute
{
  public interface IAttributeService : IDisposable
  {
    void SetKeyValue(Identity id, string key, string value);
    bool TryGetValue(Identity id, string key, out string value);
    bool TryGetFirstIdentity(string key, string value, out Identity id);
    IEnumerable<KeyValuePair<Identity, string>> GetValues(string key);

    IAsyncResult BeginSetKeyValue(Identity id, string key, string value, AsyncCallback callback, Object state);
    void EndSetKeyValue(IAsyncResult ar);
    IAsyncResult BeginTryGetValue(Identity id, string key, AsyncCallback callback, Object state);
    /// <summary>
    /// The found flag and the value come from End, since Begin only starts the lookup.
    /// </summary>
    bool EndTryGetValue(IAsyncResult ar, out string value);
    IAsyncResult BeginTryGetFirstIdentity(string key, string value, AsyncCallback callback, Object state);
    bool EndTryGetFirstIdentity(IAsyncResult ar, out Identity id);
    IAsyncResult BeginGetValues(string key, AsyncCallback callback, Object state);
    IEnumerable<KeyValuePair<Identity, string>> EndGetValues(IAsyncResult ar);
  }
}
