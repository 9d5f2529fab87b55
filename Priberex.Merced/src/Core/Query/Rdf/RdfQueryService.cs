#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

using Priberex.Filter;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Merced.Utilities;
using Priberex.Security;
using Priberex.Threading;

#endregion

namespace Priberex.Merced.Core.Query.Rdf
{
    using RelationPredicate = Func<IRelation, bool>;
    using RelationSelector = Func<IRelation, IRelation>;
    using NodeSelector = Func<IRelation, INode>;

    /// <summary>
    /// Provides a realization of query operations as they applied to an RDF
    /// relational store.
    /// </summary>
    public sealed partial class RdfQueryService : QueryService
    {
        #region Public Methods

        public override IAsyncResult BeginTryGetExtendedInformation(Identity nodeId, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
        {
            return _extendedInformationScheduler.CreateTask(nodeId, callback, state);
        }

        public override bool EndTryGetExtendedInformation(IAsyncResult ar, out INode node)
        {
            // Obtain the target entity identifier.
            using (var task = (Task<Identity>)ar)
            {
                // An empty identity skips every lookup and the method returns false with a null
                // node.
                var extendedInformationOf = task.State;
                if (!extendedInformationOf.IsEmpty)
                {
                    // Obtain the target extended uri for the entity and a resultant
                    // `same as` identifier.
                    var relation = _store.SelectRelations(_store.WithResourceStatement(FormatResourceName("ExtendedInformation")),
                                                          _store.WithValue("@id", task.State))
                                         .Select(r => new { TypeId = r.Get<Identity>(0), SameAsId = r.Get<Identity>(1), Name = r.Get<String>(2) })
                                         .FirstOrDefault();
                    // With no ExtendedInformation row for the entity there is no same-as
                    // identifier to fetch, so the method returns false.
                    if (relation != null)
                    {
                        // The store is checked before any web request, so an entity whose linked
                        // data was fetched earlier is answered locally without a network round
                        // trip.
                        if (TryCreateExtendedNode(relation.SameAsId, relation.TypeId, task.State, relation.Name, out node))
                        {
                            return true;
                        }

                        string uri = null;
                        try
                        {
                            // If formatting throws, uri stays null and WebRequest.Create below
                            // throws ArgumentNullException, which the XmlException/WebException
                            // handlers do not catch, so the exception reaches the caller.
                            uri = String.Format(RequestUriFormat, relation.SameAsId.ToString());
                        }
                        catch
                        { }

                        // Execute the query, obtain the graph and stuff it into the store.
                        var request = (HttpWebRequest)WebRequest.Create(uri);
                        // Asking for RDF/XML matters because the response is parsed with
                        // XElement.Load; any other format would raise XmlException and the method
                        // would return false.
                        request.Accept = "application/rdf+xml";
                        try
                        {
                            using (var response = request.GetResponse())
                            using (var reader = XmlReader.Create(response.GetResponseStream()))
                            {
                                var root = XElement.Load(reader);
                                // Only elements in the RDF, FOAF and DBpedia property namespaces
                                // are kept; all other descendants of the response are dropped
                                // before the graph is merged into the store.
                                var content =
                                    from n in root.Descendants()
                                    where (
                                        n.Name.Namespace == Rdf ||
                                        n.Name.Namespace == Foaf ||
                                        n.Name.Namespace == DbPediaProperty)
                                    select n;
                                // The kept elements are wrapped in a new rdf:RDF root so the store
                                // receives a single well-formed RDF/XML document.
                                _store.SetXml(new XElement(Rdf + "RDF", content));
                            }

                            // The node is built again from the store after the merge, so success
                            // depends on the fetched graph carrying a non-empty abstract for the
                            // same-as identifier.
                            return TryCreateExtendedNode(relation.SameAsId, relation.TypeId, task.State, relation.Name, out node);
                        }
                        catch (XmlException)
                        { }
                        catch (WebException)
                        { }
                    }
                }
            }

            node = null;
            return false;
        }

        bool TryCreateExtendedNode(Identity sameAsId, Identity typeId, Identity nodeId, string name, out INode node)
        {
            var abstractText = _store.GetValues<string>(sameAsId, Identity.FromString("http://www.w3.org/2000/01/rdf-schema#comment")).FirstOrDefault();
            // The four homepage predicates are merged with Union and the first value wins, so
            // which one is picked when several exist depends on store order, not on a fixed
            // priority.
            var homepage = _store.GetValues<Identity>(sameAsId, Identity.FromString("http://dbpedia.org/property/url")).Union(
                           _store.GetValues<Identity>(sameAsId, Identity.FromString("http://dbpedia.org/property/homepage")).Union(
                           _store.GetValues<Identity>(sameAsId, Identity.FromString("http://dbpedia.org/property/website")).Union(
                           _store.GetValues<Identity>(sameAsId, Identity.FromString("http://xmlns.com/foaf/0.1/homepage"))
                           ))).FirstOrDefault();
            var wiki = _store.GetValues<Identity>(sameAsId, Identity.FromString("http://xmlns.com/foaf/0.1/page")).FirstOrDefault();
            // Images from both FOAF predicates are merged; Union drops duplicates, so an image
            // listed under both appears once.
            var images = _store.GetValues<Identity>(sameAsId, Identity.FromString("http://xmlns.com/foaf/0.1/depiction")).Union(
                         _store.GetValues<Identity>(sameAsId, Identity.FromString("http://xmlns.com/foaf/0.1/img"))).ToArray();

            // The abstract is the only required detail: without it no node is created, even if a
            // homepage, wiki page or images were found.
            if (!String.IsNullOrEmpty(abstractText))
            {
                var relation = new ValuesRelation(new Dictionary<string, Object> {
                                                      { "id", nodeId },
                                                      { "kind", typeId },
                                                      { "name", name },
                                                      { "ext_abstract_text", abstractText },
                                                      { "ext_homepage_id", !homepage.IsEmpty ? new Uri(homepage.ToString()) : null },
                                                      { "ext_wiki_id", !wiki.IsEmpty ? new Uri(wiki.ToString()) : null },
                                                      { "ext_image_ids", images.Select(id => new Uri(id.ToString())) } });

                // Success also requires the node to carry IExtendedProperty, so a node the factory
                // builds without extended data still counts as failure.
                return new RdfNodeFactory(relation).TryCreateNode(relation, out node) && node.Has<IExtendedProperty>();
            }

            node = null;
            return false;
        }

        private string RequestUriFormat
        {
            get
            {
                // The format is resolved once and cached; the configured override is read only
                // when the cached value is null or empty.
                if (String.IsNullOrEmpty(_requestUriFormat))
                {
                    // If there is a configured override, use it.
                    _requestUriFormat = new StateManager().GetPropertyValue(SoftwareUpdatesUriKeyName) as String;
                    if (string.IsNullOrEmpty(_requestUriFormat))
                    {
                        // When no override is configured the built-in default is used; its {0}
                        // placeholder receives the same-as identifier.
                        _requestUriFormat = DefaultExtendedInformationUriFormat;
                    }
                }

                return _requestUriFormat;
            }
        }

        public override IAsyncResult BeginSearchExchangedEntitiesWithPerson(Identity personId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            // The node kind is applied twice: as an extra query filter here and later as the
            // decorator choice in the End method.
            return _scheduler.CreateTask(new SearchExchangedEntityWithPersonState(searchString, kind, personId),
                                         AddNodeKindFilter(filters, kind), pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndSearchExchangedEntitiesWithPerson(IAsyncResult ar)
        {
            // The empty result is returned if the query throws before assignment is not reached;
            // it also documents the value when nothing is selected.
            IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;

            // Disposing the task and the cancelable context ties the store query to the task, so
            // cancelling the task can stop a query in progress.
            using (var task = (Task<RdfQueryState<SearchExchangedEntityWithPersonState>>)ar)
            using (new CancelableContext(task, _store))
            {
                // If searching for names only.
                if (String.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    result =
                        _store.SelectNodes(_store.WithResourceStatement(FormatResourceName("EntitiesExchangedWithPerson_kernel")),
                                           GetFilterStatements(NodeKind.Entity, task.State.QueryFilters),
                                           GetAtomicEntityDecoratorStatements(task.State.Inner.Kind),
                                           GetOrderByStatement(NodeKind.Entity, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           ConcatParameters(GetFilterParameters(task.State.QueryFilters),
                                                            _store.WithValue("@id", task.State.Inner.PersonId)).ToArray());
                }
                else
                {
                    result =
                        _store.SelectNodes(_store.SelectIntersection(_ftsNameRuntime.SelectKeys(task.State.Inner.SearchString, _store.WithResourceStatement(FormatResourceName("EntitiesSearch_fts_kernel"))),
                                                                     _store.WithResourceStatement(FormatResourceName("EntitiesExchangedWithPerson_kernel")),
                                                                     _store.WithValue("@id", task.State.Inner.PersonId)),
                                           GetFilterStatements(NodeKind.Entity, task.State.QueryFilters),
                                           GetAtomicEntityDecoratorStatements(task.State.Inner.Kind),
                                           GetOrderByStatement(NodeKind.Entity, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           task.State.Inner.SearchString,
                                           GetFilterParameters(task.State.QueryFilters).ToArray());
                }
            }

            return result;
        }

        public override IAsyncResult BeginSearchExchangedMessagesWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            // Messages, attachments and conversations share one state type because they carry no
            // node kind; the kind is fixed by the kernel each End method names.
            return _scheduler.CreateTask(new SearchExchangedWithPersonState(searchString, personId), filters,
                                         pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndSearchExchangedMessagesWithPerson(IAsyncResult ar)
        {
            IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;

            using (var task = (Task<RdfQueryState<SearchExchangedWithPersonState>>)ar)
            using (new CancelableContext(task, _store))
            {
                // If searching for all messages.
                if (String.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    result =
                        _store.SelectNodes(_store.WithResourceStatement(FormatResourceName("MessagesExchangedWithPerson_kernel")),
                                           GetFilterStatements(NodeKind.EmailMessage, task.State.QueryFilters),
                                           GetMessageDecoratorStatements(),
                                           GetOrderByStatement(NodeKind.EmailMessage, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           ConcatParameters(GetFilterParameters(task.State.QueryFilters),
                                                            _store.WithValue("@id", task.State.Inner.PersonId)).ToArray());
                }
                // If searching for messages with specified content-text.
                else
                {
                    // In the execution plan below:
                    //   - the result of full text search engine selection runtime is evaluated first;
                    //   - afterwards, exchanged with person-items are selected;
                    //   - consequently, both results are all intersected by item identifier.

                    result =
                        _store.SelectNodes(_store.SelectIntersection(_ftsTextRuntime.SelectKeys<long>(task.State.Inner.SearchString, 1, _store.WithResourceStatement(FormatResourceName("MessagesSearch_fts_kernel"))),
                                                                     _store.WithResourceStatement(FormatResourceName("MessagesExchangedWithPerson_kernel")),
                                                                     _store.WithValue("@id", task.State.Inner.PersonId)),
                                           "content_docid",      // The "content_docid" must be used instead of "item_id" in the contex of full-text search.
                                           GetFilterStatements(NodeKind.EmailMessage, task.State.QueryFilters),
                                           AddSearchContentTextDecoratorStatements(GetMessageDecoratorStatements()),
                                           GetOrderByStatement(NodeKind.EmailMessage, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           task.State.Inner.SearchString,
                                           GetFilterParameters(task.State.QueryFilters).ToArray());
                }
            }

            return result;
        }

        public override IAsyncResult BeginSearchExchangedAttachmentsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchExchangedWithPersonState(searchString, personId), filters,
                                         pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithPerson(IAsyncResult ar)
        {
            IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;

            using (var task = (Task<RdfQueryState<SearchExchangedWithPersonState>>)ar)
            using (new CancelableContext(task, _store))
            {
                // If searching for all attachments.
                if (String.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    result =
                        _store.SelectNodes(_store.WithResourceStatement(FormatResourceName("AttachmentsExchangedWithPerson_kernel")),
                                           GetFilterStatements(NodeKind.EmailAttachment, task.State.QueryFilters),
                                           GetAttachmentDecoratorStatements(),
                                           GetOrderByStatement(NodeKind.EmailAttachment, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           ConcatParameters(GetFilterParameters(task.State.QueryFilters),
                                                            _store.WithValue("@id", task.State.Inner.PersonId)).ToArray());
                }
                // If searching for attachments with specified content-text.
                else
                {
                    // In the execution plan below:
                    //   - the result of full text search engine selection runtime is evaluated first;
                    //   - afterwards, exchanged with person-items are selected;
                    //   - consequently, both results are all intersected by item identifier.

                    result =
                        _store.SelectNodes(_store.SelectIntersection(_ftsTextRuntime.SelectKeys<long>(task.State.Inner.SearchString, 1, _store.WithResourceStatement(FormatResourceName("AttachmentsSearch_fts_kernel"))),
                                                                     _store.WithResourceStatement(FormatResourceName("AttachmentsExchangedWithPerson_kernel")),
                                                                     _store.WithValue("@id", task.State.Inner.PersonId)),
                                           "content_docid",      // The "content_docid" must be used instead of "item_id" in the contex of full-text search.
                                           GetFilterStatements(NodeKind.EmailAttachment, task.State.QueryFilters),
                                           AddSearchContentTextDecoratorStatements(GetAttachmentDecoratorStatements()),
                                           GetOrderByStatement(NodeKind.EmailAttachment, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           task.State.Inner.SearchString,
                                           GetFilterParameters(task.State.QueryFilters).ToArray());
                }
            }

            return result;
        }

        public override IAsyncResult BeginSearchExchangedConversationsWithPerson(Identity personId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            return _scheduler.CreateTask(new SearchExchangedWithPersonState(searchString, personId), filters,
                                         pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndSearchExchangedConversationsWithPerson(IAsyncResult ar)
        {
            IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;

            using (var task = (Task<RdfQueryState<SearchExchangedWithPersonState>>)ar)
            using (new CancelableContext(task, _store))
            {
                // If searching for all conversations.
                if (String.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    result =
                        _store.SelectNodes(_store.WithResourceStatement(FormatResourceName("ConversationsExchangedWithPerson_kernel")),
                                           GetFilterStatements(NodeKind.EmailConversation, task.State.QueryFilters),
                                           GetConversationDecoratorStatements(),
                                           GetOrderByStatement(NodeKind.EmailConversation, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           ConcatParameters(GetFilterParameters(task.State.QueryFilters),
                                                            _store.WithValue("@id", task.State.Inner.PersonId)).ToArray());
                }
                // If searching for conversations with specified content-text.
                else
                {
                    // In the execution plan below:
                    //   - the result of full text search engine selection runtime is evaluated first;
                    //   - afterwards, exchanged with person-items are selected;
                    //   - consequently, both results are all intersected by item identifier.

                    result =
                        _store.SelectNodes(_store.SelectIntersection(_ftsTextRuntime.SelectKeys<long>(task.State.Inner.SearchString, 1, _store.WithResourceStatement(FormatResourceName("ConversationsSearch_fts_kernel"))),
                                                                     _store.WithResourceStatement(FormatResourceName("ConversationsExchangedWithPerson_kernel")),
                                                                     _store.WithValue("@id", task.State.Inner.PersonId)),
                                           "content_docid",      // The "content_docid" must be used instead of "item_id" in the contex of full-text search.
                                           GetFilterStatements(NodeKind.EmailConversation, task.State.QueryFilters),
                                           AddSearchContentTextDecoratorStatements(GetConversationDecoratorStatements()),
                                           GetOrderByStatement(NodeKind.EmailConversation, task.State.OrderBySettings),
                                           task.State.PagingSettings,
                                           task.State.Inner.SearchString,
                                           GetFilterParameters(task.State.QueryFilters).ToArray());
                }
            }

            return result;
        }

        public override IAsyncResult BeginSearchExchangedEntitiesWithOrganization(Identity organizationId, NodeKind kind, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
        {
            // The organization state reuses the person base class only for its search string and
            // kind.
            return _scheduler.CreateTask(new SearchExchangedEntityWithOrganizationState(searchString, kind, organizationId),
                                         AddNodeKindFilter(filters, kind), pagingSettings, orderBySettings, callback, asyncState);
        }

        #endregion Public Methods

        #region Private Fields

        private const string DefaultExtendedInformationUriFormat =
            "http://extended.infoservice.example/?id={0}";
        /// <summary>
        /// This key holds the override for the extended information URI format, despite its name.
        /// </summary>
        private const string SoftwareUpdatesUriKeyName = "_Debug.ExtendedInformation.UriFormat";

        private const string RankFoldName = "[rank]";
        /// <summary>
        /// Upper bound on entity host parameters bound in one statement, kept below SQLite's limit
        /// on bound variables per statement.
        /// </summary>
        private const int MAX_NUMBER_OF_ENTITY_HOST_PARAMETERS = 256;
        private const string ExchangedWithOrReferencingFoldName = "[exchref_flags]";
        private const Int32 NameColumnWidth = 60;

        private String _requestUriFormat;
        private readonly QueryServiceSettings _settings;

        /// <summary>
        /// Each node kind maps to two resource names: the full-text kernel first and the plain
        /// kernel second; callers rely on this order.
        /// </summary>
        private readonly static Dictionary<NodeKind, string[]> __ordererResourceNames =
            new Dictionary<NodeKind, string[]> {
                { NodeKind.Contact, new string[] { "ContactsSearch_fts_kernel", "ContactsSearch_kernel" } },
                { NodeKind.AddressBook, new string[] { "AddressBooksSearch_fts_kernel", "AddressBooksSearch_kernel" } },
                { NodeKind.Appointment, new string[] { "AppointmentsSearch_fts_kernel", "AppointmentsSearch_kernel" } },
                { NodeKind.Document, new string[] { "DocumentsSearch_fts_kernel", "DocumentsSearch_kernel" } },
                { NodeKind.Entity, new string[] { "EntitiesSearch_fts_kernel", "EntitiesSearch_kernel" } },
                { NodeKind.EmailMessage, new string[] { "MessagesByRankSearch_fts_kernel", "MessagesSearch_kernel" } },
                { NodeKind.EmailAttachment, new string[] { "AttachmentsByRankSearch_fts_kernel", "AttachmentsSearch_kernel" } },
                { NodeKind.EmailConversation, new string[] { "ConversationsByRankSearch_fts_kernel", "ConversationsSearch_kernel" } },
                { NodeKind.Meeting, new string[] { "MeetingsSearch_fts_kernel", "MeetingsSearch_kernel" } },
                { NodeKind.Annotation, new string[] { "AnnotationsSearch_fts_kernel", "AnnotationsSearch_kernel" } },
                { NodeKind.Audio, new string[] { "AudioFilesSearch_fts_kernel", "AudioFilesSearch_kernel" } },
                { NodeKind.Dataset, new string[] { "DatasetsSearch_fts_kernel", "DatasetsSearch_kernel" } },
                { NodeKind.UnclassifiedEntity, new string[] { "UnclassifiedEntitiesSearch_fts_kernel", "UnclassifiedEntitiesSearch_kernel" } },
                { NodeKind.Image, new string[] { "ImageFilesSearch_fts_kernel", "ImageFilesSearch_kernel" } },
                { NodeKind.Project, new string[] { "ProjectsSearch_fts_kernel", "ProjectsSearch_kernel" } },
                { NodeKind.State, new string[] { "StateObjectsSearch_fts_kernel", "StateObjectsSearch_kernel" } },
                { NodeKind.Source, new string[] { "SourcesSearch_fts_kernel", "SourcesSearch_kernel" } },
                { NodeKind.Task, new string[] { "TasksSearch_fts_kernel", "TasksSearch_kernel" } },
                { NodeKind.TextFile, new string[] { "TextFilesSearch_fts_kernel", "TextFilesSearch_kernel" } },
                { NodeKind.Video, new string[] { "VideoFilesSearch_fts_kernel", "VideoFilesSearch_kernel" } }
        };
        private readonly IRelationalStore _store;
        private readonly FullTextSearchRuntime2 _ftsTextRuntime;
        private readonly FullTextSearchRuntime2 _ftsNameRuntime;
        private readonly Scheduler _scheduler;

        // static (shared) instances, used as cached accessors
        private static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private static readonly XNamespace DbPediaProperty = "http://dbpedia.org/property/";
        private static readonly XNamespace Foaf = "http://xmlns.com/foaf/0.1/";

        readonly static NodeEqualityComparer __nodeEqualityComparer;

        #endregion Private Fields
#if RDFQUERY_UNUSED_COPIES // another copy is built (RdfQueryService.7.cs); see README
        #region Private Class SearchExchangedEntityWithPersonState

        /// <summary>
        /// Holds the search string and node kind shared by the entity searches; both are set once
        /// in the constructor and are read-only afterwards.
        /// </summary>
        private abstract class SearchExchangedWithPersonStateBase
        {
            #region Protected Constructors

            protected SearchExchangedWithPersonStateBase(string searchString, NodeKind kind)
            {
                SearchString = searchString;
                Kind = kind;
            }

            #endregion
            #region Public Properties

            public string SearchString { get; private set; }
            public NodeKind Kind { get; private set; }

            #endregion
        }

        private sealed class SearchExchangedEntityWithPersonState : SearchExchangedWithPersonStateBase
        {
            #region Public Constructors

            public SearchExchangedEntityWithPersonState(string searchString, NodeKind kind, Identity personId)
                : base(searchString, kind)
            {
                PersonId = personId;
            }

            #endregion
            #region Public Properties

            public Identity PersonId { get; private set; }

            #endregion
        }

        private sealed class SearchExchangedEntityWithOrganizationState : SearchExchangedWithPersonStateBase
        {
            #region Public Constructors

            public SearchExchangedEntityWithOrganizationState(string searchString, NodeKind kind, Identity organizationId)
                : base(searchString, kind)
            {
                OrganizationId = organizationId;
            }

            #endregion
            #region Public Properties

            public Identity OrganizationId { get; private set; }

            #endregion
        }

        #endregion Inner Class SearchExchangedEntityWithPersonState
        #region Private Class SearchExchangedMessagesWithPersonState

        /// <summary>
        /// State for the message, attachment and conversation searches: a search string, null or
        /// empty meaning no text search, and the person identifier.
        /// </summary>
        private sealed class SearchExchangedWithPersonState
        {
            #region Public Constructors

            public SearchExchangedWithPersonState(String searchString, Identity personId)
            {
                SearchString = searchString;
                PersonId = personId;
            }

            #endregion
            #region Public Properties

            public String SearchString { get; private set; }
            public Identity PersonId { get; private set; }

            #endregion
        }

        #endregion Inner Class SearchExchangedMessagesWithPersonState
#endif
    }
}
