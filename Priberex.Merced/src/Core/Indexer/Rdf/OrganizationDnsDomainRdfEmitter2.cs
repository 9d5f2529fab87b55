/*
 * Builds RDF triples for a DNS domain found in text by a finite-state pattern network, and, when a
 * second pattern set maps that domain to an organization, also builds triples for the organization
 * and links the domain to it. Emit finds the domain and then passes only the matched domain text
 * to EmitDnsDomainToOrganization. Both methods append to the same RdfTripleList, so the result
 * holds the domain's triples followed by any organization triples.
 */
using System.Collections.Generic;
using System.Linq;
using Priberex.Fsm;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Indexer.Rdf
{
    internal sealed class OrganizationDnsDomainRdfEmitter2 : RdfEmitter2
    {
        private readonly FsmClient _fsmClient;

        public OrganizationDnsDomainRdfEmitter2(FsmClient fsmClient)
        {
            this._fsmClient = fsmClient;
            // The network is registered under the same name Emit applies, so this load has to
            // happen before Emit can find any pattern.
            this._fsmClient.LoadDefined("OrganizationDnsDomain", "Networks\\OrganizationDnsDomain.net");
        }

        public KeyValuePair<Identity, RdfTripleList> Emit(RdfEmittingContext context, string content)
        {
            // Only the first located match is used, so any later domain in the same content
            // produces no triples.
            PatternLocation location = _fsmClient.ApplyAndLocatePatterns("OrganizationDnsDomain", content).FirstOrDefault();
            if (location != null)
            {
                RdfTripleList rdf = new RdfTripleList();

                // The match's tag names the class and becomes the object of the rdf:type triple,
                // while the matched text becomes the subject's name.
                Identity subjectClass  = Identity.FromString(location.Tag);
                Identity subjectId     = GetAtomicIdentity(subjectClass, location.Match);
                rdf.Add(subjectId, (RdfPredicate<Identity>)RdfTypePredicate.Default, subjectClass);
                rdf.Add(subjectId, RdfCoreProperty.Name, location.Match);

                // The organization lookup sees just the matched domain text, not the whole
                // content, and adds its own triples to this list.
                Identity organizationId = EmitDnsDomainToOrganization(rdf, location.Match);
                if (!organizationId.IsEmpty)
                {
                    rdf.Add(subjectId, RdfCoreProperty.OrganizationOfDnsDomain, organizationId);
                }

                return new KeyValuePair<Identity, RdfTripleList>(subjectId, rdf);
            }

            // NullRdf is returned when the network finds no domain, so callers get no subject and
            // no triples.
            return NullRdf;
        }

        private Identity EmitDnsDomainToOrganization(RdfTripleList rdf, string content)
        {
            PatternLocation location = _fsmClient.ApplyAndLocatePatterns("OrganizationDnsDomainToOrganization", content).FirstOrDefault();
            if (location != null)
            {
                Identity organizationId;
                // KeyToIdentity splits the tag into the organization class and an out identity.
                // When that identity is not empty, it is recorded as SameAs on the new
                // organization subject.
                Identity organizationClass = KeyToIdentity(location.Tag, out organizationId);

                Identity subjectId         = GetAtomicIdentity(organizationClass, location.Match);
                rdf.Add(subjectId, (RdfPredicate<Identity>)RdfTypePredicate.Default, organizationClass);
                rdf.Add(subjectId, RdfCoreProperty.Name, location.Match);

                if (!organizationId.IsEmpty)
                {
                    rdf.Add(subjectId, RdfCoreProperty.SameAs, organizationId);
                }
                
                return subjectId;
            }

            // An empty identity tells Emit to leave out the OrganizationOfDnsDomain link.
            return Identity.Empty;
        }
    }
}
