/*
 * Links the Outlook add-in to the feedback, query and indexer services. It records and reads a
 * feedback score for a pair of nodes, submits entities typed in by the user, and builds diagnostic
 * reports. Feedback and entity calls start an asynchronous Begin operation and pass a private
 * request-state object holding the caller's identities and delegate; the matching private callback
 * ends the operation and hands the result to that delegate. The dump methods instead block on each
 * search, write the results into one FeedbackReporter, and finish with Flush and then Launch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Feedback;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;

using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Core
{
   public class FeedbackController
   {
      #region Private fields

      private const double FeedbackNone = 0.0;
      private const double FeedbackPositive = 1.0;
      private const double FeedbackNegative = -1.0;

      #endregion

      #region Delegates/EventHandlers

      /// <summary>
      /// Receives the result of BeginGetFeedback along with the two identities the caller passed,
      /// so one handler can serve several pending requests.
      /// </summary>
      public delegate void FeedbackValueCallback(Identity initiatingNodeId, Identity relatedNodeId, FeedbackStatus feedback);
      /// <summary>
      /// Receives the indexed node for a submitted entity, with the message id given to
      /// AddEntityToMessage, or Identity.Empty when AddEntity was used.
      /// </summary>
      public delegate void FeedbackAddEntityToMessageCallback(Identity messageId, INode entityNode);

      #endregion

      #region Constructors/Destructors

      /// <summary>
      /// The context supplies every service used here, so it must be set before any other method
      /// runs.
      /// </summary>
      public FeedbackController(ApplicationContext context) {
         _context = context;
      }

      private ApplicationContext Context {
         get {
            return _context;
         }
      }

      #endregion


      #region Feedback methods
      /// <summary>
      /// The service gets the related node first and the initiating node second, the reverse of
      /// this method's parameters, with the status encoded as -1, 0 or 1. No state is passed, so
      /// ReportFeedbackCallback only ends the call and the caller hears nothing back.
      /// </summary>
      public void ReportFeedback(Identity initiatingNodeId, Identity relatedNodeId, FeedbackStatus feedback) {
         Context.FeedbackService.BeginSetFeedback(relatedNodeId, initiatingNodeId, FeedbackStatusToDouble(feedback), new AsyncCallback(ReportFeedbackCallback), null);
      }

      private void ReportFeedbackCallback(IAsyncResult asyncResult) {
         Context.FeedbackService.EndSetFeedback(asyncResult);
      }

      /// <summary>
      /// Polls the handle every 10 ms and runs Application.DoEvents between polls, so Windows Forms
      /// messages, including other event handlers, keep running while the UI thread waits.
      /// </summary>
      private void WaitAndPump(WaitHandle handle) {
         while (!handle.WaitOne(10)) {
            System.Windows.Forms.Application.DoEvents();
         }
      }

      /// <summary>
      /// Blocks until all feedback records are fetched, then adds exchanged entities of seven node
      /// kinds in the order listed; Flush comes before Launch so the report holds everything
      /// written.
      /// </summary>
      public void DumpFeedback() {
         FeedbackReporter reporter = FeedbackReporter.Create();

         IAsyncResult asyncGetFeedbacks = null;
         asyncGetFeedbacks = Context.FeedbackService.BeginGetFeedbacks(null, null);
         WaitAndPump(asyncGetFeedbacks.AsyncWaitHandle);

         IEnumerable<IFeedback> feedbacks = Context.FeedbackService.EndGetFeedbacks(asyncGetFeedbacks);

         reporter.ReportFeedback(feedbacks);
         this.DumpCustomNodes(reporter, NodeKind.Person);
         this.DumpCustomNodes(reporter, NodeKind.Topic);
         this.DumpCustomNodes(reporter, NodeKind.Organization);
         this.DumpCustomNodes(reporter, NodeKind.Location);
         this.DumpCustomNodes(reporter, NodeKind.DateTime);
         this.DumpCustomNodes(reporter, NodeKind.Url);
         this.DumpCustomNodes(reporter, NodeKind.CapitalizedSequence);

         reporter.Flush();
         reporter.Launch();
      }

      private void DumpCustomNodes(FeedbackReporter feedbackReporter, NodeKind kind) {

         // An empty search text with unlimited paging asks for every exchanged entity of this
         // kind.
         IAsyncResult asyncSearch = Context.QueryService.BeginSearchExchangedEntities(kind, string.Empty, null, PagingSettings.Unlimited, null, null, null);
         WaitAndPump(asyncSearch.AsyncWaitHandle);
         IEnumerable<INode> nodeList = Context.QueryService.EndSearchExchangedEntities(asyncSearch);
         feedbackReporter.ReportCustomizedNodes(nodeList);
      }

      /// <summary>
      /// Covers eleven node kinds, among them phone numbers, street addresses, abbreviations and
      /// conversations, and writes each batch under its kind's display string.
      /// </summary>
      public void DumpDashboard() {
         FeedbackReporter reporter = FeedbackReporter.Create();

         DumpEntityNodes(reporter, NodeKind.Person);
         DumpEntityNodes(reporter, NodeKind.Organization);
         DumpEntityNodes(reporter, NodeKind.PhoneNumber);
         DumpEntityNodes(reporter, NodeKind.StreetAddress);
         DumpEntityNodes(reporter, NodeKind.Topic);
         DumpEntityNodes(reporter, NodeKind.Location);
         DumpEntityNodes(reporter, NodeKind.DateTime);
         DumpEntityNodes(reporter, NodeKind.Url);
         DumpEntityNodes(reporter, NodeKind.CapitalizedSequence);
         DumpEntityNodes(reporter, NodeKind.Abbreviation);

         DumpEntityNodes(reporter, NodeKind.EmailConversation);

         reporter.Flush();
         reporter.Launch();
      }

      private void DumpEntityNodes(FeedbackReporter feedbackReporter, NodeKind nodeKind) {
         IAsyncResult asyncSearch = Context.QueryService.BeginSearchExchangedEntities(nodeKind, string.Empty, null, PagingSettings.Unlimited, null, null, null);
         // Waits on the handle without running DoEvents, so the calling thread does nothing else
         // until the search ends.
         asyncSearch.AsyncWaitHandle.WaitOne();
         IEnumerable<INode> entityNodes = Context.QueryService.EndSearchExchangedEntities(asyncSearch);
         feedbackReporter.ReportItems(entityNodes, FeedbackReporter.GetNodeKindString(nodeKind));
      }

      private class FeedbackValueRequestState
      {
         public Identity InitiatingNodeId;
         public Identity RelatedNodeId;
         public FeedbackValueCallback Callback;

         public FeedbackValueRequestState(Identity initiatingNodeId, Identity relatedNodeId,
            FeedbackValueCallback callback) {
            this.InitiatingNodeId = initiatingNodeId;
            this.RelatedNodeId = relatedNodeId;
            this.Callback = callback;
         }
      }

      /// <summary>
      /// The request state uses Identity.Empty as the message id. If the indexer throws
      /// ObjectDisposedException, the exception is dropped and the callback never runs.
      /// </summary>
      public void AddEntity(NodeKind nodeKind, string entityName,
         FeedbackAddEntityToMessageCallback callback) {
         try {
            Context.IndexerService.BeginSubmitEntity(new EntityImpl(entityName, NodeKindToEntityType(nodeKind)),
               new AsyncCallback(AddEntityCallback),
               new AddEntityRequestState(Identity.Empty, callback));
         } catch (ObjectDisposedException) {
            // this happens when we are exiting; just ignore
            return;
         }
      }

      /// <summary>
      /// The messageId is stored in the request state, so the callback can report which message
      /// received the entity.
      /// </summary>
      public void AddEntityToMessage(Identity messageId, NodeKind nodeKind, string entityName, FeedbackAddEntityToMessageCallback callback) {
         try {
            Context.IndexerService.BeginSubmitEntityForMessage(new EntityImpl(entityName, NodeKindToEntityType(nodeKind)),
               messageId,
               new AsyncCallback(AddEntityToMessageCallback),
               new AddEntityRequestState(messageId, callback));
         } catch (ObjectDisposedException) {
            // this happens when we are exiting; just ignore
            return;
         }
      }

      private class AddEntityRequestState
      {
         public Identity MessageId;
         public FeedbackAddEntityToMessageCallback Callback;

         public AddEntityRequestState(Identity messageId, FeedbackAddEntityToMessageCallback callback) {
            this.MessageId = messageId;
            this.Callback = callback;
         }
      }

      /// <summary>
      /// The entity handed to the indexer carries only the given name and type; SourceAttributes
      /// yields an empty sequence.
      /// </summary>
      private class EntityImpl : IEntity, ISource
      {
         private EntityType _type;
         private string _name = string.Empty;

         public EntityImpl(string name, EntityType type) {
            _name = name;
            _type = type;
         }

         #region IEntity Members

         public EntityType Type {
            get { return _type; }
         }

         public string Name {
            get { return _name; }
         }

         #endregion
         #region ISource Members

         public IEnumerable<KeyValuePair<string, string>> SourceAttributes {
            get {
               yield break;
            }
         }

         #endregion
      }


      private void AddEntityCallback(IAsyncResult asyncResult) {
         INode entityNode = Context.IndexerService.EndSubmitEntity(asyncResult);
         this.OnEntityCallback(entityNode, asyncResult);
      }

      private void AddEntityToMessageCallback(IAsyncResult asyncResult) {
         INode entityNode = Context.IndexerService.EndSubmitEntityForMessage(asyncResult);
         this.OnEntityCallback(entityNode, asyncResult);
      }

      /// <summary>
      /// Shared completion for both submit paths: it reads the state passed at Begin time and calls
      /// the caller's delegate only when one was given.
      /// </summary>
      private void OnEntityCallback(INode entityNode, IAsyncResult asyncResult) {
         AddEntityRequestState stateRequest = asyncResult.AsyncState as AddEntityRequestState;
         if (stateRequest.Callback != null) {
            stateRequest.Callback(stateRequest.MessageId, entityNode);
         }
      }

      /// <summary>
      /// As in ReportFeedback, the service receives the related node before the initiating one; the
      /// state object restores the caller's order for the reply.
      /// </summary>
      public void BeginGetFeedback(Identity initiatingNodeId, Identity relatedNodeId, FeedbackValueCallback callback) {
         Context.FeedbackService.BeginGetFeedbackValue(relatedNodeId, initiatingNodeId, new AsyncCallback(GetFeedbackCallback), new FeedbackValueRequestState(initiatingNodeId, relatedNodeId, callback));
      }

      /// <summary>
      /// The raw score is reduced to a FeedbackStatus before the caller sees it.
      /// </summary>
      private void GetFeedbackCallback(IAsyncResult asyncResult) {
         double feedback = Context.FeedbackService.EndGetFeedbackValue(asyncResult);

         FeedbackValueRequestState state = asyncResult.AsyncState as FeedbackValueRequestState;
         if (state.Callback != null) {
            state.Callback(state.InitiatingNodeId, state.RelatedNodeId, FeedbackController.DoubleToFeedbackStatus(feedback));
         }
      }

      #endregion

      #region Utility Methods

      /// <summary>
      /// Negative gives -1, Positive gives 1 and None gives 0; any other enum value also gives 0,
      /// because value starts at 0.0.
      /// </summary>
      public static double FeedbackStatusToDouble(FeedbackStatus feedback) {
         double value = 0.0;
         switch (feedback) {
            case FeedbackStatus.Negative:
               value = -1.0;
               break;
            case FeedbackStatus.Positive:
               value = 1.0;
               break;
            case FeedbackStatus.None:
               value = 0.0;
               break;
         }
         return value;
      }

      /// <summary>
      /// Only the sign counts: 0.4 gives Positive, -3 gives Negative and 0 gives None; NaN also
      /// gives None, because both comparisons are false.
      /// </summary>
      public static FeedbackStatus DoubleToFeedbackStatus(double value) {
         FeedbackStatus feedback = FeedbackStatus.None;
         if (value > 0.0) {
            feedback = FeedbackStatus.Positive;
         } else if (value < 0.0) {
            feedback = FeedbackStatus.Negative;
         }
         return feedback;
      }

      /// <summary>
      /// Kinds not listed, such as DateTime or PhoneNumber, return default(EntityType); Location
      /// returns StreetAddress and CapitalizedSequence returns Custom.
      /// </summary>
      public static EntityType NodeKindToEntityType(NodeKind nodeKind) {
         EntityType type = default(EntityType);
         switch (nodeKind) {
            case NodeKind.Person:
               type = EntityType.Person;
               break;
            case NodeKind.Topic:
               type = EntityType.Topic;
               break;
            case NodeKind.Organization:
               type = EntityType.Organization;
               break;
            case NodeKind.CapitalizedSequence:
               type = EntityType.Custom;
               break;
            case NodeKind.Location:
               type = EntityType.StreetAddress;
               break;
            case NodeKind.Url:
               type = EntityType.Web;
               break;
         }
         return type;
      }

      #endregion

      #region Private fields
      private ApplicationContext _context;
      #endregion

   }
}
