/*
 * Holds the query state, helpers and async search entry points of RdfQueryService. Begin methods
 * wrap the caller's search string in a SearchState and pass it, with the filters, paging and
 * ordering, to _scheduler.CreateTask. The matching End method casts the IAsyncResult back to
 * Task<RdfQueryState<SearchState>>, runs the query inside a CancelableContext and disposes the
 * task. A null or empty search string selects the exchanged nodes of one kind straight from
 * _store. Any other string goes through a full-text runtime with a search kernel resource. Both
 * paths share the same filter statements, filter parameters, decorators and order-by statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Threading;
using Priberex.Filter;

namespace Priberex.Merced.Core.Query.Rdf
{
    public sealed partial class RdfQueryService : QueryService
    {
        #region Order by parts structure

        /// <summary>
        /// Immutable triple of text fragments: an order list, a join and a select list; the
        /// readonly fields are set only through the constructor.
        /// </summary>
        private struct OrdererParts
        {
            public readonly string OrderListPart;
            public readonly string JoinPart;
            public readonly string SelectListPart;

            public OrdererParts(string orderListPart, string joinPart, string selectListPart)
            {
                OrderListPart = orderListPart;
                JoinPart = joinPart;
                SelectListPart = selectListPart;
            }
        }
        #endregion

        #region Query State Classes

        /// <summary>
        /// Each state class below is an immutable carrier of query arguments, with readonly fields
        /// assigned once in its constructor, so a task's inputs cannot be reassigned while it waits
        /// to run.
        /// </summary>
        private class GetByNameState
        {
            public readonly string Name;
            public readonly NodeKind Kind;

            public GetByNameState(NodeKind kind, string name)
            {
                Kind = kind;
                Name = name;
            }
        }

        private class GetByIdentityState
        {
            public readonly Identity Id;
            public readonly NodeKind Kind;

            public GetByIdentityState(NodeKind kind, Identity id)
            {
                Kind = kind;
                Id = id;
            }
        }

        /// <summary>
        /// Keeps both endpoint identities plus the node kind; the constructor takes kind first even
        /// though the fields are assigned in another order.
        /// </summary>
        private class GetBySenderReceipientState
        {
            public readonly Identity SenderId;
            public readonly Identity RecipientId;
            public readonly NodeKind Kind;

            public GetBySenderReceipientState(NodeKind kind, Identity senderId, Identity recipientId)
            {
                SenderId = senderId;
                RecipientId = recipientId;
                Kind = kind;
            }
        }

        /// <summary>
        /// Stores the sequence reference exactly as given; readonly only stops the field being
        /// reassigned, so a lazy or mutable sequence is enumerated whenever the query reads it.
        /// </summary>
        private class MessagesRelatedToEntitiesState
        {
            public readonly IEnumerable<Identity> EntityIds;

            public MessagesRelatedToEntitiesState(IEnumerable<Identity> entityIds)
            {
                EntityIds = entityIds;
            }
        }

        private class EntitiesRelatedToEntityState
        {
            public readonly NodeKind Kind;
            public readonly Identity NodeId;

            public EntitiesRelatedToEntityState(NodeKind kind, Identity nodeId)
            {
                Kind = kind;
                NodeId = nodeId;
            }
        }

        private class GetByKindState
        {
            public readonly NodeKind Kind;
            public readonly Identity NodeId;

            public GetByKindState(NodeKind kind, Identity nodeId)
            {
                Kind = kind;
                NodeId = nodeId;
            }
        }

        private class GetExchangedState
        {
            public readonly NodeKind Kind;

            public GetExchangedState(NodeKind kind)
            {
                Kind = kind;
            }
        }

        /// <summary>
        /// Inherits Kind from GetExchangedState and adds the person whose exchanges are queried.
        /// </summary>
        private class GetExchangedWithPersonState : GetExchangedState
        {
            public readonly Identity PersonId;

            public GetExchangedWithPersonState(NodeKind kind, Identity personId)
                : base(kind)
            {
                PersonId = personId;
            }
        }

        private class GetExchangedWithOrganizationState : GetExchangedState
        {
            public readonly Identity OrganizationId;

            public GetExchangedWithOrganizationState(NodeKind kind, Identity organizationId)
                : base(kind)
            {
                OrganizationId = organizationId;
            }
        }

        /// <summary>
        /// Root of the search-state hierarchy: every search task carries at least the raw search
        /// string, which the End methods test for null or empty to choose between plain and
        /// full-text selection.
        /// </summary>
        private class SearchState
        {
            public readonly string SearchString;

            public SearchState(string searchString)
            {
                SearchString = searchString;
            }
        }

        /// <summary>
        /// Adds a node kind to the search string; the two subclasses below extend it with a person
        /// or organization identity.
        /// </summary>
        private class SearchEntityState : SearchState
        {
            public readonly NodeKind Kind;

            public SearchEntityState(string searchString, NodeKind kind)
                : base(searchString)
            {
                Kind = kind;
            }
        }

        private class SearchExchangedEntityWithPersonState : SearchEntityState
        {
            public readonly Identity PersonId;

            public SearchExchangedEntityWithPersonState(string searchString, NodeKind kind, Identity personId)
                : base(searchString, kind)
            {
                PersonId = personId;
            }
        }

        private class SearchExchangedEntityWithOrganizationState : SearchEntityState
        {
            public readonly Identity OrganizationId;

            public SearchExchangedEntityWithOrganizationState(string searchString, NodeKind kind, Identity organizationId)
                : base(searchString, kind)
            {
                OrganizationId = organizationId;
            }
        }

        /// <summary>
        /// Derives from SearchState directly, so unlike the entity variants it carries no node
        /// kind.
        /// </summary>
        private class SearchExchangedWithPersonState : SearchState
        {
            public readonly Identity PersonId;

            public SearchExchangedWithPersonState(string searchString, Identity personId)
                : base(searchString)
            {
                PersonId = personId;
            }
        }

        private class SearchExchangedWithOrganizationState : SearchState
        {
            public readonly Identity OrganizationId;

            public SearchExchangedWithOrganizationState(string searchString, Identity organizationId)
                : base(searchString)
            {
                OrganizationId = organizationId;
            }
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Builds the kernel statement that selects exchanged nodes of a kind, choosing a resource
        /// by how many type numbers the kind maps to.
        /// </summary>
        private Priberex.Merced.Core.Store.IStatement GetExchangedNodesOfKindStatement(NodeKind kind)
        {
            // Materialised once so the count checks and the element access below enumerate the
            // cache only a single time.
            long[] typeNumbers = RdfNodeKindCache.GetTypeNumbers(kind).ToArray();
            // Example: type numbers {3, 7} give a length of 2, so both numbers go into a kernel
            // built by BuildTypeNumbersKernel and formatted into the multi-kind resource.
            if (typeNumbers.Length > 1)
            {
                return _store.WithResourceStatement(FormatResourceName("NodesOfKindExchanged_kernel"), RdfNodeKindCache.BuildTypeNumbersKernel(typeNumbers));
            }
            // A single number, e.g. {5}, uses the one-kind resource with "5" passed as its text
            // argument.
            if (typeNumbers.Length == 1)
            {
                return _store.WithResourceStatement(FormatResourceName("NodesOfOneKindExchanged_kernel"), typeNumbers[0].ToString());
            }
            // A kind with no type numbers yields no statement at all, and callers receive null.
            return null;
        }

        #region Parameter Query Generators
        /// <summary>
        /// Lazy iterator: the RdfNodeKindFilter is not built until enumeration starts, and each new
        /// enumeration builds a fresh one.
        /// </summary>
        private IEnumerable<IFilter> AddNodeKindFilter(IEnumerable<IFilter> filters, NodeKind kind)
        {
            //ok, first yieldup a node type filter
            RdfNodeKindFilter kindfilter = new RdfNodeKindFilter(_store, RdfNodeKindCache.GetTypeNumbers(kind).ToArray());
            // The kind filter always comes first, ahead of every caller filter.
            yield return kindfilter;

            // With null filters the sequence holds only the kind filter.
            if (filters != null)
            {
                foreach (IFilter filter in filters)
                {
                    yield return filter;
                }
            }
        }

        /// <summary>
        /// Turns caller filters into SQL statements for one node kind, lazily, as they are
        /// enumerated.
        /// </summary>
        private IEnumerable<IStatement> GetFilterStatements(NodeKind kind, IEnumerable<IFilter> filters)
        {
            if (filters != null)
            {
                // OfType skips null entries and any filter that is not an RdfFilter, so those add
                // nothing to the query.
                foreach (RdfFilter rdffilter in filters.OfType<RdfFilter>())
                {
                    IStatement statement;
                    // A filter that cannot express itself for this kind is silently left out
                    // rather than failing the query.
                    if (rdffilter.TryGetStatement(kind, out statement))
                    {
                        yield return statement;
                    }
                }
            }

        }
        /// <summary>
        /// Collects the parameters of every RdfFilter, whether or not its TryGetStatement yields a
        /// statement for the queried kind.
        /// </summary>
        private IEnumerable<IParameter> GetFilterParameters(IEnumerable<IFilter> filters)
        {
            // Null filters give an empty sequence, so callers can always call ToArray on the
            // result.
            if (filters == null)
            {
                yield break;
            }

            foreach (RdfFilter filter in filters.OfType<RdfFilter>())
            {
                foreach (IParameter param in filter.GetParameters())
                {
                    yield return param;
                }
            }
            
        }
        #endregion

        #region Async Stuff
        /// <summary>
        /// Completes a message search; the IAsyncResult must be the task returned by the scheduler
        /// with a SearchState inner state, or the cast throws InvalidCastException.
        /// </summary>
        public override IPagingEnumerable<INode> EndSearchExchangedMessages(IAsyncResult ar)
        {
            IPagingEnumerable<INode> retVal = RdfRelationalStoreExtension.EmptyNodes;

            // Disposing the task at the end of this block means the result of this End call cannot
            // be collected a second time from the same task object.
            using (var atask = (Task<RdfQueryState<SearchState>>)ar)
            {
                RdfQueryState<SearchState> taskState = atask.State;
                // The cancelable context is created only after the state is read and is disposed
                // before the task, so the store query runs inside it.
                using (new CancelableContext(atask, _store))
                {
                    // A null search string is treated the same as an empty one: no full-text
                    // search, just the exchanged messages.
                    if (string.IsNullOrEmpty(taskState.Inner.SearchString))
                    {
                        // Argument order matters: kernel, filter statements, decorators, ordering,
                        // paging, then parameters made concrete with ToArray before the store
                        // runs.
                        retVal = _store.SelectNodes(
                            GetExchangedNodesOfKindStatement(NodeKind.EmailMessage),
                            GetFilterStatements(NodeKind.EmailMessage, taskState.QueryFilters),
                            GetMessageDecoratorStatements(),
                            GetOrderByStatement(NodeKind.EmailMessage, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                    else
                    {
                        // The text runtime receives the search string separately from the filter
                        // parameters, and the content-text decorators are added on top of the
                        // message decorators.
                        retVal = _ftsTextRuntime.SelectNodes(
                            _store.WithResourceStatement(FormatResourceName("MessagesSearch_fts_kernel")),
                            GetFilterStatements(NodeKind.EmailMessage, taskState.QueryFilters),
                            AddSearchContentTextDecoratorStatements(GetMessageDecoratorStatements()),
                            GetOrderByStatement(NodeKind.EmailMessage, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            taskState.Inner.SearchString,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Ignores no argument: the search string, filters, paging, ordering, callback and caller
        /// state all travel in the task for EndSearchExchangedAttachments to read.
        /// </summary>
        public override IAsyncResult BeginSearchExchangedAttachments(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchState(searchString), filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Same flow as the message search, but over EmailAttachment nodes with the attachment
        /// decorators and the attachment search kernel.
        /// </summary>
        public override IPagingEnumerable<INode> EndSearchExchangedAttachments(IAsyncResult ar)
        {
            IPagingEnumerable<INode> retVal = RdfRelationalStoreExtension.EmptyNodes;

            using (var atask = (Task<RdfQueryState<SearchState>>)ar)
            {
                RdfQueryState<SearchState> taskState = atask.State;
                using (new CancelableContext(atask, _store))
                {
                    if (string.IsNullOrEmpty(taskState.Inner.SearchString))
                    {
                        retVal = _store.SelectNodes(
                            GetExchangedNodesOfKindStatement(NodeKind.EmailAttachment),
                            GetFilterStatements(NodeKind.EmailAttachment, taskState.QueryFilters),
                            GetAttachmentDecoratorStatements(),
                            GetOrderByStatement(NodeKind.EmailAttachment, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                    else
                    {
                        retVal = _ftsTextRuntime.SelectNodes(
                            _store.WithResourceStatement(FormatResourceName("AttachmentsSearch_fts_kernel")),
                            GetFilterStatements(NodeKind.EmailAttachment, taskState.QueryFilters),
                            AddSearchContentTextDecoratorStatements(GetAttachmentDecoratorStatements()),
                            GetOrderByStatement(NodeKind.EmailAttachment, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            taskState.Inner.SearchString,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Schedules a conversation search; the returned IAsyncResult must later be passed to
        /// EndSearchExchangedConversations.
        /// </summary>
        public override IAsyncResult BeginSearchExchangedConversations(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchState(searchString), filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Same flow as the other End methods, with EmailConversation as the kind for the kernel,
        /// the filter statements and the ordering.
        /// </summary>
        public override IPagingEnumerable<INode> EndSearchExchangedConversations(IAsyncResult ar)
        {
            IPagingEnumerable<INode> retVal = RdfRelationalStoreExtension.EmptyNodes;

            using (var atask = (Task<RdfQueryState<SearchState>>)ar)
            {
                RdfQueryState<SearchState> taskState = atask.State;
                using (new CancelableContext(atask, _store))
                {
                    if (string.IsNullOrEmpty(taskState.Inner.SearchString))
                    {
                        retVal = _store.SelectNodes(
                            GetExchangedNodesOfKindStatement(NodeKind.EmailConversation),
                            GetFilterStatements(NodeKind.EmailConversation, taskState.QueryFilters),
                            GetConversationDecoratorStatements(),
                            GetOrderByStatement(NodeKind.EmailConversation, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                    else
                    {
                        retVal = _ftsTextRuntime.SelectNodes(
                            _store.WithResourceStatement(FormatResourceName("ConversationsSearch_fts_kernel")),
                            GetFilterStatements(NodeKind.EmailConversation, taskState.QueryFilters),
                            AddSearchContentTextDecoratorStatements(GetConversationDecoratorStatements()),
                            GetOrderByStatement(NodeKind.EmailConversation, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            taskState.Inner.SearchString,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Schedules a person search in the same way as the other Begin methods.
        /// </summary>
        public override IAsyncResult BeginSearchExchangedPersons(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchState(searchString), filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Completes a person search over Person nodes; the non-empty branch differs from the other
        /// End methods in its runtime.
        /// </summary>
        public override IPagingEnumerable<INode> EndSearchExchangedPersons(IAsyncResult ar)
        {
            IPagingEnumerable<INode> retVal = RdfRelationalStoreExtension.EmptyNodes;

            using (var atask = (Task<RdfQueryState<SearchState>>)ar)
            {
                RdfQueryState<SearchState> taskState = atask.State;
                using (new CancelableContext(atask, _store))
                {
                    if (string.IsNullOrEmpty(taskState.Inner.SearchString))
                    {
                        retVal = _store.SelectNodes(
                            GetExchangedNodesOfKindStatement(NodeKind.Person),
                            GetFilterStatements(NodeKind.Person, taskState.QueryFilters),
                            GetPersonDecoratorStatements(),
                            GetOrderByStatement(NodeKind.Person, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                    else
                    {
                        // Persons are searched through the name full-text runtime, not the text
                        // runtime used for messages, attachments and conversations.
                        retVal = _ftsNameRuntime.SelectNodes(
                            _store.WithResourceStatement(FormatResourceName("PersonsSearch_fts_kernel")),
                            GetFilterStatements(NodeKind.Person, taskState.QueryFilters),
                            AddSearchContentTextDecoratorStatements(GetPersonDecoratorStatements()),
                            GetOrderByStatement(NodeKind.Person, taskState.OrderBySettings),
                            taskState.PagingSettings,
                            taskState.Inner.SearchString,
                            GetFilterParameters(taskState.QueryFilters).ToArray());
                    }
                }
            }

            return retVal;
        }
        #endregion
        #endregion
    }
}
