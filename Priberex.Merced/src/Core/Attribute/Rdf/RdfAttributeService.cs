using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Attribute.Rdf
{
	/// <summary>
	/// An attribute service based on an rdf triple store.
	/// </summary>
	public sealed class RdfAttributeService : AttributeService
	{
		private readonly AttributeServiceSettings _settings;
		private readonly IRdfTripleStore _store;
		private readonly Scheduler _scheduler;

		/// <summary>
		/// Private so that instances are created only through Create, which always wraps them in
		/// LoggedAttributeService.
		/// </summary>
		private RdfAttributeService( AttributeServiceSettings settings, IRdfTripleStore store )
		{
			_settings = settings;
			_store = store;
			// The scheduler's thread count comes from the settings; every Begin call below queues
			// a task on it.
			_scheduler = new Scheduler( settings.MaximumNumberOfThreads, System.Threading.ThreadPriority.Normal, 0, System.Threading.ApartmentState.Unknown, "AttributeService" );
		}

		/// <summary>
		/// Creates an attribute service.
		/// </summary>
		/// <param name="settings">The attribute service settings.</param>
		/// <param name="store">The triple store.</param>
		/// <returns>The attribute service.</returns>
		public static IAttributeService Create( AttributeServiceSettings settings, IRdfTripleStore store )
		{
			// Callers receive the logging wrapper, never the bare service.
			return new LoggedAttributeService(new RdfAttributeService( settings, store ));
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public override void Dispose()
		{
			// Notify manager that we are going to dispose
			_store.Queue.NotifyAboutToDispose();

			// The store queue is notified before the scheduler is disposed, so it learns of the
			// shutdown while the scheduler can still run tasks.
			_scheduler.Dispose();
		}
		/* Public Methods */

		/// <summary>
		/// Gets attribute values.
		/// </summary>
		/// <param name="key">The attribute key.</param>
		/// <param name="callback">The callback.</param>
		/// <param name="state">The state.</param>
		/// <returns>The result.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> is <b>null</b>.</exception>
		public override IAsyncResult BeginGetValues( string key, AsyncCallback callback, object state )
		{
			// Identity.Empty fills the id and value slots, which this request does not use; only
			// the key is read in EndGetValues.
			return _scheduler.CreateTask( new AttributeState( Identity.Empty, Identity.FromString( key ), Identity.Empty ), callback, state );
		}

		/// <summary>
		/// Ends the process of getting attribute values.
		/// </summary>
		/// <param name="ar">The result.</param>
		/// <returns>The attribute values.</returns>
		public override IEnumerable<KeyValuePair<Identity, string>> EndGetValues( IAsyncResult ar )
		{
			// Casting to Task of AttributeState assumes the result came from this service's own
			// Begin call; the using block disposes the task once it has been read.
			using (var task = (Task<AttributeState>)ar)
			{
				var t = Stopwatch.StartNew();

				// When the key has no registered policy, SingleLast is used; the same default
				// applies to every read and write in this class.
				var values = _store
					.GetValues<Identity>( task.State.Key, RdfCoreKeyPolicyRegistry.GetKeyPolicy( task.State.Key, KeyPolicy.SingleLast ) )
					.Select( p => new KeyValuePair<Identity, string>( p.Key, p.Value.ToString() ) );

				t.Stop();
				Trace.WriteLine( string.Format( "Get attribute values [{0} ms]", t.ElapsedMilliseconds ) );

				return values;
			}
		}

		/// <summary>
		/// Sets the value for the specified key.
		/// </summary>
		/// <param name="id">The identifier of the object to get or set the value for.</param>
		/// <param name="key">The key to retrieve the value for.</param>
		/// <param name="value">The value to set.</param>
		/// <param name="callback">The callback to invoke in case the request has been completed.</param>
		/// <param name="state">The state passed along with the request.</param>
		public override IAsyncResult BeginSetKeyValue( Identity id, string key, string value, AsyncCallback callback, object state )
		{
			// Key and value are both turned into identities; the value is stored as an Identity,
			// not as a literal string.
			return _scheduler.CreateTask( new AttributeState( id, Identity.FromString( key ), Identity.FromString( value ) ), callback, state );
		}

		/// <summary>
		/// Completes a request issued with <see cref="BeginSetKeyValue"/>.
		/// </summary>
		/// <param name="ar"><see cref="IAsyncResult"/> returned from previous <see cref="BeginSetKeyValue"/> operation.</param>
		public override void EndSetKeyValue( IAsyncResult ar )
		{
			using (var task = (Task<AttributeState>)ar)
			{
				var t = Stopwatch.StartNew();

				var p = new RdfPredicate<Identity>( task.State.Key );
				// The predicate takes the key's registered policy, or SingleLast by default, so
				// reads and writes treat the key the same way.
				p.Set( RdfCoreKeyPolicyRegistry.GetKeyPolicy( task.State.Key, KeyPolicy.SingleLast ) );

				var tl = new RdfTripleList();
				tl.Add<Identity>( task.State.Id, p, task.State.Value );

				// The triple is handed to the store queue, so the write may still be pending when
				// this method returns.
				_store.Queue.SetTriples( tl );

				t.Stop();
				Trace.WriteLine( string.Format( "Set attribute value [{0} ms]", t.ElapsedMilliseconds ) );

			}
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
		public override IAsyncResult BeginTryGetValue( Identity id, string key, AsyncCallback callback, object state )
		{
			return _scheduler.CreateTask( new AttributeState( id, Identity.FromString( key ), Identity.Empty ), callback, state );
		}


		/// <summary>
		/// Completes a request issued with <see cref="BeginTryGetValue"/>.
		/// </summary>
		/// <param name="ar"><see cref="IAsyncResult"/> returned from previous <see cref="BeginTryGetValue"/> operation.</param>
		/// <param name="value">The value of the attribute as part of this operation.</param>
		/// <returns><b>true</b> if the value has successfully been retrieved; otherwise <b>false</b>.</returns>
		public override bool EndTryGetValue( IAsyncResult ar, out string value )
		{
			// Start from null, so no match and an empty value both lead to a false return.
			value = null;

			using (var task = (Task<AttributeState>)ar)
			{
				var t = Stopwatch.StartNew();

				using (var identities = _store
					.GetValues<Identity>( task.State.Id, task.State.Key, RdfCoreKeyPolicyRegistry.GetKeyPolicy( task.State.Key, KeyPolicy.SingleLast ) )
					.GetEnumerator())
				{
					// Only the first value is read, even if the key holds several values for this
					// id.
					if (identities.MoveNext())
					{
						value = identities.Current.ToString();
					}
				}

				t.Stop();
				Trace.WriteLine( string.Format( "Get identity attribute value [{0} ms]", t.ElapsedMilliseconds ) );
			}

			// A value that converts to an empty string counts as not found.
			return !string.IsNullOrEmpty( value );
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
		public override IAsyncResult BeginTryGetFirstIdentity( string key, string value, AsyncCallback callback, object state )
		{
			// The id slot is unused; key and value together form the lookup.
			return _scheduler.CreateTask( new AttributeState( Identity.Empty, Identity.FromString( key ), Identity.FromString( value ) ), callback, state );
		}

		/// <summary>
		/// Completes a request issued with <see cref="BeginTryGetFirstIdentity"/>.
		/// </summary>
		/// <param name="ar"><see cref="IAsyncResult"/> returned from previous <see cref="BeginTryGetFirstIdentity"/> operation.</param>
		/// <param name="id">On return, if successful, the identifier associated with the requested key and value; otherwise <b>Identity.Empty</b>.</param>
		/// <returns><b>true</b> if an identifier could be found; otherwise <b>false</b>.</returns>
		public override bool EndTryGetFirstIdentity( IAsyncResult ar, out Identity id )
		{
			// A default Identity is assumed to be empty, so the method returns false when nothing
			// matches.
			id = new Identity();

			using (var task = (Task<AttributeState>)ar)
			{
				var t = Stopwatch.StartNew();


				// Only the first matching identity is taken, and the enumerator is disposed
				// straight away.
				using (var enumerator = _store.GetIdentities<Identity>( task.State.Key, RdfCoreKeyPolicyRegistry.GetKeyPolicy( task.State.Key, KeyPolicy.SingleLast ), task.State.Value ).GetEnumerator())
				{
					if (enumerator.MoveNext())
					{
						id = enumerator.Current;
					}
				}

				t.Stop();
				Trace.WriteLine( string.Format( "Get first identity with attribute value [{0} ms]", t.ElapsedMilliseconds ) );
			}

			return !id.IsEmpty;
		}

		// State object
		private class AttributeState
		{
			/// <summary>
			/// Immutable record for one request; the fields a request does not use hold
			/// Identity.Empty.
			/// </summary>
			public readonly Identity Id;
			public readonly Identity Value;
			public readonly Identity Key;


			public AttributeState( Identity id, Identity key, Identity value )
			{
				Id = id;
				Key = key;
				Value = value;
			}
		}
	}
}
