/*
 * Declares core RDF predicates as typed public static fields and keeps a registry from predicate
 * identity to predicate, so TryGet can resolve an identity back to the shared instance. The static
 * constructor registers the type predicate, then uses reflection to register every public static
 * field whose type is RdfPredicate or derives from it. Field initializers run before the static
 * constructor body, so every field is already set when reflection reads it. RegisterPredicate can
 * add more predicates later.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Priberex.Merced.Core.Rdf
{
	public static class RdfCoreProperty
	{
		static RdfCoreProperty( )
		{
			// Must come first, because RegisterPredicate adds to this dictionary and both
			// registration steps below depend on it existing.
			__predicates = new Dictionary<Identity, RdfPredicate>( );

			// The type predicate is not a field of this class, so the reflection pass would not
			// find it and it is registered by hand. If its Id equals any field's Id,
			// Dictionary.Add throws and the class fails with a TypeInitializationException.
			RegisterPredicate( RdfTypePredicate.Default );

			// GetFields with Static | Public returns only public static fields, so the private
			// __predicates dictionary is skipped. A predicate declared private, non-static or as a
			// property would not be registered. The order the fields come back in does not matter,
			// since each one just becomes a dictionary entry.
			foreach ( FieldInfo field in typeof( RdfCoreProperty ).GetFields( BindingFlags.Static | BindingFlags.Public ) )
			{
				// Skips any public static field of another type, so such a field can sit in this
				// class without breaking the cast below.
				if ( typeof( RdfPredicate ).IsAssignableFrom( field.FieldType ) )
				{
					// GetValue(null) reads a static field, and the value is the instance built by
					// its initializer, so registry lookups return the same object as the field.
					RdfPredicate value = (RdfPredicate) field.GetValue( null );

					RegisterPredicate( value );
				}
			}
		}

		/// <summary>
		/// A double-valued predicate. Like every field in this list, its identity comes from a
		/// fixed string through Identity.FromString, and the static constructor registers it under
		/// that identity, so the string must differ from every other field's.
		/// </summary>
		public static readonly RdfPredicate<double> EntityTypeWeight = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/EntityTypeWeight" ) );
		/// <summary>
		/// Text, ShortText, Name and EmbeddedName carry string subjects.
		/// RdfTripleList.Add&lt;TSubject&gt; infers its type from the predicate, so passing a
		/// non-string value with these predicates does not compile.
		/// </summary>
		public static readonly RdfPredicate<string> Text = new RdfPredicate<string>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/Text" ) );
		public static readonly RdfPredicate<string> ShortText = new RdfPredicate<string>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/ShortText" ) );
		public static readonly RdfPredicate<string> Name = new RdfPredicate<string>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/Name" ) );
		public static readonly RdfPredicate<string> EmbeddedName = new RdfPredicate<string>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/EmbeddedName" ) );
		/// <summary>
		/// Identity-typed predicates take another resource's Identity as their subject, so
		/// Add(objectId, SameAs, otherId) compiles but a string in place of otherId does not.
		/// </summary>
		public static readonly RdfPredicate<Identity> EntitySource = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/EntitySource" ) );
		public static readonly RdfPredicate<Identity> SameAs = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/SameAs" ) );
		public static readonly RdfPredicate<Identity> EntityOfInstance = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/EntityOfInstance" ) );
		public static readonly RdfPredicate<Identity> DerivedEntityOfInstance = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/DerivedEntityOfInstance" ) );
		/// <summary>
		/// Offset, Length and EmbeddedDelta are int-valued, so Add(objectId, Offset, 12) infers
		/// TSubject as int.
		/// </summary>
		public static readonly RdfPredicate<int> Offset = new RdfPredicate<int>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/Offset" ) );
		public static readonly RdfPredicate<int> Length = new RdfPredicate<int>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/Length" ) );
		public static readonly RdfPredicate<int> EmbeddedDelta = new RdfPredicate<int>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/EmbeddedDelta" ) );
		public static readonly RdfPredicate<Identity> DocumentOfBlock = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/DocumentOfBlock" ) );
		/// <summary>
		/// Field names are not used at run time, because registration and TryGet use only the Id.
		/// Renaming a field leaves lookups unchanged, while editing its string changes the identity
		/// that data must use to resolve it.
		/// </summary>
		public static readonly RdfPredicate<Identity> PrimaryAddressOfPerson = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/PrimaryAddressOfPerson" ) );
		public static readonly RdfPredicate<Identity> PrimaryPersonOfAddress = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/PrimaryPersonOfAddress" ) );
		public static readonly RdfPredicate<Identity> PhoneNumberOfPerson = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/PhoneNumberOfPerson" ) );
		/// <summary>
		/// TryGet hands these back as the RdfPredicate base type, so a caller must cast to
		/// RdfPredicate&lt;Identity&gt; to use the typed form.
		/// </summary>
		public static readonly RdfPredicate<Identity> DnsDomainOfEmailAddress = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/DnsDomainOfEmailAddress" ) );
		public static readonly RdfPredicate<Identity> DnsDomainOfURL = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/DnsDomainOfURL" ) );
		public static readonly RdfPredicate<Identity> OrganizationOfDnsDomain = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/OrganizationOfDnsDomain" ) );
		/// <summary>
		/// The predicates from here to FileOfAttachment all take Identity subjects and are
		/// registered the same way as the rest.
		/// </summary>
		public static readonly RdfPredicate<Identity> ConversationOfMessage = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ConversationOfMessage" ) );
		public static readonly RdfPredicate<Identity> TailMessageOfConversation = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/TailMessageOfConversation" ) );
		public static readonly RdfPredicate<Identity> HeadMessageOfConversation = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/HeadMessageOfConversation" ) );
		public static readonly RdfPredicate<Identity> SubjectDocumentOfMessage = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfMessage" ) );
		public static readonly RdfPredicate<Identity> SubjectDocumentOfConversation = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/SubjectDocumentOfConversation" ) );
		public static readonly RdfPredicate<Identity> BodyDocumentOfMessage = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/BodyDocumentOfMessage" ) );
		public static readonly RdfPredicate<Identity> MessageOfAttachment = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/MessageOfAttachment" ) );
		public static readonly RdfPredicate<Identity> FileOfAttachment = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/FileOfAttachment" ) );
		/// <summary>
		/// NameDocumentOfFile and ContentDocumentOfFile take Identity subjects, like the message
		/// predicates above.
		/// </summary>
		public static readonly RdfPredicate<Identity> NameDocumentOfFile = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/NameDocumentOfFile" ) );
		public static readonly RdfPredicate<Identity> ContentDocumentOfFile = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/ContentDocumentOfFile" ) );
		/// <summary>
		/// The only long-valued predicate. Add(objectId, FileSize, 100) still infers TSubject as
		/// long, since the predicate fixes the type and the int literal widens implicitly.
		/// </summary>
		public static readonly RdfPredicate<long> FileSize = new RdfPredicate<long>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/FileSize" ) );
		/// <summary>
		/// These two field names do not match the last segment of their identity strings; only the
		/// strings matter for registration and TryGet.
		/// </summary>
		public static readonly RdfPredicate<double> FileImageVarianceWeight = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/ImageVarianceWeight" ) );
		public static readonly RdfPredicate<double> FileTextVarianceWeight = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/TextVarianceWeight" ) );
		/// <summary>
		/// The four AtomicOccurrence predicates are distinct identities with Identity subjects, and
		/// a duplicate string among them would throw during static initialisation.
		/// </summary>
		public static readonly RdfPredicate<Identity> AtomicOccurrenceOfDocument = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/AtomicOccurrenceOfDocument" ) );
		public static readonly RdfPredicate<Identity> AtomicOccurrenceOfMessage = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfMessage" ) );
		public static readonly RdfPredicate<Identity> AtomicOccurrenceOfFile = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/AtomicOccurrenceOfFile" ) );
		public static readonly RdfPredicate<Identity> AtomicOccurrenceOfConversation = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/AtomicOccurrenceOfConversation" ) );
		/// <summary>
		/// Double-valued predicates. Like every field here they are readonly, so the registry and
		/// the fields keep pointing at the same instances for the life of the process.
		/// </summary>
		public static readonly RdfPredicate<double> EntityWeightInMessages = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInMessages" ) );
		public static readonly RdfPredicate<double> EntityWeightInConversations = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/EntityWeightInConversations" ) );
		public static readonly RdfPredicate<double> OccurrenceWeight = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/OccurrenceWeight" ) );
		public static readonly RdfPredicate<double> OccurrenceCMReverseWeight = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/OccurrenceCMReverseWeight" ) );
		public static readonly RdfPredicate<double> OccurrenceMagnitude = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/OccurrenceMagnitude" ) );
		public static readonly RdfPredicate<double> OccurrenceCMReverseMagnitude = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/OccurrenceCMReverseMagnitude" ) );
		public static readonly RdfPredicate<double> OccurrenceAverage = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/OccurrenceAverage" ) );
		public static readonly RdfPredicate<double> OccurrenceCMReverseAverage = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/OccurrenceCMReverseAverage" ) );
		/// <summary>
		/// The participant predicates from here to ExchangedConversationOfRecipientParticipant all
		/// take Identity subjects. Each needs a unique identity string, or Dictionary.Add in
		/// RegisterPredicate throws during the static constructor.
		/// </summary>
		public static readonly RdfPredicate<Identity> AddressOfParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/AddressOfParticipant" ) );
		public static readonly RdfPredicate<Identity> PersonOfParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/PersonOfParticipant" ) );
		public static readonly RdfPredicate<Identity> MessageOfParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/MessageOfParticipant" ) );
		public static readonly RdfPredicate<Identity> MessageOfSenderParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/MessageOfSenderParticipant" ) );
		public static readonly RdfPredicate<Identity> MessageOfRecipientParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/MessageOfRecipientParticipant" ) );
		public static readonly RdfPredicate<Identity> ConversationOfParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ConversationOfParticipant" ) );
		public static readonly RdfPredicate<Identity> ConversationOfSenderParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ConversationOfSenderParticipant" ) );
		public static readonly RdfPredicate<Identity> ConversationOfRecipientParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ConversationOfRecipientParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedMessageOfParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedAtomicOfParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedAtomicOfParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedConversationOfParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedConversationOfParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedMessageOfSenderParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfSenderParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedAtomicOfSenderParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedAtomicOfSenderParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedConversationOfSenderParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedConversationOfSenderParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedMessageOfRecipientParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedMessageOfRecipientParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedAtomicOfRecipientParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedAtomicOfRecipientParticipant" ) );
		public static readonly RdfPredicate<Identity> ExchangedConversationOfRecipientParticipant = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/ExchangedConversationOfRecipientParticipant" ) );
		/// <summary>
		/// The only DateTime-valued predicate in the class.
		/// </summary>
		public static readonly RdfPredicate<DateTime> DateTimeOfMessage = new RdfPredicate<DateTime>( Identity.FromString( "http://schema.merced.priberex.com/Email/2009/Property/DateTimeOfMessage" ) );
		/// <summary>
		/// The two feedback resource predicates take Identity subjects, and Feedback itself carries
		/// a double.
		/// </summary>
		public static readonly RdfPredicate<Identity> ObjectResourceOfFeedback = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/ObjectResourceOfFeedback" ) );
		public static readonly RdfPredicate<Identity> SubjectResourceOfFeedback = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/SubjectResourceOfFeedback" ) );
		public static readonly RdfPredicate<double> Feedback = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/Feedback" ) );
		/// <summary>
		/// PagePosition is int-valued, like Offset and Length above.
		/// </summary>
		public static readonly RdfPredicate<Identity> PageOfFile = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/PageOfFile" ) );
		public static readonly RdfPredicate<int> PagePosition = new RdfPredicate<int>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/PagePosition" ) );
		/// <summary>
		/// The variant predicates take Identity subjects, and the two variance predicates carry
		/// doubles.
		/// </summary>
		public static readonly RdfPredicate<Identity> ImageVariantOfPage = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/ImageVariantOfPage" ) );
		public static readonly RdfPredicate<double> ImageVariance = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/ImageVariance" ) );
		public static readonly RdfPredicate<Identity> TextVariantOfFile = new RdfPredicate<Identity>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/TextVariantOfFile" ) );
		public static readonly RdfPredicate<double> TextVariance = new RdfPredicate<double>( Identity.FromString( "http://schema.merced.priberex.com/Core/2009/Property/TextVariance" ) );

		/// <summary>
		/// Keyed by predicate Id, so each Id maps to exactly one predicate, and keys are compared
		/// with Identity's own equality through the default comparer.
		/// </summary>
		private static readonly Dictionary<Identity, RdfPredicate> __predicates;

		/// <summary>
		/// Returns false and leaves predicate null for any identity that was never registered.
		/// </summary>
		public static bool TryGet( Identity id, out RdfPredicate predicate )
		{
			return __predicates.TryGetValue( id, out predicate );
		}

		/// <summary>
		/// Public so other code can add predicates after static initialisation. Dictionary.Add
		/// throws ArgumentException when the Id is already present, so registering the same
		/// predicate twice fails instead of replacing it.
		/// </summary>
		public static void RegisterPredicate( RdfPredicate predicate )
		{
			__predicates.Add( predicate.Id, predicate );
		}
	}
}
