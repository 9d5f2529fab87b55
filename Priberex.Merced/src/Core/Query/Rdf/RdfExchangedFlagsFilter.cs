/*
 * Restricts RDF queries by an exchanged-flags value. For message, conversation and
 * collaboration-entity nodes it builds a statement from a named resource in the service's store.
 * GetParameters supplies the flag given at construction under the name
 * "@filter_exchanged_flags_flag".
 */
namespace Priberex.Merced.Core.Query.Rdf
{
    using System;
    using System.Collections.Generic;
    using Store;

    internal sealed class RdfExchangedFlagsFilter : RdfFilter
    {
        private readonly RdfQueryService _service;
        private readonly ExchangedFlags _flag;

        public RdfExchangedFlagsFilter(RdfQueryService service, ExchangedFlags flag)
        {
            _service = service;
            _flag = flag;
        }

        public override Boolean TryGetStatement(NodeKind kind, out IStatement statement)
        {
            String resourceName;

            // When the kind has no mapped resource name, statement is set to null and false is
            // returned, so callers must check the result before using statement.
            if (TryGetResourceName(kind, out resourceName))
            {
                statement = _service.Store.WithResourceStatement
                (
                    RdfQueryService.FormatResourceName(resourceName)
                );

                return true;
            }

            statement = null;
            return false;
        }

        /// <summary>
        /// Maps exactly three node kinds to resource names; any other kind leaves resourceName
        /// null, which the final comparison turns into false.
        /// </summary>
        private Boolean TryGetResourceName(NodeKind kind, out String resourceName)
        {
            switch (kind)
            {
                case NodeKind.EmailMessage:
                {
                    resourceName = "MessageExchangedFlags_filter";
                    break;
                }

                case NodeKind.EmailConversation:
                {
                    resourceName = "ConversationExchangedFlags_filter";
                    break;
                }

                case NodeKind.CollaborationEntity:
                {
                    resourceName = "EntityExchangedFlags_filter";
                    break;
                }

                default:
                {
                    resourceName = null;
                    break;
                }
            }

            return resourceName != null;
        }

        public override IEnumerable<IParameter> GetParameters()
        {
            // The enum is cast to Int32 so the parameter carries its numeric value; the flag is
            // fixed at construction, so every call yields the same single parameter.
            yield return _service.Store.WithValue("@filter_exchanged_flags_flag", (Int32) _flag);
        }
    }
}
