using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Priberex.Filter;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Reporting;
using Priberex.Security;
using Priberex.Threading;

namespace Priberex.Merced.Core.Query.Rdf
{
    public sealed partial class RdfQueryService : QueryService
    {
        public override IPagingEnumerable<INode> EndSearchConversationsExchangedWithOrReferencingOrganization(
            IAsyncResult ar)
        {
            // Both branches below overwrite this. The empty value is returned only if neither
            // branch assigns it.
            var result = RdfRelationalStoreExtension.EmptyNodes;

            // The cast requires ar to be the task created for this search. Disposing it here ends
            // the task once the results have been selected.
            using (var task = (Task<RdfQueryState<SearchExchangedWithOrganizationState>>) ar)
            using (var context = new CancelableContext(task, _store))
                if (string.IsNullOrEmpty(task.State.Inner.SearchString))
                {
                    // Two key sets are merged: conversations that mention the organization, tagged
                    // Referencing, and conversations exchanged with it, tagged ExchangedWith. A
                    // conversation found by both queries is folded into one row whose flags are
                    // combined by ExchangedWithOrReferencingFolding.
                    result = _store.SelectNodes(
                        _store.SelectUnion(
                            _store.SelectKeys(
                                ExchangedWithOrReferencingFlags.Referencing,
                                _store.WithResourceStatement(
                                    FormatResourceName(
                                        "EntityConversations_kernel")),
                            _store.WithValue("@id", task.State.Inner.OrganizationId)),
                            ExchangedWithOrReferencingFlags.ExchangedWith,
                            ExchangedWithOrReferencingFolding,
                            _store.WithResourceStatement(
                                FormatResourceName(
                                "ConversationsExchangedWithOrganization_kernel")),
                            _store.WithValue("@id", task.State.Inner.OrganizationId)),
                            ExchangedWithOrReferencingFoldName, 
                            GetFilterStatements(
                                NodeKind.EmailConversation, 
                                task.State.QueryFilters),
                            GetConversationDecoratorStatements(),
                            GetOrderByStatement(
                                NodeKind.EmailConversation, 
                                task.State.OrderBySettings),
                            task.State.PagingSettings,
                            GetFilterParameters(
                                task.State.QueryFilters).ToArray());
                }
                else
                {
                    // This is the same union as the no-search branch, intersected with the
                    // full-text matches for the search string. The search string is passed again
                    // as a plain parameter, after the paging settings and before the filter
                    // parameters.
                    result = _store.SelectNodes(
                    _ftsTextRuntime.SelectIntersection(
                        task.State.Inner.SearchString,
                        _store.SelectUnion(
                            _store.SelectKeys(
                                ExchangedWithOrReferencingFlags.Referencing,
                                _store.WithResourceStatement(
                                    FormatResourceName(
                                        "EntityConversations_kernel")),
                                _store.WithValue("@id", task.State.Inner.OrganizationId)),
                        ExchangedWithOrReferencingFlags.ExchangedWith,
                        ExchangedWithOrReferencingFolding,
                        _store.WithResourceStatement(
                            FormatResourceName(
                                "ConversationsExchangedWithOrganization_kernel")),            
                        _store.WithValue("@id", task.State.Inner.OrganizationId)),
                        _store.WithResourceStatement(
                            FormatResourceName(
                                "ConversationsSearch_fts_kernel"))),
                        ExchangedWithOrReferencingFoldName, 
                        GetFilterStatements(
                            NodeKind.EmailConversation, 
                            task.State.QueryFilters),
                        GetConversationDecoratorStatements(),
                        GetOrderByStatement(
                            NodeKind.EmailConversation, 
                            task.State.OrderBySettings),
                        task.State.PagingSettings,
                        task.State.Inner.SearchString,
                        GetFilterParameters(
                            task.State.QueryFilters).ToArray());
                }
            return result;
        }

        /// <summary>
        /// This folds the flags of a conversation that appears in both sets. For example,
        /// Referencing | ExchangedWith keeps both bits, so neither origin is lost. Folding the same
        /// flag twice leaves it unchanged.
        /// </summary>
        private static ExchangedWithOrReferencingFlags ExchangedWithOrReferencingFolding(
            ExchangedWithOrReferencingFlags current,
            ExchangedWithOrReferencingFlags input)
        {
            return current | input;
        }
        
#if RDFQUERY_UNUSED_COPIES // another copy is built (RdfQueryService.7.cs); see README
        /// <summary>
        /// This is a lazy iterator, so the filters are enumerated only when the result is consumed.
        /// Null filters yield only the node-kind filter. The node-kind filter is always yielded
        /// last, after any caller filters.
        /// </summary>
        private IEnumerable<IFilter> AddNodeKindFilter(IEnumerable<IFilter> filters, NodeKind kind)
        {
            if (filters != null)
                foreach (var filter in filters)
                    yield return filter;
            yield return CreateNodeKindFilter(_store, kind);
        }
#endif
        
        public override IFilter CreateExchangedFlagsFilter(ExchangedFlags flags)
        {
            return new RdfExchangedFlagsFilter(this, flags);
        }

        public override IFilter CreateFeedbackFilter(double feedbackThreshold)
        {
            return new RdfFeedbackFilter(this, feedbackThreshold);
        }

        public override IFilter CreateMessageNotInConversationFilter(Identity conversationId)
        {
            return new RdfMessageNotInConversationFilter(this, conversationId);
        }

        /// <summary>
        /// This builds a diagnostic report comparing the entities of two messages. prettyOutput is
        /// a readable table followed by a copy of fileOutput. fileOutput is one comma-separated
        /// record: each item is followed by a comma, and flag is the final field with no comma,
        /// then a line break.
        /// </summary>
        public override void DumpMessagesRelatedToMessageDetails(
            double relevance, 
            bool flag, 
            Identity sourceMessageId, 
            Identity relatedMessageId,
            out string prettyOutput,
            out string fileOutput)
        {
            List<Identity> allLikelyTypes = new List<Identity>()
            {
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/Person"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/Organization"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/Topic"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/CapitalizedSequence"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/Abbreviation"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/URL"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/EmailAddress"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/PhoneNumber"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/StreetAddress"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/Location"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/DateTime"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/ThreadDelimiter"),
                Identity.FromString("http://schema.merced.priberex.com/Core/2009/Class/Signature")
            };

            // This set is filled only by the shared-entities query. The source-only and
            // related-only sections skip any entity in it, so the shared section must run first.
            HashSet<Identity> visitedEntities = new HashSet<Identity>();
            
            StringBuilder prettyOutputStringBuilder = new StringBuilder();
            StringBuilder fileOutputStringBuilder = new StringBuilder();

            FormatDataItem(fileOutputStringBuilder, sourceMessageId.ToString());
            FormatDataItem(fileOutputStringBuilder, relatedMessageId.ToString());
            prettyOutputStringBuilder.AppendFormat("Rank:                                                  {0:0.000000}\r\n", relevance);
            FormatDataItem(fileOutputStringBuilder, relevance);

            double totalWeightOfEntitiesInBoth = 0.0;
            double totalWeightOfEntitiesInSourceMessage = 0.0;
            double totalWeightOfEntitiesInSourceMessageComplement = 0.0;
            double totalWeightOfEntitiesInRelatedMessage = 0.0;
            double totalWeightOfEntitiesInRelatedMessageComplement = 0.0;
            
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");
            prettyOutputStringBuilder.AppendLine("---  Entities shared by both messages: -------------------------------------------------------");
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");

            // A value of -1 means that no row has been seen yet. If a query returns no rows, min
            // and max stay -1 and the written average is also -1.
            double minWeight = -1;
            double maxWeight = -1;
            double avgOccurrence = 0;
            int entityCount = 0;
            foreach (IRelation result in _store.SelectRelations(
                _store.WithResourceStatement(
                    FormatResourceName("DumpMessagesRelatedToMessage_SharedEntities")),
                _store.WithValue("@id0", sourceMessageId),
                _store.WithValue("@id1", relatedMessageId)))
            {
                visitedEntities.Add(result.Get<Identity>(0));
                totalWeightOfEntitiesInBoth += result.Get<double>(2);
                FormatDumpLine(prettyOutputStringBuilder, result);

                // The first row always sets both max and min, because the sentinel test passes.
                if (result.Get<double>(2) > maxWeight || maxWeight == -1)
                    maxWeight = result.Get<double>(2);
                if (result.Get<double>(2) < minWeight || minWeight == -1)
                    minWeight = result.Get<double>(2);
                entityCount++;
            }
            FormatDataItem(fileOutputStringBuilder, entityCount);
            // The file record holds the shared count, the average weight, the min and the max.
            // Example: weights 0.2 and 0.6 give 2, 0.400000, 0.200000, 0.600000.
            FormatDataItem(fileOutputStringBuilder, entityCount != 0 ? totalWeightOfEntitiesInBoth / entityCount : -1);
            FormatDataItem(fileOutputStringBuilder, minWeight);
            FormatDataItem(fileOutputStringBuilder, maxWeight);
            
            // Each of the 13 types writes five items: the type, count, average, min and max.
            // Together they add 65 fields to the record for this section. These per-type rows do
            // not change visitedEntities or the section totals.
            foreach (Identity type in allLikelyTypes)
            {
                minWeight = -1;
                maxWeight = -1;
                avgOccurrence = 0;
                entityCount = 0;
                
                foreach (IRelation result in _store.SelectRelations(
                                                   _store.WithResourceStatement(
                                                       FormatResourceName(
                                                       "DumpMessagesRelatedToMessage_SharedEntities_perType")),
                                                   _store.WithValue("@id0", sourceMessageId),
                                                   _store.WithValue("@id1", relatedMessageId),
                                                   _store.WithValue("@id2", type)))
                {
                    // avgOccurrence holds a running sum here and becomes an average only when it
                    // is divided by entityCount.
                    avgOccurrence += result.Get<double>(2);
                    if (result.Get<double>(2) > maxWeight || maxWeight == -1)
                        maxWeight = result.Get<double>(2);
                    if (result.Get<double>(2) < minWeight || minWeight == -1)
                        minWeight = result.Get<double>(2);
                    entityCount++;
                }
                FormatDataItem(fileOutputStringBuilder, type.ToString());
                FormatDataItem(fileOutputStringBuilder, entityCount);
                FormatDataItem(fileOutputStringBuilder, entityCount != 0 ? avgOccurrence / entityCount : -1);
                FormatDataItem(fileOutputStringBuilder, minWeight);
                FormatDataItem(fileOutputStringBuilder, maxWeight);
            }

            prettyOutputStringBuilder.AppendLine();
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");
            prettyOutputStringBuilder.AppendLine("---  Entities contained in source message only: ----------------------------------------------");
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");

            minWeight = -1;
            maxWeight = -1;
            avgOccurrence = 0;
            entityCount = 0;
            
            foreach (IRelation result in _store.SelectRelations(
                                            _store.WithResourceStatement(
                                                FormatResourceName("DumpMessagesRelatedToMessage_MessageEntities")), 
                                            _store.WithValue("@id", sourceMessageId)))
            {
                Identity entityId = result.Get<Identity>(0);
                // The source total counts every entity in the source message, shared ones
                // included. The complement total counts only those not seen in the shared section.
                // Example: a shared entity weighing 0.5 and an own entity weighing 0.2 give a
                // total of 0.7 and a complement of 0.2.
                totalWeightOfEntitiesInSourceMessage += result.Get<double>(2);
                
                if (!visitedEntities.Contains(entityId))
                {
                    totalWeightOfEntitiesInSourceMessageComplement += result.Get<double>(2);
                    FormatDumpLine(prettyOutputStringBuilder, result);

                    if (result.Get<double>(2) > maxWeight || maxWeight == -1)
                        maxWeight = result.Get<double>(2);
                    if (result.Get<double>(2) < minWeight || minWeight == -1)
                        minWeight = result.Get<double>(2);
                    entityCount++;
                }
            }
            FormatDataItem(fileOutputStringBuilder, entityCount);
            FormatDataItem(fileOutputStringBuilder, entityCount != 0 ? totalWeightOfEntitiesInSourceMessageComplement / entityCount : -1);
            FormatDataItem(fileOutputStringBuilder, minWeight);
            FormatDataItem(fileOutputStringBuilder, maxWeight);

            foreach (Identity type in allLikelyTypes)
            {
                minWeight = -1;
                maxWeight = -1;
                avgOccurrence = 0;
                entityCount = 0;
                
                foreach (IRelation result in _store.SelectRelations(
                                                    _store.WithResourceStatement(
                                                        FormatResourceName("DumpMessagesRelatedToMessage_MessageEntities_perType")), 
                                                    _store.WithValue("@id0", sourceMessageId),
                                                    _store.WithValue("@id1", type)))
                {
                    Identity entityId = result.Get<Identity>(0);
                    
                    // Entities listed as shared are excluded here as well, so the per-type figures
                    // match the source-only list above.
                    if (!visitedEntities.Contains(entityId))
                    {
                        avgOccurrence += result.Get<double>(2);
                        if (result.Get<double>(2) > maxWeight || maxWeight == -1)
                            maxWeight = result.Get<double>(2);
                        if (result.Get<double>(2) < minWeight || minWeight == -1)
                            minWeight = result.Get<double>(2);
                        entityCount++;
                    }
                }
                FormatDataItem(fileOutputStringBuilder, type.ToString());
                FormatDataItem(fileOutputStringBuilder, entityCount);
                FormatDataItem(fileOutputStringBuilder, entityCount != 0 ? avgOccurrence / entityCount : -1);
                FormatDataItem(fileOutputStringBuilder, minWeight);
                FormatDataItem(fileOutputStringBuilder, maxWeight);
            }

            prettyOutputStringBuilder.AppendLine();
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");
            prettyOutputStringBuilder.AppendLine("---  Entities contained in related message only: ---------------------------------------------");
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");

            // avgOccurrence is not reset here because the next loop accumulates into
            // totalWeightOfEntitiesInRelatedMessageComplement instead. The per-type loop below
            // resets it before using it.
            minWeight = -1;
            maxWeight = -1;
            entityCount = 0;
            
            foreach (IRelation result in _store.SelectRelations(
                                             _store.WithResourceStatement(
                                                FormatResourceName("DumpMessagesRelatedToMessage_MessageEntities")),
                                             _store.WithValue("@id", relatedMessageId)))
            {
                Identity entityId = result.Get<Identity>(0);
                // As on the source side, this total includes the shared entities, while the
                // complement excludes them.
                totalWeightOfEntitiesInRelatedMessage += result.Get<double>(2);
                
                if (!visitedEntities.Contains(entityId))
                {
                    totalWeightOfEntitiesInRelatedMessageComplement += result.Get<double>(2);
                    FormatDumpLine(prettyOutputStringBuilder, result);
                    
                    if (result.Get<double>(2) > maxWeight || maxWeight == -1)
                        maxWeight = result.Get<double>(2);
                    if (result.Get<double>(2) < minWeight || minWeight == -1)
                        minWeight = result.Get<double>(2);
                    entityCount++;
                }
            }
            FormatDataItem(fileOutputStringBuilder, entityCount);
            FormatDataItem(fileOutputStringBuilder, entityCount != 0 ? totalWeightOfEntitiesInRelatedMessageComplement / entityCount : -1);
            FormatDataItem(fileOutputStringBuilder, minWeight);
            FormatDataItem(fileOutputStringBuilder, maxWeight);
            
            foreach (Identity type in allLikelyTypes)
            {
                minWeight = -1;
                maxWeight = -1;
                avgOccurrence = 0;
                entityCount = 0;
                
                foreach (IRelation result in _store.SelectRelations(
                                                     _store.WithResourceStatement(
                                                         FormatResourceName("DumpMessagesRelatedToMessage_MessageEntities_perType")),
                                                     _store.WithValue("@id0", relatedMessageId),
                                                     _store.WithValue("@id1", type)))
                {
                    Identity entityId = result.Get<Identity>(0);
                    
                    if (!visitedEntities.Contains(entityId))
                    {
                        avgOccurrence += result.Get<double>(2);
                        if (result.Get<double>(2) > maxWeight || maxWeight == -1)
                            maxWeight = result.Get<double>(2);
                        if (result.Get<double>(2) < minWeight || minWeight == -1)
                            minWeight = result.Get<double>(2);
                        entityCount++;
                    }
                }
                FormatDataItem(fileOutputStringBuilder, type.ToString());
                FormatDataItem(fileOutputStringBuilder, entityCount);
                FormatDataItem(fileOutputStringBuilder, entityCount != 0 ? avgOccurrence / entityCount : -1);
                FormatDataItem(fileOutputStringBuilder, minWeight);
                FormatDataItem(fileOutputStringBuilder, maxWeight);
            }

            prettyOutputStringBuilder.AppendLine();
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");
            prettyOutputStringBuilder.AppendLine("---  Aggregated Entity Weights: --------------------------------------------------------------");
            prettyOutputStringBuilder.AppendLine("----------------------------------------------------------------------------------------------");

            prettyOutputStringBuilder.AppendFormat("Shared Entities:                                                  {0:0.000000}\r\n", totalWeightOfEntitiesInBoth);
            prettyOutputStringBuilder.AppendFormat("Source Entities:                                                  {0:0.000000}\r\n", totalWeightOfEntitiesInSourceMessage);
            prettyOutputStringBuilder.AppendFormat("Source Complementary Entities:                                    {0:0.000000}\r\n", totalWeightOfEntitiesInSourceMessageComplement);
            prettyOutputStringBuilder.AppendFormat("Related Entities:                                                 {0:0.000000}\r\n", totalWeightOfEntitiesInRelatedMessage);
            prettyOutputStringBuilder.AppendFormat("Related Complementary Entities:                                   {0:0.000000}\r\n", totalWeightOfEntitiesInRelatedMessageComplement);
            
            // The file record carries only the two full totals. The shared and complement totals
            // appear only in the readable output.
            FormatDataItem(fileOutputStringBuilder, totalWeightOfEntitiesInSourceMessage);
            FormatDataItem(fileOutputStringBuilder, totalWeightOfEntitiesInRelatedMessage);
            
            // Only the first row is used. If the query returns no row, these two fields are left
            // out, and the record has fewer columns.
            foreach (var r in _store.SelectRelations(
                            _store.WithResourceStatement(
                                FormatResourceName("DumpMessagesRelatedToMessage_OccurrenceMagnitudeAndAverage")),
                                _store.WithValue("@id", sourceMessageId)))
            {
                prettyOutputStringBuilder.AppendFormat("Source Occurence Magnitude:                                       {0:0.000000}\r\n", r.Get<double>(0));
                prettyOutputStringBuilder.AppendFormat("Source Occurence Average:                                         {0:0.000000}\r\n", r.Get<double>(1));
                
                FormatDataItem(fileOutputStringBuilder, r.Get<double>(0));
                FormatDataItem(fileOutputStringBuilder, r.Get<double>(1));
                break;
            }
                            
            // This is the same single-row read as for the source message, with the same effect on
            // the column count when no row is returned.
            foreach (var r in _store.SelectRelations(
                                _store.WithResourceStatement(
                                    FormatResourceName("DumpMessagesRelatedToMessage_OccurrenceMagnitudeAndAverage")),
                                _store.WithValue("@id", relatedMessageId)))
            {
                prettyOutputStringBuilder.AppendFormat("Related Occurence Magnitude:                                      {0:0.000000}\r\n", r.Get<double>(0));
                prettyOutputStringBuilder.AppendFormat("Related Occurence Average:                                        {0:0.000000}\r\n", r.Get<double>(1));
                
                FormatDataItem(fileOutputStringBuilder, r.Get<double>(0));
                FormatDataItem(fileOutputStringBuilder, r.Get<double>(1));
                break;
            }
                            
            fileOutputStringBuilder.AppendFormat("{0}", flag);
            fileOutputStringBuilder.AppendLine();
            
            prettyOutputStringBuilder.AppendLine();
            prettyOutputStringBuilder.AppendLine();
            // The readable output ends with the complete file record, including its line break.
            prettyOutputStringBuilder.AppendFormat("{0}", fileOutputStringBuilder.ToString());

            prettyOutput = prettyOutputStringBuilder.ToString();
            fileOutput = fileOutputStringBuilder.ToString();
        }
                        
        /// <summary>
        /// The name is quoted and padded with spaces to NameColumnWidth. Longer names are not cut,
        /// so their weight column shifts right. The common class prefix is stripped from the type
        /// in column 3.
        /// </summary>
        private static void FormatDumpLine(StringBuilder builder, IRelation r)
        {
            string name = r.Get<string>(1);
            builder.AppendFormat(
                "'{0}'{1}    {2:0.000000}  {3}\r\n",
                name,
                name.Length < NameColumnWidth ? new string(' ', NameColumnWidth - name.Length) : string.Empty,
                r.Get<double>(2),
                r.Get<string>(3).Replace("http://schema.merced.priberex.com/Core/2009/Class/", string.Empty));
        }

        /// <summary>
        /// Doubles are always written with six decimals, followed by the comma separator.
        /// </summary>
        private static void FormatDataItem(StringBuilder builder, double d)
        {
            builder.AppendFormat(
                "{0:0.000000},",
                d);
        }

        private static void FormatDataItem(StringBuilder builder, int i)
        {
            builder.AppendFormat(
                "{0},",
                i);
        }

        private static void FormatDataItem(StringBuilder builder, string s)
        {
            builder.AppendFormat(
                "{0},",
                s);
        }
        
        /// <summary>
        /// The constructor is private, so every instance obtained here is wrapped in
        /// LoggedQueryService.
        /// </summary>
        public static IQueryService Create(QueryServiceSettings settings, IRelationalStore store)
        {
            return new LoggedQueryService(new RdfQueryService(settings, store));
        }

        /// <summary>
        /// A serial scheduler with its own name, separate from the main QueryService scheduler. It
        /// is disposed together with this service.
        /// </summary>
        private readonly SerialScheduler _extendedInformationScheduler =
            new SerialScheduler(
                ThreadPriority.Normal,
                0,
                ApartmentState.Unknown,
                "QueryServiceExtendedInformation");

        /// <summary>
        /// This creates two full-text runtimes over the same store, one for the text column and one
        /// for the name column. The node-kind type numbers are initialized from the store before
        /// any query runs.
        /// </summary>
        private RdfQueryService(QueryServiceSettings settings, IRelationalStore store)
        {
            _settings = settings;
            _store = store;
            _ftsTextRuntime = new FullTextSearchRuntime2(store, "text");
            _ftsNameRuntime = new FullTextSearchRuntime2(store, "name");
            _scheduler = new Scheduler(_settings.MaximumNumberOfThreads, ThreadPriority.Normal, 0, ApartmentState.Unknown, "QueryService");
            RdfNodeKindCache.InitializeTypeNumbers(store);
        }

        /// <summary>
        /// This disposes only what the constructor created. The store was passed in and is not
        /// disposed here.
        /// </summary>
        public override void Dispose()
        {
            _ftsTextRuntime.Dispose();
            _ftsNameRuntime.Dispose();
            _scheduler.Dispose();
            _extendedInformationScheduler.Dispose();
        }
        
        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed in builds without
        /// DEBUG. With a ratio of 0.0 or less it never throws. Otherwise it throws when the random
        /// draw exceeds the ratio, so a ratio of 0.9 throws about 10% of the time.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void TrySimulateException()
        {
            if (_settings.ExceptionSimulationRatio > 0.0)
            {
                double probabilityOfException = new Random().NextDouble();

                if (probabilityOfException > _settings.ExceptionSimulationRatio)
                {
                    var simulatedException = new ReportableException(string.Format("Simulation: threshold - {0}, value - {1}", _settings.ExceptionSimulationRatio, probabilityOfException));
                    simulatedException.AddDetail("http://somesuper/predicate", "@#%$^%&^*&(*)&%#");
                    simulatedException.AddDetail("#$%^&*KJBHSDKDHS+_)(*&", "$special %yblos ^&*test");

                    throw simulatedException;
                }
            }
        }

        public override IAsyncResult BeginTryGetNodeByIdentity(
            NodeKind kind, 
            Identity nodeId, 
            AsyncCallback callback, 
            Object asyncState)
        {
            return _scheduler.CreateTask(new GetByIdentityState(kind, nodeId), callback, asyncState);
        }

        /// <summary>
        /// Only the first matching row is used. If there is no row, node is set to null and false
        /// is returned after the task has been disposed.
        /// </summary>
        public override bool EndTryGetNodeByIdentity(IAsyncResult ar, out INode node)
        {
            using (var task = (Task<GetByIdentityState>)ar)
            using (var context = new CancelableContext(task, _store))
            {
                node = _store
                    .SelectNodes(
                        _store.WithResourceStatement(FormatResourceName("NodeByIdentity_kernel")), 
                        GetDecoratorStatements(task.State.Kind),
                        _store.WithValue("@id", task.State.Id))
                    .FirstOrDefault();

                if (node != null)
                    return true;
            }
            
            node = null;
            return false;
        }

        public override IAsyncResult BeginTryGetNodeByName(
            NodeKind kind,
            string name,
            AsyncCallback callback,
            object asyncState)
        {
            // A name lookup always runs with unlimited paging and no ordering. Its only filter is
            // the node-kind filter.
            return _scheduler.CreateTask(
                new GetByNameState(kind, name),
                AddNodeKindFilter(null, kind),
                PagingSettings.Unlimited,
                null,
                callback,
                asyncState);
        }

        public override bool EndTryGetNodeByName(IAsyncResult ar, out INode node)
        {
            using (var task = (Task<RdfQueryState<GetByNameState>>) ar)
            using (var context = new CancelableContext(task, _store))
            {
                // A null or empty name returns false without running a query.
                if (!string.IsNullOrEmpty(task.State.Inner.Name))
                {
                    node = _store.SelectNodes(
                        _store.WithResourceStatement(FormatResourceName("NodeByName_kernel")),
                        GetFilterStatements(task.State.Inner.Kind, task.State.QueryFilters),
                        GetDecoratorStatements(task.State.Inner.Kind),
                        null, 
                        PagingSettings.Unlimited,
                        ConcatParameters(
                            GetFilterParameters(task.State.QueryFilters),
                            _store.WithValue("@val", task.State.Inner.Name)).ToArray()).FirstOrDefault();

                    if (node != null)
                        return true;
                }
            }
            
            node = null;
            return false;
        }
           
        public override IAsyncResult BeginGetPersonEmailAddresses(
            Identity personId, 
            IEnumerable<IFilter> filters,
            PagingSettings pagingSettings,
            IEnumerable<OrderBySettings> orderBySettings,
            AsyncCallback callback, 
            Object asyncState)
        {
            // The person id becomes the inner state. The EmailAddress kind filter is appended
            // after the caller's filters.
            return _scheduler.CreateTask(personId, AddNodeKindFilter(filters, NodeKind.EmailAddress), pagingSettings, orderBySettings, callback, asyncState);
        }

        public override IPagingEnumerable<INode> EndGetPersonEmailAddresses(IAsyncResult ar)
        {
            using (var task = (Task<RdfQueryState<Identity>>)ar)
            using (var context = new CancelableContext(task, _store))
            {
                // The result is returned from inside the using blocks, so the task and context are
                // disposed before the caller enumerates the pages.
                return _store.SelectNodes(
                    _store.WithResourceStatement(FormatResourceName("PersonAddresses_kernel")),
                    GetFilterStatements(NodeKind.EmailAddress, task.State.QueryFilters),
                    GetEmailAddressDecoratorStatements(),
                    GetOrderByStatement(NodeKind.EmailAddress, task.State.OrderBySettings), 
                    task.State.PagingSettings,
                    ConcatParameters(
                        GetFilterParameters(task.State.QueryFilters),
                        _store.WithValue("@id", task.State.Inner)).ToArray());
            }
        }

        public override IAsyncResult BeginGetEmailAddressPeople(
            Identity emailAddressId, 
            IEnumerable<IFilter> filters,
            PagingSettings pagingSettings,
            IEnumerable<OrderBySettings> orderBySettings,
            AsyncCallback callback, 
            Object asyncState)
        {
            // The filters are passed as given, with no node-kind filter added, unlike
            // BeginGetPersonEmailAddresses.
            return _scheduler.CreateTask(emailAddressId, filters, pagingSettings, orderBySettings, callback, asyncState);
        }
    }
}
