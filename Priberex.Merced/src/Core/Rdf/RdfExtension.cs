/*
 * Maps RDF class identities to NodeKind values and back through one static dictionary that is
 * filled once in the static constructor. Lookups by identity use the dictionary directly. The
 * reverse methods scan every entry and keep those whose kind shares at least one bit with the
 * requested kind, so a combined kind matches several types. Identities missing from the map
 * resolve to NodeKind.None and are skipped by the filtering methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priberex.Merced.Core.Rdf
{
    public static class RdfExtension
    {
        public static NodeKind ToKind(this Identity typeId)
        {
            NodeKind kind;
            // Unregistered identities give NodeKind.None rather than throwing.
            return __kindMap.TryGetValue(typeId, out kind) ? kind : NodeKind.None;
        }

        /// <summary>
        /// Although this is declared after ToKind, its initializer runs before the static
        /// constructor body, so the map exists when the constructor fills it. After that it is only
        /// read.
        /// </summary>
        private static readonly Dictionary<Identity, NodeKind> __kindMap = new Dictionary<Identity, NodeKind>();

        /// <summary>
        /// Lazily yields, in input order, each identity that is registered and whose kind overlaps
        /// NodeKind.Entity. Unknown identities are dropped, and duplicates in the input are yielded
        /// again.
        /// </summary>
        public static IEnumerable<Identity> GetEntityTypes(this IEnumerable<Identity> typeIds)
        {
            foreach (Identity id in typeIds)
            {
                NodeKind kind;
                if (__kindMap.TryGetValue(id, out kind) && (kind & NodeKind.Entity) != NodeKind.None)
                {
                    yield return id;
                }
            }
        }

        /// <summary>
        /// Returns RDF type ID for a set type-specific enumeration value.
        /// </summary>
        public static Identity ToType(this NodeKind kind)
        {
            // Takes the first overlapping entry in dictionary enumeration order, which is not a
            // defined order, so a kind covering several types may return any of them.
            // NodeKind.None, or a kind that matches nothing, gives the default Identity.
            return ToTypes(kind).FirstOrDefault();
        }

        /// <summary>
        /// Returns RDF type IDs for a set type-specific enumeration value.
        /// </summary>
        public static IEnumerable<Identity> ToTypes(this NodeKind kind)
        {
            // Every entry is tested with a bitwise AND. For example, a kind combining EmailMessage
            // and Person yields both of their identities when those values use separate bits, and
            // NodeKind.None yields nothing.
            foreach (KeyValuePair<Identity, NodeKind> pair in __kindMap)
            {
                if ((pair.Value & kind) != NodeKind.None)
                {
                    yield return pair.Key;
                }
            }
        }

        public static IEnumerable<NodeKind> GetComponentKinds(this NodeKind kind)
        {
            // Yields the stored kind of each matching entry, one per entry, so a kind registered
            // for two identities would appear twice.
            foreach (KeyValuePair<Identity, NodeKind> pair in __kindMap)
            {
                if ((pair.Value & kind) != NodeKind.None)
                {
                    yield return pair.Value;
                }
            }
        }

        /// <summary>
        /// Runs once, before the first use of any member, and is the only place entries are added,
        /// so the map stays fixed for the life of the process.
        /// </summary>
        static RdfExtension()
        {
            // core
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Class/Conversation")] = NodeKind.EmailConversation;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Class/Attachment")] = NodeKind.EmailAttachment;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Class/Message")] = NodeKind.EmailMessage;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Class/Participant")] = NodeKind.Participant;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Class/ParticipantWithPersonOnly")] = NodeKind.ParticipantWithPersonOnly;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Class/ParticipantWithAddressOnly")] = NodeKind.ParticipantWithAddressOnly;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Email/2009/Class/ParticipantResolved")] = NodeKind.ParticipantResolved;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Organization")] = NodeKind.Organization;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Person")] = NodeKind.Person;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Topic")] = NodeKind.Topic;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/EmailAddress")] = NodeKind.EmailAddress;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/URL")] = NodeKind.Url;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/DnsDomain")] = NodeKind.OrganizationDnsDomain;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/PhoneNumber")] = NodeKind.PhoneNumber;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/DateTime")] = NodeKind.DateTime;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/StreetAddress")] = NodeKind.StreetAddress;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Location")] = NodeKind.StreetAddress;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Location")] = NodeKind.Location;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Abbreviation")] = NodeKind.Abbreviation;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/CapitalizedSequence")] = NodeKind.CapitalizedSequence;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/ThreadDelimiter")] = NodeKind.ThreadDelimiter;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Signature")] = NodeKind.Signature;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/MeetingRequest")] = NodeKind.MeetingRequest;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Paragraph")] = NodeKind.Paragraph;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Sentence")] = NodeKind.Sentence;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Document")] = NodeKind.Document;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/Instance")] = NodeKind.Instance;
            __kindMap[Identity.FromString(@"http://schema.merced.priberex.com/Core/2009/Class/File")] = NodeKind.File;
        }
    }
}
