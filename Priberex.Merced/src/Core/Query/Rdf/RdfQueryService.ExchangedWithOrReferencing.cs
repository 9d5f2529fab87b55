/*
 * Runs the Begin/End query pairs that collect message or conversation nodes linked to a message, a
 * person or an organization. Each Begin method only packs its id and search string into a state
 * object and hands that to the scheduler along with filters, paging and ordering. Each End method
 * casts the IAsyncResult back to a Task of the state type its Begin created, then queries the
 * store inside a cancelable context. It builds a ranked key set from one kernel resource and
 * unions it with a second kernel, folding the ranks of the two. When a search string is present it
 * intersects that union with full-text results. Finally it expands the keys into nodes with
 * filter, decorator, order-by and paging statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Filter;
using Priberex.Merced.Core.Store;
using Priberex.Threading;

namespace Priberex.Merced.Core.Query.Rdf
{
    public sealed partial class RdfQueryService : QueryService
    {
        public override IPagingEnumerable<INode> EndGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(IAsyncResult ar)
        {
            // The cast throws InvalidCastException unless ar was created with an
            // RdfQueryState<Identity> state. The task is disposed when the method exits.
            using (var task = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(task, _store))
            {
                // Every key taken from the conversation kernel gets the rank 1.0.
                var messagesInConversation = _store
                    .SelectKeys(
                        1.0,
                        _store.WithResourceStatement(FormatResourceName("MessageConversationMessages_kernel")), 
                        new[] { _store.WithValue("@id", task.State.Inner) });

                // Keys from the related-messages kernel get rank 1, and RankFolding is the
                // function that combines ranks. For example, folding 1.0 with 1 gives 1.0.
                var messagesRelatedToMessage = _store
                    .SelectUnion(
                        messagesInConversation, 1, RankFolding,
                        _store.WithResourceStatement(FormatResourceName("MessagesRelatedToMessage_kernel")),
                        new[] { _store.WithValue("@id", task.State.Inner) });

                // The @id value is appended after the filter parameters, so it is bound alongside
                // them in the final statement. RankFoldName is the name passed with the
                // folded-rank key set.
                var messages = _store
                    .SelectNodes(
                        messagesRelatedToMessage, 
                        RankFoldName, 
                        GetFilterStatements(NodeKind.EmailMessage, task.State.QueryFilters), 
                        GetMessageDecoratorStatements(), 
                        GetOrderByStatement(NodeKind.EmailMessage, task.State.OrderBySettings), 
                        task.State.PagingSettings, 
                        ConcatParameters(
                            GetFilterParameters(task.State.QueryFilters),
                            new[] { _store.WithValue("@id", task.State.Inner) }).ToArray());

                return messages;
            }
        }

        /// <summary>
        /// Returns the larger of the two ranks, and returns current when they are equal. For
        /// example, (0.5, 2.0) gives 2.0 and (3.0, 1.0) gives 3.0. If either value is NaN the
        /// comparison is false, so current is returned.
        /// </summary>
        static double RankFolding(double current, double input)
        {
            if (input > current)
                return input;
            return current;
        }

        /// <summary>
        /// No querying happens here. The search string and person id go into a
        /// SearchExchangedWithPersonState, which the matching End method casts back out.
        /// </summary>
        public override IAsyncResult BeginSearchMessagesExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchExchangedWithPersonState(searchString, personId), filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingPerson(IAsyncResult ar)
        {
            // Both branches below assign nodes, so this empty default is replaced whenever the
            // method returns normally.
            var nodes = RdfRelationalStoreExtension.EmptyNodes;

            using (var task = (Task<RdfQueryState<SearchExchangedWithPersonState>>)ar)
            using (new CancelableContext(task, _store))
            {
                // Only a null or empty string takes the plain branch. A whitespace-only string
                // goes to the full-text branch.
                if (string.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    // Keys of messages that reference the person, each ranked with the Referencing
                    // flag value.
                    var kernel = _store
                        .SelectKeys(
                            ExchangedWithOrReferencingFlags.Referencing,
                            _store.WithResourceStatement(FormatResourceName("EntityMessages_kernel")),
                            new[] { _store.WithValue("@id", task.State.Inner.PersonId) });

                    // Adds messages exchanged with the person, ranked with the ExchangedWith flag.
                    // ExchangedWithOrReferencingFolding combines the flag values of the two sets.
                    // Unlike the conversation-of-message query, @id is not passed again here; only
                    // the filter parameters are.
                    nodes = _store
                        .SelectNodes(
                            _store.SelectUnion(
                                kernel, ExchangedWithOrReferencingFlags.ExchangedWith, ExchangedWithOrReferencingFolding,
                                _store.WithResourceStatement(FormatResourceName("MessagesExchangedWithPerson_kernel")), 
                                new[] { _store.WithValue("@id", task.State.Inner.PersonId) }), 
                            ExchangedWithOrReferencingFoldName, 
                            GetFilterStatements(NodeKind.EmailMessage, task.State.QueryFilters), 
                            GetMessageDecoratorStatements(), 
                            GetOrderByStatement(NodeKind.EmailMessage, task.State.OrderBySettings), 
                            task.State.PagingSettings,
                            GetFilterParameters(task.State.QueryFilters).ToArray());
                }
                else
                {
                    // This is the same referencing kernel as in the plain branch. The two branches
                    // differ only in the full-text step.
                    var kernel = _store
                        .SelectKeys(
                            ExchangedWithOrReferencingFlags.Referencing,
                            _store.WithResourceStatement(FormatResourceName("EntityMessages_kernel")),
                            new[] { _store.WithValue("@id", task.State.Inner.PersonId) });

                    // The folded union is intersected with full-text matches for the search string
                    // over the message search kernel, with no extra parameters. The search string
                    // is also passed to SelectNodes, right after the paging settings.
                    nodes = _store
                        .SelectNodes(
                            _ftsTextRuntime.SelectIntersection(
                                task.State.Inner.SearchString,
                                _store.SelectUnion(
                                    kernel, ExchangedWithOrReferencingFlags.ExchangedWith, ExchangedWithOrReferencingFolding,
                                    _store.WithResourceStatement(FormatResourceName("MessagesExchangedWithPerson_kernel")), 
                                    new[] { _store.WithValue("@id", task.State.Inner.PersonId) }), 
                                _store.WithResourceStatement(FormatResourceName("MessagesSearch_fts_kernel")), 
                                new IParameter[] {}), 
                            ExchangedWithOrReferencingFoldName, 
                            GetFilterStatements(NodeKind.EmailMessage, task.State.QueryFilters), 
                            GetMessageDecoratorStatements(), 
                            GetOrderByStatement(NodeKind.EmailMessage, task.State.OrderBySettings), 
                            task.State.PagingSettings,
                            task.State.Inner.SearchString,
                            GetFilterParameters(task.State.QueryFilters).ToArray());
                }
            }
            // The result of whichever branch ran is returned after both using blocks have been
            // disposed.
            return nodes;
        }

        /// <summary>
        /// Uses the same person state type as the message search. The matching End cast therefore
        /// differs only in which method receives the result.
        /// </summary>
        public override IAsyncResult BeginSearchConversationsExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchExchangedWithPersonState(searchString, personId), filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Mirrors the person message search, but uses the entity-conversation and
        /// conversations-exchanged kernels with EmailConversation filters, decorators and ordering.
        /// </summary>
        public override IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingPerson(IAsyncResult ar)
        {
            var nodes = RdfRelationalStoreExtension.EmptyNodes;

            // The cast requires the SearchExchangedWithPersonState that the conversation Begin
            // method creates.
            using (var task = (Task<RdfQueryState<SearchExchangedWithPersonState>>)ar)
            using (new CancelableContext(task, _store))
            {
                // A null or empty search string skips the full-text intersection.
                if (string.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    // Conversations referencing the person, ranked with the Referencing flag.
                    var kernel = _store
                        .SelectKeys(
                            ExchangedWithOrReferencingFlags.Referencing,
                            _store.WithResourceStatement(FormatResourceName("EntityConversations_kernel")),
                            new[] { _store.WithValue("@id", task.State.Inner.PersonId) });

                    // Conversations exchanged with the person are unioned in with the
                    // ExchangedWith flag. The conversation decorator statements replace the
                    // message ones.
                    nodes = _store
                        .SelectNodes(
                            _store.SelectUnion(
                                kernel, ExchangedWithOrReferencingFlags.ExchangedWith, ExchangedWithOrReferencingFolding,
                                _store.WithResourceStatement(FormatResourceName("ConversationsExchangedWithPerson_kernel")),
                                new[] { _store.WithValue("@id", task.State.Inner.PersonId) }), 
                            ExchangedWithOrReferencingFoldName, 
                            GetFilterStatements(NodeKind.EmailConversation, task.State.QueryFilters), 
                            GetConversationDecoratorStatements(), 
                            GetOrderByStatement(NodeKind.EmailConversation, task.State.OrderBySettings), 
                            task.State.PagingSettings,
                            GetFilterParameters(task.State.QueryFilters).ToArray());
                }
                else
                {
                    // This is the same referencing kernel as the plain branch above.
                    var kernel = _store
                        .SelectKeys(
                            ExchangedWithOrReferencingFlags.Referencing,
                            _store.WithResourceStatement(FormatResourceName("EntityConversations_kernel")),
                            new[] { _store.WithValue("@id", task.State.Inner.PersonId) });

                    // The union is narrowed by the conversation full-text kernel before node
                    // selection. The search string is passed again as a SelectNodes argument.
                    nodes = _store
                        .SelectNodes(
                            _ftsTextRuntime.SelectIntersection(
                                task.State.Inner.SearchString,
                                _store.SelectUnion(
                                    kernel, ExchangedWithOrReferencingFlags.ExchangedWith, ExchangedWithOrReferencingFolding,
                                    _store.WithResourceStatement(FormatResourceName("ConversationsExchangedWithPerson_kernel")),
                                    new[] { _store.WithValue("@id", task.State.Inner.PersonId) }), 
                                _store.WithResourceStatement(FormatResourceName("ConversationsSearch_fts_kernel")), 
                                new IParameter[] {}), 
                            ExchangedWithOrReferencingFoldName, 
                            GetFilterStatements(NodeKind.EmailConversation, task.State.QueryFilters), 
                            GetConversationDecoratorStatements(), 
                            GetOrderByStatement(NodeKind.EmailConversation, task.State.OrderBySettings), 
                            task.State.PagingSettings,
                            task.State.Inner.SearchString,
                            GetFilterParameters(task.State.QueryFilters).ToArray());
                }
            }
            // Returns the node set from whichever branch ran.
            return nodes;
        }

        /// <summary>
        /// The organization id and search string are packed into a
        /// SearchExchangedWithOrganizationState for the End method.
        /// </summary>
        public override IAsyncResult BeginSearchMessagesExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchExchangedWithOrganizationState(searchString, organizationId), filters, pagingSettings, orderBySettings, callback, asyncState);
        }
        
        public override IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingOrganization(IAsyncResult ar)
        {
            var nodes = RdfRelationalStoreExtension.EmptyNodes;

            // The cast requires the organization state type, so a person search result passed here
            // throws InvalidCastException.
            using (var task = (Task<RdfQueryState<SearchExchangedWithOrganizationState>>)ar)
            using (new CancelableContext(task, _store))
            {
                // Null or empty selects the unfiltered union; any other string, including
                // whitespace, adds full-text matching.
                if (string.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    // Messages referencing the organization come from the same entity-messages
                    // kernel that the person search uses, bound to a different id.
                    var kernel = _store
                        .SelectKeys(
                            ExchangedWithOrReferencingFlags.Referencing,
                            _store.WithResourceStatement(FormatResourceName("EntityMessages_kernel")),
                            new[] { _store.WithValue("@id", task.State.Inner.OrganizationId) });

                    // The union adds messages exchanged with the organization, ranked with the
                    // ExchangedWith flag and folded with the Referencing ranks.
                    nodes = _store
                        .SelectNodes(
                            _store.SelectUnion(
                                kernel, ExchangedWithOrReferencingFlags.ExchangedWith, ExchangedWithOrReferencingFolding,
                                _store.WithResourceStatement(FormatResourceName("MessagesExchangedWithOrganization_kernel")), 
                                new[] { _store.WithValue("@id", task.State.Inner.OrganizationId) }), 
                            ExchangedWithOrReferencingFoldName, 
                            GetFilterStatements(NodeKind.EmailMessage, task.State.QueryFilters), 
                            GetMessageDecoratorStatements(), 
                            GetOrderByStatement(NodeKind.EmailMessage, task.State.OrderBySettings), 
                            task.State.PagingSettings,
                            GetFilterParameters(task.State.QueryFilters).ToArray());
                }
                else
                {
                    // The same referencing kernel as in the plain branch.
                    var kernel = _store
                        .SelectKeys(
                            ExchangedWithOrReferencingFlags.Referencing,
                            _store.WithResourceStatement(FormatResourceName("EntityMessages_kernel")),
                            new[] { _store.WithValue("@id", task.State.Inner.OrganizationId) });

                    // The organization union is intersected with message full-text matches, and
                    // the search string is forwarded to SelectNodes as well.
                    nodes = _store
                        .SelectNodes(
                            _ftsTextRuntime.SelectIntersection(
                                task.State.Inner.SearchString,
                                _store.SelectUnion(
                                    kernel, ExchangedWithOrReferencingFlags.ExchangedWith, ExchangedWithOrReferencingFolding,
                                    _store.WithResourceStatement(FormatResourceName("MessagesExchangedWithOrganization_kernel")), 
                                    new[] { _store.WithValue("@id", task.State.Inner.OrganizationId) }), 
                                _store.WithResourceStatement(FormatResourceName("MessagesSearch_fts_kernel")), 
                                new IParameter[] {}), 
                            ExchangedWithOrReferencingFoldName, 
                            GetFilterStatements(NodeKind.EmailMessage, task.State.QueryFilters), 
                            GetMessageDecoratorStatements(), 
                            GetOrderByStatement(NodeKind.EmailMessage, task.State.OrderBySettings), 
                            task.State.PagingSettings,
                            task.State.Inner.SearchString,
                            GetFilterParameters(task.State.QueryFilters).ToArray());
                 }
            }
            // Returns the node set produced by the branch that ran.
            return nodes;
        }

        /// <summary>
        /// Creates the same organization state as the message variant, so only the state type fixes
        /// which End cast will accept the result.
        /// </summary>
        public override IAsyncResult BeginSearchConversationsExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchExchangedWithOrganizationState(searchString, organizationId), filters, pagingSettings, orderBySettings, callback, asyncState);
        }
    }
}
