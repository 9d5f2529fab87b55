using System;
using System.Collections.Generic;
using System.ServiceModel;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Core.Query
{
#if WCF_CONTRACT // the WCF-annotated copy of IQueryService; IQueryService.cs is the one built (README)
    /// <summary>
    /// Operations keep a per-client session, so the binding must support sessions. The callback
    /// contract needs a duplex binding. ConfigurationName is the contract name that endpoint
    /// configuration must use.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IServiceClient), ConfigurationName = "IQueryService")]
    public interface IQueryService : IService
    {
        /// <summary>
        /// With AsyncPattern = true, WCF exposes this Begin/End pair as one operation named
        /// GetPersonEmailAddresses. Every operation here is also IsInitiating, so any of them can
        /// open the required session.
        /// </summary>
        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetPersonEmailAddresses(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        /// <summary>
        /// This carries no OperationContract on purpose, because WCF finds the End half by its
        /// name. Renaming either half alone breaks the pairing, and so does adding an attribute
        /// here.
        /// </summary>
        IPagingEnumerable<INode> EndGetPersonEmailAddresses(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetEmailAddressPeople(Identity emailAddressId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetEmailAddressPeople(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetPersonOrganizations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetPersonOrganizations(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetOrganizationPeople(Identity organizationsId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetOrganizationPeople(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetMessageAttachments(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetMessageAttachments(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetMessageEntities(NodeKind kind, Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetMessageEntities(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetMessageParticipants(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetMessageParticipants(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetAttachmentMessages(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetAttachmentMessages(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetEntityMessages(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetEntityMessages(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginTryGetConversationOfMessage(Identity messageId, AsyncCallback callback, object state);

        /// <summary>
        /// The bool reports whether a conversation was found. The out node is only meaningful when
        /// it returns true.
        /// </summary>
        bool EndTryGetConversationOfMessage(IAsyncResult ar, out INode node);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetConversationMessages(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetConversationMessages(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetConversationAttachments(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetConversationAttachments(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetConversationEntities(NodeKind kind, Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetConversationEntities(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetConversationParticipants(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetConversationParticipants(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetEntityConversations(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetEntityConversations(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetParticipantConversations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetParticipantConversations(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginTryGetShortText(Identity nodeId, AsyncCallback callback, object state);

        /// <summary>
        /// The bool reports whether short text exists for the node. The text is only meaningful
        /// when it returns true.
        /// </summary>
        bool EndTryGetShortText(IAsyncResult ar, out string text);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginTryGetNodeByIdentity(NodeKind kind, Identity nodeId, AsyncCallback callback, object state);

        /// <summary>
        /// Only the returned bool says whether the lookup succeeded, so check it before using the
        /// node.
        /// </summary>
        bool EndTryGetNodeByIdentity(IAsyncResult ar, out INode node);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginTryGetNodeByName(NodeKind kind, string name, AsyncCallback callback, object state);

        /// <summary>
        /// Only the returned bool says whether a node with this name and kind was found.
        /// </summary>
        bool EndTryGetNodeByName(IAsyncResult ar, out INode node);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetAttachmentVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetAttachmentVariants(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetAttachmentPageImageVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetAttachmentPageImageVariants(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetAttachmentTextVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetAttachmentTextVariants(IAsyncResult ar);

        /// <summary>
        /// The kind selects which entity type the search string is matched against. Filters, paging
        /// and ordering then apply to that result set.
        /// </summary>
        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedEntities(NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedEntities(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedMessages(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedMessages(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedAttachments(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedAttachments(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedConversations(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedConversations(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedPersons(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedPersons(IAsyncResult ar);

        /// <summary>
        /// Here the person identity comes before the kind, which is the reverse of the message and
        /// conversation entity lookups. Keep the order when calling or implementing.
        /// </summary>
        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedEntitiesWithPerson(Identity personId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedEntitiesWithPerson(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedMessagesWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedMessagesWithPerson(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchMessagesExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingPerson(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedAttachmentsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithPerson(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedConversationsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedConversationsWithPerson(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchConversationsExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingPerson(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedEntitiesWithOrganization(Identity organizationId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedEntitiesWithOrganization(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedMessagesWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedMessagesWithOrganization(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchMessagesExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingOrganization(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedAttachmentsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithOrganization(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchExchangedConversationsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchExchangedConversationsWithOrganization(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginSearchConversationsExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingOrganization(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginQueryConversationsRelatedToConversation(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndQueryConversationsRelatedToConversation(IAsyncResult ar);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndQueryMessagesRelatedToMessage(IAsyncResult ar);

        /// <summary>
        /// This is the only operation that takes several identities. An empty sequence is still a
        /// valid argument shape, and the contract itself does not reject it.
        /// </summary>
        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginQueryMessagesRelatedToEntities(IEnumerable<Identity> entityIds, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndQueryMessagesRelatedToEntities(IAsyncResult ar);

        /// <summary>
        /// Paging and ordering apply to whatever collections the extended information holds. This
        /// call takes no filters, unlike the search operations.
        /// </summary>
        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginTryGetExtendedInformation(Identity nodeId, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        bool EndTryGetExtendedInformation(IAsyncResult ar, out INode node);

        [OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false, AsyncPattern = true)]
        [ServiceKnownType("GetTypes", typeof(KnownTypesProvider))]
        IAsyncResult BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        IPagingEnumerable<INode> EndGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(IAsyncResult ar);

        /// <summary>
        /// This has no OperationContract, so it is not part of the service as WCF sees it. It can
        /// only be called in process, and Begin/End pairing does not apply.
        /// </summary>
        void DumpMessagesRelatedToMessageDetails(double relevance, bool flag, Identity sourceMessageId, Identity relatedMessageId, out string prettyOutput, out string fileOutput);
    }
#endif

    /// <summary>
    /// Base class for query service implementations. The abstract members fill in the contract, and
    /// the concrete helpers at the end give blocking forms of common lookups on top of the
    /// asynchronous pairs.
    /// </summary>
    public abstract class QueryService : Service, IQueryService
    {
        /// <summary>
        /// Implementations receive exactly the attributed contract signature. Every Begin needs a
        /// matching End that accepts the IAsyncResult this Begin returned.
        /// </summary>
        public abstract IAsyncResult BeginGetPersonEmailAddresses(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetPersonEmailAddresses(IAsyncResult ar);

        public abstract IAsyncResult BeginGetEmailAddressPeople(Identity emailAddressId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetEmailAddressPeople(IAsyncResult ar);

        public abstract IAsyncResult BeginGetPersonOrganizations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetPersonOrganizations(IAsyncResult ar);

        public abstract IAsyncResult BeginGetOrganizationPeople(Identity organizationsId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetOrganizationPeople(IAsyncResult ar);

        public abstract IAsyncResult BeginGetMessageAttachments(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetMessageAttachments(IAsyncResult ar);

        public abstract IAsyncResult BeginGetMessageEntities(NodeKind kind, Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetMessageEntities(IAsyncResult ar);

        public abstract IAsyncResult BeginGetMessageParticipants(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetMessageParticipants(IAsyncResult ar);

        public abstract IAsyncResult BeginGetAttachmentMessages(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetAttachmentMessages(IAsyncResult ar);

        public abstract IAsyncResult BeginGetEntityMessages(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetEntityMessages(IAsyncResult ar);

        public abstract IAsyncResult BeginTryGetConversationOfMessage(Identity messageId, AsyncCallback callback, object state);

        public abstract bool EndTryGetConversationOfMessage(IAsyncResult ar, out INode node);

        public abstract IAsyncResult BeginGetConversationMessages(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetConversationMessages(IAsyncResult ar);

        public abstract IAsyncResult BeginGetConversationAttachments(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetConversationAttachments(IAsyncResult ar);

        public abstract IAsyncResult BeginGetConversationEntities(NodeKind kind, Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetConversationEntities(IAsyncResult ar);

        public abstract IAsyncResult BeginGetConversationParticipants(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetConversationParticipants(IAsyncResult ar);

        public abstract IAsyncResult BeginGetEntityConversations(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetEntityConversations(IAsyncResult ar);

        public abstract IAsyncResult BeginGetParticipantConversations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetParticipantConversations(IAsyncResult ar);

        public abstract IAsyncResult BeginTryGetShortText(Identity nodeId, AsyncCallback callback, object state);

        public abstract bool EndTryGetShortText(IAsyncResult ar, out string text);

        public abstract IAsyncResult BeginTryGetNodeByIdentity(NodeKind kind, Identity nodeId, AsyncCallback callback, object state);

        public abstract bool EndTryGetNodeByIdentity(IAsyncResult ar, out INode node);

        public abstract IAsyncResult BeginTryGetNodeByName(NodeKind kind, string name, AsyncCallback callback, object state);

        public abstract bool EndTryGetNodeByName(IAsyncResult ar, out INode node);

        public abstract IAsyncResult BeginGetAttachmentVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetAttachmentVariants(IAsyncResult ar);

        public abstract IAsyncResult BeginGetAttachmentPageImageVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetAttachmentPageImageVariants(IAsyncResult ar);

        public abstract IAsyncResult BeginGetAttachmentTextVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetAttachmentTextVariants(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedEntities(NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedEntities(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedMessages(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedMessages(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedAttachments(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedAttachments(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedConversations(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedConversations(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedPersons(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedPersons(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedEntitiesWithPerson(Identity personId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedEntitiesWithPerson(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedMessagesWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedMessagesWithPerson(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchMessagesExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingPerson(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedAttachmentsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithPerson(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedConversationsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedConversationsWithPerson(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchConversationsExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingPerson(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedEntitiesWithOrganization(Identity organizationId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedEntitiesWithOrganization(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedMessagesWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedMessagesWithOrganization(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchMessagesExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingOrganization(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedAttachmentsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithOrganization(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchExchangedConversationsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchExchangedConversationsWithOrganization(IAsyncResult ar);

        public abstract IAsyncResult BeginSearchConversationsExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingOrganization(IAsyncResult ar);

        public abstract IAsyncResult BeginQueryConversationsRelatedToConversation(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndQueryConversationsRelatedToConversation(IAsyncResult ar);

        public abstract IAsyncResult BeginQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndQueryMessagesRelatedToMessage(IAsyncResult ar);

        public abstract IAsyncResult BeginQueryMessagesRelatedToEntities(IEnumerable<Identity> entityIds, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndQueryMessagesRelatedToEntities(IAsyncResult ar);

        public abstract IAsyncResult BeginTryGetExtendedInformation(Identity nodeId, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract bool EndTryGetExtendedInformation(IAsyncResult ar, out INode node);

        public abstract IAsyncResult BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state);

        public abstract IPagingEnumerable<INode> EndGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(IAsyncResult ar);

        /// <summary>
        /// This is implemented in process only, because the interface member is not a service
        /// operation.
        /// </summary>
        public abstract void DumpMessagesRelatedToMessageDetails(double relevance, bool flag, Identity sourceMessageId, Identity relatedMessageId, out string prettyOutput, out string fileOutput);

        /// <summary>
        /// The filter factories are declared only on this class, not on IQueryService. Callers
        /// holding just the interface cannot build these filters.
        /// </summary>
        public abstract IFilter CreateExchangedFlagsFilter(ExchangedFlags flags);

        /// <summary>
        /// The threshold is passed straight to the implementation. No range is checked here.
        /// </summary>
        public abstract IFilter CreateFeedbackFilter(double feedbackThreshold);

        /// <summary>
        /// This is meant for the filters argument of the query operations, with the conversation
        /// given by identity.
        /// </summary>
        public abstract IFilter CreateMessageNotInConversationFilter(Identity conversationId);

        /// <summary>
        /// This is a blocking helper. It passes no callback or state, waits on the result, then
        /// ends the call on the same thread.
        /// </summary>
        public bool TryGetNodeByName(NodeKind kind, string name, out INode node)
        {
            // With a null callback, completion is observed only through the wait below and not
            // through a notification.
            IAsyncResult asyncResult = this.BeginTryGetNodeByName(kind, name, null, null);
            // The wait goes through UserInterfaceThread instead of relying on End to block. Keep
            // the Begin, wait, End order so End runs after completion.
            UserInterfaceThread.WaitForResult(asyncResult);
            // Any failure in the asynchronous call surfaces from End, so this helper can throw as
            // well as return false.
            return this.EndTryGetNodeByName(asyncResult, out node);
        }

        /// <summary>
        /// This is the same blocking pattern as the lookup by name, but keyed by identity.
        /// </summary>
        public bool TryGetNodeByIdentity(NodeKind kind, Identity nodeId, out INode node)
        {
            IAsyncResult asyncResult = this.BeginTryGetNodeByIdentity(kind, nodeId, null, null);
            UserInterfaceThread.WaitForResult(asyncResult);
            return this.EndTryGetNodeByIdentity(asyncResult, out node);
        }

        /// <summary>
        /// This is a blocking helper that asks for every result. It passes no filters and no
        /// ordering, and uses PagingSettings.Unlimited, so implementations must accept null filters
        /// and null ordering.
        /// </summary>
        public IPagingEnumerable<INode> GetAttachmentMessages(Identity attachmentId)
        {
            // PagingSettings.Unlimited asks for all matching messages in one result rather than a
            // single page.
            IAsyncResult asyncResult = this.BeginGetAttachmentMessages(attachmentId, null, PagingSettings.Unlimited, null, null, null);
            UserInterfaceThread.WaitForResult(asyncResult);
            return this.EndGetAttachmentMessages(asyncResult);
        }

        /// <summary>
        /// This is the same unfiltered, unordered, unlimited pattern as GetAttachmentMessages.
        /// </summary>
        public IPagingEnumerable<INode> GetEmailAddressPeople(Identity emailAddressId)
        {
            IAsyncResult asyncResult = this.BeginGetEmailAddressPeople(emailAddressId, null, PagingSettings.Unlimited, null, null, null);
            UserInterfaceThread.WaitForResult(asyncResult);
            return this.EndGetEmailAddressPeople(asyncResult);
        }

        /// <summary>
        /// This is a blocking form of the conversation lookup. It returns false when the
        /// implementation reports no conversation for the message.
        /// </summary>
        public bool TryGetConversationOfMessage(Identity messageId, out INode node)
        {
            IAsyncResult asyncResult = this.BeginTryGetConversationOfMessage(messageId, null, null);
            UserInterfaceThread.WaitForResult(asyncResult);
            return this.EndTryGetConversationOfMessage(asyncResult, out node);
        }
    }
}
