/*
 * Wraps another IQueryService and passes every member straight through to it, opening a
 * LogMethodInfoScope around each forwarded call. Each method first builds the scope, often from a
 * String.Format text that names the kind, identity or search string it received. It then calls the
 * same-named member of the wrapped service and returns that result, or those out values, exactly
 * as they come back. A using block disposes the scope as soon as the inner call returns or throws.
 * For the Begin/End pairs, the scope therefore covers only the start and the finish of an
 * operation, not the time in between. The only state is the wrapped service, set once in the
 * constructor and released by Dispose.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Utilities;


namespace Priberex.Merced.Core.Query
{
    /// <summary>
    /// A decorator with no query logic of its own: results, out values and exceptions all come from
    /// the wrapped service. Callers can hold it as an IQueryService in place of the inner instance
    /// and get the same answers.
    /// </summary>
    public sealed class LoggedQueryService : IQueryService
    {
        /// <summary>
        /// The single instance that every member forwards to. It is readonly and assigned only in
        /// the constructor, so all calls on one wrapper reach the same inner service for its whole
        /// life.
        /// </summary>
        private readonly IQueryService _service;

        /// <summary>
        /// There is no null check. A null service is stored as given, and the first forwarded call
        /// or Dispose then throws NullReferenceException.
        /// </summary>
        public LoggedQueryService(IQueryService service)
        {
            // The scope wraps only the field assignment. The disposal at the closing brace runs
            // before the constructor returns.
            using (LogMethodInfoScope.Create())
            {
                _service = service;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing the wrapper disposes the wrapped service, so the wrapper owns the inner
        /// instance. Do not keep using or disposing that inner instance separately after this runs.
        /// A second Dispose on the wrapper forwards a second Dispose to the inner service.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodInfoScope.Create())
            {
                // If the inner Dispose throws, the using block still disposes the scope before the
                // exception leaves this method.
                _service.Dispose();
            }
        }

        #endregion

        #region IQueryService Members

        /// <summary>
        /// A synchronous lookup. The inner call both supplies the bool and assigns node, which
        /// satisfies the out rule for this method. The return sits inside the using block, so the
        /// value is computed first, then the scope is disposed, then the caller receives the value.
        /// </summary>
        public bool TryGetNodeByName(NodeKind kind, string name, out INode node)
        {
            // The text pairs the kind with the raw name. With name "budget" it ends "name=budget".
            // A null name yields "name=" because String.Format writes null arguments as empty
            // text.
            using (LogMethodInfoScope.Create(String.Format("nodeKind={0}; name={1}", kind, name)))
            {
                return _service.TryGetNodeByName(kind, name, out node);
            }
        }

        /// <summary>
        /// The same pattern as the lookup by name, but keyed by Identity. The identity appears in
        /// the scope text in whatever string form Identity gives String.Format.
        /// </summary>
        public bool TryGetNodeByIdentity(NodeKind kind, Identity nodeId, out INode node)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeKind={0}; nodeId={1}", kind, nodeId)))
            {
                return _service.TryGetNodeByIdentity(kind, nodeId, out node);
            }
        }

        /// <summary>
        /// The scope ends as soon as the paging enumerable is returned. Any work that object does
        /// later, while the caller pages through it, happens outside this scope.
        /// </summary>
        public IPagingEnumerable<INode> GetAttachmentMessages(Identity attachmentId)
        {
            using (LogMethodInfoScope.Create(String.Format("attachmentId={0}", attachmentId)))
            {
                return _service.GetAttachmentMessages(attachmentId);
            }
        }

        /// <summary>
        /// A synchronous counterpart of BeginGetEmailAddressPeople. It takes no filters, paging or
        /// ordering, so only the identity reaches the inner service and the scope text.
        /// </summary>
        public IPagingEnumerable<INode> GetEmailAddressPeople(Identity emailAddressId)
        {
            using (LogMethodInfoScope.Create(String.Format("emailAddressId={0}", emailAddressId)))
            {
                return _service.GetEmailAddressPeople(emailAddressId);
            }
        }

        /// <summary>
        /// The inner call decides both the bool and node. When it returns false, node holds
        /// whatever the inner service assigned.
        /// </summary>
        public bool TryGetConversationOfMessage(Identity messageId, out INode node)
        {
            using (LogMethodInfoScope.Create(String.Format("messageId={0}", messageId)))
            {
                return _service.TryGetConversationOfMessage(messageId, out node);
            }
        }

        /// <summary>
        /// The first of the Begin methods. The callback and state are handed on unchanged, so the
        /// inner service is what invokes the callback, and it receives the inner IAsyncResult. The
        /// filters, paging settings and ordering are forwarded but left out of the scope text,
        /// which names only the person.
        /// </summary>
        public IAsyncResult BeginGetPersonEmailAddresses(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}", personId)))
            {
                // The returned IAsyncResult is the inner service's own object. That is what lets
                // the matching End call below forward it untouched.
                return _service.BeginGetPersonEmailAddresses(personId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// The End methods build a scope with no text, because their only input is the
        /// IAsyncResult. Pass the object that BeginGetPersonEmailAddresses returned. Since this
        /// wrapper never replaces it, a Begin started here may also be ended on the inner service
        /// directly, and the reverse.
        /// </summary>
        public IPagingEnumerable<INode> EndGetPersonEmailAddresses(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                // Errors from the asynchronous operation surface here, if the inner End raises
                // them. The scope is disposed before such an exception reaches the caller.
                return _service.EndGetPersonEmailAddresses(ar);
            }
        }

        /// <summary>
        /// The mirror image of the person-to-address query: it starts from an email address
        /// identity. Only that identity goes into the scope text.
        /// </summary>
        public IAsyncResult BeginGetEmailAddressPeople(Identity emailAddressId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("emailAddressId={0}", emailAddressId)))
            {
                return _service.BeginGetEmailAddressPeople(emailAddressId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Finishes the operation begun by BeginGetEmailAddressPeople. The scope opened at Begin
        /// was already disposed when Begin returned, so this call opens a fresh one.
        /// </summary>
        public IPagingEnumerable<INode> EndGetEmailAddressPeople(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetEmailAddressPeople(ar);
            }
        }

        /// <summary>
        /// Forwards a person-to-organization query, recording the person identity. The filters,
        /// paging and ordering reach the inner service unread by this class.
        /// </summary>
        public IAsyncResult BeginGetPersonOrganizations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}", personId)))
            {
                return _service.BeginGetPersonOrganizations(personId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Returns the inner paging enumerable for the organizations query without wrapping it.
        /// </summary>
        public IPagingEnumerable<INode> EndGetPersonOrganizations(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetPersonOrganizations(ar);
            }
        }

        /// <summary>
        /// The reverse direction of the organizations query. The scope text is labelled
        /// organizationId rather than personId.
        /// </summary>
        public IAsyncResult BeginGetOrganizationPeople(Identity organizationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("organizationId={0}", organizationId)))
            {
                return _service.BeginGetOrganizationPeople(organizationId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Completes BeginGetOrganizationPeople by handing the same IAsyncResult back to the inner
        /// service.
        /// </summary>
        public IPagingEnumerable<INode> EndGetOrganizationPeople(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetOrganizationPeople(ar);
            }
        }

        /// <summary>
        /// Starts an attachment listing for one message. Only messageId is recorded, while paging
        /// and ordering pass straight through.
        /// </summary>
        public IAsyncResult BeginGetMessageAttachments(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("messageId={0}", messageId)))
            {
                return _service.BeginGetMessageAttachments(messageId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the attachment listing. Any cast or pairing check on ar happens inside the inner
        /// service, not here.
        /// </summary>
        public IPagingEnumerable<INode> EndGetMessageAttachments(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetMessageAttachments(ar);
            }
        }

        /// <summary>
        /// Unlike most Begin methods, this one takes a NodeKind as well as the message identity.
        /// Both appear in the text, kind first, matching the argument order of the inner call.
        /// </summary>
        public IAsyncResult BeginGetMessageEntities(NodeKind kind, Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeKind={0}; messageId={1}", kind, messageId)))
            {
                return _service.BeginGetMessageEntities(kind, messageId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Returns entities of the kind chosen at Begin. The kind is not repeated here, because it
        /// is carried by the inner IAsyncResult, not by this wrapper.
        /// </summary>
        public IPagingEnumerable<INode> EndGetMessageEntities(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetMessageEntities(ar);
            }
        }

        /// <summary>
        /// Forwards the participants query for a message, recording the message identity only.
        /// </summary>
        public IAsyncResult BeginGetMessageParticipants(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("messageId={0}", messageId)))
            {
                return _service.BeginGetMessageParticipants(messageId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the participants query. Its paging enumerable comes back exactly as the inner
        /// service built it.
        /// </summary>
        public IPagingEnumerable<INode> EndGetMessageParticipants(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetMessageParticipants(ar);
            }
        }

        /// <summary>
        /// The asynchronous form of GetAttachmentMessages. It adds filters, paging and ordering,
        /// which the synchronous form lacks, yet both record the same attachmentId text.
        /// </summary>
        public IAsyncResult BeginGetAttachmentMessages(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("attachmentId={0}", attachmentId)))
            {
                return _service.BeginGetAttachmentMessages(attachmentId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Pairs with BeginGetAttachmentMessages, not with the synchronous GetAttachmentMessages,
        /// which returns its result directly.
        /// </summary>
        public IPagingEnumerable<INode> EndGetAttachmentMessages(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetAttachmentMessages(ar);
            }
        }

        /// <summary>
        /// Starts a message query for one entity. The entityId label is the only argument described
        /// in the scope.
        /// </summary>
        public IAsyncResult BeginGetEntityMessages(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("entityId={0}", entityId)))
            {
                return _service.BeginGetEntityMessages(entityId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Completes the entity messages query by forwarding ar.
        /// </summary>
        public IPagingEnumerable<INode> EndGetEntityMessages(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetEntityMessages(ar);
            }
        }

        /// <summary>
        /// Takes no filters, paging or ordering, since it resolves a single node rather than a
        /// page. Only messageId, the callback and state are forwarded.
        /// </summary>
        public IAsyncResult BeginTryGetConversationOfMessage(Identity messageId, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("messageId={0}", messageId)))
            {
                return _service.BeginTryGetConversationOfMessage(messageId, callback, state);
            }
        }

        /// <summary>
        /// The asynchronous counterpart of TryGetConversationOfMessage. The bool and node both come
        /// from the inner End call for the given ar.
        /// </summary>
        public bool EndTryGetConversationOfMessage(IAsyncResult ar, out INode node)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndTryGetConversationOfMessage(ar, out node);
            }
        }

        /// <summary>
        /// Starts a listing of a conversation's messages, recording only conversationId.
        /// </summary>
        public IAsyncResult BeginGetConversationMessages(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("conversationId={0}", conversationId)))
            {
                return _service.BeginGetConversationMessages(conversationId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the conversation messages listing.
        /// </summary>
        public IPagingEnumerable<INode> EndGetConversationMessages(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetConversationMessages(ar);
            }
        }

        /// <summary>
        /// Same argument shape as the messages listing, but asks the inner service for the
        /// conversation's attachments.
        /// </summary>
        public IAsyncResult BeginGetConversationAttachments(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("conversationId={0}", conversationId)))
            {
                return _service.BeginGetConversationAttachments(conversationId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Completes the attachment listing for the conversation started above.
        /// </summary>
        public IPagingEnumerable<INode> EndGetConversationAttachments(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetConversationAttachments(ar);
            }
        }

        /// <summary>
        /// Takes a NodeKind like BeginGetMessageEntities, but scoped to a conversation. The text
        /// records kind then conversationId.
        /// </summary>
        public IAsyncResult BeginGetConversationEntities(NodeKind kind, Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeKind={0}; conversationId={1}", kind, conversationId)))
            {
                return _service.BeginGetConversationEntities(kind, conversationId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Returns the conversation's entities of the kind chosen at Begin.
        /// </summary>
        public IPagingEnumerable<INode> EndGetConversationEntities(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetConversationEntities(ar);
            }
        }

        /// <summary>
        /// Forwards the participants query for a conversation, recording only its identity.
        /// </summary>
        public IAsyncResult BeginGetConversationParticipants(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("conversationId={0}", conversationId)))
            {
                return _service.BeginGetConversationParticipants(conversationId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the conversation participants query.
        /// </summary>
        public IPagingEnumerable<INode> EndGetConversationParticipants(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetConversationParticipants(ar);
            }
        }

        /// <summary>
        /// Starts the conversations listing for one entity. Filters and paging are not described in
        /// the scope text.
        /// </summary>
        public IAsyncResult BeginGetEntityConversations(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("entityId={0}", entityId)))
            {
                return _service.BeginGetEntityConversations(entityId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Completes BeginGetEntityConversations.
        /// </summary>
        public IPagingEnumerable<INode> EndGetEntityConversations(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetEntityConversations(ar);
            }
        }

        /// <summary>
        /// The parameter is named personId, and the text label matches it. The inner method it
        /// calls is the participant variant.
        /// </summary>
        public IAsyncResult BeginGetParticipantConversations(Identity personId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}", personId)))
            {
                return _service.BeginGetParticipantConversations(personId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the participant conversations query.
        /// </summary>
        public IPagingEnumerable<INode> EndGetParticipantConversations(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetParticipantConversations(ar);
            }
        }

        /// <summary>
        /// Single-value request like the other BeginTry methods: only the node identity, callback
        /// and state are forwarded.
        /// </summary>
        public IAsyncResult BeginTryGetShortText(Identity nodeId, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeId={0}", nodeId)))
            {
                return _service.BeginTryGetShortText(nodeId, callback, state);
            }
        }

        /// <summary>
        /// The text out parameter is filled by the inner End call. The bool says whether the inner
        /// service found any text.
        /// </summary>
        public bool EndTryGetShortText(IAsyncResult ar, out string text)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndTryGetShortText(ar, out text);
            }
        }

        /// <summary>
        /// The asynchronous form of TryGetNodeByIdentity, with the same scope text format for kind
        /// and identity.
        /// </summary>
        public IAsyncResult BeginTryGetNodeByIdentity(NodeKind kind, Identity nodeId, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeKind={0}; nodeId={1}", kind, nodeId)))
            {
                return _service.BeginTryGetNodeByIdentity(kind, nodeId, callback, state);
            }
        }

        /// <summary>
        /// Completes the identity lookup. Its result and node are exactly those of the inner End.
        /// </summary>
        public bool EndTryGetNodeByIdentity(IAsyncResult ar, out INode node)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndTryGetNodeByIdentity(ar, out node);
            }
        }

        /// <summary>
        /// The asynchronous form of TryGetNodeByName. As in the synchronous form, a null name shows
        /// as empty in the text but is still forwarded as null.
        /// </summary>
        public IAsyncResult BeginTryGetNodeByName(NodeKind kind, string name, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeKind={0}; name={1}", kind, name)))
            {
                return _service.BeginTryGetNodeByName(kind, name, callback, state);
            }
        }

        /// <summary>
        /// Completes the name lookup begun by BeginTryGetNodeByName.
        /// </summary>
        public bool EndTryGetNodeByName(IAsyncResult ar, out INode node)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndTryGetNodeByName(ar, out node);
            }
        }

        /// <summary>
        /// The first of three variant queries for an attachment. All three record only
        /// attachmentId.
        /// </summary>
        public IAsyncResult BeginGetAttachmentVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("attachmentId={0}", attachmentId)))
            {
                return _service.BeginGetAttachmentVariants(attachmentId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the general variants query.
        /// </summary>
        public IPagingEnumerable<INode> EndGetAttachmentVariants(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetAttachmentVariants(ar);
            }
        }

        /// <summary>
        /// Differs from BeginGetAttachmentVariants only in which inner method it starts.
        /// </summary>
        public IAsyncResult BeginGetAttachmentPageImageVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("attachmentId={0}", attachmentId)))
            {
                return _service.BeginGetAttachmentPageImageVariants(attachmentId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the page-image variants query.
        /// </summary>
        public IPagingEnumerable<INode> EndGetAttachmentPageImageVariants(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetAttachmentPageImageVariants(ar);
            }
        }

        /// <summary>
        /// The text variants query for an attachment, forwarded like the other two variant queries.
        /// </summary>
        public IAsyncResult BeginGetAttachmentTextVariants(Identity attachmentId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("attachmentId={0}", attachmentId)))
            {
                return _service.BeginGetAttachmentTextVariants(attachmentId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the text variants query.
        /// </summary>
        public IPagingEnumerable<INode> EndGetAttachmentTextVariants(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetAttachmentTextVariants(ar);
            }
        }

        /// <summary>
        /// The search string is placed in the text under the label expression, not under its
        /// parameter name. With search string "quarterly report", the text reads "nodeKind="
        /// followed by the kind, then "; expression=quarterly report".
        /// </summary>
        public IAsyncResult BeginSearchExchangedEntities(NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeKind={0}; expression={1}", kind, searchString)))
            {
                return _service.BeginSearchExchangedEntities(kind, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the entity search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedEntities(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedEntities(ar);
            }
        }

        /// <summary>
        /// The message search takes no kind, so the text holds only the expression. The search
        /// string goes into the text verbatim, whatever it contains.
        /// </summary>
        public IAsyncResult BeginSearchExchangedMessages(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("expression={0}", searchString)))
            {
                return _service.BeginSearchExchangedMessages(searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the message search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedMessages(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedMessages(ar);
            }
        }

        /// <summary>
        /// The attachment search, with the same text shape as the message search.
        /// </summary>
        public IAsyncResult BeginSearchExchangedAttachments(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("expression={0}", searchString)))
            {
                return _service.BeginSearchExchangedAttachments(searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the attachment search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedAttachments(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedAttachments(ar);
            }
        }

        /// <summary>
        /// The conversation search. Its text shape matches the other kind-free searches.
        /// </summary>
        public IAsyncResult BeginSearchExchangedConversations(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("expression={0}", searchString)))
            {
                return _service.BeginSearchExchangedConversations(searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the conversation search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedConversations(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedConversations(ar);
            }
        }

        /// <summary>
        /// The person search, another search without a kind argument.
        /// </summary>
        public IAsyncResult BeginSearchExchangedPersons(string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("expression={0}", searchString)))
            {
                return _service.BeginSearchExchangedPersons(searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the person search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedPersons(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedPersons(ar);
            }
        }

        /// <summary>
        /// The person comes first in both the argument list and the text, followed by kind and
        /// expression. This is the only person-scoped search that records three values.
        /// </summary>
        public IAsyncResult BeginSearchExchangedEntitiesWithPerson(Identity personId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}; nodeKind={1}; expression={2}", personId, kind, searchString)))
            {
                return _service.BeginSearchExchangedEntitiesWithPerson(personId, kind, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the person-scoped entity search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedEntitiesWithPerson(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedEntitiesWithPerson(ar);
            }
        }

        /// <summary>
        /// Records person and expression. Filters, paging and ordering are forwarded unread, as in
        /// the unscoped searches.
        /// </summary>
        public IAsyncResult BeginSearchExchangedMessagesWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}; expression={1}", personId, searchString)))
            {
                return _service.BeginSearchExchangedMessagesWithPerson(personId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the person-scoped message search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedMessagesWithPerson(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedMessagesWithPerson(ar);
            }
        }

        /// <summary>
        /// The wider person search, covering messages exchanged with or referencing the person. The
        /// wrapper treats it exactly like the narrower one.
        /// </summary>
        public IAsyncResult BeginSearchMessagesExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}; expression={1}", personId, searchString)))
            {
                return _service.BeginSearchMessagesExchangedWithOrReferencingPerson(personId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the wider person message search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingPerson(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchMessagesExchangedWithOrReferencingPerson(ar);
            }
        }

        /// <summary>
        /// Person-scoped attachment search, recording the person and the expression.
        /// </summary>
        public IAsyncResult BeginSearchExchangedAttachmentsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}; expression={1}", personId, searchString)))
            {
                return _service.BeginSearchExchangedAttachmentsWithPerson(personId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the person-scoped attachment search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithPerson(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedAttachmentsWithPerson(ar);
            }
        }

        /// <summary>
        /// Person-scoped conversation search.
        /// </summary>
        public IAsyncResult BeginSearchExchangedConversationsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}; expression={1}", personId, searchString)))
            {
                return _service.BeginSearchExchangedConversationsWithPerson(personId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the person-scoped conversation search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedConversationsWithPerson(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedConversationsWithPerson(ar);
            }
        }

        /// <summary>
        /// The wider conversation search for a person. Its argument handling matches the other
        /// person-scoped searches.
        /// </summary>
        public IAsyncResult BeginSearchConversationsExchangedWithOrReferencingPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("personId={0}; expression={1}", personId, searchString)))
            {
                return _service.BeginSearchConversationsExchangedWithOrReferencingPerson(personId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the wider person conversation search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingPerson(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchConversationsExchangedWithOrReferencingPerson(ar);
            }
        }

        /// <summary>
        /// Takes a kind like its person counterpart. Here the text records only the organization
        /// and the expression; kind still reaches the inner call.
        /// </summary>
        public IAsyncResult BeginSearchExchangedEntitiesWithOrganization(Identity organizationId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("organizationId={0}; expression={1}", organizationId, searchString)))
            {
                return _service.BeginSearchExchangedEntitiesWithOrganization(organizationId, kind, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the organization-scoped entity search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedEntitiesWithOrganization(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedEntitiesWithOrganization(ar);
            }
        }

        /// <summary>
        /// Organization-scoped message search, with a two-value text.
        /// </summary>
        public IAsyncResult BeginSearchExchangedMessagesWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("organizationId={0}; expression={1}", organizationId, searchString)))
            {
                return _service.BeginSearchExchangedMessagesWithOrganization(organizationId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the organization-scoped message search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedMessagesWithOrganization(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedMessagesWithOrganization(ar);
            }
        }

        /// <summary>
        /// The wider organization message search, covering messages exchanged with or referencing
        /// the organization, forwarded unchanged.
        /// </summary>
        public IAsyncResult BeginSearchMessagesExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("organizationId={0}; expression={1}", organizationId, searchString)))
            {
                return _service.BeginSearchMessagesExchangedWithOrReferencingOrganization(organizationId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the wider organization message search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchMessagesExchangedWithOrReferencingOrganization(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchMessagesExchangedWithOrReferencingOrganization(ar);
            }
        }

        /// <summary>
        /// Organization-scoped attachment search.
        /// </summary>
        public IAsyncResult BeginSearchExchangedAttachmentsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("organizationId={0}; expression={1}", organizationId, searchString)))
            {
                return _service.BeginSearchExchangedAttachmentsWithOrganization(organizationId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the organization-scoped attachment search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithOrganization(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedAttachmentsWithOrganization(ar);
            }
        }

        /// <summary>
        /// Organization-scoped conversation search.
        /// </summary>
        public IAsyncResult BeginSearchExchangedConversationsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("organizationId={0}; expression={1}", organizationId, searchString)))
            {
                return _service.BeginSearchExchangedConversationsWithOrganization(organizationId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the organization-scoped conversation search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchExchangedConversationsWithOrganization(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchExchangedConversationsWithOrganization(ar);
            }
        }

        /// <summary>
        /// The wider conversation search for an organization.
        /// </summary>
        public IAsyncResult BeginSearchConversationsExchangedWithOrReferencingOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("organizationId={0}; expression={1}", organizationId, searchString)))
            {
                return _service.BeginSearchConversationsExchangedWithOrReferencingOrganization(organizationId, searchString, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the wider organization conversation search.
        /// </summary>
        public IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingOrganization(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSearchConversationsExchangedWithOrReferencingOrganization(ar);
            }
        }

        /// <summary>
        /// Starts the related-conversations query, recording only the source conversation identity.
        /// </summary>
        public IAsyncResult BeginQueryConversationsRelatedToConversation(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("conversationId={0}", conversationId)))
            {
                return _service.BeginQueryConversationsRelatedToConversation(conversationId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the related-conversations query.
        /// </summary>
        public IPagingEnumerable<INode> EndQueryConversationsRelatedToConversation(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndQueryConversationsRelatedToConversation(ar);
            }
        }

        /// <summary>
        /// Starts the related-messages query for one source message.
        /// </summary>
        public IAsyncResult BeginQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("messageId={0}", messageId)))
            {
                return _service.BeginQueryMessagesRelatedToMessage(messageId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the related-messages query.
        /// </summary>
        public IPagingEnumerable<INode> EndQueryMessagesRelatedToMessage(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndQueryMessagesRelatedToMessage(ar);
            }
        }

        /// <summary>
        /// Accepts a sequence of identities rather than one. The scope is created with no text, so
        /// the ids are forwarded to the inner call but never described in the scope.
        /// </summary>
        public IAsyncResult BeginQueryMessagesRelatedToEntities(IEnumerable<Identity> entityIds, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            // The entityIds sequence is handed on as the same reference. This wrapper never
            // enumerates it.
            using (LogMethodInfoScope.Create())
            {
                return _service.BeginQueryMessagesRelatedToEntities(entityIds, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the multi-entity related-messages query.
        /// </summary>
        public IPagingEnumerable<INode> EndQueryMessagesRelatedToEntities(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndQueryMessagesRelatedToEntities(ar);
            }
        }

        /// <summary>
        /// Takes paging and ordering but no filters. Both are forwarded, with only nodeId in the
        /// text.
        /// </summary>
        public IAsyncResult BeginTryGetExtendedInformation(Identity nodeId, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create(String.Format("nodeId={0}", nodeId)))
            {
                return _service.BeginTryGetExtendedInformation(nodeId, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the extended information request. The bool and node both come from the inner End
        /// call.
        /// </summary>
        public bool EndTryGetExtendedInformation(IAsyncResult ar, out INode node)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndTryGetExtendedInformation(ar, out node);
            }
        }

        public IAsyncResult BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            // This group builds the scope with the constructor rather than Create. The resulting
            // object is still disposed when the using block exits.
            using (new LogMethodInfoScope(String.Format("messageId={0}", messageId)))
            {
                return _service.BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(messageId, filters, pagingSettings, orderBySettings, callback, state);
            }
        }

        /// <summary>
        /// Ends the combined query started above, and forwards ar like every other End method.
        /// </summary>
        public IPagingEnumerable<INode> EndGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(IAsyncResult ar)
        {
            using (new LogMethodInfoScope())
            {
                return _service.EndGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(ar);
            }
        }

        /// <summary>
        /// Returns nothing itself. Both strings are assigned by the inner call and reach the caller
        /// through the out parameters. The relevance, flag and both identities are forwarded but
        /// not put into any scope text.
        /// </summary>
        public void DumpMessagesRelatedToMessageDetails(double relevance, bool flag, Identity sourceMessageId, Identity relatedMessageId, out String prettyOutput, out String fileOutput)
        {
            using (new LogMethodInfoScope())
            {
                _service.DumpMessagesRelatedToMessageDetails(relevance, flag, sourceMessageId, relatedMessageId, out prettyOutput, out fileOutput);
            }
        }

        /// <summary>
        /// Returns whatever filter object the inner service builds. IFilter is the element type the
        /// Begin methods accept in their filters sequence.
        /// </summary>
        public IFilter CreateExchangedFlagsFilter(ExchangedFlags flags)
        {
            using (new LogMethodInfoScope())
            {
                return _service.CreateExchangedFlagsFilter(flags);
            }
        }

        /// <summary>
        /// The threshold is passed through without range checks. Any limits on it are enforced only
        /// by the inner service.
        /// </summary>
        public IFilter CreateFeedbackFilter(double feedbackThreshold)
        {
            using (new LogMethodInfoScope())
            {
                return _service.CreateFeedbackFilter(feedbackThreshold);
            }
        }

        /// <summary>
        /// Builds a filter tied to one conversation identity. The identity is forwarded but, unlike
        /// in the query methods, not written into any scope text.
        /// </summary>
        public IFilter CreateMessageNotInConversationFilter(Identity conversationId)
        {
            using (new LogMethodInfoScope())
            {
                return _service.CreateMessageNotInConversationFilter(conversationId);
            }
        }

        #endregion
    }
}
