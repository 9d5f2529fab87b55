/*
 * Excludes email messages that belong to one conversation from a query. For the EmailMessage node
 * kind, it supplies a stored statement looked up by resource name. GetParameters binds the
 * conversation identity as @conv_id. Every other node kind gets no statement and false.
 */
using System.Collections.Generic;
using Priberex.Merced.Core.Store;

namespace Priberex.Merced.Core.Query.Rdf
{
    internal sealed class RdfMessageNotInConversationFilter : RdfFilter
    {
        private readonly RdfQueryService _service;
        private readonly Identity _conversationId;

        public RdfMessageNotInConversationFilter(RdfQueryService service, Identity conversationId)
        {
            _service = service;
            _conversationId = conversationId;
        }

        public override bool TryGetStatement(NodeKind kind, out IStatement statement)
        {
            if (kind == NodeKind.EmailMessage)
            {
                // The statement is found by its formatted resource name, and the @conv_id value
                // comes from GetParameters rather than from this statement.
                statement = _service.Store.WithResourceStatement(RdfQueryService.FormatResourceName("MessageNotInConversation_filter"));
                return true;
            }

            statement = null;
            return false;
        }

        public override IEnumerable<IParameter> GetParameters()
        {
            yield return _service.Store.WithValue("@conv_id", _conversationId);
        }
    }
}
