/*
 * Holds the completion callbacks that the controller passes to the query service's asynchronous
 * Begin calls. Every callback pairs its IAsyncResult with the matching End method and hands both
 * to HandleAsynchronousResult2, which finishes the query and delivers the nodes. Only the
 * entities-for-use callback passes an extra true flag.
 */
using System;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// The query service callbacks that the Begin methods pass: each ends its query and hands the
    /// nodes to the view that asked for them.
    /// </summary>
    public partial class OutlookSideBarController
    {
        /// <summary>
        /// Each End method must belong to the same query as the Begin call that received this
        /// callback, because the IAsyncResult is tied to that query.
        /// </summary>
        private void GetAttachmentMessagesCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetAttachmentMessages);
        }

        private void GetAttachmentVariantsCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetAttachmentVariants);
        }

        private void GetConversationAttachmentsCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetConversationAttachments);
        }

        private void GetConversationEntitiesCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetConversationEntities);
        }

        private void GetConversationMessagesCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetConversationMessages);
        }

        private void GetConversationParticipantsCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetConversationParticipants);
        }

        private void GetEntityMessagesCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetEntityMessages);
        }

        private void GetMessageAttachmentsCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetMessageAttachments);
        }

        private void GetMessageEntitiesCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetMessageEntities);
        }

        private void GetMessageParticipantsCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetMessageParticipants);
        }

        private void GetOrganizationPeopleCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetOrganizationPeople);
        }

        private void GetParticipantConversationsCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetParticipantConversations);
        }

        private void QueryConversationsRelatedToConversationCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndQueryConversationsRelatedToConversation);
        }

        private void QueryMessagesRelatedToEntitiesCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndQueryMessagesRelatedToEntities);
        }

        private void QueryMessagesRelatedToMessageCallback(IAsyncResult ar)
        {
            HandleAsynchronousResult2(ar, Context.QueryService.EndQueryMessagesRelatedToMessage);
        }

        private void QueryMessagesRelatedToMessageAndGetMessageConversationMessagesCallback(IAsyncResult ar)
        {
            // The callback's name and its End method's name differ. When pairing this callback
            // with a Begin call, the End method is the name that matters.
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetMessagesInConversationOfOrQueryMessagesRelatedToMessage);
        }

        /// <summary>
        /// Entities asked for use (the search pad) are given to the view with UseData, not shown.
        /// </summary>
        private void GetMessageEntitiesForUseCallback(IAsyncResult ar)
        {
            // This uses the same End method as GetMessageEntitiesCallback, and only the trailing
            // true sets the two apart. So the two Begin calls differ only in which callback they
            // pass.
            HandleAsynchronousResult2(ar, Context.QueryService.EndGetMessageEntities, true);
        }
    }
}
