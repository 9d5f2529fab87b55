using System;
using System.Collections.Generic;
using Priberex.Threading;
using Guid = System.Guid;

namespace Priberex.Merced.Core.Attribute
{
	/// <summary>
	/// Base class for attribute services
	/// </summary>
	public abstract class AttributeService : Service, IAttributeService
	{
		/* IAttributeService Members */

		/// <summary>
		/// Sets the value for the specified key.
		/// </summary>
		/// <param name="id">The identifier of the object to get or set the value for.</param>
		/// <param name="key">The key to retrieve the value for.</param>
		/// <param name="value">The value to set.</param>
		/// <exception cref="ArgumentNullException">
		/// <list type="bullet">
		/// <item>
		/// key is <b>null</b>.
		/// </item>
		/// <item>
		/// value is <b>null</b>.
		/// </item>
		/// </list>
		/// </exception>
		public void SetKeyValue( Identity id, string key, string value )
		{
			// Each synchronous member starts the asynchronous request without a callback or state,
			// so completion is observed only through the returned result.
			var iar = BeginSetKeyValue( id, key, value, null, null );

			// Waiting is delegated to UserInterfaceThread so that a caller on the interface thread
			// blocks through that helper rather than directly on the result's wait handle.
			UserInterfaceThread.WaitForResult( iar );

			// The End call must follow the wait; it is where the derived class reads the store and
			// disposes the request.
			EndSetKeyValue( iar );
		}

		/// <summary>
		/// Sets the value for the specified key.
		/// </summary>
		/// <param name="id">The identifier of the object to get or set the value for.</param>
		/// <param name="key">The key to retrieve the value for.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="callback">The callback to invoke in case the request has been completed.</param>
		/// <param name="state">The state passed along with the request.</param>
		/// <exception cref="ArgumentNullException">
		/// <list type="bullet">
		/// <item>
		/// key is <b>null</b>.
		/// </item>
		/// <item>
		/// value is <b>null</b>.
		/// </item>
		/// </list>
		/// </exception>
		public abstract IAsyncResult BeginSetKeyValue( Identity id, string key, string value, AsyncCallback callback, object state );

		/// <summary>
		/// Completes a request issued with <see cref="BeginSetKeyValue"/>.
		/// </summary>
		/// <param name="ar"><see cref="IAsyncResult"/> returned from previous <see cref="BeginSetKeyValue"/> operation.</param>
		public abstract void EndSetKeyValue( IAsyncResult ar );

		/// <summary>
		/// Tries to gets the value for the specified key.
		/// </summary>
		/// <param name="id">The identifier of the object to get or set the value for.</param>
		/// <param name="key">The key to retrieve the value for.</param>
		/// <param name="value">The value.</param>
		/// <returns><b>true</b> if the value has successfully been retrieved; otherwise <b>false</b>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <list type="bullet">
		/// <item>
		/// key is <b>null</b>.
		/// </item>
		/// </list>
		/// </exception>
		public bool TryGetValue( Identity id, string key, out string value )
		{
			// Same Begin, wait, End sequence as SetKeyValue; the out value is produced only by
			// EndTryGetValue.
			var iar = BeginTryGetValue( id, key, null, null );

			UserInterfaceThread.WaitForResult( iar );

			return EndTryGetValue( iar, out value );
		}

		/// <summary>
		/// Gets the value for the specified key.
		/// </summary>
		/// <param name="id">The identifier of the object to get or set the value for.</param>
		/// <param name="key">The key to retrieve the value for.</param>
		/// <param name="callback">The callback to invoke in case the request has been completed.</param>
		/// <param name="state">The state passed along with the request.</param>
		/// <exception cref="ArgumentNullException">
		/// <list type="bullet">
		/// <item>
		/// key is <b>null</b>.
		/// </item>
		/// </list>
		/// </exception>
		public abstract IAsyncResult BeginTryGetValue( Identity id, string key, AsyncCallback callback, object state );

		/// <summary>
		/// Completes a request issued with <see cref="BeginTryGetValue"/>.
		/// </summary>
		/// <param name="ar"><see cref="IAsyncResult"/> returned from previous <see cref="BeginTryGetValue"/> operation.</param>
		/// <param name="value">The value of the attribute as part of this operation.</param>
		/// <returns><b>true</b> if the value has successfully been retrieved; otherwise <b>false</b>.</returns>
		public abstract bool EndTryGetValue( IAsyncResult ar, out string value );


		/// <summary>
		/// Tries to get the first identity based for a given <paramref name="key"/>
		/// and <paramref name="value"/>.
		/// </summary>
		/// <param name="key">The key to get the associated value for.</param>
		/// <param name="value">The value to find.</param>
		/// <param name="id">On return, if successful, the identifier associated for the specified <paramref name="key"/> and <paramref name="value"/>; otherwise <b>Identity.Empty</b>.</param>
		/// <returns><b>true</b> if an identifier could be found; otherwise <b>false</b>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <list type="bullet">
		/// <item>
		/// key is <b>null</b>.
		/// </item>
		/// <item>
		/// value is <b>null</b>.
		/// </item>
		/// </list>
		/// </exception>
		public bool TryGetFirstIdentity( string key, string value, out Identity id )
		{
			// Same Begin, wait, End sequence; the found identity is produced only by
			// EndTryGetFirstIdentity.
			var iar = BeginTryGetFirstIdentity( key, value, null, null );

			UserInterfaceThread.WaitForResult( iar );

			return EndTryGetFirstIdentity( iar, out id );
		}

		/// <summary>
		/// Gets the first identity based for a given <paramref name="key"/>
		/// and <paramref name="value"/>.
		/// </summary>
		/// <param name="key">The key to get the associated value for.</param>
		/// <param name="value">The value to find.</param>
		/// <param name="callback">The callback to invoke in case the request has been completed.</param>
		/// <param name="state">The state passed along with the request.</param>
		/// <returns><b>true</b> if an identifier could be found; otherwise <b>false</b>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <list type="bullet">
		/// <item>
		/// key is <b>null</b>.
		/// </item>
		/// <item>
		/// value is <b>null</b>.
		/// </item>
		/// </list>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="key"/> is <b>Empty</b>.
		/// </exception>
		public abstract IAsyncResult BeginTryGetFirstIdentity( string key, string value, AsyncCallback callback, object state );

		/// <summary>
		/// Completes a request issued with <see cref="BeginTryGetFirstIdentity"/>.
		/// </summary>
		/// <param name="ar"><see cref="IAsyncResult"/> returned from previous <see cref="BeginTryGetFirstIdentity"/> operation.</param>
		/// <param name="id">On return, if successful, the identifier associated with the requested key and value; otherwise <b>Identity.Empty</b>.</param>
		/// <returns><b>true</b> if an identifier could be found; otherwise <b>false</b>.</returns>
		public abstract bool EndTryGetFirstIdentity( IAsyncResult ar, out Identity id );


		/// <summary>
		/// Gets attribute values.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <returns>The attributes.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> is <b>null</b>.</exception>
		public IEnumerable<KeyValuePair<Identity, string>> GetValues( string key )
		{
			// The enumerable returned here comes from EndGetValues, so any deferred evaluation in
			// it happens when the caller enumerates, after this method has returned.
			var iar = BeginGetValues( key, null, null );

			UserInterfaceThread.WaitForResult( iar );

			return EndGetValues( iar );
		}

		/// <summary>
		/// Begins the process of getting attribute values.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <param name="callback">The callback.</param>
		/// <param name="state">The state.</param>
		/// <returns>The result.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> is <b>null</b>.</exception>
		public abstract IAsyncResult BeginGetValues( string key, AsyncCallback callback, object state );

		/// <summary>
		/// Ends the process of getting attribute values.
		/// </summary>
		/// <param name="ar">The result.</param>
		/// <returns>The attribute values.</returns>
		public abstract IEnumerable<KeyValuePair<Identity, string>> EndGetValues( IAsyncResult ar );
	}
}
