/*
 * Extension methods for RDF/XML attributes and names. Identities become rdf:about or rdf:resource
 * attributes and are read back from them, and type identities convert to and from XName by
 * splitting at the last slash.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Param = System.Diagnostics.Debug;

namespace Priberex.Merced.Core.Rdf
{
	public static class RdfXmlExtension
	{
		private static readonly XNamespace Rdf = XNamespace.Get( "http://www.w3.org/1999/02/22-rdf-syntax-ns#" );

		public static XAttribute ToAbout( this Identity id )
		{
			return new XAttribute( Rdf + "about", id.ToString( ) );
		}

		public static XAttribute ToResource( this Identity id )
		{
			return new XAttribute( Rdf + "resource", id.ToString( ) );
		}

		public static XAttribute AttributeFromAbout( this XElement description )
		{
			return description.Attribute( Rdf + "about" );
		}

		public static XAttribute AttributeFromResource( this XElement description )
		{
			return description.Attribute( Rdf + "resource" );
		}

		public static Identity FromAbout( this XElement description )
		{
			XAttribute a = description.AttributeFromAbout( );

			// A missing attribute gives Identity.Empty rather than null; FromResource below does
			// the same.
			if ( a != null )
				return Identity.FromString( a.Value );

			return Identity.Empty;
		}

		public static Identity FromResource( this XElement description )
		{
			XAttribute a = description.AttributeFromResource( );

			if ( a != null )
				return Identity.FromString( a.Value );

			return Identity.Empty;
		}

		public static bool IsDescription( this XElement description )
		{
			return description.Name == Rdf + "Description";
		}

		public static XName ToXName( this Identity typeId )
		{
			string uri = typeId.ToString( );
			// Trailing slashes are ignored when finding the split point. For example, a/b/c splits
			// at index 3 into namespace a/b/ and local name c, and a string with no slash goes
			// whole to XName.Get.
			int i = uri.TrimEnd( '/' ).LastIndexOf( '/' );

			if ( i == -1 )
				return XName.Get( uri );

			return XName.Get( uri.Substring( i + 1 ), uri.Substring( 0, i + 1 ) );
		}

		public static Identity ToTypeId( this XName name )
		{
			// Joins namespace and local name with no separator, which reverses ToXName: a/b/ plus
			// c gives a/b/c again.
			return Identity.FromString( name.NamespaceName + name.LocalName );
		}

		public static Identity ToTypeId( this XName name, string postfix )
		{
			return Identity.FromString( name.NamespaceName + name.LocalName + "#" + postfix );
		}

		public static RdfXmlDataType FromDataType( this XElement property )
		{
			// XElement.Attribute returns null for an absent rdf:datatype or xml:lang, so
			// RdfXmlDataType may receive either one as null.
			return new RdfXmlDataType( property.Attribute( Rdf + "datatype" ), property.Attribute( XNamespace.Xml + "lang" ) );
		}
	}
}
