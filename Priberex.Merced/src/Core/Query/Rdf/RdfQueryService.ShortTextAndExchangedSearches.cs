#region References

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Priberex.Filter;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Threading;

#endregion

namespace Priberex.Merced.Core.Query.Rdf
{
	public sealed partial class RdfQueryService : QueryService
	{
		/// <summary>
		/// Get the try short text async.
		/// </summary>
		/// <param name="nodeId">Node id.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="asyncState">Async state.</param>
		/// <returns>The try short text async.</returns>
		public override IAsyncResult BeginTryGetShortText(Identity nodeId,
			AsyncCallback callback, object asyncState)
		{
			// The node id travels as the task state, and the query itself runs later in
			// EndTryGetShortText.
			return _scheduler.CreateTask(nodeId, callback, asyncState);
		}

		/// <summary>
		/// Try get short text async end.
		/// </summary>
		/// <param name="ar">Ar.</param>
		/// <param name="text">Text.</param>
		/// <returns>True if a short text was found.</returns>
		public override bool EndTryGetShortText(IAsyncResult ar,
			out string text)
		{
			// The task is disposed once its result is read, so the IAsyncResult cannot be ended
			// twice.
			using(var task = (Task<Identity>)ar)
			{
				// The store query runs inside a CancelableContext bound to this task and store, so
				// it is scoped to the task's cancellation.
				using(new CancelableContext(task, _store))
				{
					// An empty id skips the query entirely and the method reports no text.
					if (!task.State.IsEmpty)
					{
						text = _store.SelectScalar<string>(
							_store.WithResourceStatement(
								FormatResourceName("ShortText")),
								_store.WithValue("@id", task.State));
						// A null scalar means no row or a null column, which falls through to the
						// false result below.
						if (text != null) return true;
					}
				}
			}

			text = null;
			return false;
		}

		#region Private members

		internal QueryServiceSettings Settings { get { return _settings; } }
		internal IRelationalStore Store { get { return _store; } }

		/// <summary>
		/// Formats the name of the resource.
		/// </summary>
		/// <returns>The resource name.</returns>
		/// <param name="name">Name.</param>
		internal static string FormatResourceName(string name)
		{
			// Builds the embedded resource name, e.g. "ShortText" becomes
			// "Priberex.Merced.Core.Priberex.Merced.Core.Query.Rdf.Queries.ShortText.sql"; every
			// statement and fragment lookup goes through here.
			return string.Format("Priberex.Merced.Core.Priberex.Merced.Core.Query.Rdf.Queries.{0}.sql"
				, name
				);
		}
		
#if RDFQUERY_UNUSED_COPIES // another copy is built (RdfQueryService.7.cs); see README
		IEnumerable<IStatement> GetFilterStatements(NodeKind kind, IEnumerable<IFilter> filters)
		{
			// Filters that do not implement IFilterWithStatement are skipped, and a null statement
			// for this kind adds nothing.
			foreach(var filter in filters)
			{
				IFilterWithStatement<IStatement> filterWithStatement =
					filter as IFilterWithStatement<IStatement>;
				if (filterWithStatement != null)
				{
					var statement = filterWithStatement
						.ToStatement(kind);
					if (statement != null) yield return statement;
				}
			}
		}

		IEnumerable<IParameter> GetFilterParameters(IEnumerable<IFilter> filters)
		{
			foreach(var filter in filters)
			{
				var filterWithStatement = filter as IFilterWithStatement<IStatement>;
				if (filterWithStatement != null)
				{
					// For each filter, the In parameter comes before the Formula parameter, and
					// null ones are left out.
					var inParam = filterWithStatement.ParameterIn;
					if(inParam != null) yield return inParam.ToStoreParameter();
					var formulaParam = filterWithStatement.ParameterFormula;
					if(formulaParam != null) 
						yield return formulaParam.ToStoreParameter();
				}
			}
		}
#endif

		IEnumerable<IParameter> ConcatParameters(IEnumerable<IParameter> paramList, params IParameter[] otherParams)
		{
			foreach(var param in paramList)
				yield return param;

			// A null params array is tolerated, so only paramList is returned.
			if (otherParams != null)
			{
				foreach(var param in otherParams)
					yield return param;
			}
		}

		IEnumerable<IStatement> GetDecoratorStatements(NodeKind kind)
		{
			// The AtomicEntity bit is tested before the exact kinds, so any kind carrying that bit
			// gets entity decorators.
			if ((kind & NodeKind.AtomicEntity) != 0)
				return GetAtomicEntityDecoratorStatements(kind);

			if (kind == NodeKind.EmailMessage)
				return GetMessageDecoratorStatements();

			if (kind == NodeKind.EmailConversation)
				return GetConversationDecoratorStatements();

			if (kind == NodeKind.EmailAttachment)
				return GetAttachmentDecoratorStatements();

			// Kinds with no decorator set get an empty sequence, not null.
			return new IStatement[0];
		}

		IEnumerable<IStatement> GetPersonParticipantDecoratorStatements()
		{
			return AddAttributeDecoratorStatements(NodeKind.Person
				, GetEntityDecoratorStatements().Concat(new IStatement[]
				{
				    _store.WithResourceStatement(
						FormatResourceName("PersonConversationCount_decorator")),
				    _store.WithResourceStatement(
						FormatResourceName("PersonMessageCount_decorator")),
					_store.WithResourceStatement(
						FormatResourceName("PersonParticipantContact_decorator"))
				}));
		}

		IEnumerable<IStatement> GetEntityDecoratorStatements()
		{
			return new IStatement[]
			{
				_store.WithResourceStatement(
					FormatResourceName("NodeIdentity_decorator")),
				_store.WithResourceStatement(
					FormatResourceName("NodeKind_decorator")),
				_store.WithResourceStatement(
					FormatResourceName("EntityExchangedFlags_decorator")),
				_store.WithResourceStatement(FormatResourceName("EntityName_decorator")),
				_store.WithResourceStatement(
					FormatResourceName("EntityFeedback_decorator")),
				_store.WithResourceStatement(
					FormatResourceName("EntitySources_decorator")),
				_store.WithResourceStatement(
					FormatResourceName("EntityWeight_decorator"))
			};
		}

		IEnumerable<IStatement> GetAtomicEntityDecoratorStatements(NodeKind kind)
		{
			IEnumerable<IStatement> statements = GetEntityDecoratorStatements();

			if (kind == NodeKind.Person)
			{
				// ToArray materializes the chain so later enumerations do not rebuild it.
				statements = statements.Concat(new IStatement[]
				{
				    _store.WithResourceStatement(
						FormatResourceName("PersonConversationCount_decorator")),
				    _store.WithResourceStatement(
						FormatResourceName("PersonMessageCount_decorator")),
					_store.WithResourceStatement(
						FormatResourceName("PersonContact_decorator"))
				}).ToArray();
			}
			else if (kind == NodeKind.Organization)
			{
				statements = statements.Concat(new IStatement[]
				{
				    _store.WithResourceStatement(
						FormatResourceName("OrganizationMessageCount_decorator")),
				    _store.WithResourceStatement(
						FormatResourceName("OrganizationConversationCount_decorator")),
					_store.WithResourceStatement(
						FormatResourceName("OrganizationParticipantCount_decorator"))
				}).ToArray();
			}

			return AddAttributeDecoratorStatements(kind, statements);
		}

		IEnumerable<IStatement> GetPersonDecoratorStatements()
		{
			return GetAtomicEntityDecoratorStatements(NodeKind.Person);
		}

		IEnumerable<IStatement> GetEmailAddressDecoratorStatements()
		{
			return GetAtomicEntityDecoratorStatements(NodeKind.EmailAddress);
		}

		IEnumerable<IStatement> GetPhoneNumberDecoratorStatements()
		{
			return GetAtomicEntityDecoratorStatements(NodeKind.PhoneNumber);
		}

		IEnumerable<IStatement> GetOrganizationDecoratorStatements()
		{
			return GetAtomicEntityDecoratorStatements(NodeKind.Organization);
		}

		IEnumerable<IStatement> GetConversationDecoratorStatements()
		{
			// NodeKindFixed takes the conversation type string as its argument, so every row
			// reports the same kind.
			return AddAttributeDecoratorStatements(NodeKind.EmailConversation, new IStatement[]
			{
				_store.WithResourceStatement(
					FormatResourceName("NodeIdentity_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("NodeKindFixed_decorator")
					, RdfExtension.ToType(NodeKind.EmailConversation).ToString())
				, _store.WithResourceStatement(
					FormatResourceName("ConversationExchangedFlags_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("ConversationSubject_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("ConversationAttachmentCount_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("ConversationMessageCount_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("ConversationParticipantCount_decorator"))
				, WithConversationHeadMessageStatement()
				, _store.WithResourceStatement(
					FormatResourceName("ConversationEmailLast_decorator"))
			});
		}

		IStatement WithConversationHeadMessageStatement()
		{
			var list = new StringBuilder();
			var joins = new StringBuilder();

			// The head message decorator uses the message attribute keys, not the conversation
			// ones, because it joins to a message.
			var attrs = _settings.AttributeKeys
				.Where(p => p.Key == NodeKind.EmailMessage)
				.SelectMany(p => p.Value)
				.ToArray();

			for(int i = 0; i < attrs.Length; ++i)
			{
				// Each fragment is a format string with {0} as the attribute key and {1} as its
				// index. Any literal braces in the SQL must be doubled, or AppendFormat throws.
				list.AppendFormat(ReadStatementPart(
						"ConversationEmailFirst_attributes_decorator.slist"),
						attrs[i], i);
				joins.AppendFormat(ReadStatementPart(
						"ConversationEmailFirst_attributes_decorator.join"),
						attrs[i], i);
			}

			return _store.WithResourceStatement(
					FormatResourceName("ConversationEmailFirst_decorator")
					, list.ToString(), joins.ToString());
		}

		IEnumerable<IStatement> GetMessageDecoratorStatements()
		{
			return AddAttributeDecoratorStatements(NodeKind.EmailMessage, new IStatement[]
			{
				_store.WithResourceStatement(
					FormatResourceName("NodeIdentity_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("NodeKindFixed_decorator")
					, RdfExtension.ToType(NodeKind.EmailMessage).ToString())
				, _store.WithResourceStatement(
					FormatResourceName("MessageExchangedFlags_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("MessageSubject_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("MessagePreviewText_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("MessageSentReceived_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("MessageAttachmentCount_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("MessageConversation_decorator"))
			});
		}

		IEnumerable<IStatement> GetAttachmentDecoratorStatements()
		{
			return AddAttributeDecoratorStatements(NodeKind.EmailAttachment, new IStatement[]
			{
				_store.WithResourceStatement(
					FormatResourceName("NodeIdentity_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("NodeKindFixed_decorator")
					, RdfExtension.ToType(NodeKind.EmailAttachment).ToString())
				, _store.WithResourceStatement(
					FormatResourceName("AttachmentName_decorator"))
				, WithAttachmentSizeAndSourceStatement()
				, _store.WithResourceStatement(
					FormatResourceName("AttachmentSentReceived_decorator"))
				, _store.WithResourceStatement(
					FormatResourceName("AttachmentExchangedFlags_decorator"))
			});
		}

		IStatement WithAttachmentSizeAndSourceStatement()
		{
			var list = new StringBuilder();
			var joins = new StringBuilder();

			// Attachments also take the message attribute keys, since their source is a message.
			var attrs = _settings.AttributeKeys
				.Where(p => p.Key == NodeKind.EmailMessage)
				.SelectMany(p => p.Value)
				.ToArray();

			for(int i = 0; i < attrs.Length; ++i)
			{
				list.AppendFormat(ReadStatementPart(
						"AttachmentSourceMessage_attributes_decorator.slist"),
						attrs[i], i);
				joins.AppendFormat(ReadStatementPart(
						"AttachmentSourceMessage_attributes_decorator.join"),
						attrs[i], i);
			}

			return _store.WithResourceStatement(
					FormatResourceName("AttachmentSizeAndSource_decorator")
					, list.ToString(), joins.ToString());
		}
		
		IEnumerable<IStatement> AddAttributeDecoratorStatements(NodeKind kind,
			IEnumerable<IStatement> statements)
		{
			var attrs = _settings.AttributeKeys
				.Where(p => p.Key == kind)
				.SelectMany(p => p.Value)
				.ToArray();

			var attrStates = new List<IStatement>();

			for(int i = 0; i < attrs.Length; ++i)
			{
				// The index keeps each attribute's aliases distinct, e.g. two keys produce indices
				// "0" and "1".
				attrStates.Add(
					_store.WithResourceStatement(
						FormatResourceName("NodeAttributes_decorator")
						, attrs[i], i.ToString()));
			}

			// Attribute decorators are placed before the base decorators, and the result is
			// materialized.
			return attrStates.Concat(statements).ToArray();
		}

		IEnumerable<IStatement> AddSearchContentTextDecoratorStatements(
			IEnumerable<IStatement> statements)
		{
			return statements.Concat(new IStatement[]
			{
				_store.WithResourceStatement(
					FormatResourceName("ContentText_decorator"))
			});
		}
		
		static string ReadStatementPart(string name)
		{
			// A missing resource yields an empty string rather than an exception; callers decide
			// whether that is fatal.
			using(var stream = Assembly.GetExecutingAssembly()
				.GetManifestResourceStream(FormatResourceName(name)))
			{
				if (stream == null)
					return string.Empty;

				using(var reader = new StreamReader(stream, Encoding.UTF8))
				{
					return reader.ReadToEnd();
				}
			}
		}

		static IEnumerable<OrdererParts> GetOrdererStatementParts(NodeKind kind
			, IEnumerable<OrderBySettings> settings)
		{
			foreach(var setting in settings)
			{
				string name;
				if(TryGetOrdererResourceName(kind, setting, out name))
				{
					var orderListPart = ReadStatementPart(
						string.Format("{0}.olist", name));
					// Only the .olist part is required. The .join and .slist parts may be absent
					// and then come back empty.
					if (string.IsNullOrEmpty(orderListPart))
					{
						throw new Exception(
							"Orderer statement resource was not found");
					}
					yield return new OrdererParts(orderListPart,
						ReadStatementPart(string.Format("{0}.join", name)),
						ReadStatementPart(string.Format("{0}.slist", name))
					);
				}
			}
		}

		// The orderer parts by kind and setting, filled by RegisterOrdererResources; the kernel
		// table of RdfQueryService.cs has two names a kind and is another table.
		readonly static Dictionary<NodeKind, string[]> __ordererPartNames = new Dictionary<NodeKind, string[]>();

		static bool TryGetOrdererResourceName(NodeKind kind
			, OrderBySettings setting, out string name)
		{
			foreach(var pair in __ordererPartNames)
			{
				if ((pair.Key & kind) != 0)
				{
					// The first registered kind that shares a bit with kind and has a non-empty
					// name for this setting wins. Kinds that share a bit but lack the setting are
					// passed over.
					name = pair.Value[(int)setting];
					if(!string.IsNullOrEmpty(name)) return true;
				}
			}

			name = null;
			return false;
		}

		static void RegisterOrdererResource(NodeKind kind,
			OrderBySettings setting, string name)
		{
			string[] names;
			if (!__ordererPartNames.TryGetValue(kind, out names))
			{
				// The array gets one slot per possible setting value, indexed by the enum's int
				// value, e.g. a maximum value of 9 gives 10 slots. Unset slots stay null.
				names = new string[Enum.GetValues(typeof(OrderBySettings))
					.Cast<int>().Max() + 1];
				__ordererPartNames.Add(kind, names);
			}

			// Registering the same kind and setting again overwrites the earlier name.
			names[(int)setting] = name;
		}
		
		static void RegisterOrdererResources()
		{
			RegisterOrdererResource(NodeKind.Any, OrderBySettings.Rank
				, "NodeRank_orderer");
			RegisterOrdererResource(NodeKind.Any, OrderBySettings.NodeKind
				, "NodeKind_orderer");
			RegisterOrdererResource(NodeKind.AtomicEntity, OrderBySettings.ExchangedFlags
				, "EntityExchangedFlags_orderer");
			RegisterOrdererResource(NodeKind.AtomicEntity
				, OrderBySettings.Name, "EntityName_orderer");
			RegisterOrdererResource(NodeKind.AtomicEntity, OrderBySettings.EmailMessageEntityWeight
				, "EntityWeightInMessages_orderer");
			RegisterOrdererResource(NodeKind.AtomicEntity, OrderBySettings.EmailConversationEntityWeight
				, "EntityWeightInConversations_orderer");
			RegisterOrdererResource(NodeKind.Person, OrderBySettings.OrganizationName
				, "PersonOrganization_orderer");
			RegisterOrdererResource(NodeKind.EmailConversation, OrderBySettings.DateTime
				, "ConversationDateTime_orderer");
			RegisterOrdererResource(NodeKind.EmailConversation, OrderBySettings.ExchangedFlags
				, "ConversationExchangedFlags_orderer");
			RegisterOrdererResource(NodeKind.EmailConversation, OrderBySettings.Name
				, "ConversationName_orderer");
			RegisterOrdererResource(NodeKind.EmailConversation, OrderBySettings.SenderName
				, "ConversationSenderName_orderer");
			RegisterOrdererResource(NodeKind.EmailConversation
				, OrderBySettings.FirstMessageExchangedFlags
				, "ConversationFirstMessageExchangedFlags_orderer");
			RegisterOrdererResource(NodeKind.EmailMessage, OrderBySettings.DateTime
				, "MessageDateTime_orderer");
			RegisterOrdererResource(NodeKind.EmailMessage, OrderBySettings.ExchangedFlags
				, "MessageExchangedFlags_orderer");
			RegisterOrdererResource(NodeKind.EmailMessage
				, OrderBySettings.Name, "MessageName_orderer");
			RegisterOrdererResource(NodeKind.EmailMessage
				, OrderBySettings.SenderName, "MessageSenderName_orderer");
			RegisterOrdererResource(NodeKind.EmailAttachment
				, OrderBySettings.DateTime, "AttachmentDateTime_orderer");
			RegisterOrdererResource(NodeKind.EmailAttachment
				, OrderBySettings.ExchangedFlags, "AttachmentExchangedFlags_orderer");
			RegisterOrdererResource(NodeKind.EmailAttachment
				, OrderBySettings.Name, "AttachmentName_orderer");
			RegisterOrdererResource(NodeKind.EmailAttachment
				, OrderBySettings.SenderName, "AttachmentSenderName_orderer");
		}

		IStatement GetOrderByStatement(NodeKind kind, IEnumerable<OrderBySettings> orderBySettings)
		{
			IStatement statement = null;

			if (orderBySettings != null)
			{
				var orderByStrb = new StringBuilder();
				var orderByListStrb = new StringBuilder();
				var selectListStrb = new StringBuilder();

				// Distinct keeps a repeated setting from adding the same order column and join
				// twice.
				foreach (var parts in GetOrdererStatementParts(kind
					, orderBySettings.Distinct()))
				{
					if (!string.IsNullOrEmpty(parts.OrderListPart))
					{
						// Order list items are separated by commas, with no leading comma.
						if (orderByListStrb.Length != 0) orderByListStrb.Append(',');
						orderByListStrb.Append(parts.OrderListPart);	
					}
					
					if(!string.IsNullOrEmpty(parts.JoinPart))
					{
						// Each join is prefixed with a space so consecutive joins do not run
						// together.
						orderByStrb.Append(' ');
						orderByStrb.Append(parts.JoinPart);
					}

					if(!string.IsNullOrEmpty(parts.SelectListPart))
					{
						// Each select part carries a leading comma because it is appended after
						// the existing select columns in the Orderer statement.
						selectListStrb.Append(',');
						selectListStrb.Append(parts.SelectListPart);
					}
				}

				// When no setting maps to an orderer for this kind, null is returned and the query
				// is left unordered.
				if (orderByListStrb.Length != 0)
				{
					statement = _store.WithResourceStatement(
						FormatResourceName("Orderer")
						, selectListStrb.ToString()
						, orderByStrb.ToString()
						, orderByListStrb.ToString());
				}
			}

			return statement;
		}

		static RdfQueryService()
		{
			// The orderer table is filled once, before any instance or static member can look it
			// up.
			RegisterOrdererResources();
		}
		#endregion

		public override IAsyncResult BeginSearchExchangedEntities(NodeKind kind,
			string searchString, IEnumerable<IFilter> filters,
			PagingSettings pagingSettings,
			IEnumerable<OrderBySettings> orderBySettings,
			AsyncCallback callback, object asyncState)
		{
			// The node kind is added as a filter here, so End can query the generic Entity kind
			// while still restricting to the requested kind.
			return RdfPagingSchedulerExtension.CreateTask(_scheduler,
				new SearchEntityState(searchString, kind),
				AddNodeKindFilter(filters, kind), pagingSettings,
				orderBySettings, callback, asyncState);
		}

		public override IPagingEnumerable<INode> EndSearchExchangedEntities(
			IAsyncResult ar)
		{
			IPagingEnumerable<INode> nodes = RdfRelationalStoreExtension.EmptyNodes;

			using(var task = (Task<RdfQueryState<SearchEntityState>>)ar)
			{
				using(new CancelableContext(task, _store))
				{
					var state = task.State;
					// Without a search string, all exchanged entities come straight from the
					// store. With one, the full-text name runtime runs the fts kernel and takes
					// the search string as an extra argument.
					if (string.IsNullOrEmpty(state.Inner.SearchString))
					{
						// Filters and ordering use NodeKind.Entity, while decorators follow the
						// requested kind so that kind-specific columns are added.
						nodes = RdfRelationalStoreExtension.SelectNodes(_store,
							GetExchangedNodesOfKindStatement(NodeKind.Entity),
							GetFilterStatements(NodeKind.Entity, state.QueryFilters),
							GetAtomicEntityDecoratorStatements(state.Inner.Kind),
							GetOrderByStatement(NodeKind.Entity, state.OrderBySettings),
							state.PagingSettings,
							GetFilterParameters(state.QueryFilters).ToArray());
					}
					else
					{
						nodes = RdfRelationalStoreExtension.SelectNodes(_ftsNameRuntime,
							_store.WithResourceStatement(
								FormatResourceName("EntitiesSearch_fts_kernel")),
							GetFilterStatements(NodeKind.Entity, state.QueryFilters),
							GetAtomicEntityDecoratorStatements(state.Inner.Kind),
							GetOrderByStatement(NodeKind.Entity, state.OrderBySettings),
							state.PagingSettings,
							state.Inner.SearchString,
							GetFilterParameters(state.QueryFilters).ToArray());
					}
				}
			}

			// If the task yields nothing, the shared empty node set is returned.
			return nodes;
		}

		public override IAsyncResult BeginSearchExchangedMessages(
			string searchString, IEnumerable<IFilter> filters,
			PagingSettings pagingSettings,
			IEnumerable<OrderBySettings> orderBySettings,
			AsyncCallback callback, object asyncState)
		{
			return RdfPagingSchedulerExtension.CreateTask(_scheduler,
				new SearchState(searchString), filters, pagingSettings,
				orderBySettings, callback, asyncState);
		}
	}
}
