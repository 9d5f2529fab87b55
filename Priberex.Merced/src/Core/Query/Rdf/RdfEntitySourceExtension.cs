/*
 * Translates between entity-source flags and the RDF identities that name them, using one lookup
 * table built by the static constructor. ToIdentities turns flags into identities. The two
 * ToEntitySource overloads turn a space-separated string or a sequence of identities back into
 * flags, and they skip identities the table lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Param = System.Diagnostics.Debug;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Query.Rdf
{
	static class RdfEntitySourceExtension
	{
		/// <summary>
		/// The static constructor fills this once with five identity-to-flag pairs, and it is only
		/// read after that.
		/// </summary>
		private static readonly Dictionary<Identity, EntitySourceFlags> __sourceMap;

		public static IEnumerable<Identity> ToIdentities( this EntitySourceFlags source )
		{
			foreach ( KeyValuePair<Identity, EntitySourceFlags> pair in __sourceMap )
			{
				// Any shared bit selects the key. So EmailLocalContact | Custom yields the
				// identities mapped to those two flags, plus any other key whose flags share a
				// bit, and None yields nothing.
				if ( ( pair.Value & source ) != EntitySourceFlags.None )
					yield return pair.Key;
			}
		}

		public static EntitySourceFlags ToEntitySource( this string sourcesString )
		{
			// Null or empty input returns None without splitting.
			if ( !string.IsNullOrEmpty( sourcesString ) )
			{
				string[] sources = sourcesString.Split( ' ' );

				return ToEntitySource( sources.Select( s => Identity.FromString( s ) ) );
			}

			return EntitySourceFlags.None;
		}

		public static EntitySourceFlags ToEntitySource( this IEnumerable<Identity> ids )
		{
			EntitySourceFlags flags = EntitySourceFlags.None, flags2;

			foreach ( Identity id in ids )
			{
				// Identities with no entry add nothing, so an empty or all-unknown sequence
				// returns None.
				if ( __sourceMap.TryGetValue( id, out flags2 ) )
					flags |= flags2;
			}

			return flags;
		}

		static RdfEntitySourceExtension( )
		{
			__sourceMap = new Dictionary<Identity, EntitySourceFlags>( );

			__sourceMap[ Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Enumeration/EntitySource/MessageContact" ) ] = EntitySourceFlags.EmailMessageContact;
			__sourceMap[ Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Enumeration/EntitySource/LocalContact" ) ] = EntitySourceFlags.EmailLocalContact;
			__sourceMap[ Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Enumeration/EntitySource/DirectoryContact" ) ] = EntitySourceFlags.EmailDirectoryContact;
			__sourceMap[ Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Enumeration/EntitySource/Custom" ) ] = EntitySourceFlags.Custom;
			__sourceMap[ Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Enumeration/EntitySource/Promoted" ) ] = EntitySourceFlags.Promoted;
		}
	}
}
