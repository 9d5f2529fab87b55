/*
 * Drives the Outlook side bar. It turns selecting a mail, opening or hovering an item, and typing
 * a search into view activations and batches of asynchronous query requests, then sends each
 * result back to the panel that asked for it. Most queries are wrapped in an AsyncQueryState
 * holding an item id, node kind, relation kind, results target and search text.
 * HandleAsynchronousRequest records the state in a locked pending list, and the matching callback
 * passes the returned nodes to HandleAsynchronousResult. That method drops cancelled results and
 * uses GetViewForQueryState to deliver data only while the target panel still shows the same item
 * or search. ActivateView cancels all pending requests, so results for a page the user has left
 * never reach the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Priberex.Merced;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Ui.Notifications;
using Priberex.Reporting;
using Priberex.Threading;
using Priberex.Merced.UpdateService.Client.Model;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public partial class OutlookSideBarController : ISearchBarController, IDisposable
    {
        /// <summary>
        /// Names where a query's results should land. GetViewForQueryState maps each value to a
        /// concrete panel and decides whether that panel still wants the data.
        /// GetResultsTargetForUserControl derives a value by walking a control's parent chain.
        /// </summary>
        public enum ResultsTarget
        {
            /// <summary>
            /// The expanded panel's active view. Results are delivered only while that view's
            /// current node id string equals the request's item id.
            /// </summary>
            View = 0,
            /// <summary>
            /// One of the two popup preview bars, chosen per request by comparing item ids with the
            /// first bar.
            /// </summary>
            Preview = 1,
            /// <summary>
            /// The dashboard panel. It accepts results only while it is the active view, with no
            /// item id check.
            /// </summary>
            Dashboard = 2,
            /// <summary>
            /// The search results panel. It accepts results only while it is active and its
            /// criteria still equal the request's search text.
            /// </summary>
            Search = 3,
            /// <summary>
            /// The search pad. It accepts every result, with no id or criteria check.
            /// </summary>
            SearchPad = 4
        }

        #region SearchExchanged

        /// <summary>
        /// Passes a null base node, which makes the main overload take the unscoped search path for
        /// the given kind.
        /// </summary>
        public void SearchExchanged(string searchString, NodeKind nodeKind,
            ResultsTarget target)
        {
            SearchExchanged(searchString, null, nodeKind, target);
        }

        /// <summary>
        /// Overload for callers that only hold the control that will show the results. The target
        /// is derived from that control's position in the control tree.
        /// </summary>
        public void SearchExchanged(string searchString, INode baseNode, NodeKind nodeKind,
            Control targetControl)
        {
            // Falls back to ResultsTarget.View when no ancestor is a search, dashboard, preview or
            // view panel, including when targetControl is null.
            ResultsTarget target = GetResultsTargetForUserControl(targetControl);
            SearchExchanged(searchString, baseNode, nodeKind, target);
        }

        /// <summary>
        /// Dispatches on the base node. A null node means an unscoped search, and a person or
        /// organization node scopes the search to that node's id. A base node of any other kind
        /// matches no branch, so no request is registered and nothing reaches any view.
        /// </summary>
        public void SearchExchanged(string searchString, INode baseNode, NodeKind nodeKind,
            ResultsTarget target)
        {
            if (baseNode == null)
            {
                SearchExchangedInternal(searchString, nodeKind, target);
            }
            else if (baseNode.Kind == NodeKind.Person)
            {
                SearchExchangedWithPersonInternal(searchString, baseNode.Id, nodeKind, target);
            }
            else if (baseNode.Kind == NodeKind.Organization)
            {
                SearchExchangedWithOrganizationInternal(searchString, baseNode.Id, nodeKind, target);
            }
        }

        /// <summary>
        /// Picks the query-service entry point by node kind. Kinds without a dedicated call,
        /// including numeric kind values, fall to the generic entity search, which passes the kind
        /// through to the service.
        /// </summary>
        private void SearchExchangedInternal(string searchString, NodeKind nodeKind, ResultsTarget target)
        {
            switch (nodeKind)
            {
                case NodeKind.Person:
                    BeginSearchExchangedPersons(searchString, target);
                    break;
                case NodeKind.EmailMessage:
                    BeginSearchExchangedMessages(searchString, target);
                    break;
                case NodeKind.EmailConversation:
                    BeginSearchExchangedConversations(searchString, target);
                    break;
                case NodeKind.EmailAttachment:
                    BeginSearchExchangedAttachments(searchString, target);
                    break;
                default:
                    // The node kind goes to the query service as a filter and is also stored in
                    // the state, so the view's NodeEnumerator reports the same kind.
                    BeginSearchExchangedEntities(searchString, nodeKind, target);
                    break;
            }
        }

        /// <summary>
        /// Person-scoped dispatch. Unlike the unscoped switch there is no default branch, so a kind
        /// outside the listed cases starts no request and leaves the target view without data.
        /// </summary>
        private void SearchExchangedWithPersonInternal(string searchString, Identity personId, NodeKind nodeKind,
            ResultsTarget target)
        {
            switch (nodeKind)
            {
                case NodeKind.Person:
                case NodeKind.Organization:
                // Numeric kinds that have no named member here share the generic
                // entity-with-person query with Person and Organization.
                case (NodeKind)4:
                case (NodeKind)16:
                    BeginSearchExchangedEntitiesWithPerson(searchString, personId, nodeKind, target);
                    break;
                case NodeKind.EmailMessage:
                    BeginSearchMessagesExchangedWithPerson(searchString, personId, target);
                    break;
                case NodeKind.EmailConversation:
                    BeginSearchConversationsExchangedWithPerson(searchString, personId, target);
                    break;
                case NodeKind.EmailAttachment:
                    BeginSearchAttachmentsExchangedWithPerson(searchString, personId, target);
                    break;
            }
        }

        /// <summary>
        /// Organization-scoped mirror of the person dispatch. It has the same kind cases and the
        /// same silent no-op for unlisted kinds, and calls the organization variants of the
        /// queries.
        /// </summary>
        private void SearchExchangedWithOrganizationInternal(string searchString, Identity organizationId,
            NodeKind nodeKind, ResultsTarget target)
        {
            switch (nodeKind)
            {
                case NodeKind.Person:
                case NodeKind.Organization:
                case (NodeKind)4:
                case (NodeKind)16:
                    BeginSearchExchangedEntitiesWithOrganization(searchString, organizationId, nodeKind, target);
                    break;
                case NodeKind.EmailMessage:
                    BeginSearchMessagesExchangedWithOrganization(searchString, organizationId, target);
                    break;
                case NodeKind.EmailConversation:
                    BeginSearchConversationsExchangedWithOrganization(searchString, organizationId, target);
                    break;
                case NodeKind.EmailAttachment:
                    BeginSearchAttachmentsExchangedWithOrganization(searchString, organizationId, target);
                    break;
            }
        }

        /// <summary>
        /// Every Begin* search here follows one pattern. It builds an AsyncQueryState, attaches a
        /// page handler that asks for FirstPage and an all-data handler that asks for
        /// PagingSettings.Unlimited, then registers the state. The handlers are only stored, so no
        /// query is started by this method itself. HandleAsynchronousRequest then hands the state
        /// to the matching view's PreInitializeData.
        /// </summary>
        private void BeginSearchExchangedAttachments(string searchString, ResultsTarget target)
        {
            // The item id is empty because an unscoped search is not tied to one node. Search and
            // Dashboard targets do not compare ids, and RequestSearchResults and
            // RequestDashboardContent use exactly those targets.
            var state = new AsyncQueryState(string.Empty, NodeKind.EmailAttachment, RelationKind.Direct, target,
                                            searchString);
            // The handler uses the search text it is called with, not the searchString captured
            // here. It passes this same state as the async state, so the callback can recover it
            // from IAsyncResult.AsyncState.
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedAttachments(
                                        search, filters, FirstPage, settings,
                                        SearchExchangedAttachmentsCallback, state);
            // Same query without a paging limit, for when the whole result set is wanted.
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedAttachments(
                                       search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedAttachmentsCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Ends the call on whatever thread the service completes on. An exception thrown by the
        /// End call is not caught here and leaves the state in the pending list.
        /// </summary>
        private void SearchExchangedAttachmentsCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result = Context.QueryService.EndSearchExchangedAttachments(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Unscoped message search. Results are tagged EmailMessage with a direct relation, so the
        /// receiving view reads them as a plain message list.
        /// </summary>
        private void BeginSearchExchangedMessages(string searchString, ResultsTarget target)
        {
            var state = new AsyncQueryState(string.Empty, NodeKind.EmailMessage, RelationKind.Direct, target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedMessages(
                                        search, filters, FirstPage, settings,
                                        SearchExchangedMessagesCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedMessages(
                                       search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedMessagesCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Routes the finished message search through the shared result path, which does the
        /// cancellation check and picks the view.
        /// </summary>
        private void SearchExchangedMessagesCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result = Context.QueryService.EndSearchExchangedMessages(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Unscoped conversation search, built the same way as the message search but with
        /// conversation queries and the EmailConversation kind.
        /// </summary>
        private void BeginSearchExchangedConversations(string searchString, ResultsTarget target)
        {
            var state = new AsyncQueryState(string.Empty, NodeKind.EmailConversation, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedConversations(
                                        search, filters, FirstPage, settings,
                                        SearchExchangedConversationsCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedConversations(
                                       search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedConversationsCallback, state);
            HandleAsynchronousRequest(state);
        }

        private void SearchExchangedConversationsCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result = Context.QueryService.EndSearchExchangedConversations(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Unscoped person search. The state records NodeKind.Person, so the view can tell these
        /// results apart from other kinds that go to the same target.
        /// </summary>
        private void BeginSearchExchangedPersons(string searchString, ResultsTarget target)
        {
            var state = new AsyncQueryState(string.Empty, NodeKind.Person, RelationKind.Direct, target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedPersons(
                                        search, filters, FirstPage, settings,
                                        SearchExchangedPersonsCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedPersons(
                                       search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedPersonsCallback, state);
            HandleAsynchronousRequest(state);
        }

        private void SearchExchangedPersonsCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result = Context.QueryService.EndSearchExchangedPersons(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Generic entity search. nodeKind is captured by both lambdas and also passed to the
        /// service, so one method covers any kind, including the numeric kind values used
        /// elsewhere.
        /// </summary>
        private void BeginSearchExchangedEntities(string searchString, NodeKind nodeKind, ResultsTarget target)
        {
            var state = new AsyncQueryState(string.Empty, nodeKind, RelationKind.Direct, target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedEntities(
                                        nodeKind, search, filters, FirstPage, settings,
                                        SearchExchangedEntitiesCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedEntities(
                                       nodeKind, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedEntitiesCallback, state);
            HandleAsynchronousRequest(state);
        }

        private void SearchExchangedEntitiesCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result = Context.QueryService.EndSearchExchangedEntities(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// The RSS search uses FeedUtilities on the thread pool instead of the query service, and
        /// it has no page or all-data handler. It is keyed by the item's id, so the result lands on
        /// whichever view shows that item.
        /// </summary>
        private void BeginSearchRssFeeds(string rssSearchString, Identity id, ResultsTarget target)
        {
            // The state's search criteria is empty and its relation is Related, even though
            // rssSearchString drives the actual feed search.
            var state = new AsyncQueryState(id.ToString(), NodeKind.NewsMessage, RelationKind.Related, target, string.Empty);
            // Registered before the worker is queued, so the pending entry and the view's
            // pre-initialization exist before the callback can run AsyncRequestComplete.
            HandleAsynchronousRequest(state);
            // Bundles the search text, id, target and async state into one object, because the
            // queued worker takes a single argument.
            var rssFeedRequestState = new RssFeedRequestState
                {
                    RssSearchString = rssSearchString,
                    Id = id,
                    Target = target,
                    AsyncState = state
                };
            ThreadPoolEx.QueueItem<RssFeedRequestState>(BeginSearchRssFeedsInternal, rssFeedRequestState);
        }

        /// <summary>
        /// Runs on a pool thread. Only the search text and the AsyncQueryState are passed on, and
        /// the state becomes the async state of the feed call, so SearchRssFeedsCallback can route
        /// the feed nodes like any query-service result.
        /// </summary>
        private void BeginSearchRssFeedsInternal(object state)
        {
            RssFeedRequestState rssFeedRequestState = state as RssFeedRequestState;

            string rssSearchString = rssFeedRequestState.RssSearchString;
            Identity id = rssFeedRequestState.Id;
            ResultsTarget target = rssFeedRequestState.Target;
            AsyncQueryState asyncState = rssFeedRequestState.AsyncState;

            Priberex.Merced.Outlook.Utilities.FeedUtilities.BeginSearchRssFeeds(
                rssSearchString, SearchRssFeedsCallback, asyncState);
        }

        /// <summary>
        /// Ends the feed search and delivers the nodes through the same cancellation check and view
        /// matching as the query-service results.
        /// </summary>
        private void SearchRssFeedsCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result = Priberex.Merced.Outlook.Utilities.FeedUtilities.EndSearchRss(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Organization-scoped attachment search. The state is keyed by the organization id, so
        /// with a View target the results arrive only while the active view still shows that
        /// organization.
        /// </summary>
        private void BeginSearchAttachmentsExchangedWithOrganization(string searchString, Identity organizationId,
            ResultsTarget target)
        {
            var state = new AsyncQueryState(organizationId.ToString(), NodeKind.EmailAttachment, RelationKind.Direct, target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedAttachmentsWithOrganization(
                                        organizationId, search, filters, FirstPage, settings,
                                        SearchExchangedAttachmentsWithOrganizationCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedAttachmentsWithOrganization(
                                       organizationId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedAttachmentsWithOrganizationCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the organization attachment search. The organization id check happens later,
        /// in GetViewForQueryState.
        /// </summary>
        private void SearchExchangedAttachmentsWithOrganizationCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedAttachmentsWithOrganization(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Messages exchanged with one organization. RequestOrganizationInfo does not call this,
        /// and SearchExchangedWithOrganizationInternal reaches it for EmailMessage.
        /// </summary>
        private void BeginSearchMessagesExchangedWithOrganization(string searchString, Identity organizationId, ResultsTarget target)
        {
            var state = new AsyncQueryState(organizationId.ToString(), NodeKind.EmailMessage, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedMessagesWithOrganization(
                                        organizationId, search, filters, FirstPage, settings,
                                        SearchExchangedMessagesWithOrganizationCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedMessagesWithOrganization(
                                       organizationId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedMessagesWithOrganizationCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the organization message search and forwards the nodes unchanged.
        /// </summary>
        private void SearchExchangedMessagesWithOrganizationCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedMessagesWithOrganization(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Messages exchanged with or referencing the organization. The constructor arguments are
        /// identical to the plain organization message search, so only the handlers differ.
        /// </summary>
        private void BeginSearchMessagesExchangedWithOrReferencingOrganization(string searchString,
            Identity organizationId, ResultsTarget target)
        {
            var state = new AsyncQueryState(organizationId.ToString(), NodeKind.EmailMessage, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchMessagesExchangedWithOrReferencingOrganization(
                                        organizationId, search, filters, FirstPage, settings,
                                        SearchMessagesExchangedWithOrReferencingOrganizationCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchMessagesExchangedWithOrReferencingOrganization(
                                       organizationId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchMessagesExchangedWithOrReferencingOrganizationCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the with-or-referencing organization message search.
        /// </summary>
        private void SearchMessagesExchangedWithOrReferencingOrganizationCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchMessagesExchangedWithOrReferencingOrganization(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Conversations with one organization. RequestOrganizationInfo and
        /// SearchExchangedWithOrganizationInternal both start this with an empty search string.
        /// </summary>
        private void BeginSearchConversationsExchangedWithOrganization(string searchString, Identity organizationId, ResultsTarget target)
        {
            var state = new AsyncQueryState(organizationId.ToString(), NodeKind.EmailConversation, RelationKind.Direct,
                                            target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedConversationsWithOrganization(
                                        organizationId, search, filters, FirstPage, settings,
                                        SearchExchangedConversationsWithOrganizationCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedConversationsWithOrganization(
                                       organizationId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedConversationsWithOrganizationCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the organization conversation search.
        /// </summary>
        private void SearchExchangedConversationsWithOrganizationCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedConversationsWithOrganization(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Conversation counterpart of the with-or-referencing organization message search, with
        /// the same state shape as the plain conversation variant.
        /// </summary>
        private void BeginSearchConversationsExchangedWithOrReferencingOrganization(string searchString, Identity organizationId, ResultsTarget target)
        {
            var state = new AsyncQueryState(organizationId.ToString(), NodeKind.EmailConversation, RelationKind.Direct,
                                            target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchConversationsExchangedWithOrReferencingOrganization(
                                        organizationId, search, filters, FirstPage, settings,
                                        SearchConversationsExchangedWithOrReferencingOrganizationCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.
                                       BeginSearchConversationsExchangedWithOrReferencingOrganization(
                                       organizationId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchConversationsExchangedWithOrReferencingOrganizationCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the with-or-referencing organization conversation search.
        /// </summary>
        private void SearchConversationsExchangedWithOrReferencingOrganizationCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchConversationsExchangedWithOrReferencingOrganization(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Generic entity search scoped to an organization. Both the organization id and the kind
        /// are captured, so each call covers exactly one kind value.
        /// </summary>
        private void BeginSearchExchangedEntitiesWithOrganization(string searchString, Identity organizationId, NodeKind nodeKind, ResultsTarget target)
        {
            var state = new AsyncQueryState(organizationId.ToString(), nodeKind, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedEntitiesWithOrganization(
                                        organizationId, nodeKind, search, filters, FirstPage, settings,
                                        SearchExchangedEntitiesWithOrganizationCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedEntitiesWithOrganization(
                                       organizationId, nodeKind, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedEntitiesWithOrganizationCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the organization-scoped entity search.
        /// </summary>
        private void SearchExchangedEntitiesWithOrganizationCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedEntitiesWithOrganization(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Person-scoped attachment search, keyed by the person id. RequestPersonInfo and
        /// ShowPersonPreviewImpl start it with an empty search string.
        /// </summary>
        private void BeginSearchAttachmentsExchangedWithPerson(string searchString, Identity personId, ResultsTarget target)
        {
            var state = new AsyncQueryState(personId.ToString(), NodeKind.EmailAttachment, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedAttachmentsWithPerson(
                                        personId, search, filters, FirstPage, settings,
                                        SearchExchangedAttachmentsWithPersonCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedAttachmentsWithPerson(
                                       personId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedAttachmentsWithPersonCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the person attachment search.
        /// </summary>
        private void SearchExchangedAttachmentsWithPersonCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedAttachmentsWithPerson(ar);
            HandleAsynchronousResult(result, ar);
        }
        
        /// <summary>
        /// Messages exchanged with one person. SearchExchangedWithPersonInternal reaches it for
        /// EmailMessage, while RequestPersonInfo uses BeginGetEntityMessages instead.
        /// </summary>
        private void BeginSearchMessagesExchangedWithPerson(string searchString, Identity personId, ResultsTarget target)
        {
            var state = new AsyncQueryState(personId.ToString(), NodeKind.EmailMessage, RelationKind.Direct, target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedMessagesWithPerson(
                                        personId, search, filters, FirstPage, settings,
                                        SearchExchangedMessagesWithPersonCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedMessagesWithPerson(
                                       personId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedMessagesWithPersonCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the person message search.
        /// </summary>
        private void SearchExchangedMessagesWithPersonCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedMessagesWithPerson(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Messages exchanged with or referencing a person. The constructor arguments match the
        /// plain person message search, and only the service call differs.
        /// </summary>
        private void BeginSearchMessagesExchangedWithOrReferencingPerson(string searchString,
            Identity personId, ResultsTarget target)
        {
            var state = new AsyncQueryState(personId.ToString(), NodeKind.EmailMessage, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchMessagesExchangedWithOrReferencingPerson(
                                        personId, search, filters, FirstPage, settings,
                                        SearchMessagesExchangedWithOrReferencingPersonCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchMessagesExchangedWithOrReferencingPerson(
                                       personId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchMessagesExchangedWithOrReferencingPersonCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the with-or-referencing person message search.
        /// </summary>
        private void SearchMessagesExchangedWithOrReferencingPersonCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchMessagesExchangedWithOrReferencingPerson(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Conversations with one person. It is keyed by the person id, so results go to the
        /// person's view or preview only while it still shows that person.
        /// </summary>
        private void BeginSearchConversationsExchangedWithPerson(string searchString, Identity personId, ResultsTarget target)
        {
            var state = new AsyncQueryState(personId.ToString(), NodeKind.EmailConversation, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedConversationsWithPerson(
                                        personId, search, filters, FirstPage, settings,
                                        SearchExchangedConversationsWithPersonCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedConversationsWithPerson(
                                       personId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedConversationsWithPersonCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the person conversation search.
        /// </summary>
        private void SearchExchangedConversationsWithPersonCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedConversationsWithPerson(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Conversation counterpart of the with-or-referencing person message search.
        /// </summary>
        private void BeginSearchConversationsExchangedWithOrReferencingPerson(string searchString, Identity personId, ResultsTarget target)
        {
            var state = new AsyncQueryState(personId.ToString(), NodeKind.EmailConversation, RelationKind.Direct, target,
                                            searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchConversationsExchangedWithOrReferencingPerson(
                                        personId, search, filters, FirstPage, settings,
                                        SearchConversationsExchangedWithOrReferencingPersonCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchConversationsExchangedWithOrReferencingPerson(
                                       personId, search, filters, PagingSettings.Unlimited, settings,
                                       SearchConversationsExchangedWithOrReferencingPersonCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the with-or-referencing person conversation search.
        /// </summary>
        private void SearchConversationsExchangedWithOrReferencingPersonCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchConversationsExchangedWithOrReferencingPerson(ar);
            HandleAsynchronousResult(result, ar);
        }

        /// <summary>
        /// Generic entity search scoped to a person. RequestPersonInfo and ShowPersonPreviewImpl
        /// call it with a numeric kind value and an empty search string.
        /// </summary>
        private void BeginSearchExchangedEntitiesWithPerson(string searchString, Identity personId, NodeKind nodeKind, ResultsTarget target)
        {
            var state = new AsyncQueryState(personId.ToString(), nodeKind, RelationKind.Direct, target, searchString);
            state.PageDataHandler = (filters, settings, search) =>
                                    Context.QueryService.BeginSearchExchangedEntitiesWithPerson(
                                        personId, nodeKind, search, filters, FirstPage, settings,
                                        SearchExchangedEntitiesWithPersonCallback, state);
            state.AllDataHandler = (filters, settings, search) =>
                                   Context.QueryService.BeginSearchExchangedEntitiesWithPerson(
                                       personId, nodeKind, search, filters, PagingSettings.Unlimited, settings,
                                       SearchExchangedEntitiesWithPersonCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Completes the person-scoped entity search.
        /// </summary>
        private void SearchExchangedEntitiesWithPersonCallback(IAsyncResult ar)
        {
            IEnumerable<INode> result =
                Context.QueryService.EndSearchExchangedEntitiesWithPerson(ar);
            HandleAsynchronousResult(result, ar);
        }

        #endregion
        /// <summary>
        /// Raised by the SelectedEntryId setter on every assignment, including assigning the same
        /// value again.
        /// </summary>
        public event EventHandler SelectedEntryIdChanged;
        /// <summary>
        /// Raised by the CurrentEntryId setter, which the navigation methods call last after
        /// switching views.
        /// </summary>
        public event EventHandler CurrentEntryIdChanged;

        /// <summary>
        /// The panel this controller drives. Its Controller is set to this controller in the
        /// constructor.
        /// </summary>
        private SideBarPanel _panel;
        /// <summary>
        /// Created in the constructor with a back-reference to this controller, then disposed and
        /// nulled in Dispose. History therefore returns null after disposal.
        /// </summary>
        private ViewHistory _viewHistory;
        /// <summary>
        /// Set only at the very end of Dispose. Most entry points and callbacks check it before
        /// touching panels, so late async results after disposal are ignored.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// The dispatcher handler delegates are kept in fields, so UnSubscribeFromEvents removes
        /// exactly the delegate instances that SubscribeToEvents added.
        /// </summary>
        private EventDispatcher.UpdateAvailableHandler _updateAvailableHandler;
        private EventDispatcher.UpdateCompletedHandler _updateCompletedHandler;
        private EventDispatcher.MailItemIndexedHandler _mailIndexedHandler;
        private EventDispatcher.IndexerCommitedHandler _indexerCommitedHandler;
        private EventDispatcher.SidebarEnablingHandler _sidebarEnablingHandler;
        private EventDispatcher.FirstExperienceInitiatedHandler _firstExperienceInitiatedHandler;
        /// <summary>
        /// The update last offered to the user. OnUpdate and OnDownloadSetupFile clear it, so a
        /// second click on the same notification does nothing.
        /// </summary>
        private IUpdateInformation _updateInfo;

        /// <summary>
        /// Entry id of the message shown in the document view. The navigation methods set it to
        /// empty whenever a non-message page is activated.
        /// </summary>
        private string _currentEntryId = string.Empty;
        /// <summary>
        /// Entry id of the mail selected in Outlook, assigned by callers. NavigateToSelection,
        /// NavigateHomeMessage and the indexer callback read it.
        /// </summary>
        private string _selectedEntryId = string.Empty;

        /// <summary>
        /// Kind value requested for the search pad and the preview entity clouds.
        /// </summary>
        public static readonly NodeKind SearchPadNodeKinds = (NodeKind)8199;
        /// <summary>
        /// Delays hiding the popups so the pointer can travel onto them. It is started by
        /// HideItemPreview(false) and handled by OnHidePopupTimerEvent.
        /// </summary>
        private readonly Timer _hidePopupTimer = new Timer();
        /// <summary>
        /// Guards _pendingAsyncRequests. The list gets entries on the requesting thread and loses
        /// them in callbacks, which can run on thread-pool threads.
        /// </summary>
        private readonly object _asyncRequestsLock = new object();
        /// <summary>
        /// Every registered AsyncQueryState, kept until its result arrives or CancelAsyncRequests
        /// clears the list.
        /// </summary>
        private readonly List<AsyncQueryState> _pendingAsyncRequests = new List<AsyncQueryState>();

        /// <summary>
        /// Hide delay in milliseconds, applied to _hidePopupTimer.Interval.
        /// </summary>
        private const int HidePopupTimerInterval = 250;

        /// <summary>
        /// Kind value used for the extra entity requests made in debug mode.
        /// </summary>
        private const NodeKind MainItemsNodeKinds = (NodeKind)7;

        /// <summary>
        /// Kind value added to the dashboard requests.
        /// </summary>
        private const NodeKind ExtraItemsNodeKinds = (NodeKind)472896;
        
        /// <summary>
        /// Kind value used for extra message-entity requests in debug mode.
        /// </summary>
        private const NodeKind MessageExtraItemsNodeKinds = (NodeKind)210496;

        /// <summary>
        /// Kind value passed to the entity request that RequestMessageInfo always issues.
        /// </summary>
        private const NodeKind MessageActionsNodeKinds = (NodeKind)262400;

        /// <summary>
        /// Shared by every page handler in this class. It is built from a page size of 50 and a
        /// threshold of 70.
        /// </summary>
        private static readonly PagingSettings FirstPage = new PagingSettings(50, 70);
        private const int PageSize = 50;
        private const int PageThreshold = 70;
        private const int ItemCountPage = 50;
        private const int ItemCountMaximumPage = 100;
        private const int ItemCountAll = -1;

        /// <summary>
        /// Hooks the controller into the panel and subscribes to dispatcher events at once, so
        /// Dispose is needed to detach those subscriptions.
        /// </summary>
        public OutlookSideBarController(SideBarPanel panel)
        {
            _panel = panel;
            _viewHistory = new ViewHistory(this);
            _hidePopupTimer.Interval = HidePopupTimerInterval;
            // The timer tick goes through the same GenericUtilities wrapper as the dispatcher
            // handlers.
            _hidePopupTimer.Tick += GenericUtilities.EventHandler<object, EventArgs>(OnHidePopupTimerEvent).Invoke;
            panel.Controller = this;
            SubscribeToEvents();
        }

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes before disposing the history, so no dispatcher callback can reach a
        /// disposed history. The disposed flag is set last.
        /// </summary>
        public void Dispose()
        {
            UnSubscribeFromEvents();

            if (_viewHistory != null)
            {
                _viewHistory.Dispose();
                _viewHistory = null;
            }

            _disposed = true;
        }

        /// <summary>
        /// Checked by nearly every navigation, preview and event entry point before it touches any
        /// panel.
        /// </summary>
        private bool IsDisposed
        {
            get { return _disposed; }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Returns IntPtr.Zero here. It is virtual so a subclass can supply a real window handle.
        /// </summary>
        public virtual IntPtr GetWindowHandle()
        {
            return IntPtr.Zero;
        }

        #endregion

        /// <summary>
        /// Read from the static add-in context on every access, so the controller never keeps its
        /// own reference to it.
        /// </summary>
        public Priberex.Merced.Outlook.Core.ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        public ViewHistory History
        {
            get { return _viewHistory; }
        }

        public SideBarPanel SideBar
        {
            get { return _panel; }
        }

        /// <summary>
        /// The setter is protected, so only this class and subclasses move the current entry. It
        /// raises the change event even when the value is unchanged.
        /// </summary>
        public string CurrentEntryId
        {
            get { return _currentEntryId; }
            protected set
            {
                _currentEntryId = value;
                NotifyCurrentEntryIdChanged();
            }
        }

        /// <summary>
        /// Public setter that always notifies, even for an identical value, so subscribers may see
        /// repeated events.
        /// </summary>
        public string SelectedEntryId
        {
            get { return _selectedEntryId; }
            set 
            { 
                _selectedEntryId = value;
                NotifySelectedEntryIdChanged();
            }
        }

        /// <summary>
        /// Raises the event with a fresh EventArgs, only when at least one handler is attached.
        /// </summary>
        private void NotifyCurrentEntryIdChanged()
        {
            if (CurrentEntryIdChanged != null)
                CurrentEntryIdChanged(this, new EventArgs());
        }

        /// <summary>
        /// Raises SelectedEntryIdChanged with a fresh EventArgs, only when at least one handler is
        /// attached.
        /// </summary>
        private void NotifySelectedEntryIdChanged()
        {
            if (SelectedEntryIdChanged != null)
                SelectedEntryIdChanged(this, new EventArgs());
        }

        #region Event Handler Management

        /// <summary>
        /// Virtual so subclasses can add subscriptions. Each handler is stored in its field before
        /// it is attached, which is what lets UnSubscribeFromEvents remove it later.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            _updateAvailableHandler = GenericUtilities.EventHandler<IUpdateInformation>(OnUpdateAvailable).Invoke;
            _updateCompletedHandler = GenericUtilities.EventHandler<IUpdateInformation>(OnUpdateCompleted).Invoke;
            _mailIndexedHandler = GenericUtilities.EventHandler<LightMailItem>(OnMailItemIndexed).Invoke;
            _indexerCommitedHandler = GenericUtilities.EventHandler<IndexerCommitEventArgs>(OnIndexerCommited).Invoke;
            _sidebarEnablingHandler = GenericUtilities.EventHandler<bool>(OnSidebarEnabling).Invoke;
            _firstExperienceInitiatedHandler = GenericUtilities.EventHandler(OnFirstExperienceInitiated).Invoke;

            Context.EventDispatcher.UpdateAvailable += _updateAvailableHandler;
            Context.EventDispatcher.UpdateCompleted += _updateCompletedHandler;
            Context.EventDispatcher.MailItemIndexed += _mailIndexedHandler;
            Context.EventDispatcher.IndexerCommited += _indexerCommitedHandler;
            Context.EventDispatcher.SidebarEnabling += _sidebarEnablingHandler;
            Context.EventDispatcher.FirstExperienceInitiated += _firstExperienceInitiatedHandler;
        }

        /// <summary>
        /// Removes each stored delegate and then nulls the fields. A second call removes null
        /// delegates.
        /// </summary>
        protected virtual void UnSubscribeFromEvents()
        {
            Context.EventDispatcher.UpdateAvailable -= _updateAvailableHandler;
            Context.EventDispatcher.UpdateCompleted -= _updateCompletedHandler;
            Context.EventDispatcher.MailItemIndexed -= _mailIndexedHandler;
            Context.EventDispatcher.IndexerCommited -= _indexerCommitedHandler;
            Context.EventDispatcher.SidebarEnabling -= _sidebarEnablingHandler;
            Context.EventDispatcher.FirstExperienceInitiated -= _firstExperienceInitiatedHandler;

            _updateAvailableHandler = null;
            _updateCompletedHandler = null;
            _mailIndexedHandler = null;
            _indexerCommitedHandler = null;
            _sidebarEnablingHandler = null;
            _firstExperienceInitiatedHandler = null;
        }

        #endregion

        #region ISideBarController Members

        /// <summary>
        /// The control that hosts the side bar, which is the side bar panel itself.
        /// </summary>
        public Control Host
        {
            get { return SideBar; }
        }

        /// <summary>
        /// Pass-through to the side bar's expanded state. ExpandIfActivatedManually sets it to true
        /// on user-initiated navigation.
        /// </summary>
        public bool Expanded
        {
            get { return SideBar.Expanded; }
            set { SideBar.Expanded = value; }
        }

        #endregion

        /// <summary>
        /// Moves to the selected mail only while a placeholder page is showing (welcome,
        /// informative or not-indexed), so a user reading any other view is not pulled away. The
        /// check and the navigation both run inside UiUtilities.Invoke.
        /// </summary>
        protected void NavigateToSelectionIfNeeded()
        {
            if (!IsDisposed)
            {
                Action action = delegate
                                    {
                                        if (ActiveView == SideBar.ExpandedPanel.WelcomeView ||
                                            ActiveView == SideBar.ExpandedPanel.InformativeView ||
                                            ActiveView == SideBar.ExpandedPanel.NotIndexedView)
                                        {
                                            // Marked non-manual with the sync-finished source, so
                                            // ExpandIfActivatedManually leaves the side bar's
                                            // expanded state alone.
                                            ViewActivatedEventArgs arguments = new ViewActivatedEventArgs
                                                                                   {
                                                                                       Source = this,
                                                                                       SourceType =
                                                                                           EventSourceType.
                                                                                           OutlookSyncFinished,
                                                                                       ActivatedManually = false
                                                                                   };
                                            NavigateToSelection(arguments);
                                        }
                                    };

                UiUtilities.Invoke(action);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Queued to the thread pool, so the dispatcher's thread is not held while the node check
        /// runs.
        /// </summary>
        private void OnIndexerCommited(IndexerCommitEventArgs e)
        {
            ThreadPoolEx.QueueItem<IndexerCommitEventArgs>(OnIndexerCommitedImpl, e);
        }

        private void OnIndexerCommitedImpl(IndexerCommitEventArgs e)
        {
            // Reacts only when the committed batch contains the selected mail's node. An empty
            // SelectedEntryId short-circuits before Identity.FromString is reached.
            if (!string.IsNullOrEmpty(SelectedEntryId) &&
                e.HasNode(Identity.FromString(SelectedEntryId)))
            {
                if (!IsDisposed)
                {
                    NavigateToSelectionIfNeeded();
                }
            }
        }

        /// <summary>
        /// Compares the indexed mail with CurrentEntryId, the message being shown, rather than with
        /// SelectedEntryId. A null mail item is ignored.
        /// </summary>
        private void OnMailItemIndexed(LightMailItem mailItem)
        {
            if (mailItem != null && mailItem.EntryId == CurrentEntryId)
            {
                if (!IsDisposed)
                {
                    NavigateToSelectionIfNeeded();
                }
            }
        }

        /// <summary>
        /// Only enabling triggers navigation, and disabling does nothing here. The arguments are
        /// manual, so the side bar is expanded, and they carry the current ActiveView.
        /// </summary>
        private void OnSidebarEnabling(bool enable)
        {
            if (enable)
            {
                if (!IsDisposed)
                {
                    ViewActivatedEventArgs args = new ViewActivatedEventArgs
                        {
                            ActivatedManually = true,
                            Source = this,
                            SourceType = EventSourceType.SidebarInitialization,
                            View = ActiveView
                        };
                    NavigateToSelection(args);
                }
            }
        }

        /// <summary>
        /// Starts the first-launch experience inside UiUtilities.Invoke, unless the controller is
        /// disposed.
        /// </summary>
        private void OnFirstExperienceInitiated()
        {
            if (!IsDisposed)
            {
                Action action = delegate
                {
                    NavigateToFirstExperience();
                };
                UiUtilities.Invoke(action);
            }
        }
        #endregion

        #region Notifications

        /// <summary>
        /// Builds the Redemption mail and a MessageItem while a ComObjectScope keeps the COM object
        /// alive. Only the MessageItem is used inside the invoked delegate, which requests message
        /// info for the View target.
        /// </summary>
        private void RequestMessageInfoAsync(LightMailItem lightMailItem)
        {
            var mailItem = lightMailItem.CreateRdoMailItem();
            using (ComObjectScope.Create(mailItem))
            {
                var messageItem = MessageItem.CreateFromMailItem(mailItem);
                UiUtilities.Invoke(delegate
                    {
                        RequestMessageInfo(messageItem, ResultsTarget.View);
                    });
            }
        }

        #endregion Notifications

        /// <summary>
        /// Returns null here. It is virtual so a subclass can supply the mail currently selected in
        /// Outlook.
        /// </summary>
        public virtual Redemption.RDOMail GetSelectedMailItem()
        {
            return null;
        }

        /// <summary>
        /// Read from options on each access, so toggling the option affects the next Request*Info
        /// call.
        /// </summary>
        private bool EnableDebugUi
        {
            get { return Context.OptionsManager.EnableDebugUi; }
        }

        /// <summary>
        /// Id of the notification shown most recently. Each ShowNotification overwrites it, and
        /// RemoveNotification removes the notification it refers to.
        /// </summary>
        public int NotificationId { get; set; }

        #region Updates

        /// <summary>
        /// With silent updates on and an update that needs no manual installation, the update runs
        /// on the thread pool with no prompt. Otherwise the info is stored and a prompt is shown,
        /// or an 'unavailable' notice when the info is null.
        /// </summary>
        private void OnUpdateAvailable(IUpdateInformation updateInfo)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Action action = delegate
                                    {
                                        if (Context.OptionsManager.EnableSilentUpdates &&
                                            !UpdateManager.RequiresManualInstallation(updateInfo))
                                        {
                                            LogUtilities.LogMethodCheckPoint("Auto-updating...");
                                            ThreadPoolEx.QueueItem(Context.UpdateManager.Update);
                                        }
                                        else
                                        {
                                            _updateInfo = updateInfo;

                                            if (_updateInfo == null)
                                            {
                                                ShowUpdateUnavailable();
                                            }
                                            else
                                            {
                                                ShowUpdateAvailable();
                                            }
                                        }
                                    };
                UiUtilities.Invoke(action);
            }
        }

        /// <summary>
        /// Returns without showing anything when the user has postponed the prompt. Otherwise the
        /// OK button's text and handler depend on whether the update needs manual installation.
        /// </summary>
        private void ShowUpdateAvailable()
        {
            if (UpdateNotificationHasBeenDelayed())
                return;

            UpdateNotification notification = new UpdateNotification
                                                  {
                                                      NotificationText = Properties.Resources.SoftwareUpdatesUpdateAvailable,
                                                      OkButtonVisible = true,
                                                      CancelButtonVisible = true
                                                  };

            // Manual-install updates get a download button that opens the setup URL. All other
            // updates get an OK button that runs the updater.
            if (UpdateManager.RequiresManualInstallation(_updateInfo))
            {
                notification.OkButtonText = Properties.Resources.SoftwareUpdatesDownloadButtonText;
                notification.OnOkButtonClicked += GenericUtilities.EventHandler(OnDownloadSetupFile).Invoke;
            }
            else
            {
                notification.OkButtonText = Properties.Resources .SoftwareUpdatesOKButtonText;
                notification.OnOkButtonClicked += GenericUtilities.EventHandler(OnUpdate).Invoke;
            }

            // Cancel is wired in both cases, and declining turns updates off in options.
            notification.OnCancelButtonClicked += GenericUtilities.EventHandler(OnUpdateCancel).Invoke;

            ShowNotification(notification);
        }

        /// <summary>
        /// Looks in the notification panel's registry for an entry keyed by the UpdateNotification
        /// type name whose value parses to a date after today. Example: a stored date of tomorrow
        /// suppresses the prompt today, but a stored date equal to today does not, because the
        /// comparison is strictly greater than DateTime.Now.Date. An empty value is skipped, and a
        /// non-empty value that is not a date makes DateTime.Parse throw.
        /// </summary>
        private bool UpdateNotificationHasBeenDelayed()
        {
            return NotificationPanel.TheRegistry.Cast<KeyValuePair<string, string>>()
                .Any(kvp =>
                     kvp.Key == typeof(UpdateNotification).ToString() &&
                     kvp.Value != string.Empty &&
                     DateTime.Parse(kvp.Value) > DateTime.Now.Date);
        }

        /// <summary>
        /// Informational notice that no update is available, shown with the single-button layout.
        /// </summary>
        private void ShowUpdateUnavailable()
        {
            ShowNotification(Properties.Resources.SoftwareUpdatesUpdateUnavailable);
        }

        /// <summary>
        /// Informational layout: only the cancel button is visible, relabelled with the default OK
        /// text, and no click handler is attached here.
        /// </summary>
        private void ShowNotification(string notificationText)
        {
            UpdateNotification notification = new UpdateNotification
            {
                NotificationText = notificationText,
                CancelButtonText = Properties.Resources.NotificationPanelOkButtonTextDefault,
                CancelButtonVisible = true,
                OkButtonVisible = false
            };

            ShowNotification(notification);
        }

        /// <summary>
        /// Stores the panel's id for the new notification, so later removal targets it.
        /// </summary>
        private void ShowNotification(UpdateNotification notification)
        {
            NotificationId = SideBar.NotificationPanel.AddActiveNotification(notification);
        }

        /// <summary>
        /// The null check makes a repeated click a no-op, because the first click clears
        /// _updateInfo before removing the prompt and queuing the update.
        /// </summary>
        private void OnUpdate()
        {
            using (LogMethodCheckPointScope.Create())
            {
                Action action = delegate
                                    {
                                        if (_updateInfo == null)
                                            return;

                                        _updateInfo = null;

                                        RemoveNotification();
                                        ThreadPoolEx.QueueItem(Context.UpdateManager.Update);
                                    };
                UiUtilities.Invoke(action);
            }
        }

        /// <summary>
        /// Order matters. The URL is read before _updateInfo is cleared, and the instructions are
        /// shown after removal, which replaces NotificationId with the new notice's id.
        /// </summary>
        private void OnDownloadSetupFile()
        {
            using (LogMethodCheckPointScope.Create())
            {
                Action action = delegate
                                    {
                                        if (_updateInfo == null)
                                            return;

                                        RemoveNotification();

                                        WebUtilities.LaunchUrl(_updateInfo.SetupFileUrl.AbsoluteUri);
                                        _updateInfo = null;

                                        ShowNotification(Properties.Resources.SoftwareUpdatesMsiInstructions);
                                    };
                UiUtilities.Invoke(action);
            }
        }

        /// <summary>
        /// Turns updates off and removes the prompt, then queues a thread-pool item that shows a
        /// notice explaining how to turn them back on.
        /// </summary>
        private void OnUpdateCancel()
        {
            UiUtilities.Invoke(delegate
                                {
                                    Context.OptionsManager.EnableUpdates = false;
                                    RemoveNotification();
                                    ThreadPoolEx.QueueItem(delegate
                                                            {
                                                                ShowNotification(Properties.Resources.
                                                                    SoftwareUpdatesReenable);
                                                            });
                                });
        }

        /// <summary>
        /// Resets the button texts and visibility before removal. The lookup uses as, so the id
        /// must refer to an UpdateNotification for the following lines to work.
        /// </summary>
        private void RemoveNotification()
        {
            var notification = SideBar.NotificationPanel.GetNotification(NotificationId) as UpdateNotification;
            notification.OnOkButtonClicked -= OnUpdate;
            notification.OkButtonText = Properties.Resources.NotificationPanelOkButtonTextDefault;
            notification.OnCancelButtonClicked -= OnUpdateCancel;
            notification.CancelButtonText = Properties.Resources.NotificationPanelCancelButtonTextDefault;
            notification.CancelButtonVisible = false;
            SideBar.NotificationPanel.RemoveNotification(NotificationId);
        }

        /// <summary>
        /// Shows a completion notice, ignoring the update info passed in.
        /// </summary>
        private void OnUpdateCompleted(IUpdateInformation updateInfo)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Action action = delegate
                                    {
                                        ShowNotification(Properties.Resources.SoftwareUpdatesUpdated);
                                    };
                UiUtilities.Invoke(action);
            }
        }

        #endregion Updates

        #region Request Async Data

        /// <summary>
        /// Fans out the message page's queries: participants, related and conversation messages,
        /// conversation attachments and two entity sets, plus two more entity sets in debug mode.
        /// Each is its own pending request keyed by the message id, so all of them reach the view
        /// only while it still shows that message.
        /// </summary>
        public void RequestMessageInfo(MessageItem messageItem, ResultsTarget target)
        {
            if (messageItem == null) return;

            bool debugMode = Context.OptionsManager.EnableDebugUi;

            // The string form of the node id is the key that GetViewForQueryState later compares
            // with the view's current node.
            string messageId = messageItem.Node.Id.ToString();
            // Used only by the two conversation-based requests. An empty value makes the
            // related-messages request skip itself through its own guard.
            string conversationId = messageItem.ConversationId;
            BeginGetMessageParticipants(messageId, target);
            BeginQueryMessagesRelatedToMessageAndGetMessageConversationMessages(messageId, conversationId, target);
            BeginGetMessageConversationAttachments(messageId, conversationId, target);
            BeginGetMessageEntities(messageId, MessageActionsNodeKinds, target);
            BeginGetMessageEntities(messageId, (NodeKind)16, target);

            if (debugMode)
            {
                BeginGetMessageEntities(messageId, MainItemsNodeKinds, target);
                BeginGetMessageEntities(messageId, MessageExtraItemsNodeKinds, target);
            }
        }

        /// <summary>
        /// Topic page: the topic's messages, related entities in debug mode (a call that registers
        /// nothing) and RSS items searched by the topic's display name.
        /// </summary>
        public void RequestTopicInfo(Item item, ResultsTarget target)
        {
            if (item != null && item.Node != null)
            {
                string entityId = item.Node.Id.ToString();
                BeginGetEntityMessages(entityId, target);

                if (EnableDebugUi)
                {
                    BeginQueryEntitiesRelatedToEntity(entityId, MainItemsNodeKinds, target);
                }

                BeginSearchRssFeeds(item.Name, item.Node.Id, target);
            }
        }

        /// <summary>
        /// Conversation page: messages, participants, attachments, an entity set, related
        /// conversations and, in debug mode, the main entity kinds. All are keyed by the
        /// conversation id.
        /// </summary>
        public void RequestConversationInfo(Item item, ResultsTarget target)
        {
            if (item != null && item.Node != null)
            {
                string itemId = item.Node.Id.ToString();
                BeginGetConversationMessages(itemId, target);
                BeginGetConversationParticipants(itemId, target);
                BeginGetConversationAttachments(itemId, target);
                BeginGetConversationEntities(itemId, (NodeKind)16, target);

                if (Context.OptionsManager.EnableDebugUi)
                {
                    BeginGetConversationEntities(itemId, MainItemsNodeKinds, target);
                }
                BeginQueryConversationsRelatedToConversation(itemId, target);
            }
        }

        /// <summary>
        /// Organization page: messages, people, attachments, conversations and RSS items. The two
        /// organization searches pass an empty search string, so they are not narrowed by text.
        /// </summary>
        public void RequestOrganizationInfo(Item item, ResultsTarget target)
        {
            if (item != null && item.Node != null)
            {
                string itemId = item.Node.Id.ToString();
                BeginGetEntityMessages(itemId, target);

                if (EnableDebugUi)
                {
                    BeginQueryEntitiesRelatedToEntity(itemId, MainItemsNodeKinds, target);
                }

                BeginGetOrganizationPeople(itemId, target);
                BeginSearchAttachmentsExchangedWithOrganization(string.Empty, item.Node.Id, target);
                BeginSearchConversationsExchangedWithOrganization(string.Empty, item.Node.Id, target);
                BeginSearchRssFeeds(item.Name, item.Node.Id, target);
            }
        }

        /// <summary>
        /// Requires a PersonItem, and returns silently for other items. The entity-messages request
        /// always targets View whatever target is passed, so it fills a preview only if the
        /// expanded view shows the same person.
        /// </summary>
        public void RequestPersonInfo(Item item, ResultsTarget target)
        {
            if (item != null && item.Node != null && item is PersonItem)
            {
                PersonItem personItem = item as PersonItem;
                string itemId = item.Node.Id.ToString();

                BeginSearchExchangedEntitiesWithPerson(string.Empty, item.Node.Id, (NodeKind)16, target);
                BeginSearchAttachmentsExchangedWithPerson(string.Empty, item.Node.Id, target);
                // RSS items are searched with a term that FeedUtilities builds from the person
                // item.
                BeginSearchRssFeeds(FeedUtilities.GetPersonSearchTerm(personItem), item.Node.Id, target);
                BeginGetEntityMessages(itemId, ResultsTarget.View);

                if (EnableDebugUi)
                {
                    BeginQueryEntitiesRelatedToEntity(itemId, MainItemsNodeKinds, target);
                }
                BeginSearchConversationsExchangedWithPerson(string.Empty, item.Node.Id, target);

                // Appointments are looked up on the thread pool by the person's e-mail address,
                // not by node id.
                BeginGetAppointmentsWithPerson(itemId, personItem.Address, target);
            }
        }

        /// <summary>
        /// Messages containing the attachment, plus its variants when the option is on.
        /// </summary>
        public void RequestAttachmentInfo(Item item, ResultsTarget target)
        {
            if (item != null && item.Node != null)
            {
                string attachmentId = item.Node.Id.ToString();
                BeginGetAttachmentMessages(attachmentId, target);
                if (Context.OptionsManager.EnableAttachmentVariants)
                {
                    BeginGetAttachmentVariants(attachmentId, target);
                }
            }
        }

        /// <summary>
        /// Variants only. SearchAttachment passes this as the info request after activating the
        /// variants view.
        /// </summary>
        public void RequestRelatedAttachmentsInfo(Item item, ResultsTarget target)
        {
            if (item != null && item.Node != null)
            {
                string attachmentId = item.Node.Id.ToString();
                BeginGetAttachmentVariants(attachmentId, target);
            }
        }
        /// <summary>
        /// Only for message items. The conversation messages go to the expanded view, and an entity
        /// set for a numeric kind value goes to the search pad, which accepts every result.
        /// </summary>
        public void RequestRelatedMessagesInfo(Item item)
        {
            if (item != null && item.Node != null && item is MessageItem)
            {
                BeginGetMessageConversationMessages(item.Node.Id.ToString(), ResultsTarget.View);
                BeginGetMessageEntities(item.Node.Id.ToString(), (NodeKind)16777215, ResultsTarget.SearchPad);
            }
        }

        /// <summary>
        /// One Search-targeted request per kind, with attachments only when attachment indexing is
        /// on. Results whose criteria no longer equal the search view's are dropped later, so
        /// answers to an earlier search are discarded.
        /// </summary>
        public void RequestSearchResults(string searchCriteria)
        {
            SearchExchanged(searchCriteria, (NodeKind)4, ResultsTarget.Search);
            SearchExchanged(searchCriteria, NodeKind.Person, ResultsTarget.Search);
            SearchExchanged(searchCriteria, NodeKind.Organization, ResultsTarget.Search);
            SearchExchanged(searchCriteria, (NodeKind)16, ResultsTarget.Search);
            SearchExchanged(searchCriteria, NodeKind.EmailMessage, ResultsTarget.Search);
            if (Context.OptionsManager.EnableAttachmentsIndexing)
            {
                SearchExchanged(searchCriteria, NodeKind.EmailAttachment, ResultsTarget.Search);
            }
        }

        /// <summary>
        /// Dashboard content is a set of unscoped searches with an empty search string. Results are
        /// accepted only while the dashboard is the active view.
        /// </summary>
        public void RequestDashboardContent()
        {
            SearchExchanged(string.Empty, (NodeKind)4, ResultsTarget.Dashboard);
            SearchExchanged(string.Empty, NodeKind.Person, ResultsTarget.Dashboard);
            SearchExchanged(string.Empty, NodeKind.Organization, ResultsTarget.Dashboard);
            SearchExchanged(string.Empty, (NodeKind)16, ResultsTarget.Dashboard);
            SearchExchanged(string.Empty, NodeKind.EmailAttachment, ResultsTarget.Dashboard);
            SearchExchanged(string.Empty, ExtraItemsNodeKinds, ResultsTarget.Dashboard);
        }

        /// <summary>
        /// Conversations a participant took part in, keyed by the participant id.
        /// Identity.FromString runs when a handler is invoked, not here.
        /// </summary>
        private void BeginGetParticipantConversations(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailConversation, RelationKind.Direct, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetParticipantConversations(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetParticipantConversationsCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetParticipantConversations(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetParticipantConversationsCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Attachments of one message, tagged with the Metadata relation. ShowMessagePreviewImpl
        /// uses it with a Preview target.
        /// </summary>
        private void BeginGetMessageAttachments(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailAttachment, RelationKind.Metadata, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageAttachments(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetMessageAttachmentsCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageAttachments(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetMessageAttachmentsCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Messages of one conversation, keyed by the conversation id, so they reach the view or
        /// preview that shows that conversation.
        /// </summary>
        private void BeginGetConversationMessages(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailMessage, RelationKind.Metadata, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationMessages(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetConversationMessagesCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationMessages(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetConversationMessagesCallback, state);
            HandleAsynchronousRequest(state);
        }               

        /// <summary>
        /// Resolves the message's conversation synchronously first. If there is none, or it cannot
        /// be turned into an item, no request is registered and the view receives nothing. The
        /// state is keyed by the message id while the query uses the conversation id, so results
        /// reach the view showing the message.
        /// </summary>
        private void BeginGetMessageConversationMessages(string messageId, ResultsTarget target)
        {
            INode node;
            if (Context.QueryService.TryGetConversationOfMessage(Identity.FromString(messageId), out node))
            {
                ConversationItem conversationItem = ConversationItem.CreateFromNode(node);

                if (conversationItem != null)
                {
                    var conversationId = conversationItem.Node.Id.ToString();

                    var state = new AsyncQueryState(messageId, NodeKind.EmailMessage, RelationKind.Metadata, target,
                        string.Empty);
                    state.PageDataHandler =
                        (filters, settings, search) =>
                        Context.QueryService.BeginGetConversationMessages(
                            Identity.FromString(conversationId),
                            filters, FirstPage, settings,
                            GetConversationMessagesCallback, state);
                    state.AllDataHandler =
                        (filters, settings, search) =>
                        Context.QueryService.BeginGetConversationMessages(
                            Identity.FromString(conversationId),
                            filters, PagingSettings.Unlimited, settings,
                            GetConversationMessagesCallback, state);
                    
                    HandleAsynchronousRequest(state);
                }
            }
        }              

        /// <summary>
        /// People on one message, tagged Person and Metadata and keyed by the message id.
        /// </summary>
        private void BeginGetMessageParticipants(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.Person, RelationKind.Metadata, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageParticipants(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetMessageParticipantsCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageParticipants(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetMessageParticipantsCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// People in one conversation. ShowConversationPreviewImpl and RequestConversationInfo both
        /// call this.
        /// </summary>
        private void BeginGetConversationParticipants(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.Person, RelationKind.Metadata, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationParticipants(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetConversationParticipantsCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationParticipants(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetConversationParticipantsCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Attachments of a whole conversation, keyed by the conversation id.
        /// </summary>
        private void BeginGetConversationAttachments(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailAttachment, RelationKind.Metadata, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationAttachments(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetConversationAttachmentsCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationAttachments(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetConversationAttachmentsCallback, state);
            HandleAsynchronousRequest(state);
        }


        /// <summary>
        /// Keyed by the message id but queries the conversation's attachments, so a message view or
        /// preview receives every attachment in its conversation.
        /// </summary>
        private void BeginGetMessageConversationAttachments(string messageId, string conversationId, ResultsTarget target)
        {
            var state = new AsyncQueryState(messageId, NodeKind.EmailAttachment, RelationKind.Metadata, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationAttachments(
                      Identity.FromString(conversationId),
                      filters, FirstPage, settings,
                      GetConversationAttachmentsCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationAttachments(
                      Identity.FromString(conversationId),
                      filters, PagingSettings.Unlimited, settings,
                      GetConversationAttachmentsCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Entities of one kind mentioned in a conversation. The kind is captured by both handlers
        /// and stored in the state.
        /// </summary>
        private void BeginGetConversationEntities(string itemId, NodeKind nodeKind, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, nodeKind, RelationKind.Direct, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationEntities(
                      nodeKind,
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetConversationEntitiesCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetConversationEntities(
                      nodeKind,
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetConversationEntitiesCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// People belonging to an organization, keyed by the organization id.
        /// </summary>
        private void BeginGetOrganizationPeople(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.Person, RelationKind.Direct, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetOrganizationPeople(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetOrganizationPeopleCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetOrganizationPeople(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetOrganizationPeopleCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Messages that carry one attachment, tagged Metadata.
        /// </summary>
        private void BeginGetAttachmentMessages(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailMessage, RelationKind.Metadata, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetAttachmentMessages(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetAttachmentMessagesCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetAttachmentMessages(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetAttachmentMessagesCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Other versions of an attachment, tagged with the Related relation.
        /// </summary>
        private void BeginGetAttachmentVariants(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailAttachment, RelationKind.Related, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetAttachmentVariants(
                    Identity.FromString(itemId),
                    filters, FirstPage, settings,
                    GetAttachmentVariantsCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetAttachmentVariants(
                    Identity.FromString(itemId),
                    filters, PagingSettings.Unlimited, settings,
                    GetAttachmentVariantsCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// entityIds is captured by the lambdas, so the sequence is enumerated when a handler runs,
        /// not when this method runs.
        /// </summary>
        private void BeginQueryMessagesRelatedToEntities(string messageId, IEnumerable<Identity> entityIds, ResultsTarget target)
        {
            var state = new AsyncQueryState(messageId, NodeKind.EmailMessage, RelationKind.Related, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginQueryMessagesRelatedToEntities(
                    entityIds,
                    filters, FirstPage, settings,
                    QueryMessagesRelatedToEntitiesCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginQueryMessagesRelatedToEntities(
                    entityIds,
                    filters, PagingSettings.Unlimited, settings,
                    QueryMessagesRelatedToEntitiesCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Registers nothing unless both ids are non-empty. The conversation id is only checked,
        /// because the query works from the message id alone. The relation combines Metadata and
        /// Related.
        /// </summary>
        private void BeginQueryMessagesRelatedToMessageAndGetMessageConversationMessages(string messageId, string conversationId, ResultsTarget target)
        {
            if (!string.IsNullOrEmpty(messageId) && !string.IsNullOrEmpty(conversationId))
            {
                var state = new AsyncQueryState(messageId, NodeKind.EmailMessage,
                                                RelationKind.Metadata | RelationKind.Related, target, string.Empty);
                state.PageDataHandler =
                    (filters, settings, search) =>
                    Context.QueryService.BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(
                          Identity.FromString(messageId),
                          filters, FirstPage, settings,
                          QueryMessagesRelatedToMessageAndGetMessageConversationMessagesCallback, state);
                state.AllDataHandler =
                    (filters, settings, search) =>
                    Context.QueryService.BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(
                          Identity.FromString(messageId),
                          filters, PagingSettings.Unlimited, settings,
                          QueryMessagesRelatedToMessageAndGetMessageConversationMessagesCallback, state);
                HandleAsynchronousRequest(state);
            }
        }

        /// <summary>
        /// Messages related to one message, keyed by that message's id.
        /// </summary>
        private void BeginQueryMessagesRelatedToMessage(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailMessage, RelationKind.Related, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginQueryMessagesRelatedToMessage(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      QueryMessagesRelatedToMessageCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginQueryMessagesRelatedToMessage(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      QueryMessagesRelatedToMessageCallback, state);
            HandleAsynchronousRequest(state);
        }

        private void BeginQueryEntitiesRelatedToEntity(string itemId, NodeKind kind, ResultsTarget target)
        {
        }

        private void QueryEntitiesRelatedToEntityCallback(IAsyncResult ar)
        {
        }

        /// <summary>
        /// Conversations related to one conversation, tagged Related.
        /// </summary>
        private void BeginQueryConversationsRelatedToConversation(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailConversation, RelationKind.Related, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginQueryConversationsRelatedToConversation(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      QueryConversationsRelatedToConversationCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginQueryConversationsRelatedToConversation(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      QueryConversationsRelatedToConversationCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Entities of the given kind found in one message. The kind value is both the query filter
        /// and the state's NodeKind.
        /// </summary>
        private void BeginGetMessageEntities(string itemId, NodeKind kind, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, kind, RelationKind.Direct, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageEntities(
                      kind,
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetMessageEntitiesCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageEntities(
                      kind,
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetMessageEntitiesCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Same query as BeginGetMessageEntities, but completed through
        /// GetMessageEntitiesForUseCallback, a separate completion path.
        /// </summary>
        private void BeginGetMessageEntitiesForUse(string itemId, NodeKind kind, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, kind, RelationKind.Direct, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageEntities(
                      kind,
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetMessageEntitiesForUseCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetMessageEntities(
                      kind,
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetMessageEntitiesForUseCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Messages linked to an entity, keyed by the entity's id.
        /// </summary>
        private void BeginGetEntityMessages(string itemId, ResultsTarget target)
        {
            var state = new AsyncQueryState(itemId, NodeKind.EmailMessage, RelationKind.Direct, target, string.Empty);
            state.PageDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetEntityMessages(
                      Identity.FromString(itemId),
                      filters, FirstPage, settings,
                      GetEntityMessagesCallback, state);
            state.AllDataHandler =
                (filters, settings, search) =>
                Context.QueryService.BeginGetEntityMessages(
                      Identity.FromString(itemId),
                      filters, PagingSettings.Unlimited, settings,
                      GetEntityMessagesCallback, state);
            HandleAsynchronousRequest(state);
        }

        /// <summary>
        /// Involves no query service. The state is registered first, then a worker reads this
        /// week's appointments and completes through a hand-built AsyncResult.
        /// </summary>
        private void BeginGetAppointmentsWithPerson(string itemId, string emailAddress, ResultsTarget target)
        {
            var baseState = new AsyncQueryState(itemId, NodeKind.EmailAppointment, RelationKind.Direct, target, string.Empty);
            HandleAsynchronousRequest(baseState);
            var appointmentQueryState = new AppointmentQueryState(baseState, emailAddress);
            ThreadPoolEx.QueueItem<AppointmentQueryState>(GetAppointmentsWithPersonAsync, appointmentQueryState);
        }

        /// <summary>
        /// Runs on a pool thread. ToArray materialises the appointment nodes there, before they are
        /// handed to the view.
        /// </summary>
        private void GetAppointmentsWithPersonAsync(AppointmentQueryState appointmentQueryState)
        {
            AsyncQueryState state = appointmentQueryState.BaseState;
            IEnumerable<INode> nodes = OutlookUtilities.GetThisWeeksAppointmentsWithPerson(appointmentQueryState.EmailAddress);
            var nodeArray = nodes.ToArray();
            // The AsyncResult only carries the state as AsyncState, which is all
            // HandleAsynchronousResult reads from it.
            var result = new AsyncResult(null, state);

            HandleAsynchronousResult(nodeArray, result);
        }

        #endregion

        #region Item Navigation

        public delegate void Handler();

        /// <summary>
        /// Carries a preview request across the asynchronous node lookup, because the callback
        /// receives only one state object.
        /// </summary>
        private class PreviewItemState
        {
            public Item Item { get; set; }

            public ActivatePreviewArguments Arguments { get; set; }

            public Action<Item, ActivatePreviewArguments> PreviewItemImpl { get; set; }
        }
        /// <summary>
        /// Carries a navigation request and its view-specific implementation across the node
        /// lookup.
        /// </summary>
        private class NavigateToItemState
        {
            public Item Item { get; set; }

            public ViewActivatedEventArgs Arguments { get; set; }

            public Action<Item, ViewActivatedEventArgs> NavigateToItemImpl { get; set; }
        }
        /// <summary>
        /// Carries a mail navigation onto the thread pool.
        /// </summary>
        private class NavigateToMailState
        {
            public LightMailItem LightMailItem { get; set; }

            public ViewActivatedEventArgs Arguments { get; set; }
        }

        /// <summary>
        /// Lets a view prepare before activation, and skips views that are disposed or being
        /// disposed.
        /// </summary>
        private void PreActivateView(ViewPanel view)
        {
            if (view != null && !view.IsDisposed && !view.Disposing)
            {
                view.BeforeActivated();
            }
        }

        /// <summary>
        /// Only user-initiated navigation opens the side bar, while automatic navigation keeps its
        /// current state.
        /// </summary>
        private void ExpandIfActivatedManually(ViewActivatedEventArgs arguments)
        {
            if (arguments.ActivatedManually)
            {
                Expanded = true;
            }
        }

        /// <summary>
        /// Order matters: hide the popups, expand if manual, cancel every pending request so
        /// results for the old page stop arriving, then switch views and reset the search box.
        /// Requests issued after this call belong to the new view.
        /// </summary>
        private void ActivateView(Item item, ViewActivatedEventArgs arguments)
        {
            HideItemPreview(true);
            ExpandIfActivatedManually(arguments);
            CancelAsyncRequests();
            SideBar.ExpandedPanel.ActivateView(item, arguments);
            SideBar.ResetSearchQuerySafe();
        }

        public ViewPanel ActiveView
        {
            get { return SideBar.ExpandedPanel.ActiveView; }
        }

        /// <summary>
        /// Re-reads the node by kind and id before showing it, so the view is built from the
        /// store's current node rather than the caller's copy. An exception while starting the
        /// lookup is reported and nothing is shown.
        /// </summary>
        private void NavigateToItem(Item item, ViewActivatedEventArgs arguments,
            Action<Item, ViewActivatedEventArgs> navigateToItemImpl)
        {
            if (!IsDisposed)
            {
                try
                {
                    HideItemPreview(true);
                    var state = new NavigateToItemState
                                    {
                                        Item = item,
                                        Arguments = arguments,
                                        NavigateToItemImpl = navigateToItemImpl
                                    };
                    Context.QueryService.BeginTryGetNodeByIdentity(
                        item.Node.Kind, item.Node.Id, TryGetNodeByIdentityCallback, state);
                }
                catch (Exception e)
                {
                    ExceptionHandler.HandleAndReport(e);
                }
            }
        }

        /// <summary>
        /// Runs when the lookup finishes. A false lookup, a null item or an exception leaves
        /// success false and sends the user to the error view.
        /// </summary>
        private void TryGetNodeByIdentityCallback(IAsyncResult ar)
        {
            INode node;

            var state = ar.AsyncState as NavigateToItemState;
            bool success = false;

            try
            {
                if (Context.QueryService.EndTryGetNodeByIdentity(ar, out node))
                {
                    Item newItem = ItemFactory.CreateItemFromNode(node);
                    if (newItem != null)
                    {
                        UiUtilities.Invoke(delegate
                            {
                                try
                                {
                                    state.NavigateToItemImpl(newItem, state.Arguments);
                                    // The check below reads this flag after Invoke returns, so the
                                    // error view is skipped only if the delegate has already run
                                    // by then.
                                    success = true;
                                }
                                catch (Exception e)
                                {
                                    ExceptionHandler.HandleAndReport(e, ReportingMode.Log);
                                }
                            });
                    }
                    else
                        LogUtilities.LogMethodInfo("failed CreateItemFromNode(...)");
                }
                else
                    LogUtilities.LogMethodInfo("failed EndTryGetNodeByIdentity(...)");
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleAndReport(e, ReportingMode.Log);
            }

            // Also reached when NavigateToItemImpl throws inside the delegate, so a failed view
            // activation falls back to the error view.
            if (!success)
            {
                UiUtilities.Invoke(
                    delegate
                        {
                            NavigateToErrorView(state.Arguments);
                        });
            }
        }

        private delegate void ViewInfoRequest(Item item, ResultsTarget target);

        /// <summary>
        /// Shared full-view path: pre-activate, point the arguments at the view, activate, then
        /// optionally run the info request with a View target. A null view does nothing.
        /// </summary>
        private void NavigateToItemView(Item item, ViewPanel view, 
            ViewActivatedEventArgs arguments, ViewInfoRequest request)
        {
            if (!IsDisposed)
            {
                LogUtilities.LogFormattedMethodInfo("(view != null) is {0}", view != null);
                if (view != null)
                {
                    PreActivateView(view);
                    LogUtilities.LogFormattedMethodInfo("(arguments != null) is {0}", arguments != null);
                    if (arguments != null)
                    {
                        arguments.View = view;                            
                    }
                    ActivateView(item, arguments);
                    if (request != null)
                        request(item, ResultsTarget.View);
                }
            }
        }

        /// <summary>
        /// Public entry: the node lookup happens first, and NavigateToTopicImpl runs only after it
        /// succeeds.
        /// </summary>
        public void NavigateToTopic(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItem(item, arguments, NavigateToTopicImpl);
        }

        /// <summary>
        /// Passes no info request, so none of the Request*Info methods run on this path.
        /// </summary>
        private void NavigateToTopicImpl(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItemView(item, SideBar.ExpandedPanel.HiddenTopicView, arguments, null);
        }

        /// <summary>
        /// Conversation navigation goes through the same node lookup and error fallback as the
        /// other item kinds.
        /// </summary>
        public void NavigateToConversation(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItem(item, arguments, NavigateToConversationImpl);
        }

        private void NavigateToConversationImpl(Item item, ViewActivatedEventArgs arguments)
        {
            using (LogMethodCheckPointScope.Create())
            {
                NavigateToItemView(item, SideBar.ExpandedPanel.HiddenConversationView, arguments, null);
            }
        }

        /// <summary>
        /// Organization navigation through the node lookup.
        /// </summary>
        public void NavigateToOrganization(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItem(item, arguments, NavigateToOrganizationImpl);
        }

        private void NavigateToOrganizationImpl(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItemView(item, SideBar.ExpandedPanel.HiddenOrganizationView, arguments, null);
        }

        /// <summary>
        /// Attachment navigation through the node lookup.
        /// </summary>
        public void NavigateToAttachment(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItem(item, arguments, NavigateToAttachmentImpl);
        }

        private void NavigateToAttachmentImpl(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItemView(item, SideBar.ExpandedPanel.HiddenAttachmentView, arguments, null);
        }

        /// <summary>
        /// Does nothing when attachment variants are off. Otherwise it goes straight to the
        /// variants view without a node lookup and requests the variants.
        /// </summary>
        public void SearchAttachment(Item item, ViewActivatedEventArgs arguments)
        {
            if (Context.OptionsManager.EnableAttachmentVariants)
            {
                NavigateToItemView(item, SideBar.ExpandedPanel.AttachmentVariantsView, 
                    arguments, RequestRelatedAttachmentsInfo);
            }
        }


        /// <summary>
        /// Person navigation through the node lookup.
        /// </summary>
        public void NavigateToPerson(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItem(item, arguments, NavigateToPersonImpl);
        }

        private void NavigateToPersonImpl(Item item, ViewActivatedEventArgs arguments)
        {
            NavigateToItemView(item, SideBar.ExpandedPanel.HiddenPersonView, arguments, null);
        }

        /// <summary>
        /// Ignored until initialization is complete. The popups are hidden on the calling thread,
        /// then the mail is opened on the thread pool.
        /// </summary>
        public void NavigateToMail(LightMailItem lightMailItem, ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed && Context.InitializationManager.InitializationComplete)
            {
                NavigateToMailState state = new NavigateToMailState { LightMailItem = lightMailItem, Arguments = arguments };
                HideItemPreview(true);
                ThreadPoolEx.QueueItem<NavigateToMailState>(NavigateToMailAsync, state);
            }
        }

        /// <summary>
        /// Creates the Redemption mail and MessageItem on the worker. A creation exception is
        /// stored in the arguments, so NavigateToMailSync can choose the error view.
        /// </summary>
        private void NavigateToMailAsync(NavigateToMailState state)
        {
            LightMailItem lightMailItem = state.LightMailItem;
            ViewActivatedEventArgs arguments = state.Arguments;
            var mailItem = lightMailItem == null ? null : lightMailItem.CreateRdoMailItem();
            Exception exception = null;
            MessageItem messageItem = MessageItem.CreateFromMailItem(mailItem, out exception);
            arguments.Exception = exception;

            UiUtilities.Invoke(delegate
                                 {
                                     NavigateToMailSync(mailItem, messageItem, arguments);
                                 });
        }

        /// <summary>
        /// Decision order: with no mail, show the empty view. With a MessageItem in an indexable
        /// folder, show the document view. Otherwise show the error view if creation failed, else
        /// the not-indexed view. Example: a mail in a folder that is not indexable, with no
        /// exception, lands on the not-indexed page. The scope releases the COM object afterwards.
        /// </summary>
        private void NavigateToMailSync(Redemption.RDOMail mailItem, MessageItem messageItem,
            ViewActivatedEventArgs arguments)
        {
            using (ComObjectScope.Create(mailItem))
            {
                if (!IsDisposed)
                {
                    if (mailItem != null)
                    {
                        if (messageItem != null && Context.FolderSettingsManager.IsMailItemIdexable(mailItem))
                            NavigateToMailImpl(mailItem, messageItem, arguments);
                        else if (arguments.Exception != null)
                        {
                            NavigateToErrorView(arguments);
                        }
                        else
                        {
                            NavigateToNotIndexed(mailItem, arguments);
                        }
                    }
                    else
                    {
                        NavigateToEmptyView(arguments);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the hidden document view with the mail, then activates it only for a new message
        /// or a manual navigation, so a background refresh of the same message does not switch
        /// views.
        /// </summary>
        private void NavigateToMailImpl(Redemption.RDOMail mailItem, MessageItem messageItem,
            ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                DocumentViewPanel view = SideBar.ExpandedPanel.HiddenDocumentView;
                PreActivateView(view);
                view.ShowEmailDetails(mailItem, messageItem);
                arguments.View = view;

                // Activate the Document view only if we are opening new message
                // or the navigation was originated by User interaction
                if (!view.CurrentItem.Equals(SideBar.SearchPad.CurrentItem) || arguments.ActivatedManually)
                {
                    // A null item is passed because the document view was already filled by
                    // ShowEmailDetails above.
                    ActivateView(null, arguments);
                }

                SideBar.Spine.SetPicture(view.Sender);

                // Set last, after the view shows the mail, so CurrentEntryIdChanged subscribers
                // see the new page.
                CurrentEntryId = messageItem.EntryId;
            }
        }

        /// <summary>
        /// Searches messages related to a set of entities and sends them to the expanded view,
        /// keyed by messageId.
        /// </summary>
        public void SearchMessageByEntities(string messageId, IEnumerable<Identity> entityIds)
        {
            BeginQueryMessagesRelatedToEntities(messageId, entityIds, ResultsTarget.View);
        }

        /// <summary>
        /// The view is pre-activated before the type check, so a non-message item still
        /// pre-activates the related-messages view but never activates it.
        /// </summary>
        public void SearchMessage(Item item, ViewActivatedEventArgs arguments)
        {
            RelatedMessagesViewPanel view = SideBar.ExpandedPanel.RelatedMessagesView;
            PreActivateView(view);
            if (!(item is MessageItem)) return;

            arguments.View = view;

            ActivateView(item, arguments);
            SideBar.SearchPad.SearchItem(item);
            RequestRelatedMessagesInfo(item);
        }

        /// <summary>
        /// Only for message items. The entity set is completed through the separate
        /// GetMessageEntitiesForUseCallback path and sent to the search pad.
        /// </summary>
        public void HighlightMessageEntities(Item item)
        {
            if (!(item is MessageItem)) return;

            BeginGetMessageEntitiesForUse(item.Node.Id.ToString(), SearchPadNodeKinds, ResultsTarget.SearchPad);
        }

        /// <summary>
        /// Activates the dashboard only when another view is active, and otherwise just expands it
        /// if the navigation was manual. Either way the dashboard is cleared and refilled, so a
        /// repeat click refreshes it.
        /// </summary>
        public void NavigateToDashboard(ViewActivatedEventArgs arguments)
        {
            if (SideBar.ExpandedPanel.ActiveView != SideBar.ExpandedPanel.DashboardView)
            {
                arguments.View = SideBar.ExpandedPanel.DashboardView;
                PreActivateView(arguments.View);
                ActivateView(null, arguments);
            }
            else
            {
                ExpandIfActivatedManually(arguments);
            }

            CurrentEntryId = string.Empty;

            SideBar.ExpandedPanel.DashboardView.ClearControl();

            RequestDashboardContent();
        }

        /// <summary>
        /// Re-activates the welcome view only when needed, but always updates the status texts and
        /// clears the control.
        /// </summary>
        protected void NavigateToWelcomeView(ViewActivatedEventArgs arguments, string status, string subStatus)
        {
            if (!IsDisposed)
            {
                if (SideBar.ExpandedPanel.ActiveView != SideBar.ExpandedPanel.WelcomeView)
                {
                    arguments.View = SideBar.ExpandedPanel.WelcomeView;
                    PreActivateView(arguments.View);
                    ActivateView(null, arguments);
                }
                SideBar.ExpandedPanel.WelcomeView.Status = status;
                SideBar.ExpandedPanel.WelcomeView.SubStatus = subStatus;
                CurrentEntryId = string.Empty;
                SideBar.ExpandedPanel.WelcomeView.ClearControl();
            }
        }

        /// <summary>
        /// Fallback page for a missing mail or an empty selection. It clears CurrentEntryId.
        /// </summary>
        private void NavigateToEmptyView(ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                if (SideBar.ExpandedPanel.ActiveView != SideBar.ExpandedPanel.EmptyView)
                {
                    arguments.View = SideBar.ExpandedPanel.EmptyView;
                    PreActivateView(arguments.View);
                    ActivateView(null, arguments);
                }
                CurrentEntryId = string.Empty;
                SideBar.ExpandedPanel.EmptyView.ClearControl();
            }
        }

        /// <summary>
        /// Wrapped in try/catch because it is itself the fallback of other failure paths. Any
        /// exception here is only logged.
        /// </summary>
        private void NavigateToErrorView(ViewActivatedEventArgs arguments)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (SideBar.ExpandedPanel.ActiveView != SideBar.ExpandedPanel.ErrorView)
                    {
                        arguments.View = SideBar.ExpandedPanel.ErrorView;
                        PreActivateView(arguments.View);
                        ActivateView(null, arguments);
                    }
                    CurrentEntryId = string.Empty;
                    SideBar.ExpandedPanel.EmptyView.ClearControl();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex, ReportingMode.Log);
            }
        }

        /// <summary>
        /// The not-indexed page is told whether the folder could be indexed and which folder holds
        /// the mail. The mail must be non-null here.
        /// </summary>
        private void NavigateToNotIndexed(Redemption.RDOMail mailItem, ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                if (SideBar.ExpandedPanel.ActiveView != SideBar.ExpandedPanel.NotIndexedView)
                {
                    arguments.View = SideBar.ExpandedPanel.NotIndexedView;
                    PreActivateView(arguments.View);
                    ActivateView(null, arguments);
                }
                SideBar.ExpandedPanel.NotIndexedView.IsIndexable = Context.FolderSettingsManager.IsMailItemIdexable(mailItem);
                SideBar.ExpandedPanel.NotIndexedView.Folder = mailItem.ParentFolder();
                CurrentEntryId = string.Empty;
                SideBar.ExpandedPanel.NotIndexedView.ClearControl();
            }
        }

        /// <summary>
        /// Activates the debug view when needed, or just expands it when it is already active, then
        /// refreshes its content.
        /// </summary>
        public void NavigateToDebugView(ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                if (SideBar.ExpandedPanel.ActiveView != SideBar.ExpandedPanel.DebugView)
                {
                    arguments.View = SideBar.ExpandedPanel.DebugView;
                    ActivateView(null, arguments);
                }
                else
                {
                    ExpandIfActivatedManually(arguments);
                }

                CurrentEntryId = string.Empty;

                SideBar.ExpandedPanel.DebugView.ClearControl();
                SideBar.ExpandedPanel.DebugView.ShowDebugContent();
            }
        }

        #endregion Item Navigation

        /// <summary>
        /// Resolves the selected entry id to a mail. An empty id or an unresolved mail shows the
        /// empty view. The mail is released after LightMailItem is built, and NavigateToMailAsync
        /// creates its own RDOMail from the light item.
        /// </summary>
        public void NavigateToSelection(ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                Redemption.RDOMail mailItem = null;

                if (!string.IsNullOrEmpty(SelectedEntryId))
                {
                    mailItem = OutlookUtilities.GetMailItemFromEntryId(SelectedEntryId);
                }

                if (mailItem != null)
                {
                    using (ComObjectScope.Create(mailItem))
                    {
                        LightMailItem lightMailItem = LightMailItem.CreateFromMailItem(mailItem);
                        NavigateToMail(lightMailItem, arguments);
                    }
                }
                else
                {
                    NavigateToEmptyView(arguments);
                }
            }
        }

        /// <summary>
        /// Starts the first-launch experience on the expanded panel, unless the controller is
        /// disposed.
        /// </summary>
        public void NavigateToFirstExperience()
        {
            if (!IsDisposed)
            {
                SideBar.ExpandedPanel.ExecuteFirstLaunchExperience();
            }
        }

        #region Search Route Management

        /// <summary>
        /// Search using search bar (no navigation, use SearchResult view)
        /// </summary>
        /// <param name="text"></param>
        /// <param name="arguments"></param>
        public void Search(string text, SearchEventArgs arguments)
        {
            // CurrentEntryId is cleared right away, while the search itself runs inside
            // UiUtilities.Invoke.
            if (!IsDisposed)
            {
                CurrentEntryId = string.Empty;
                Action action = delegate
                                    {
                                        SearchInternal(text, arguments);
                                    };
                UiUtilities.Invoke(action);
            }
        }

        /// <summary>
        /// Search interactively (set SearchBar text)
        /// </summary>
        /// <param name="text"></param>
        /// <param name="arguments"></param>
        public void SearchInteractively(string text, SearchEventArgs arguments)
        {
            SideBar.SearchBar.SearchText = text;
        }

        /// <summary>
        /// For non-empty text it cancels pending requests, switches to the search view when needed,
        /// and re-queries only when the view was just activated or its criteria changed. Example:
        /// searching the same word twice while on the search view sends one set of requests, while
        /// two different words send two. Empty text clears the search view, and null text does
        /// neither.
        /// </summary>
        private void SearchInternal(string text, SearchEventArgs arguments)
        {
            if (!IsDisposed)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // Cancelling here also covers the case where the search view is already
                    // active, when ActivateView, which cancels as well, is not called.
                    CancelAsyncRequests();
                    bool activated = false;
                    if (SideBar.ExpandedPanel.ActiveView != SideBar.ExpandedPanel.SearchView)
                    {
                        PreActivateView(SideBar.ExpandedPanel.SearchView);
                        ViewActivatedEventArgs viewArgs = new ViewActivatedEventArgs
                                                              {
                                                                  Source = arguments.Source, 
                                                                  SourceType = arguments.SourceType,
                                                                  ActivatedManually = true,
                                                                  View = SideBar.ExpandedPanel.SearchView
                                                              };

                        ActivateView(null, viewArgs);
                        activated = true;
                    }

                    if (activated || (SideBar.ExpandedPanel.SearchView.SearchCriteria != text))
                    {
                        // The criteria are stored before the requests go out, because
                        // GetViewForQueryState compares each result's criteria with this value.
                        SideBar.ExpandedPanel.SearchView.SearchCriteria = text;
                        RequestSearchResults(text);
                    }

                    // The dispatcher is notified for every non-empty search, even when no new
                    // request was sent.
                    Context.EventDispatcher.NotifySearchInvoked(text, arguments);
                }
                else if(text == string.Empty)
                {
                    SideBar.ClearSearchView();
                }
            }
        }

        #endregion

       
        #region Navigation History Management

        /// <summary>
        /// If the document view already shows the selected mail, it only expands. Otherwise it
        /// rebuilds the document view from SelectedEntryId, marks the navigation as backwards and
        /// requests all message info again.
        /// </summary>
        public void NavigateHomeMessage(ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                if (ActiveView == SideBar.ExpandedPanel.ActiveDocumentView && CurrentEntryId == SelectedEntryId)
                {
                    ExpandIfActivatedManually(arguments);
                }
                else
                {
                    DocumentViewPanel view = SideBar.ExpandedPanel.HiddenDocumentView;
                    PreActivateView(view);
                    Redemption.RDOMail mailItem = OutlookUtilities.GetMailItemFromEntryId(SelectedEntryId);

                    using (ComObjectScope.Create(mailItem))
                    {
                        MessageItem messageItem = MessageItem.CreateFromMailItem(mailItem);
                        view.ShowEmailDetails(mailItem, messageItem);
                        arguments.View = view;
                        arguments.Backwards = true;

                        ActivateView(null, arguments);

                        // Requested after ActivateView because activation cancels every pending
                        // request, so requests issued earlier would be dropped.
                        RequestMessageInfo(messageItem, ResultsTarget.View);

                        CurrentEntryId = messageItem.EntryId;
                    }
                }
            }
        }

        /// <summary>
        /// The log lines only record the values used in the decision below. Navigation happens
        /// unless the active conversation view already shows the same conversation id.
        /// </summary>
        public void NavigateHomeConversation(ConversationItem conversationItem, ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                // This is null when the active view shows something other than a conversation. The
                // && below reads it only when the conversation view is active.
                ConversationItem currentConversationItem = ActiveView.CurrentItem as ConversationItem;
                ConversationViewPanel view = SideBar.ExpandedPanel.ActiveConversationView;
                LogUtilities.LogMethodInfo(string.Format("ActiveView is {0}", ActiveView == null ? "null" : ActiveView.ToString()));
                LogUtilities.LogMethodInfo(string.Format("ActiveConversationView is {0}", view == null ? "null" : view.ToString()));
                bool same = ActiveView == view;
                LogUtilities.LogMethodInfo(string.Format("(ActiveView == ActiveConversationView) is {0}", same));
                if (same)
                {
                    LogUtilities.LogMethodInfo(string.Format("currentConversationItem.ConversationId is {0}", currentConversationItem.ConversationId));
                    LogUtilities.LogMethodInfo(string.Format("conversationItem.ConversationId is {0}", conversationItem.ConversationId));
                    LogUtilities.LogMethodInfo(string.Format("(currentConversationItem.ConversationId == conversationItem.ConversationId) is {0}", currentConversationItem.ConversationId == conversationItem.ConversationId));
                }
                if (ActiveView == SideBar.ExpandedPanel.ActiveConversationView &&
                    currentConversationItem.ConversationId == conversationItem.ConversationId)
                {
                    ExpandIfActivatedManually(arguments);
                }
                else
                {
                    NavigateToConversation(conversationItem, arguments);
                }
            }
        }

        /// <summary>
        /// Re-navigates only when the person view is not active or shows a different person id.
        /// Otherwise it just expands on manual navigation.
        /// </summary>
        public void NavigateHomePerson(PersonItem personItem, ViewActivatedEventArgs arguments)
        {
            if (!IsDisposed)
            {
                PersonItem currentPersonItem = ActiveView.CurrentItem as PersonItem;

                if (ActiveView == SideBar.ExpandedPanel.ActivePersonView &&
                    currentPersonItem.PersonId == personItem.PersonId)
                {
                    ExpandIfActivatedManually(arguments);
                }
                else
                {
                    NavigateToPerson(personItem, arguments);
                }
            }
        }

        /// <summary>
        /// Same decision as for persons, compared by organization id.
        /// </summary>
        public void NavigateHomeOrganization(OrganizationItem organizationItem, ViewActivatedEventArgs arguments)
        {
            OrganizationItem currentOrganizationItem = ActiveView.CurrentItem as OrganizationItem;

            if (ActiveView == SideBar.ExpandedPanel.ActiveOrganizationView &&
                currentOrganizationItem.OrganizationId == organizationItem.OrganizationId)
            {
                ExpandIfActivatedManually(arguments);
            }
            else
            {
                NavigateToOrganization(organizationItem, arguments);
            }
        }

        /// <summary>
        /// Does nothing when the history is empty.
        /// </summary>
        public void NavigateBack(ViewActivatedEventArgs arguments)
        {
            if (History.Depth > 0)
            {
                History.NavigateBack(arguments);
            }
        }

        #endregion Navigation History Management
        
        /// <summary>
        /// Requests only the related and conversation messages of a message. A null message, or one
        /// without a conversation id, starts nothing.
        /// </summary>
        private void RequestRelatedMessages(MessageItem messageItem, ResultsTarget target)
        {
            if (messageItem == null) return;
            string messageId = messageItem.Node.Id.ToString();
            string conversationId = messageItem.ConversationId;
            BeginQueryMessagesRelatedToMessageAndGetMessageConversationMessages(messageId, conversationId, target);
        }

        #region Item Previewing - Ui Task and Subcallbacks

        /// <summary>
        /// Checks the item against the main popup bar, SideBar.PopupBar.
        /// </summary>
        public bool IsNewPreviewItem(Item item)
        {
            return IsNewPreviewItem(item, SideBar.PopupBar);
        }

        /// <summary>
        /// Compares the node id shown by the popup with the item's id. A conversation with exactly
        /// one sub-item is compared by its first message's id. It returns true when the ids differ
        /// or the popup is hidden. Example: hovering a single-message conversation while that
        /// message's preview is visible returns false, so the preview is not rebuilt.
        /// </summary>
        private static bool IsNewPreviewItem(Item item, PopupBar previewBar)
        {
            string currentId = null;
            if (previewBar.ActiveView != null)
            {
                INode node = previewBar.ActiveView.CurrentNode;
                // An active view without a node gives an empty string, which never equals a null
                // itemId. With no active view, currentId stays null.
                currentId = node != null ? node.Id.ToString() : string.Empty;
            }

            string itemId = null;
            if (item != null && item.Node != null)
            {
                if (item is ConversationItem && item.SubItemCount == 1)
                {
                    Identity firstMessageIdentity = ((ConversationItem) item).FirstMessage.Node.Id;
                    itemId = firstMessageIdentity.ToString();
                } else
                {
                    itemId = item.Node.Id.ToString();                    
                }
            }
         
            return currentId != itemId || !previewBar.Visible;
        }

        /// <summary>
        /// Re-fetches the node before previewing, as NavigateToItem does, but with no error view on
        /// failure. item.Node must be non-null here.
        /// </summary>
        private void PreviewItemAsync(Item item, ActivatePreviewArguments arguments, 
            Action<Item, ActivatePreviewArguments> previewItemImpl)
        {
            if (!IsDisposed)
            {
                var state = new PreviewItemState
                                {
                                    Item = item,
                                    Arguments = arguments,
                                    PreviewItemImpl = previewItemImpl
                                };
                Context.QueryService.BeginTryGetNodeByIdentity(
                    item.Node.Kind, item.Node.Id, ItemPreviewNodeReadyCallback, state);
            }
        }

        /// <summary>
        /// Failures are silent: a false lookup or a null item shows nothing. The preview is built
        /// through InvokeAsync, while navigation uses Invoke.
        /// </summary>
        private void ItemPreviewNodeReadyCallback(IAsyncResult ar)
        {
            if (!IsDisposed)
            {
                INode node;
                if (Context.QueryService.EndTryGetNodeByIdentity(ar, out node))
                {
                    var state = ar.AsyncState as PreviewItemState;
                    Item newItem = ItemFactory.CreateItemFromNode(node);
                    if (newItem != null)
                    {
                        UiUtilities.InvokeAsync(delegate
                            {
                                state.PreviewItemImpl(newItem, state.Arguments);
                            });
                    }
                }
            }
        }

        public void ShowMessagePreview(Item item, ActivatePreviewArguments arguments)
        {
            PreviewItemAsync(item, arguments, ShowMessagePreviewImpl);
        }

        /// <summary>
        /// Shows the document preview when the mail can be opened, and the no-document preview
        /// otherwise. Both are shown only for an item that is not already displayed.
        /// </summary>
        private void ShowMessagePreviewImpl(Item item, ActivatePreviewArguments arguments)
        {
            if (IsDisposed)
            {
                return;
            }

            MessageItem messageItem = item as MessageItem;
            var mailItem = OutlookUtilities.GetMailItemFromEntryId(messageItem.EntryId);
            using (ComObjectScope.Create(mailItem))
            {
                if (mailItem != null && item.Node != null)
                {
                    if (IsNewPreviewItem(item))
                    {
                        // GetPreview picks one of the popup bars from the requested location.
                        PopupBar previewBar = SideBar.GetPreview(arguments.Location);
                        DocumentPreviewPanel view = previewBar.DocumentPreview;
                        view.BeforeActivated();
                        view.ActivateItem(item, arguments.InitiatingItem);
                        // The entity cloud is shown only when both the caller and the search-pad
                        // option allow it, and the entity requests below use the same condition.
                        previewBar.DocumentPreview.EntitiyCloudVisible =
                            arguments.ShowEntityCloud && Context.OptionsManager.EnableSearchPad;
                        previewBar.DocumentPreview.TextToHighlight = arguments.TextToHighlight;

                        // The second argument tells SetActiveView whether the bar is the second
                        // preview.
                        previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);


                        // Keyed by the message id with a Preview target, so the attachments reach
                        // whichever bar shows this message.
                        BeginGetMessageAttachments(item.Node.Id.ToString(), ResultsTarget.Preview);
                        // GetViewForQueryState accepts any result for a document preview whose
                        // cloud is visible. That lets the second entity request, keyed by the
                        // search pad's current item, reach this preview.
                        if (arguments.ShowEntityCloud && Context.OptionsManager.EnableSearchPad)
                        {
                            // These are the entities for the item, or alternatively the ResultClouds
                            BeginGetMessageEntities(item.Node.Id.ToString(),
                                                    SearchPadNodeKinds,
                                                    ResultsTarget.Preview);

                            // These are the entities for the currently active item in the SearchPad
                            BeginGetMessageEntitiesForUse(SideBar.SearchPad.CurrentItem.Node.Id.ToString(),
                                                          SearchPadNodeKinds,
                                                          ResultsTarget.Preview);
                        }
                        // Shows the popup and then forces a full garbage collection.
                        ShowItemPreview(item, arguments, previewBar);
                    }
                }
                else if (IsNewPreviewItem(item))
                {
                    ShowNoMessagePreviewImpl(item, arguments);
                }
            }
        }

        /// <summary>
        /// Fallback preview for messages or attachments whose mail cannot be opened. It issues no
        /// data requests.
        /// </summary>
        private void ShowNoMessagePreviewImpl(Item item, ActivatePreviewArguments arguments)
        {
            if (IsDisposed)
            {
                return;
            }

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.NoDocumentPreview;
            view.BeforeActivated();
            view.ActivateItem(item, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
            ShowItemPreview(item, arguments, previewBar);
        }

        public void ShowConversationPreview(Item conversationItem, ActivatePreviewArguments arguments)
        {
            PreviewItemAsync(conversationItem, arguments, ShowConversationPreviewImpl);
        }

        /// <summary>
        /// Returns early for a disposed controller, a null item or node, or an item already shown.
        /// Then it requests messages, participants and attachments for the conversation into the
        /// preview.
        /// </summary>
        private void ShowConversationPreviewImpl(Item item, ActivatePreviewArguments arguments)
        {
            if ((IsDisposed) || (item == null) ||
                (!IsNewPreviewItem(item)) || (item.Node == null))
                return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.ConversationPreview;
            view.BeforeActivated();
            view.ActivateItem(item, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);

            string itemId = item.Node.Id.ToString();
            BeginGetConversationMessages(itemId, ResultsTarget.Preview);
            BeginGetConversationParticipants(itemId, ResultsTarget.Preview);
            BeginGetConversationAttachments(itemId, ResultsTarget.Preview);

            ShowItemPreview(item, arguments, previewBar);
        }

        public void ShowPersonPreview(PersonItem personItem, ActivatePreviewArguments arguments)
        {
            PreviewItemAsync(personItem, arguments, ShowPersonPreviewImpl);
        }

        /// <summary>
        /// Person preview data: an entity set, attachments and conversations, all keyed by the
        /// person id.
        /// </summary>
        private void ShowPersonPreviewImpl(Item item, ActivatePreviewArguments arguments)
        {
            if (IsDisposed || item == null || !IsNewPreviewItem(item) ||
                item.Node == null) return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.PersonPreview;
            view.BeforeActivated();
            view.ActivateItem(item, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
            previewBar.PersonPreview.TextToHighlight = arguments.TextToHighlight;
            string itemId = item.Node.Id.ToString();
            BeginSearchExchangedEntitiesWithPerson(string.Empty, item.Node.Id, (NodeKind)16, ResultsTarget.Preview);
            BeginSearchAttachmentsExchangedWithPerson(string.Empty, item.Node.Id, ResultsTarget.Preview);
            BeginGetParticipantConversations(itemId, ResultsTarget.Preview);
            ShowItemPreview(item, arguments, previewBar);
        }

        public void ShowTopicPreview(TopicItem topicItem, ActivatePreviewArguments arguments)
        {
            PreviewItemAsync(topicItem, arguments, ShowTopicPreviewImpl);
        }

        /// <summary>
        /// Topic previews issue no data requests, so the panel shows only what the item carries.
        /// </summary>
        private void ShowTopicPreviewImpl(Item item, ActivatePreviewArguments arguments)
        {
            if (IsDisposed || item == null || !IsNewPreviewItem(item) ||
                item.Node == null) return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.TopicPreview;
            view.BeforeActivated();
            view.ActivateItem(item, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);

            ShowItemPreview(item, arguments, previewBar);
        }

        public void ShowOrganizationPreview(OrganizationItem organizationItem, ActivatePreviewArguments arguments)
        {
            PreviewItemAsync(organizationItem, arguments, ShowOrganizationPreviewImpl);
        }

        /// <summary>
        /// Organization preview: people and attachments, keyed by the organization id.
        /// </summary>
        private void ShowOrganizationPreviewImpl(Item item, ActivatePreviewArguments arguments)
        {
            if (IsDisposed || item == null || !IsNewPreviewItem(item) ||
                item.Node == null) return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.OrganizationPreview;
            view.BeforeActivated();
            view.ActivateItem(item, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);

            previewBar.OrganizationPreview.TextToHighlight = arguments.TextToHighlight;

            string itemId = item.Node.Id.ToString();
            BeginGetOrganizationPeople(itemId, ResultsTarget.Preview);
            BeginSearchAttachmentsExchangedWithOrganization(string.Empty, item.Node.Id, ResultsTarget.Preview);

            ShowItemPreview(item, arguments, previewBar);
        }

        public void ShowAttachmentPreview(AttachmentItem attachmentItem, ActivatePreviewArguments arguments)
        {
            PreviewItemAsync(attachmentItem, arguments, ShowAttachmentPreviewImpl);
        }

        /// <summary>
        /// Looks up the attachment's parent mail. Without an item, a node or a mail, a new item
        /// gets the no-document preview instead.
        /// </summary>
        private void ShowAttachmentPreviewImpl(Item item, ActivatePreviewArguments arguments)
        {
            if (IsDisposed)
            {
                return;
            }

            AttachmentItem attachmentItem = item as AttachmentItem;
            MessageItem messageItem = attachmentItem != null ? attachmentItem.Message : null;
            string entryId = messageItem != null ? messageItem.EntryId : string.Empty;
            // An attachment without a message passes an empty entry id here, and the following
            // null check on the mail decides the branch.
            Redemption.RDOMail mailItem = OutlookUtilities.GetMailItemFromEntryId(entryId);

            if (item != null && item.Node != null && mailItem != null)
            {
                using (ComObjectScope.Create(mailItem))
                {
                    if (IsNewPreviewItem(item))
                    {
                        PopupBar previewBar = SideBar.GetPreview(arguments.Location);
                        PreviewPanel view = previewBar.AttachmentPreview;
                        view.BeforeActivated();
                        view.ActivateItem(item, arguments.InitiatingItem);
                        previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
                        previewBar.AttachmentPreview.TextToHighlight = arguments.TextToHighlight;
                        string itemId = item.Node.Id.ToString();
                        BeginGetAttachmentMessages(itemId, ResultsTarget.Preview);

                        if (Context.OptionsManager.EnableAttachmentVariants)
                        {
                            BeginGetAttachmentVariants(itemId, ResultsTarget.Preview);
                        }
                        ShowItemPreview(item, arguments, previewBar);
                    }
                }
            }
            else if (IsNewPreviewItem(item))
            {
                ShowNoMessagePreviewImpl(item, arguments);                
            }
        }

        /// <summary>
        /// No node lookup and no data requests: the calendar item is shown directly.
        /// </summary>
        public void ShowAppointmentPreview(CalendarItem appointmentItem, ActivatePreviewArguments arguments)
        {
            if (IsDisposed || appointmentItem == null || !IsNewPreviewItem(appointmentItem))
                return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.AppointmentPreview;
            view.BeforeActivated();
            view.ActivateItem(appointmentItem, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
            ShowItemPreview(appointmentItem, arguments, previewBar);
        }

        /// <summary>
        /// Shows the address preview directly, with no node lookup.
        /// </summary>
        public void ShowMapPreview(AddressItem addressItem, ActivatePreviewArguments arguments)
        {
            if (IsDisposed || addressItem == null || !IsNewPreviewItem(addressItem))
                return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.AddressPreview;
            view.BeforeActivated();
            view.ActivateItem(addressItem, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
            ShowItemPreview(addressItem, arguments, previewBar);
        }

        public void ShowLinkPreview(LinkItem linkItem, ActivatePreviewArguments arguments)
        {
            if (IsDisposed || linkItem == null || !IsNewPreviewItem(linkItem))
                return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);

            // Links whose text starts with "file" use the file preview, and all others use the
            // link preview. StartsWith is case-sensitive here, so "FILE:" goes to the link
            // preview.
            if (linkItem.GetLink().StartsWith("file"))
            {
                PreviewPanel view = previewBar.FilePreview;
                view.BeforeActivated();
                view.ActivateItem(linkItem, arguments.InitiatingItem);
                previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
                ShowItemPreview(linkItem, arguments, previewBar);

            }
            else
            {
                PreviewPanel view = previewBar.LinkPreview;
                view.BeforeActivated();
                view.ActivateItem(linkItem, arguments.InitiatingItem);
                previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
                ShowItemPreview(linkItem, arguments, previewBar);
            }
        }

        /// <summary>
        /// Shows a named item directly in the named-item preview, with no node lookup.
        /// </summary>
        public void ShowNamedItemPreview(NamedItem namedItem, ActivatePreviewArguments arguments)
        {
            if (IsDisposed || namedItem == null || !IsNewPreviewItem(namedItem))
                return;

            PopupBar previewBar = SideBar.GetPreview(arguments.Location);
            PreviewPanel view = previewBar.NamedItemPreview;
            view.BeforeActivated();
            view.ActivateItem(namedItem, arguments.InitiatingItem);
            previewBar.SetActiveView(view, previewBar == SideBar.SecondPreview);
            ShowItemPreview(namedItem, arguments, previewBar);
        }

        /// <summary>
        /// Every preview display ends with a blocking full garbage collection.
        /// </summary>
        private static void ShowItemPreview(Item item, ActivatePreviewArguments arguments, PopupBar previewBar)
        {
            using (LogMethodInfoScope.Create())
            {
                previewBar.ShowItemPreview(item, arguments);
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }
        }

        /// <summary>
        /// Returns early when the main popup is hidden. Forced hides happen at once; otherwise the
        /// timer fires after 250 ms and hides only the popups the pointer is not over.
        /// </summary>
        public void HideItemPreview(bool forceHide)
        {
            if (IsDisposed || !SideBar.PopupBar.Visible)
                return;

            if (forceHide)
            {
                HideItemPreviewInternal();
            }
            else
            {
                _hidePopupTimer.Start();
            }
        }

        /// <summary>
        /// The second popup hides whenever the pointer is off it, and the first only when the
        /// pointer is off both. Example: with the pointer on the first popup, only the second
        /// closes. With the pointer on the second, both stay open.
        /// </summary>
        private void HideItemPreviewIfNotHovered()
        {
            using (LogMethodInfoScope.Create())
            {
                bool leftHovered = SideBar.Preview.DesktopBounds.Contains(Cursor.Position);
                bool rightHovered = SideBar.SecondPreview.DesktopBounds.Contains(Cursor.Position);

                if (!rightHovered)
                {
                    HideItemSecondPreviewInternal();
                }

                if (!leftHovered && !rightHovered)
                {
                    HideItemPreviewInternal();
                }
            }
        }

        /// <summary>
        /// Hides the main popup and clears its active view, so IsNewPreviewItem reports true for
        /// the next item.
        /// </summary>
        private void HideItemPreviewInternal()
        {
            using (LogMethodInfoScope.Create())
            {
                PopupBar bar = SideBar.PopupBar;
                bar.HideItemPreview();
                bar.SetActiveView(null, bar == SideBar.SecondPreview);
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }
        }

        /// <summary>
        /// Hides the second popup and clears its active view, so the next preview can use it again.
        /// </summary>
        private void HideItemSecondPreviewInternal()
        {
            using (LogMethodInfoScope.Create())
            {
                PopupBar bar = SideBar.SecondPreview;
                bar.HideItemPreview();
                bar.SetActiveView(null, bar == SideBar.SecondPreview);
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }
        }

        #endregion Item Previewing

        #region Perform actual query and classify information.

        /// <summary>
        /// Stopped first, so each HideItemPreview(false) call leads to one hover check.
        /// </summary>
        private void OnHidePopupTimerEvent(object source, EventArgs e)
        {
            _hidePopupTimer.Stop();
            HideItemPreviewIfNotHovered();
        }

        /// <summary>
        /// Called from HandleAsynchronousRequest before the view is prepared, so the request can be
        /// cancelled from that point on.
        /// </summary>
        private void AsyncRequestStarted(AsyncQueryState state)
        {
            lock (_asyncRequestsLock)
            {
                _pendingAsyncRequests.Add(state);
            }
        }

        /// <summary>
        /// A state that is not in the list, for example one already cleared by CancelAsyncRequests,
        /// is ignored.
        /// </summary>
        private void AsyncRequestComplete(AsyncQueryState state)
        {
            lock (_asyncRequestsLock)
            {
                if (_pendingAsyncRequests.Contains(state))
                {
                    _pendingAsyncRequests.Remove(state);
                }
            }
        }

        /// <summary>
        /// Cancels every pending state and empties the list under the lock. Callbacks for those
        /// states then find nothing to remove.
        /// </summary>
        private void CancelAsyncRequests()
        {
            lock (_asyncRequestsLock)
            {
                foreach (var state in _pendingAsyncRequests)
                {
                    state.Cancel();
                }
                _pendingAsyncRequests.Clear();
            }
        }

        /// <summary>
        /// Tracks the request first, then lets the target view prepare only if it still matches.
        /// Example: a View request for an item the active view is not showing is tracked, but no
        /// view is prepared.
        /// </summary>
        private void HandleAsynchronousRequest(AsyncQueryState state)
        {
            AsyncRequestStarted(state);
            ViewPanel view = GetViewForQueryState(state);
            if (view != null)
            {
                view.PreInitializeData(state);
            }
        }

        public delegate IEnumerable<INode> CompleteQueryServiceRequestHandler(IAsyncResult ar);

        /// <summary>
        /// Defaults to InitializeData rather than UseData.
        /// </summary>
        private void HandleAsynchronousResult2(IAsyncResult ar, CompleteQueryServiceRequestHandler handler)
        {
            HandleAsynchronousResult2(ar, handler, false);
        }

        /// <summary>
        /// Ends the call through the handler and catches its exception. On failure GetResult
        /// returns null, so the view receives nothing and the exception is only logged. justUse
        /// selects UseData instead of InitializeData.
        /// </summary>
        private void HandleAsynchronousResult2(IAsyncResult ar, CompleteQueryServiceRequestHandler handler, bool justUse)
        {
            Exception exception;
            IEnumerable<INode> result = GetResult(ar, handler, out exception);
            AsyncQueryState state = ar.AsyncState as AsyncQueryState;
            bool aborted = IsAsynResultCanceled(ar);
            AsyncRequestComplete(state);
            if (!aborted)
            {
                if (state != null)
                {
                    state.Complete(ar);
                    ViewPanel view = GetViewForQueryState(state);

                    if (view != null)
                    {
                        if (result != null)
                        {
                            if(justUse)
                                view.UseData(new NodeEnumerator(result, state.NodeKind, state.RelationKind, state.SearchCriteria, exception));
                            else
                                view.InitializeData(new NodeEnumerator(result, state.NodeKind, state.RelationKind, state.SearchCriteria, exception));
                        }
                    }
                }                
            }
            if (exception != null)
            {
                ExceptionHandler.HandleAndReport(exception, ReportingMode.Log);
            }
        }

        /// <summary>
        /// A successful call that returns null becomes an empty list, so the view still receives an
        /// empty enumerator. A thrown exception is returned through the out parameter, and the
        /// result stays null.
        /// </summary>
        private static IEnumerable<INode> GetResult(IAsyncResult ar, CompleteQueryServiceRequestHandler handler,
                                                    out Exception exception)
        {
            IEnumerable<INode> result = null;
            exception = null;
            try
            {
                result = handler(ar);
                if (result == null)
                {
                    result = new List<INode>();
                }
            }
            catch (Exception e)
            {
                exception = e;
            }

            return result;
        }

        /// <summary>
        /// Removes the state from the pending list even when the request was cancelled. Cancelled
        /// results, a null state, a view that no longer matches and a null result are all dropped
        /// silently. Complete is called before the view lookup.
        /// </summary>
        private void HandleAsynchronousResult(IEnumerable<INode> result, IAsyncResult ar)
        {
            AsyncQueryState state = ar.AsyncState as AsyncQueryState;
            bool aborted = IsAsynResultCanceled(ar);
            AsyncRequestComplete(state);
            if (!aborted)
            {
                if (state != null)
                {
                    state.Complete(ar);
                    ViewPanel view = GetViewForQueryState(state);

                    if (view != null)
                    {
                        if (result != null)
                        {
                            view.InitializeData(new NodeEnumerator(result, state.NodeKind, state.RelationKind,
                                                                   state.SearchCriteria));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only an ICancelableAsyncResult can report cancellation. Any other result, or null,
        /// counts as not cancelled.
        /// </summary>
        private static bool IsAsynResultCanceled(IAsyncResult ar)
        {
            bool aborted = false;
            if (ar != null && ar is ICancelableAsyncResult)
            {
                ICancelableAsyncResult result = ar as ICancelableAsyncResult;
                aborted = result.IsCanceled;
            }
            return aborted;
        }

        #region Utilities

        /// <summary>
        /// Maps a target to a panel and returns it only if the panel still wants these results.
        /// Otherwise it returns null, which both the request and the result paths treat as 'nobody
        /// to notify'.
        /// </summary>
        private ViewPanel GetViewForQueryState(AsyncQueryState state)
        {
            ViewPanel view = null;
            bool targetMatchesView = false;

            switch (state.Target)
            {
                case ResultsTarget.View:
                    view = SideBar.ExpandedPanel.ActiveView;
                    // Matches on the string form of the node id. Example: a request keyed by a
                    // message id reaches the view only while that message is its current node.
                    targetMatchesView = view != null && view.CurrentNode != null &&
                                        state.ItemId == view.CurrentNode.Id.ToString();
                    break;
                case ResultsTarget.Preview:
                    // The first popup is used when it shows no item or shows this one; otherwise
                    // the second popup is used.
                    if (SideBar.Preview.ItemId == null ||
                        state.ItemId == SideBar.Preview.ItemId)
                    {
                        view = SideBar.Preview.ActiveView;
                    }
                    else
                    {
                        view = SideBar.SecondPreview.ActiveView;
                    }
                    targetMatchesView = view != null && view.CurrentNode != null &&
                                        state.ItemId == view.CurrentNode.Id.ToString();
                    // A document preview with its entity cloud visible accepts any result, which
                    // lets entity requests keyed by another item reach it.
                    if (!targetMatchesView && view is DocumentPreviewPanel)
                    {
                        DocumentPreviewPanel documentPreview = view as DocumentPreviewPanel;
                        if (documentPreview.EntitiyCloudVisible)
                        {
                            targetMatchesView = true;
                        }
                    }
                    break;
                case ResultsTarget.Dashboard:
                    view = SideBar.ExpandedPanel.DashboardView;
                    ViewPanel activeView = SideBar.ExpandedPanel.ActiveView;
                    // Dashboard results count only while the dashboard is the active view.
                    targetMatchesView = view == activeView;
                    break;
                case ResultsTarget.Search:
                    view = SideBar.ExpandedPanel.SearchView;
                    ViewPanel activeView1 = SideBar.ExpandedPanel.ActiveView;
                    // Search results also need matching criteria, so results of an earlier search
                    // are dropped.
                    targetMatchesView = (view == activeView1) &&
                                        (state.SearchCriteria == SideBar.ExpandedPanel.SearchView.SearchCriteria);
                    break;
                case ResultsTarget.SearchPad:
                    // The search pad accepts everything, with no id or criteria check.
                    view = SideBar.SearchPad;
                    targetMatchesView = true;
                    break;
                default:
                    break;
            }
            if (!targetMatchesView)
            {
                view = null;
            }
            return view;
        }

        /// <summary>
        /// Walks up the parent chain and returns the target of the first matching panel type. The
        /// search and dashboard panels are assigned to ViewPanel variables above, so they are
        /// ViewPanels too, and testing ViewPanel first would hide them.
        /// </summary>
        private ResultsTarget GetResultsTargetForUserControl(Control control)
        {
            ResultsTarget target = ResultsTarget.View;
            for (; control != null; control = control.Parent)
            {
                if (control is Views.SearchViewPanel)
                {
                    target = ResultsTarget.Search;
                    break;
                }
                if (control is Views.DashboardViewPanel)
                {
                    target = ResultsTarget.Dashboard;
                    break;
                }
                if (control is Views.PreviewPanel)
                {
                    target = ResultsTarget.Preview;
                    break;
                }
                if (control is Views.ViewPanel)
                {
                    target = ResultsTarget.View;
                    break;
                }
            }
            return target;
        }

        /// <summary>
        /// Carries the RSS request onto the thread pool. Only the search text and the async state
        /// are read by the worker.
        /// </summary>
        private class RssFeedRequestState
        {
            public string RssSearchString;
            public Identity Id = Identity.Empty;
            public ResultsTarget Target;
            public AsyncQueryState AsyncState;
        }

        /// <summary>
        /// Pairs the registered state with the e-mail address for the appointment worker.
        /// </summary>
        private class AppointmentQueryState
        {
            private AsyncQueryState _baseState;
            private string _emailAddress = string.Empty;

            public AppointmentQueryState(AsyncQueryState baseState, string emailAddress)
            {
                _baseState = baseState;
                _emailAddress = emailAddress;
            }

            public AsyncQueryState BaseState
            {
                get { return _baseState; }
            }

            public string EmailAddress
            {
                get { return _emailAddress; }
            }
        }
        #endregion

        #endregion
    }
}
