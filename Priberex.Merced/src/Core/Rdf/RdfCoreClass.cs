/*
 * Builds type triples that classify an identity as one of a fixed set of classes. Each factory
 * appends a class name to one of two namespace bases and turns the result into an identity with
 * Identity.FromString. It then hands the given identity and that class identity to
 * RdfTypePredicate.Default, so every triple also carries the kind derived from the class identity.
 * A new class identity is built on each call.
 */
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Rdf
{
    public static class RdfCoreClass
    {
        /// <summary>
        /// Base for documents, files, pages, image and text variants, people, organizations, email
        /// addresses and feedback. Class names are appended directly with no separator, so the base
        /// ends with its own slash.
        /// </summary>
        private static readonly string CoreSchemaUri = "http://schema.merced.priberex.com/Core/2009/Class/";

        /// <summary>
        /// Base for the message, conversation, attachment and participant classes.
        /// </summary>
        private static readonly string EmailSchemaUri = "http://schema.merced.priberex.com/Email/2009/Class/";

        public static RdfTriple<Identity> CreateDocument(Identity id)
        {
            // The given identity goes first and the class identity second; RdfTypePredicate
            // derives the triple's kind from the second.
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "Document"));
        }

        public static RdfTriple<Identity> CreateFile(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "File"));
        }

        public static RdfTriple<Identity> CreatePage(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "Page"));
        }

        public static RdfTriple<Identity> CreateImageVariant(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "ImageVariant"));
        }

        public static RdfTriple<Identity> CreateTextVariant(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "TextVariant"));
        }

        public static RdfTriple<Identity> CreatePerson(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "Person"));
        }

        public static RdfTriple<Identity> CreateOrganization(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "Organization"));
        }

        public static RdfTriple<Identity> CreateEmailAddress(Identity id)
        {
            // Email addresses are classed under the core base, not the email base.
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "EmailAddress"));
        }

        public static RdfTriple<Identity> CreateFeedback(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(CoreSchemaUri + "Feedback"));
        }

        public static RdfTriple<Identity> CreateMessage(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(EmailSchemaUri + "Message"));
        }

        public static RdfTriple<Identity> CreateConversation(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(EmailSchemaUri + "Conversation"));
        }

        public static RdfTriple<Identity> CreateAttachment(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(EmailSchemaUri + "Attachment"));
        }

        public static RdfTriple<Identity> CreateParticipant(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(EmailSchemaUri + "Participant"));
        }

        /// <summary>
        /// The two participant variants produce class identities that differ from plain Participant
        /// and from each other.
        /// </summary>
        public static RdfTriple<Identity> CreateParticipantWithPersonOnly(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(EmailSchemaUri + "ParticipantWithPersonOnly"));
        }

        public static RdfTriple<Identity> CreateParticipantWithAddressOnly(Identity id)
        {
            return RdfTypePredicate.Default.CreateTriple(id, Identity.FromString(EmailSchemaUri + "ParticipantWithAddressOnly"));
        }
    }
}
