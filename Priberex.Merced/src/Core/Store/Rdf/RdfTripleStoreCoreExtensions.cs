using System.Collections.Generic;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;

namespace Priberex.Merced.Core.Store.Rdf
{
	/// <summary> Extension methods for rdf triple store.
	/// </summary>
	public static class RdfTripleStoreCoreExtensions
	{
		#region Key Maintenance

		/// <summary> Makes sure that a key (predicate) exist in the store.
		/// </summary>
		/// <typeparam name="T">The value type of the key.</typeparam>
		/// <param name="store">The store.</param>
		/// <param name="keyId">The key identifier.</param>
		public static void EnsureKey<T>( this IStore store, Identity keyId )
		{
			// Each helper here looks up the key's policy in RdfCoreKeyPolicyRegistry and passes it
			// to the IStore overload that takes a policy, so callers never pass a policy
			// themselves.
			store.EnsureKey<T>( keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ) );
		}

		#endregion

		#region Key Values Setters

		/// <summary>
		/// Sets a node key value.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="nodeId">The node identifier.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <param name="value">The value.</param>
		public static void SetKeyValue<T>( this IStore store, Identity nodeId, Identity keyId, T value )
		{
			// A single value is wrapped in a one-element array and takes the bulk path.
			store.SetKeyValues( nodeId, keyId, new[] { value } );
		}

		/// <summary>
		/// Sets a node key value.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="nodeId">The node identifier.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <param name="values">The values.</param>
		public static void SetKeyValues<T>( this IStore store, Identity nodeId, Identity keyId, IEnumerable<T> values )
		{
			// The node and its values become one pair, so all setters end in the bulk overload.
			store.SetKeyValues( keyId, new[] { new KeyValuePair<Identity, IEnumerable<T>>( nodeId, values ) } );
		}

		/// <summary>
		/// Sets many key values at once. The key is registered key policy if not registered before.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <param name="nodeValues">The node/values to set.</param>
		public static void SetKeyValues<T>( this IStore store, Identity keyId, IEnumerable<KeyValuePair<Identity, IEnumerable<T>>> nodeValues )
		{
			// Unlike the attribute service, no default policy is passed here; the registry's
			// one-argument lookup decides.
			store.SetKeyValues( keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ), nodeValues );
		}

		#endregion

		#region Key Values Deleters

		/// <summary>
		/// Deletes many key values at once.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <param name="nodeIds">The node identifiers.</param>
		public static void DeleteKeyValues<T>( this IStore store, Identity keyId, IEnumerable<Identity> nodeIds )
		{
			store.DeleteKeyValues<T>( keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ), nodeIds );
		}

		/// <summary>
		/// Deletes all instances of a specific key.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="keyId">The key identifier.</param>
		public static void DeleteKeyValues<T>( this IStore store, Identity keyId )
		{
			store.DeleteKeyValues<T>( keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ) );
		}

		#endregion

		#region Key Values Getters

		/// <summary>
		/// Gets key values.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="nodeId">The node identifier.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <returns>Values associated with the specified connected node.</returns>
		public static IEnumerable<T> GetValues<T>( this IStore store, Identity nodeId, Identity keyId )
		{
			// A single node is wrapped in a one-element array for the multi-node overload.
			return store.GetValues<T>( new[] { nodeId }, keyId );
		}

		/// <summary>
		/// Gets key values.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="nodeIds">The node identifiers.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <returns>Values associated with the specified connected nodes.</returns>
		public static IEnumerable<T> GetValues<T>( this IStore store, IEnumerable<Identity> nodeIds, Identity keyId )
		{
			return store.GetValues<T>( nodeIds, keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ) );
		}


		/// <summary>
		/// Gets key values.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <returns>The values</returns>
		public static IEnumerable<KeyValuePair<Identity, T>> GetValues<T>( this IStore store, Identity keyId )
		{
			return store.GetValues<T>( keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ) );
		}

		/// <summary>
		/// Gets the identities associated with the specified key/value.
		/// </summary>
		/// <typeparam name="T">The literal value type.</typeparam>
		/// <param name="store">The triple store.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <param name="value">The value.</param>
		/// <returns>The identities.</returns>
		public static IEnumerable<Identity> GetIdentities<T>( this IStore store, Identity keyId, T value )
		{
			return store.GetIdentities<T>( keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ), value );
		}


		/// <summary>
		/// Gets all identities with the specified key.
		/// </summary>
		/// <param name="store">The triple store.</param>
		/// <param name="keyId">The key identifier.</param>
		/// <returns>The identities.</returns>
		public static IEnumerable<Identity> GetIdentities( this IStore store, Identity keyId )
		{
			return store.GetIdentities( keyId, RdfCoreKeyPolicyRegistry.GetKeyPolicy( keyId ) );
		}

		#endregion
	}
}
