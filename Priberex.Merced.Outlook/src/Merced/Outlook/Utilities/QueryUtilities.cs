/*
 * Resolves and caches the current Outlook user in the query graph, and offers two helpers for
 * relevance work. TryGetMyEmailIdentity finds the email-address node for the user's SMTP address,
 * and TryGetMyIdentity goes one step further to the first person node linked to that address. Both
 * build a PersonItem for the user along the way and store it in a shared static field, which
 * MyPersonItem returns after a retried initialization. DumpRelevanceInfo gathers ranking details
 * for a message pair and either shows them in a dialog or appends them to a per-user file.
 * ConvertToCharacterRanges turns snippet ranges into drawing ranges.
 */
using System;
using System.Drawing;
using System.Linq;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Logging;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Utilities;
using Redemption;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class QueryUtilities
    {
        /// <summary>
        /// Retry backoff for resolving the current user starts at 1 second and is capped at 10
        /// seconds; a lookup that keeps failing ends with false rather than an exception.
        /// </summary>
        private const int InitialBackoffMilliseconds = 1000;
        private const int MaximumBackoffMilliseconds = 10000;

        /// <summary>
        /// Property key looked up through StateManager: the folder of the relevance feedback files.
        /// </summary>
        private const string FeedbackFolderKeyName = "_Debug.Feedback.Folder";

        #region Static

        /// <summary>
        /// Static caches shared by every caller. An identity is stored only once a lookup succeeds,
        /// and nothing here resets it. Failed lookups are therefore retried on later calls, while a
        /// success lasts for the process.
        /// </summary>
        private static Identity __userIdentity;
        private static bool __userIdentityCached = false;
        private static Identity __userEmailIdentity;
        private static bool __userEmailIdentityCached = false;

        /// <summary>
        /// Written by both TryGet methods before their node lookup whenever they reach an uncached
        /// lookup with a valid user. It can therefore be set even when no identity is found.
        /// </summary>
        private static PersonItem __userPersonItem;

        private static ApplicationContext Context
        {
            get
            {
                // Read on every access, so the add-in's current context is used rather than one
                // captured once.
                var c = MercedAddIn.Context;
                return c;
            }
        }

        public static PersonItem MyPersonItem
        {
            get
            {
                // Every read runs the retried initialization, even after the person item is set.
                InitializeMyPersonItemSafe();
                return __userPersonItem;
            }
        }

        static void InitializeMyPersonItemSafe()
        {
            // The arguments are the initial and maximum backoff in milliseconds, and false.
            // RetrySection decides what counts as failure, and a failure is reported to the user
            // rather than thrown.
            var rs = new Priberex.Reliability.RetrySection<Exception>(
                InitialBackoffMilliseconds, 
                MaximumBackoffMilliseconds,
                false);
            bool success = rs.Try(InitializeMyPersonItemImpl);
            if (!success)
            {
                ReportingUtilities.ReportError("Failed to initialize MyPersonItem", Reporting.ReportingMode.ShowToUser);
            }
        }

        static void InitializeMyPersonItemImpl()
        {
            // We don't care about the return from this method so long as we get a valid person item
            Identity id;
            // Only the side effect matters here. Once the email identity is cached, this call
            // returns early and __userPersonItem keeps whatever an earlier call stored.
            TryGetMyEmailIdentity(out id);
        }
        
        public static bool TryGetMyPersonItem( out PersonItem item )
        {
            var found = false;
            item = null;
            Identity id;
            // The person item is returned only when the user's person node resolves. MyPersonItem
            // is read twice below, so the retried initialization runs twice.
            if (TryGetMyIdentity(out id))
            {
                if (MyPersonItem != null)
                {
                    item = MyPersonItem;
                    found = true;
                }
            }
            return found;
        }
        
        public static bool TryGetMyEmailIdentity(out Identity identity)
        {
            using (LogMethodInfoScope.Create())
            {
                var found = false;
                identity = Identity.Empty;

                // A cached identity returns at once, without touching Outlook or the query
                // service.
                if (__userEmailIdentityCached)
                {
                    identity = __userEmailIdentity;
                    found = true;
                }
                else
                {
                    var user = OutlookUtilities.CurrentUser;
                    // Without a valid current user or a query service, found stays false and
                    // Identity.Empty is returned.
                    if( user != null && user.IsValid() && QueryUtilities.Context.QueryService != null )
                    {
                        // The display name joins the first and last names with one space:
                        // FirstName Ann and LastName Lee give "Ann Lee". The lookup below uses the
                        // PersonItem's NormalizedAddress, not the raw SMTP address.
                        var myPerson = PersonItem.Create(
                            null,
                            string.Format("{0} {1}", user.FirstName, user.LastName),
                            user.SMTPAddress,
                            user.Type);
                        // also save for later
                        __userPersonItem = myPerson;

                        INode emailNode = null;
                        LogUtilities.LogFormattedMethodInfo("Trying to find email node. Email=[{0}]", myPerson.NormalizedAddress);

                        if( QueryUtilities.Context.QueryService.TryGetNodeByName(NodeKind.EmailAddress, myPerson.NormalizedAddress, out emailNode) )
                        {
                            identity = emailNode.Id;
                            found = true;

                            __userEmailIdentity = identity;
                            __userEmailIdentityCached = true;
                        }
                    }
                }

                return found;
            }
        }

        public static bool TryGetMyIdentity(out Identity identity)
        {
            using (LogMethodInfoScope.Create())
            {
                var found = false;
                identity = Identity.Empty;

                if( !__userIdentityCached )
                {
                    var user = OutlookUtilities.CurrentUser;
                    if( user != null && user.IsValid() )
                    {
                        var myPerson = PersonItem.Create(null, string.Format("{0} {1}", user.FirstName, user.LastName), user.SMTPAddress, user.Type);
                        // also save for later
                        __userPersonItem = myPerson;

                        INode emailNode = null;
                        LogUtilities.LogFormattedMethodInfo("Trying to find email node. Email=[{0}]", myPerson.NormalizedAddress);

                        if( Context.QueryService.TryGetNodeByName( NodeKind.EmailAddress, myPerson.NormalizedAddress, out emailNode ) )
                        {
                            LogUtilities.LogFormattedMethodInfo("Trying to find person for email node. emailNodeId=[{0}]", emailNode.Id);

                            // Only the first linked person is taken. An email node with no people
                            // leaves found false and nothing cached, so the next call repeats the
                            // whole lookup.
                            var personNodes = Context.QueryService.GetEmailAddressPeople(emailNode.Id);
                            foreach( var person in personNodes )
                            {
                                identity = person.Id;
                                found = true;

                                __userIdentity = identity;
                                __userIdentityCached = true;

                                break;
                            }
                        }
                    }
                }
                else
                {
                    identity = __userIdentity;
                    found = true;
                }

                return found;
            }
        }

        public static void DumpRelevanceInfo( MessageItem sourceMessage, MessageItem relatedMessage, bool flag, bool pretty=false )
        {
            double relatedMessageRank = 0;

            // A related message without a ranked property is reported with rank 0.
            var rankProperty = relatedMessage.Node.Get<IRankedProperty>();
            if( rankProperty != null )
            {
                relatedMessageRank = rankProperty.RankValue;
            }

            string dump = "";
            string extraDump = "";
            // The service fills dump and extraDump. The pretty path shows dump but replaces
            // extraDump with its own text, while the file path writes only extraDump.
            Context.QueryService.DumpMessagesRelatedToMessageDetails(
                relatedMessageRank, 
                flag, 
                sourceMessage.Node.Id, 
                relatedMessage.Node.Id, 
                out dump, 
                out extraDump);

            if (pretty)
            {
                // Placeholders {0} to {3} are the source subject, source body, related subject and
                // related body, each under a dashed banner.
                string extraDumpPretty =
                    string.Format("\r\n\r\n" +
                                  "----------------------------------------------------------------------------------------------\r\n" +
                                  "---  Source message: {0}\r\n" +
                                  "----------------------------------------------------------------------------------------------\r\n" +
                                  "\r\n" +
                                  "{1}\r\n" +
                                  "\r\n" +
                                  "\r\n" +
                                  "\r\n" +
                                  "----------------------------------------------------------------------------------------------\r\n" +
                                  "---  Related message: {2}\r\n" +
                                  "----------------------------------------------------------------------------------------------\r\n" +
                                  "\r\n" +
                                  "{3}\r\n" +
                                  "\r\n",
                        sourceMessage.Subject,
                        sourceMessage.Body,
                        relatedMessage.Subject,
                        relatedMessage.Body);

                var dd =
                    new DumpDialog()
                        {
                            Text = Resources.RelevanceFeedbackSubject,
                            RecipientEmail = "relevance.feedback@mail.example",
                            TextDump = dump,
                            ExtraDump = extraDumpPretty
                        };
                dd.Show();
            }
            else
            {
                // A failed write of the feedback file is silently ignored. The folder is the
                // setting's when one is stored.
                try
                {
                    // The second argument is null. A missing or empty setting sends the write to
                    // the fixed share path below.
                    string folder = new StateManager().GetPropertyValueAsString(FeedbackFolderKeyName, null);
                    if (string.IsNullOrEmpty(folder))
                        folder = "\\\\fileserver.example\\feedback\\OperationUnrelated";
                    // AppendAllText creates the file if needed and appends otherwise. Each user
                    // writes to a file named from Environment.UserName; for example, user ann
                    // appends to ann.csv in that folder.
                    System.IO.File.AppendAllText(System.IO.Path.Combine(folder, Environment.UserName + ".csv"), extraDump);
                }
                catch
                {
                }
            }
        }

        public static CharacterRange[] ConvertToCharacterRanges( ISnippet snippet )
        {
            // A null snippet returns null, not an empty array.
            CharacterRange[] characterRanges = null;

            if( null != snippet )
            {
                // Each range keeps its offset and length. Only the first 32 are kept, so a snippet
                // with 40 ranges yields 32.
                characterRanges = snippet.Ranges.Select( sn => new CharacterRange( sn.Offset, sn.Length ) ).Take( 32 ).ToArray();
            }

            return characterRanges;
        }
        
        #endregion
    }
}
