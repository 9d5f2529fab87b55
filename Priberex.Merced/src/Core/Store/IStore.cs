/*
 * Stores typed values for node identities under key identities, and every value access is
 * qualified by a KeyPolicy. Keys are declared with EnsureKey and checked with IsKeyDeclared.
 * Values are written with SetKeyValues, read with GetValues, found in reverse by value with
 * GetIdentities, and removed per key or per node. Scopes come from BeginScope and are exposed
 * through CurrentScope. AddJob accepts JobHandler delegates that receive the store.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Store
{
    public interface IStore : IDisposable
    {
        void AddJob(JobHandler handler);

        void ForceJobs();

        IScope BeginScope(bool isWriting, IEnumerable<string> dropOnDisposeTableNames, IEnumerable<AttachedDatabase> attachedDatabase, object causality);
        IScope CurrentScope { get; }

        IEnumerable<KeyScheme> KeySchemata { get; }

        bool IsExistingNode(Identity nodeId);
        bool IsKeyDeclared(Identity keyId);
        void EnsureKey<T>(Identity keyId, KeyPolicy keyPolicy);

        /// <summary>
        /// Each pair maps one node identity to a sequence of values, so a single call can set
        /// several values for several nodes.
        /// </summary>
        void SetKeyValues<T>(Identity keyId, KeyPolicy keyPolicy, IEnumerable<KeyValuePair<Identity, IEnumerable<T>>> nodeValues);
        void DeleteKeyValues<T>(Identity keyId, KeyPolicy keyPolicy, IEnumerable<Identity> nodeIds);
        void DeleteKeyValues<T>(Identity keyId, KeyPolicy keyPolicy);
        void DeleteNodes(IEnumerable<Identity> nodeIds);

        IEnumerable<T> GetValues<T>(IEnumerable<Identity> nodeIds, Identity keyId, KeyPolicy keyPolicy);
        IEnumerable<KeyValuePair<Identity, T>> GetValues<T>(Identity keyId, KeyPolicy keyPolicy);

        IEnumerable<Identity> GetIdentities<T>(Identity keyId, KeyPolicy keyPolicy, T value);
        IEnumerable<Identity> GetIdentities(Identity keyId, KeyPolicy keyPolicy);

        string EngineName { get; }
        string EngineVersion { get; }
        string EngineOptions { get; }
    }
}
