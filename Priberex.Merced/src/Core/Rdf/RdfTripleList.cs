/*
 * Keeps RDF triples as a singly linked chain threaded through each triple's own Next field,
 * holding only the head and tail so Add and AddList append in constant time. The other add
 * overloads funnel into Add(RdfTriple), either with the result of Clone or with a triple built
 * from a typed predicate. Enumeration walks the Next links from the head.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Param = System.Diagnostics.Debug;

namespace Priberex.Merced.Core.Rdf
{
	public sealed class RdfTripleList : IEnumerable<RdfTriple>
	{
		public static readonly RdfTripleList Empty = new RdfTripleList( );

		/// <summary>
		/// Both are null while the list is empty, and _tail == null is the emptiness test used
		/// throughout.
		/// </summary>
		private RdfTriple _head;
		private RdfTriple _tail;

		/// <summary>
		/// Only compiled in DEBUG builds. It checks that every linked triple has a node URI.
		/// </summary>
		[Conditional( "DEBUG" )]
		private void AssertValid( )
		{
			if ( _tail == null )
				return;

			RdfTriple cur = _head;

			do { Param.Assert( !cur.ObjectId.IsEmpty ); }
			while ( ( cur = cur.Next ) != null );
		}

		public void Add( RdfTriple triple )
		{
			if ( _tail == null )
				_head = triple;
			else
				_tail.Next = triple;

			_tail = triple;
		}

		public void AddList( RdfTripleList list )
		{
			// Splices the whole other chain on without copying, then empties the other list so the
			// triples hang off only one list. For example, if this holds A and the other holds
			// B→C, afterwards this holds A→B→C and the other is empty.
			if ( _tail == null )
				_head = list._head;
			else if ( list._head != null )
				_tail.Next = list._head;
			if ( list._tail != null )
				_tail = list._tail;

			list._head = null;
			list._tail = null;
		}

		public void AddClone( RdfTriple triple )
		{
			Add( triple.Clone( ) );
		}

		public void AddClone( Identity objectId, IEnumerable<RdfTriple> range )
		{
			AddRange( range.Select( p => p.Clone( objectId ) ) );
		}

		public void AddClone( IEnumerable<RdfTriple> range )
		{
			AddRange( range.Select( p => p.Clone( ) ) );
		}

		public void AddRange( IEnumerable<RdfTriple> range )
		{
			foreach ( RdfTriple triple in range )
				Add( triple );
		}

		public void AddPrototype<TSubject>( RdfPredicate<TSubject> predicate, TSubject subject )
		{
			Add( Identity.Empty, predicate, subject );
		}

		public void AddPrototype<TSubject>( RdfPredicate<TSubject> predicate, IEnumerable<TSubject> subjects )
		{
			Add( Identity.Empty, predicate, subjects );
		}

		public void Add<TSubject>( Identity objectId, RdfPredicate<TSubject> predicate, TSubject subject )
		{
			Add( predicate.CreateTriple( objectId, subject ) );
		}

		public void Add<TSubject>( Identity objectId, RdfPredicate<TSubject> predicate, IEnumerable<TSubject> subjects )
		{
			foreach ( TSubject subject in subjects )
				Add( predicate.CreateTriple( objectId, subject ) );
		}

		public void AddEmpty( int count )
		{
			for ( int i = 0; i < count; ++i )
				Add( RdfTriple.CreateEmpty( ) );
		}

		#region IEnumerable<RdfTriple> Members

		private class Enumerator : IEnumerator<RdfTriple>
		{
			private readonly RdfTriple _head;
			private RdfTriple _current;

			/// <summary>
			/// The head is captured when the enumerator is made. Triples appended later to a
			/// non-empty list are still reached through Next, but a list that was empty at that
			/// moment enumerates nothing.
			/// </summary>
			public Enumerator( RdfTriple head )
			{
				_head = head;
			}

			#region IEnumerator<RdfTriple> Members

			public RdfTriple Current { get { return _current; } }

			#endregion

			#region IDisposable Members

			public void Dispose( )
			{
			}

			#endregion

			#region IEnumerator Members

			object IEnumerator.Current { get { return _current; } }

			public bool MoveNext( )
			{
				// A null current means not started or Reset, so the walk begins at the head. Past
				// the end, current stays on the last triple and further calls keep returning
				// false.
				RdfTriple next = _current == null ? _head : _current.Next;

				if ( next != null )
				{
					_current = next;
					return true;
				}

				return false;
			}

			public void Reset( )
			{
				_current = null;
			}

			#endregion
		}

		public IEnumerator<RdfTriple> GetEnumerator( )
		{
			return new Enumerator( _head );
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator( )
		{
			return new Enumerator( _head );
		}

		#endregion
	}
}
