/*
 * Answers relationship queries over an RDF store, such as the organizations of a person, the
 * attachments of a message or the messages of a conversation, through Begin/End method pairs. Each
 * Begin method hands the root identity, filters, paging and ordering to _scheduler.CreateTask, and
 * the matching End method casts the IAsyncResult back to the task type that Begin produced. The
 * End method then reads the stored state and calls _store.SelectNodes with a named kernel
 * resource, filter, decorator and order-by statements, paging settings, and parameters that bind
 * the root identity to @id. The store and the scheduler are shared by every pair, and a task must
 * be passed only to the End method that matches its Begin.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Priberex.Filter;
using Priberex.Merced.Core.Query.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Security;
using Priberex.Threading;

namespace Priberex.Merced.Core.Query.Rdf
{
    /// <summary>
    /// Implements an <code>IQueryService</code> by querying an RDF store.
    /// </summary>
    public sealed partial class RdfQueryService : QueryService
    {
        /// <summary>
        /// Runs the AddressPeople_kernel resource for the identity in the task state and returns
        /// person nodes. Filters, ordering and decorators are all built for NodeKind.Person.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetEmailAddressPeople(IAsyncResult ar)
        {
            // The cast throws InvalidCastException if ar did not come from a CreateTask overload
            // that yields Task<RdfQueryState<Identity>>. The using blocks dispose the
            // CancelableContext first and then the task, because using statements are disposed in
            // reverse order, so ar should not be ended a second time.
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                // SelectNodes takes its arguments in this order: kernel resource, filter
                // statements, decorator statements, order-by statement, paging, and then the
                // parameter array. The filter parameters and the @id value are concatenated into
                // one array, so the same @id name is bound alongside whatever names
                // GetFilterParameters produces.
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("AddressPeople_kernel")),
                        GetFilterStatements(NodeKind.Person, t.State.QueryFilters),
                        GetPersonDecoratorStatements(),
                        GetOrderByStatement(NodeKind.Person, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Only schedules the work; all querying happens in EndGetPersonOrganizations, which
        /// expects the task's state to carry personId as Inner together with the filters, paging
        /// and ordering given here.
        /// </summary>
        public override IAsyncResult BeginGetPersonOrganizations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            // The callback and asyncState are passed straight to the scheduler. The Begin/End
            // pattern notifies the caller through the callback once the task can be ended.
            return _scheduler
                .CreateTask(personId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }
        /// <summary>
        /// Looks up organizations linked to the person identity stored in the task. Unlike the
        /// person queries, it passes NodeKind.Organization both to filter building and to ordering,
        /// so filters and sort keys are read as organization fields.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetPersonOrganizations(IAsyncResult ar)
        {
            // Same cast-and-dispose contract as the other End methods: the task is released when
            // this method returns.
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                // The person identity from Begin reaches the kernel only as the @id parameter.
                // Paging comes unchanged from the state, so the page window the caller asked for
                // is applied to the organization list.
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("PersonOrganizations_kernel")),
                        GetFilterStatements(NodeKind.Organization, t.State.QueryFilters),
                        GetOrganizationDecoratorStatements(),
                        GetOrderByStatement(NodeKind.Organization, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        public override IAsyncResult BeginGetOrganizationPeople(Identity organizationsId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(organizationsId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns person nodes linked to an organization, using the general person decorators,
        /// which differ from the participant decorators used by the message and conversation
        /// participant queries.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetOrganizationPeople(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                // Filters and ordering are built for NodeKind.Person, so a filter on an
                // organization field would be interpreted against person properties here.
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("OrganizationPeople_kernel")),
                        GetFilterStatements(NodeKind.Person, t.State.QueryFilters),
                        GetPersonDecoratorStatements(),
                        GetOrderByStatement(NodeKind.Person, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        public override IAsyncResult BeginGetMessageAttachments(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(messageId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns attachment nodes of one message. NodeKind.EmailAttachment drives filter and
        /// order building, and GetAttachmentDecoratorStatements adds the attachment properties.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetMessageAttachments(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                // Runs the MessageAttachments_kernel resource; the conversation, variant and
                // page-image variant queries use the same attachment kind and decorators with
                // different kernels.
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("MessageAttachments_kernel")),
                        GetFilterStatements(NodeKind.EmailAttachment, t.State.QueryFilters),
                        GetAttachmentDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailAttachment, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        public override IAsyncResult BeginGetMessageParticipants(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(messageId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns the people taking part in a message. It uses
        /// GetPersonParticipantDecoratorStatements instead of the plain person decorators, so the
        /// result nodes carry the participant-specific decoration.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetMessageParticipants(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                // Person filters and ordering apply to the participants, and paging limits how
                // many are returned.
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("MessageParticipants_kernel")),
                        GetFilterStatements(NodeKind.Person, t.State.QueryFilters),
                        GetPersonParticipantDecoratorStatements(),
                        GetOrderByStatement(NodeKind.Person, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Schedules the attachment lookup for a conversation; conversationId is stored as Inner
        /// for the matching End call.
        /// </summary>
        public override IAsyncResult BeginGetConversationAttachments(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(conversationId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndGetConversationAttachments(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("ConversationAttachments_kernel")),
                        GetFilterStatements(NodeKind.EmailAttachment, t.State.QueryFilters),
                        GetAttachmentDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailAttachment, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Reverse direction of the attachment queries: the attachment identity is the root, and
        /// message nodes are returned.
        /// </summary>
        public override IAsyncResult BeginGetAttachmentMessages(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(attachmentId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns messages linked to an attachment. Filters, ordering and decorators are built for
        /// NodeKind.EmailMessage.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetAttachmentMessages(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("AttachmentMessages_kernel")),
                        GetFilterStatements(NodeKind.EmailMessage, t.State.QueryFilters),
                        GetMessageDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailMessage, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Uses the short CreateTask overload with no filters, paging or ordering, so the task
        /// state is the bare Identity. EndTryGetConversationOfMessage depends on this and casts to
        /// Task&lt;Identity&gt;.
        /// </summary>
        public override IAsyncResult BeginTryGetConversationOfMessage(Identity messageId, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(messageId, callback, asyncState);
        }

        /// <summary>
        /// Try-pattern lookup of the conversation holding a message: it returns true with the node,
        /// or false with node set to null. No paging or filters apply, and only the first row from
        /// the kernel is used.
        /// </summary>
        public override bool EndTryGetConversationOfMessage(IAsyncResult ar, out INode node)
        {
            // The cast here is to Task<Identity>, not Task<RdfQueryState<Identity>>. Passing it a
            // result from a Begin method that took filters would throw InvalidCastException.
            using (var t = (Task<Identity>)ar)
            using (new CancelableContext(t, _store))
            {
                // An empty identity skips the store query entirely, and execution falls through to
                // the false result.
                if (!t.State.IsEmpty)
                {
                    // The three-argument SelectNodes overload binds the message identity directly
                    // as @id. FirstOrDefault keeps the first conversation node, or yields null
                    // when the kernel returns nothing.
                    node = _store
                        .SelectNodes(_store
                            .WithResourceStatement(FormatResourceName("ConversationOfMessage_kernel")),
                            GetConversationDecoratorStatements(),
                            _store.WithValue("@id", t.State))
                        .FirstOrDefault();
                    // Returning from inside the using blocks still disposes the context and the
                    // task before the caller receives true.
                    if (node != null)
                        return true;
                }
            }
            // Reached both for an empty identity and for a query with no rows. The out parameter
            // must be assigned on every path, so node is set to null before returning false.
            node = null;
            return false;
        }

        public override IAsyncResult BeginGetConversationMessages(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(conversationId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns the messages of a conversation, filtered, ordered and decorated as
        /// NodeKind.EmailMessage, and paged by the settings stored at Begin.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetConversationMessages(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("ConversationMessages_kernel")),
                        GetFilterStatements(NodeKind.EmailMessage, t.State.QueryFilters),
                        GetMessageDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailMessage, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Schedules the participant lookup for a conversation, mirroring
        /// BeginGetMessageParticipants with a conversation root.
        /// </summary>
        public override IAsyncResult BeginGetConversationParticipants(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(conversationId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Uses the participant decorators, as EndGetMessageParticipants does, but runs the
        /// ConversationParticipants_kernel resource.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetConversationParticipants(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("ConversationParticipants_kernel")),
                        GetFilterStatements(NodeKind.Person, t.State.QueryFilters),
                        GetPersonParticipantDecoratorStatements(),
                        GetOrderByStatement(NodeKind.Person, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        public override IAsyncResult BeginGetParticipantConversations(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(conversationId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns conversation nodes. NodeKind.EmailConversation drives filters and ordering, and
        /// the conversation decorators match those used by EndTryGetConversationOfMessage.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetParticipantConversations(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                // The kernel resource is PersonConversations_kernel, so the rows depend on how
                // that kernel matches @id.
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("PersonConversations_kernel")),
                        GetFilterStatements(NodeKind.EmailConversation, t.State.QueryFilters),
                        GetConversationDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailConversation, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Schedules a lookup of the messages linked to an entity identity, stored as Inner for
        /// EndGetEntityMessages.
        /// </summary>
        public override IAsyncResult BeginGetEntityMessages(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(entityId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns message nodes related to the entity, treated like the other message queries with
        /// EmailMessage filters, ordering and decorators.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetEntityMessages(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("EntityMessages_kernel")),
                        GetFilterStatements(NodeKind.EmailMessage, t.State.QueryFilters),
                        GetMessageDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailMessage, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Unlike the other Begin methods, the state wraps both the requested kind and the message
        /// identity in a GetByKindState, and the caller's filters are extended by AddNodeKindFilter
        /// before scheduling. For example, a call with kind K, message M and filters F schedules
        /// state (K, M) with F plus a kind filter for K.
        /// </summary>
        public override IAsyncResult BeginGetMessageEntities(NodeKind kind, Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            // Because the kind filter is added here, it reaches the store through
            // GetFilterStatements and GetFilterParameters in the End method. The End method itself
            // only uses the kind for decorators.
            return _scheduler
                .CreateTask(new GetByKindState(kind, messageId), AddNodeKindFilter(filters, kind), pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns entity nodes of a message narrowed to one kind. The cast target is
        /// Task&lt;RdfQueryState&lt;GetByKindState&gt;&gt;, so only results from
        /// BeginGetMessageEntities fit.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetMessageEntities(IAsyncResult ar)
        {
            // Inner here is a GetByKindState, not an Identity; its Kind and NodeId fields are read
            // separately below.
            using (var t = (Task<RdfQueryState<GetByKindState>>)ar)
            using (new CancelableContext(t, _store))
            {
                // Filters and ordering use the general NodeKind.Entity, while decorators come from
                // the stored kind. So the added kind filter restricts the rows, and
                // GetAtomicEntityDecoratorStatements supplies the properties for that kind. @id is
                // bound to NodeId, the message identity.
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("MessageEntities_kernel")),
                        GetFilterStatements(NodeKind.Entity, t.State.QueryFilters),
                        GetAtomicEntityDecoratorStatements(t.State.Inner.Kind),
                        GetOrderByStatement(NodeKind.Entity, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner.NodeId))
                        .ToArray());
            }
        }

        /// <summary>
        /// Same as BeginGetMessageEntities with a conversation root: the kind and conversationId go
        /// into GetByKindState, and the filters gain the kind filter.
        /// </summary>
        public override IAsyncResult BeginGetConversationEntities(NodeKind kind, Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(new GetByKindState(kind, conversationId), AddNodeKindFilter(filters, kind), pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndGetConversationEntities(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<GetByKindState>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("ConversationEntities_kernel")),
                        GetFilterStatements(NodeKind.Entity, t.State.QueryFilters),
                        GetAtomicEntityDecoratorStatements(t.State.Inner.Kind),
                        GetOrderByStatement(NodeKind.Entity, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner.NodeId))
                        .ToArray());
            }
        }

        /// <summary>
        /// Schedules a lookup of the variant attachments of an attachment; the attachment identity
        /// becomes Inner.
        /// </summary>
        public override IAsyncResult BeginGetAttachmentVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(attachmentId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns attachment nodes from AttachmentVariants_kernel, using EmailAttachment filters,
        /// ordering and decorators, so variants have the same shape as ordinary attachments.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetAttachmentVariants(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("AttachmentVariants_kernel")),
                        GetFilterStatements(NodeKind.EmailAttachment, t.State.QueryFilters),
                        GetAttachmentDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailAttachment, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Same scheduling as BeginGetAttachmentVariants; only the kernel used at End differs.
        /// </summary>
        public override IAsyncResult BeginGetAttachmentPageImageVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(attachmentId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns nodes from AttachmentPageImageVariants_kernel, which are still filtered and
        /// decorated as EmailAttachment.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetAttachmentPageImageVariants(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("AttachmentPageImageVariants_kernel")),
                        GetFilterStatements(NodeKind.EmailAttachment, t.State.QueryFilters),
                        GetAttachmentDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailAttachment, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }

        /// <summary>
        /// Same scheduling as the other variant queries, with the attachment identity stored as
        /// Inner.
        /// </summary>
        public override IAsyncResult BeginGetAttachmentTextVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler
                .CreateTask(attachmentId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }

        /// <summary>
        /// Returns the attachment nodes found by AttachmentTextVariants_kernel. Like every End
        /// method here, it disposes its task on return, so the result must not be ended again.
        /// </summary>
        public override IPagingEnumerable<INode> EndGetAttachmentTextVariants(IAsyncResult ar)
        {
            using (var t = (Task<RdfQueryState<Identity>>)ar)
            using (new CancelableContext(t, _store))
            {
                return _store
                    .SelectNodes(_store
                        .WithResourceStatement(FormatResourceName("AttachmentTextVariants_kernel")),
                        GetFilterStatements(NodeKind.EmailAttachment, t.State.QueryFilters),
                        GetAttachmentDecoratorStatements(),
                        GetOrderByStatement(NodeKind.EmailAttachment, t.State.OrderBySettings),
                        t.State.PagingSettings,
                        ConcatParameters(GetFilterParameters(t.State.QueryFilters),
                            _store.WithValue("@id", t.State.Inner))
                        .ToArray());
            }
        }
    }
}
