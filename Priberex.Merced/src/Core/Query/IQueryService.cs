/*
 * Declares a read-only query surface over a graph of nodes, each addressed by an Identity and
 * typed by a NodeKind. Most operations use the .NET Begin/End asynchronous pattern: a Begin call
 * takes the lookup arguments plus an AsyncCallback and a caller state object and returns an
 * IAsyncResult, and the End call of the same name takes that IAsyncResult and yields the result.
 * List queries take filters, paging settings and a sequence of orderings and return an
 * IPagingEnumerable of INode. Single lookups follow the Try pattern with a bool result and an out
 * value. The IFilter values from the Create methods at the end have the type that the filters
 * parameters expect.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query
{
    /// <summary>
    /// Extends IDisposable, so whoever creates an implementation should release it with Dispose or
    /// a using block once its queries are finished.
    /// </summary>
    public interface IQueryService : IDisposable
    {
        /// <summary>
        /// Synchronous Try-style lookups: the bool result reports whether a node was found, and by
        /// that convention the out node is only to be used when it is true. Name and identity
        /// lookups both take a NodeKind alongside the key.
        /// </summary>
        bool TryGetNodeByName(NodeKind kind, string name, out INode node);
        bool TryGetNodeByIdentity(NodeKind kind, Identity nodeId, out INode node);
        /// <summary>
        /// Takes no NodeKind, unlike the two lookups above, so the caller cannot choose the kind of
        /// the returned node; its asynchronous form is BeginTryGetConversationOfMessage below.
        /// </summary>
        bool TryGetConversationOfMessage(Identity messageId, out INode node);

        /// <summary>
        /// Synchronous listing with no filters, paging or ordering; BeginGetAttachmentMessages
        /// below takes the same identity plus those three controls.
        /// </summary>
        IPagingEnumerable<INode> GetAttachmentMessages(Identity attachmentId);

        /// <summary>
        /// Synchronous counterpart of BeginGetEmailAddressPeople, again without filters, paging or
        /// ordering.
        /// </summary>
        IPagingEnumerable<INode> GetEmailAddressPeople(Identity emailAddressId);
        /// <summary>
        /// Begin and End pairs start here. Hand the IAsyncResult from a Begin call to the End call
        /// with the same suffix. Every End here takes a plain IAsyncResult, so the compiler does
        /// not catch a result passed to the wrong End. By the standard pattern, the callback
        /// receives that IAsyncResult when the work completes, and the state object comes back as
        /// its AsyncState.
        /// </summary>
        IAsyncResult BeginGetPersonEmailAddresses(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetPersonEmailAddresses(IAsyncResult ar);
        /// <summary>
        /// Opposite direction of the pair above: this one starts from an email address identity
        /// instead of a person identity.
        /// </summary>
        IAsyncResult BeginGetEmailAddressPeople(Identity emailAddressId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetEmailAddressPeople(IAsyncResult ar);

        /// <summary>
        /// Person-to-organization listing; BeginGetOrganizationPeople below goes the other way,
        /// from an organization identity.
        /// </summary>
        IAsyncResult BeginGetPersonOrganizations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetPersonOrganizations(IAsyncResult ar);
        IAsyncResult BeginGetOrganizationPeople(Identity organizationsId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetOrganizationPeople(IAsyncResult ar);

        /// <summary>
        /// Lists attachment nodes for one message identity; BeginGetAttachmentMessages further down
        /// goes from an attachment back to messages.
        /// </summary>
        IAsyncResult BeginGetMessageAttachments(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetMessageAttachments(IAsyncResult ar);

        /// <summary>
        /// Besides the message identity, this call takes a NodeKind; BeginGetConversationEntities
        /// below has the same shape for a conversation identity.
        /// </summary>
        IAsyncResult BeginGetMessageEntities(NodeKind kind, Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetMessageEntities(IAsyncResult ar);

        /// <summary>
        /// Same parameter shape as BeginGetMessageAttachments, keyed by a message identity.
        /// </summary>
        IAsyncResult BeginGetMessageParticipants(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetMessageParticipants(IAsyncResult ar);

        /// <summary>
        /// Asynchronous form of GetAttachmentMessages that adds filters, paging and ordering.
        /// </summary>
        IAsyncResult BeginGetAttachmentMessages(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetAttachmentMessages(IAsyncResult ar);

        /// <summary>
        /// Keyed by an entity identity; BeginGetEntityConversations below is the conversation-level
        /// counterpart.
        /// </summary>
        IAsyncResult BeginGetEntityMessages(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetEntityMessages(IAsyncResult ar);

        /// <summary>
        /// Asynchronous form of TryGetConversationOfMessage. The found flag and the node are only
        /// available from EndTryGetConversationOfMessage, because Begin returns before the lookup
        /// has finished.
        /// </summary>
        IAsyncResult BeginTryGetConversationOfMessage(Identity messageId, AsyncCallback callback, object state);
        bool EndTryGetConversationOfMessage(IAsyncResult ar, out INode node);

        /// <summary>
        /// Conversation-keyed listings mirror the message-keyed ones above: messages, attachments,
        /// entities by NodeKind, and participants.
        /// </summary>
        IAsyncResult BeginGetConversationMessages(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetConversationMessages(IAsyncResult ar);

        IAsyncResult BeginGetConversationAttachments(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetConversationAttachments(IAsyncResult ar);

        IAsyncResult BeginGetConversationEntities(NodeKind kind, Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetConversationEntities(IAsyncResult ar);

        IAsyncResult BeginGetConversationParticipants(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetConversationParticipants(IAsyncResult ar);

        /// <summary>
        /// Reverse lookups from an entity or a person identity to conversation nodes.
        /// </summary>
        IAsyncResult BeginGetEntityConversations(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetEntityConversations(IAsyncResult ar);

        IAsyncResult BeginGetParticipantConversations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetParticipantConversations(IAsyncResult ar);

        /// <summary>
        /// Takes an identity with no NodeKind. The End call returns a bool and sets the out text,
        /// which is only to be read when that bool is true.
        /// </summary>
        IAsyncResult BeginTryGetShortText(Identity nodeId, AsyncCallback callback, object state);
        bool EndTryGetShortText(IAsyncResult ar, out string text);

        /// <summary>
        /// Asynchronous forms of TryGetNodeByIdentity and TryGetNodeByName, with the same kind and
        /// key arguments and a Try-style End.
        /// </summary>
        IAsyncResult BeginTryGetNodeByIdentity(NodeKind kind, Identity nodeId, AsyncCallback callback, object state);
        bool EndTryGetNodeByIdentity(IAsyncResult ar, out INode node);


        IAsyncResult BeginTryGetNodeByName(NodeKind kind, string name, AsyncCallback callback, object state);
        bool EndTryGetNodeByName(IAsyncResult ar, out INode node);

        /// <summary>
        /// Three listings keyed by an attachment identity, each with its own End call, so the
        /// results of the three must not be mixed up.
        /// </summary>
        IAsyncResult BeginGetAttachmentVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetAttachmentVariants(IAsyncResult ar);

        IAsyncResult BeginGetAttachmentPageImageVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetAttachmentPageImageVariants(IAsyncResult ar);


        IAsyncResult BeginGetAttachmentTextVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetAttachmentTextVariants(IAsyncResult ar);

        #region Search
        /// <summary>
        /// Each search call adds a searchString to the usual filters, paging and ordering. The
        /// Entities variants also take a NodeKind. The WithPerson and WithOrganization variants put
        /// the person or organization identity first, and for the Entities variants it comes before
        /// the kind.
        /// </summary>
        IAsyncResult BeginSearchExchangedEntities(NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedEntities(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedMessages(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedMessages(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedAttachments(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedAttachments(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedConversations(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedConversations(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedPersons(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedPersons(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedEntitiesWithPerson(Identity personId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedEntitiesWithPerson(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedMessagesWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedMessagesWithPerson(IAsyncResult ar);

        /// <summary>
        /// The WithOrReferencing calls have exactly the same parameters as their WithPerson
        /// neighbours, so only the method name tells them apart. Pair each Begin with the End of
        /// the same name.
        /// </summary>
        IAsyncResult BeginSearchMessagesExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingPerson(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedAttachmentsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithPerson(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedConversationsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedConversationsWithPerson(IAsyncResult ar);

        IAsyncResult BeginSearchConversationsExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingPerson(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedEntitiesWithOrganization(Identity organizationId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedEntitiesWithOrganization(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedMessagesWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedMessagesWithOrganization(IAsyncResult ar);

        /// <summary>
        /// Organization counterpart of the person-level WithOrReferencing message search, with an
        /// identical parameter list.
        /// </summary>
        IAsyncResult BeginSearchMessagesExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingOrganization(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedAttachmentsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithOrganization(IAsyncResult ar);

        IAsyncResult BeginSearchExchangedConversationsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchExchangedConversationsWithOrganization(IAsyncResult ar);

        IAsyncResult BeginSearchConversationsExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingOrganization(IAsyncResult ar);
        #endregion Search

        #region Query

        /// <summary>
        /// Relatedness queries keyed by a single node identity; BeginQueryMessagesRelatedToEntities
        /// instead takes a sequence of entity identities.
        /// </summary>
        IAsyncResult BeginQueryConversationsRelatedToConversation(Identity nodeId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndQueryConversationsRelatedToConversation(IAsyncResult ar);

        IAsyncResult BeginQueryMessagesRelatedToMessage(Identity nodeId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndQueryMessagesRelatedToMessage(IAsyncResult ar);

        IAsyncResult BeginQueryMessagesRelatedToEntities(IEnumerable<Identity> entityIds, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndQueryMessagesRelatedToEntities(IAsyncResult ar);

        /// <summary>
        /// Takes paging and ordering but no filters. Its End returns a Try-style bool with an out
        /// node rather than a paging enumerable.
        /// </summary>
        IAsyncResult BeginTryGetExtendedInformation(Identity nodeId, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        bool EndTryGetExtendedInformation(IAsyncResult result, out INode node);
        #endregion 

        /// <summary>
        /// Same parameter list as BeginQueryMessagesRelatedToMessage and also yields message nodes;
        /// it has its own End call.
        /// </summary>
        IAsyncResult BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);
        IPagingEnumerable<INode> EndGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(IAsyncResult ar);

        /// <summary>
        /// Synchronous, returns void, and has no Begin/End form. It takes a relevance value, a flag
        /// and two message identities, and its results come back only through the two out strings.
        /// </summary>
        void DumpMessagesRelatedToMessageDetails(double relevance, Boolean flag, Identity sourceMessageId, Identity relatedMessageId, out string prettyOutput, out string fileOutput);

        #region Extra methods for Emailism

        /// <summary>
        /// Filter factories; their IFilter results go into the filters sequence of the Begin calls
        /// above.
        /// </summary>
        IFilter CreateExchangedFlagsFilter(ExchangedFlags flags);

        IFilter CreateFeedbackFilter(double feedbackThreshold);
        /// <summary>
        /// Keyed by a conversation identity; the resulting filter goes into a filters sequence like
        /// the other factory results.
        /// </summary>
        IFilter CreateMessageNotInConversationFilter(Identity conversationId);

        #endregion
    }
}
