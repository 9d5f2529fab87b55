/*
 * Caches each message's last-action value by entry id: the first request reads it through
 * OutlookUtilities and stores it, later requests for that id are answered from the dictionary, and
 * a MailItemChange event removes the id so the next request reads the mailbox again. Every
 * dictionary access locks it, since lookups and change events may come from different threads.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Keeps the last action done on each message (PR_LAST_VERB_EXECUTED: 102 reply, 103 reply to
    /// all, 104 forward, 0 none), read once from the mailbox and read again after the message
    /// changes.
    /// </summary>
    public class MessageActionsManager : IDisposable
    {
        private readonly Dictionary<string, int> _actions = new Dictionary<string, int>();

        private ApplicationContext Context { get; set; }

        public MessageActionsManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Context = context;
                Context.EventDispatcher.MailItemChange += OnMailItemChange;
            }
        }

        public void Dispose()
        {
            // Until this runs, change events keep reaching this instance through the dispatcher.
            Context.EventDispatcher.MailItemChange -= OnMailItemChange;
        }

        public int GetMessageActionValueForEntryId(string entryId)
        {
            int action;
            lock (_actions)
            {
                // A null id is never looked up or stored; it goes to OutlookUtilities on every
                // call.
                if (entryId != null && _actions.TryGetValue(entryId, out action))
                {
                    return action;
                }
            }

            // Read outside the lock so a slow mailbox call does not hold up other lookups; two
            // callers missing the same id together may both read, and the later store wins.
            action = OutlookUtilities.GetLastVerbExecutedByEntryId(entryId);
            if (entryId != null)
            {
                lock (_actions)
                {
                    _actions[entryId] = action;
                }
            }
            return action;
        }

        private void OnMailItemChange(LightMailItem mailItem)
        {
            if (mailItem != null && mailItem.EntryId != null)
            {
                lock (_actions)
                {
                    _actions.Remove(mailItem.EntryId);
                }
            }
        }
    }
}
