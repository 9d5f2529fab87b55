/*
 * Runs paged queries over the RDF store for items exchanged with an organization and for items
 * related to a conversation, message or set of entities. Each Begin method packs its inputs into a
 * state object and passes it to the scheduler's CreateTask, which returns the IAsyncResult. The
 * matching End method casts that result back to a Task of RdfQueryState of the same inner type,
 * disposes it when done and runs SelectNodes inside a CancelableContext over the task and store.
 * SelectNodes combines a named resource kernel with filter, decorator, order-by and paging
 * statements. When a search string is present, the kernel is first intersected with keys from a
 * full-text runtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Utilities;
using Priberex.Threading;
namespace Priberex.Merced.Core.Query.Rdf
{
	public sealed partial class RdfQueryService : QueryService
	{
		/// <summary>
		/// Returns EmptyNodes when the requested Kind yields no entity types. Otherwise it runs
		/// either the plain organization kernel or its full-text intersection, depending on the
		/// search string.
		/// </summary>
		public override IPagingEnumerable<INode> EndSearchExchangedEntitiesWithOrganization(IAsyncResult ar)
		{
			// Stays EmptyNodes when entityTypes is empty, because neither query branch runs in
			// that case.
			IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;
			// The cast throws InvalidCastException if ar came from a Begin method whose state type
			// is not SearchExchangedEntityWithOrganizationState. The using block disposes the task
			// once the result is built.
			using (Task<RdfQueryState<RdfQueryService.SearchExchangedEntityWithOrganizationState>> rdfTask = (Task<RdfQueryState<RdfQueryService.SearchExchangedEntityWithOrganizationState>>)ar)
			{
				// The query runs only while this context over the task and the store is open, so
				// every SelectNodes call stays inside it.
				using (new CancelableContext(rdfTask, this._store))
				{
					// Kind is expanded to types and narrowed to entity types. Materialising the
					// array lets Length be tested without enumerating the sequence again.
					Identity[] entityTypes = rdfTask.State.Inner.Kind.ToTypes().GetEntityTypes().ToArray<Identity>();
					if (entityTypes.Length != 0)
					{
						// Only null or "" skips full-text search. A whitespace-only string such as
						// " " is not empty and takes the full-text branch.
						if (string.IsNullOrEmpty(rdfTask.State.Inner.SearchString))
						{
							// The organization identity is bound as @id and appended after the
							// filter parameters. Decorators come from the requested Kind rather
							// than a fixed list.
							result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("EntitiesExchangedWithOrganization_kernel"), new object[0]), this.GetFilterStatements(NodeKind.Entity, rdfTask.State.QueryFilters), this.GetAtomicEntityDecoratorStatements(rdfTask.State.Inner.Kind), this.GetOrderByStatement(NodeKind.Entity, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.ConcatParameters(this.GetFilterParameters(rdfTask.State.QueryFilters), new IParameter[]
							{
								this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
							}).ToArray<IParameter>());
						}
						else
						{
							// Name-based full-text keys from the entity search kernel are
							// intersected with the exchanged-with-organization kernel. @id is
							// bound on the intersection itself, so the outer parameter list holds
							// only the filter parameters. The search string is also passed to
							// SelectNodes. This branch uses the name runtime and the non-generic
							// overloads, not long keys.
							result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.SelectIntersection(this._ftsNameRuntime.SelectKeys(rdfTask.State.Inner.SearchString, this._store.WithResourceStatement(FormatResourceName("EntitiesSearch_fts_kernel"), new object[0]), new IParameter[0]), this._store.WithResourceStatement(FormatResourceName("EntitiesExchangedWithOrganization_kernel"), new object[0]), new IParameter[]
							{
								this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
							}), this.GetFilterStatements(NodeKind.Entity, rdfTask.State.QueryFilters), this.GetAtomicEntityDecoratorStatements(rdfTask.State.Inner.Kind), this.GetOrderByStatement(NodeKind.Entity, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, rdfTask.State.Inner.SearchString, this.GetFilterParameters(rdfTask.State.QueryFilters).ToArray<IParameter>());
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The search string and organization identity share one state type with the attachment and
		/// conversation searches. The End method called therefore decides which node kind is
		/// queried, and its cast cannot detect a mismatched pairing among those three.
		/// </summary>
		public override IAsyncResult BeginSearchExchangedMessagesWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
		{
			return this._scheduler.CreateTask<RdfQueryService.SearchExchangedWithOrganizationState>(new RdfQueryService.SearchExchangedWithOrganizationState(searchString, organizationId), filters, pagingSettings, orderBySettings, callback, asyncState);
		}
		/// <summary>
		/// Searches messages exchanged with the organization, using the same two-branch pattern as
		/// the entity search but with no entity-type check.
		/// </summary>
		public override IPagingEnumerable<INode> EndSearchExchangedMessagesWithOrganization(IAsyncResult ar)
		{
			IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;
			using (Task<RdfQueryState<RdfQueryService.SearchExchangedWithOrganizationState>> rdfTask = (Task<RdfQueryState<RdfQueryService.SearchExchangedWithOrganizationState>>)ar)
			{
				using (new CancelableContext(rdfTask, this._store))
				{
					// A null or empty search string runs the kernel alone with @id. Any other
					// value intersects the kernel with full-text keys.
					if (string.IsNullOrEmpty(rdfTask.State.Inner.SearchString))
					{
						// Filter and order-by statements are built for NodeKind.EmailMessage, so
						// the filters must be ones valid for messages.
						result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("MessagesExchangedWithOrganization_kernel"), new object[0]), this.GetFilterStatements(NodeKind.EmailMessage, rdfTask.State.QueryFilters), this.GetMessageDecoratorStatements(), this.GetOrderByStatement(NodeKind.EmailMessage, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.ConcatParameters(this.GetFilterParameters(rdfTask.State.QueryFilters), new IParameter[]
						{
							this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
						}).ToArray<IParameter>());
					}
					else
					{
						// Text full-text keys are typed long and matched on the content_docid
						// column. The message decorators are extended with search-content-text
						// decorators so the full-text match can be shown. @id is bound on the
						// intersection, not in the outer parameters.
						result = RdfRelationalStoreExtension.SelectNodes<long>(this._store, this._store.SelectIntersection<long>(this._ftsTextRuntime.SelectKeys<long>(rdfTask.State.Inner.SearchString, 1, this._store.WithResourceStatement(FormatResourceName("MessagesSearch_fts_kernel"), new object[0]), new IParameter[0]), this._store.WithResourceStatement(FormatResourceName("MessagesExchangedWithOrganization_kernel"), new object[0]), new IParameter[]
						{
							this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
						}), "content_docid", this.GetFilterStatements(NodeKind.EmailMessage, rdfTask.State.QueryFilters), this.AddSearchContentTextDecoratorStatements(this.GetMessageDecoratorStatements()), this.GetOrderByStatement(NodeKind.EmailMessage, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, rdfTask.State.Inner.SearchString, this.GetFilterParameters(rdfTask.State.QueryFilters).ToArray<IParameter>());
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Builds the same state as the message search. Pairing with
		/// EndSearchExchangedAttachmentsWithOrganization is what selects attachments.
		/// </summary>
		public override IAsyncResult BeginSearchExchangedAttachmentsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
		{
			return this._scheduler.CreateTask<RdfQueryService.SearchExchangedWithOrganizationState>(new RdfQueryService.SearchExchangedWithOrganizationState(searchString, organizationId), filters, pagingSettings, orderBySettings, callback, asyncState);
		}
		/// <summary>
		/// Mirrors the message search but uses the attachment kernels, attachment decorators and
		/// NodeKind.EmailAttachment.
		/// </summary>
		public override IPagingEnumerable<INode> EndSearchExchangedAttachmentsWithOrganization(IAsyncResult ar)
		{
			IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;
			using (Task<RdfQueryState<RdfQueryService.SearchExchangedWithOrganizationState>> rdfTask = (Task<RdfQueryState<RdfQueryService.SearchExchangedWithOrganizationState>>)ar)
			{
				using (new CancelableContext(rdfTask, this._store))
				{
					// Empty or null search string means no full-text intersection.
					if (string.IsNullOrEmpty(rdfTask.State.Inner.SearchString))
					{
						result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("AttachmentsExchangedWithOrganization_kernel"), new object[0]), this.GetFilterStatements(NodeKind.EmailAttachment, rdfTask.State.QueryFilters), this.GetAttachmentDecoratorStatements(), this.GetOrderByStatement(NodeKind.EmailAttachment, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.ConcatParameters(this.GetFilterParameters(rdfTask.State.QueryFilters), new IParameter[]
						{
							this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
						}).ToArray<IParameter>());
					}
					else
					{
						// The attachment full-text kernel is intersected with attachments
						// exchanged with @id and joined on content_docid. Search-content-text
						// decorators are added to the attachment decorators.
						result = RdfRelationalStoreExtension.SelectNodes<long>(this._store, this._store.SelectIntersection<long>(this._ftsTextRuntime.SelectKeys<long>(rdfTask.State.Inner.SearchString, 1, this._store.WithResourceStatement(FormatResourceName("AttachmentsSearch_fts_kernel"), new object[0]), new IParameter[0]), this._store.WithResourceStatement(FormatResourceName("AttachmentsExchangedWithOrganization_kernel"), new object[0]), new IParameter[]
						{
							this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
						}), "content_docid", this.GetFilterStatements(NodeKind.EmailAttachment, rdfTask.State.QueryFilters), this.AddSearchContentTextDecoratorStatements(this.GetAttachmentDecoratorStatements()), this.GetOrderByStatement(NodeKind.EmailAttachment, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, rdfTask.State.Inner.SearchString, this.GetFilterParameters(rdfTask.State.QueryFilters).ToArray<IParameter>());
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Builds the same state as the message and attachment searches. The End method decides
		/// that conversations are queried.
		/// </summary>
		public override IAsyncResult BeginSearchExchangedConversationsWithOrganization(Identity organizationId, string searchString, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
		{
			return this._scheduler.CreateTask<RdfQueryService.SearchExchangedWithOrganizationState>(new RdfQueryService.SearchExchangedWithOrganizationState(searchString, organizationId), filters, pagingSettings, orderBySettings, callback, asyncState);
		}
		/// <summary>
		/// Mirrors the message search using the conversation kernels, conversation decorators and
		/// NodeKind.EmailConversation.
		/// </summary>
		public override IPagingEnumerable<INode> EndSearchExchangedConversationsWithOrganization(IAsyncResult ar)
		{
			IPagingEnumerable<INode> result = RdfRelationalStoreExtension.EmptyNodes;
			using (Task<RdfQueryState<RdfQueryService.SearchExchangedWithOrganizationState>> rdfTask = (Task<RdfQueryState<RdfQueryService.SearchExchangedWithOrganizationState>>)ar)
			{
				using (new CancelableContext(rdfTask, this._store))
				{
					// A null or empty search string selects the plain kernel branch.
					if (string.IsNullOrEmpty(rdfTask.State.Inner.SearchString))
					{
						result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("ConversationsExchangedWithOrganization_kernel"), new object[0]), this.GetFilterStatements(NodeKind.EmailConversation, rdfTask.State.QueryFilters), this.GetConversationDecoratorStatements(), this.GetOrderByStatement(NodeKind.EmailConversation, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.ConcatParameters(this.GetFilterParameters(rdfTask.State.QueryFilters), new IParameter[]
						{
							this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
						}).ToArray<IParameter>());
					}
					else
					{
						// Conversation full-text keys are intersected with conversations exchanged
						// with @id, joined on content_docid, with search-content-text decorators
						// added.
						result = RdfRelationalStoreExtension.SelectNodes<long>(this._store, this._store.SelectIntersection<long>(this._ftsTextRuntime.SelectKeys<long>(rdfTask.State.Inner.SearchString, 1, this._store.WithResourceStatement(FormatResourceName("ConversationsSearch_fts_kernel"), new object[0]), new IParameter[0]), this._store.WithResourceStatement(FormatResourceName("ConversationsExchangedWithOrganization_kernel"), new object[0]), new IParameter[]
						{
							this._store.WithValue<Identity>("@id", rdfTask.State.Inner.OrganizationId)
						}), "content_docid", this.GetFilterStatements(NodeKind.EmailConversation, rdfTask.State.QueryFilters), this.AddSearchContentTextDecoratorStatements(this.GetConversationDecoratorStatements()), this.GetOrderByStatement(NodeKind.EmailConversation, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, rdfTask.State.Inner.SearchString, this.GetFilterParameters(rdfTask.State.QueryFilters).ToArray<IParameter>());
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The state is the bare entity Identity. EndGetEntityConversations must therefore cast to
		/// Task of RdfQueryState of Identity.
		/// </summary>
		public override IAsyncResult BeginGetEntityConversations(Identity entityId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
		{
			return this._scheduler.CreateTask<Identity>(entityId, filters, pagingSettings, orderBySettings, callback, asyncState);
		}
		public override IPagingEnumerable<INode> EndGetEntityConversations(IAsyncResult ar)
		{
			// No default is needed because this method has no branches, so result is always
			// assigned inside the using blocks.
			IPagingEnumerable<INode> result;
			using (Task<RdfQueryState<Identity>> rdfTask = (Task<RdfQueryState<Identity>>)ar)
			{
				using (new CancelableContext(rdfTask, this._store))
				{
					// The entity identity from State.Inner is bound as @id after the filter
					// parameters. Conversation decorators and conversation-kind filters apply.
					result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("EntityConversations_kernel"), new object[0]), this.GetFilterStatements(NodeKind.EmailConversation, rdfTask.State.QueryFilters), this.GetConversationDecoratorStatements(), this.GetOrderByStatement(NodeKind.EmailConversation, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.ConcatParameters(this.GetFilterParameters(rdfTask.State.QueryFilters), new IParameter[]
					{
						this._store.WithValue<Identity>("@id", rdfTask.State.Inner)
					}).ToArray<IParameter>());
				}
			}
			return result;
		}
		/// <summary>
		/// Stores only the conversation identity as state, matching the Identity cast in the End
		/// method.
		/// </summary>
		public override IAsyncResult BeginQueryConversationsRelatedToConversation(Identity conversationId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
		{
			return this._scheduler.CreateTask<Identity>(conversationId, filters, pagingSettings, orderBySettings, callback, asyncState);
		}
		public override IPagingEnumerable<INode> EndQueryConversationsRelatedToConversation(IAsyncResult ar)
		{
			IPagingEnumerable<INode> result;
			using (Task<RdfQueryState<Identity>> rdfTask = (Task<RdfQueryState<Identity>>)ar)
			{
				using (new CancelableContext(rdfTask, this._store))
				{
					// The entity feedback decorator is placed ahead of the conversation
					// decorators, so it comes first in the decorator sequence passed to
					// SelectNodes.
					result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("ConversationsRelatedToConversation_kernel"), new object[0]), this.GetFilterStatements(NodeKind.EmailConversation, rdfTask.State.QueryFilters), new IStatement[]
					{
						this._store.WithResourceStatement(FormatResourceName("EntityFeedbackObject_decorator"), new object[0])
					}.Concat(this.GetConversationDecoratorStatements()), this.GetOrderByStatement(NodeKind.EmailConversation, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.ConcatParameters(this.GetFilterParameters(rdfTask.State.QueryFilters), new IParameter[]
					{
						this._store.WithValue<Identity>("@id", rdfTask.State.Inner)
					}).ToArray<IParameter>());
				}
			}
			return result;
		}
		/// <summary>
		/// Stores only the message identity as state, matching the Identity cast in the End method.
		/// </summary>
		public override IAsyncResult BeginQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState)
		{
			return this._scheduler.CreateTask<Identity>(messageId, filters, pagingSettings, orderBySettings, callback, asyncState);
		}
		public override IPagingEnumerable<INode> EndQueryMessagesRelatedToMessage(IAsyncResult ar)
		{
			IPagingEnumerable<INode> result;
			using (Task<RdfQueryState<Identity>> rdfTask = (Task<RdfQueryState<Identity>>)ar)
			{
				using (new CancelableContext(rdfTask, this._store))
				{
					// Same shape as the related-conversation query: the feedback decorator comes
					// first, then the message decorators, and the message identity is bound as
					// @id.
					result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("MessagesRelatedToMessage_kernel"), new object[0]), this.GetFilterStatements(NodeKind.EmailMessage, rdfTask.State.QueryFilters), new IStatement[]
					{
						this._store.WithResourceStatement(FormatResourceName("EntityFeedbackObject_decorator"), new object[0])
					}.Concat(this.GetMessageDecoratorStatements()), this.GetOrderByStatement(NodeKind.EmailMessage, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.ConcatParameters(this.GetFilterParameters(rdfTask.State.QueryFilters), new IParameter[]
					{
						this._store.WithValue<Identity>("@id", rdfTask.State.Inner)
					}).ToArray<IParameter>());
				}
			}
			return result;
		}
		/// <summary>
		/// The entity identities are wrapped in MessagesRelatedToEntitiesState. The End method
		/// expands them into numbered host parameters.
		/// </summary>
		public override IAsyncResult BeginQueryMessagesRelatedToEntities(IEnumerable<Identity> entityIds, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
		{
			return this._scheduler.CreateTask<RdfQueryService.MessagesRelatedToEntitiesState>(new RdfQueryService.MessagesRelatedToEntitiesState(entityIds), filters, pagingSettings, orderBySettings, callback, state);
		}
		public override IPagingEnumerable<INode> EndQueryMessagesRelatedToEntities(IAsyncResult ar)
		{
			IPagingEnumerable<INode> result;
			using (Task<RdfQueryState<RdfQueryService.MessagesRelatedToEntitiesState>> rdfTask = (Task<RdfQueryState<RdfQueryService.MessagesRelatedToEntitiesState>>)ar)
			{
				using (new CancelableContext(rdfTask, this._store))
				{
					// A null or empty entity list returns EmptyNodes without running a query.
					// Count enumerates the sequence, and the foreach below enumerates it a second
					// time.
					if (rdfTask.State.Inner.EntityIds == null || rdfTask.State.Inner.EntityIds.Count<Identity>() == 0)
					{
						result = RdfRelationalStoreExtension.EmptyNodes;
					}
					else
					{
						// Builds one parameter name per entity and a comma-separated list of the
						// names. For example, three ids give parameters @eid0, @eid1 and @eid2 and
						// the string "@eid0,@eid1,@eid2,".
						int num = 0;
						StringBuilder stringBuilder = new StringBuilder();
						List<IParameter> list = new List<IParameter>();
						foreach (Identity current in rdfTask.State.Inner.EntityIds)
						{
							string text = string.Format("@eid{0}", num++);
							stringBuilder.Append(text);
							stringBuilder.Append(",");
							list.Add(this._store.WithValue<Identity>(text, current));
							// num is incremented before this check, so exactly
							// MAX_NUMBER_OF_ENTITY_HOST_PARAMETERS ids are bound and any further
							// ids are ignored.
							if (num >= MAX_NUMBER_OF_ENTITY_HOST_PARAMETERS)
							{
								break;
							}
						}
						// Strips the trailing comma left by the loop, turning "@eid0,@eid1," into
						// "@eid0,@eid1".
						string entityHostString = stringBuilder.ToString().TrimEnd(new char[]
						{
							',',
							' '
						});
						// Stays null when no filters were given. The same null then flows into
						// GetFilterStatements and GetFilterParameters, as QueryFilters does
						// elsewhere.
						List<IFilter> list2 = null;
						if (rdfTask.State.QueryFilters != null)
						{
							list2 = new List<IFilter>();
							// Every filter except RdfFeedbackFilter is copied, so feedback
							// filtering never applies to this query.
							foreach (IFilter current2 in rdfTask.State.QueryFilters)
							{
								if (!(current2 is RdfFeedbackFilter))
								{
									list2.Add(current2);
								}
							}
						}
						// The host-parameter list is substituted into the kernel through the
						// WithResourceStatement arguments. The values are appended after the
						// filter parameters, so the kernel can name each @eid parameter directly.
						result = RdfRelationalStoreExtension.SelectNodes(this._store, this._store.WithResourceStatement(FormatResourceName("MessagesRelatedToEntities_kernel"), new object[]
						{
							entityHostString
						}), this.GetFilterStatements(NodeKind.EmailMessage, list2), this.GetMessageDecoratorStatements(), this.GetOrderByStatement(NodeKind.EmailMessage, rdfTask.State.OrderBySettings), rdfTask.State.PagingSettings, this.GetFilterParameters(list2).Concat(list).ToArray<IParameter>());
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Stores only the message identity, so any End method paired with it must cast to Task of
		/// RdfQueryState of Identity.
		/// </summary>
		public override IAsyncResult BeginGetMessagesInConversationOfOrQueryMessagesRelatedToMessage(Identity messageId, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object state)
		{
			return this._scheduler.CreateTask<Identity>(messageId, filters, pagingSettings, orderBySettings, callback, state);
		}
	}
}
