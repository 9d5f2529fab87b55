using System;
using System.Collections.Generic;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// What the indexing queue, the priority calculator and the indexer monitor know of one mail
    /// item while it waits for or goes through indexing.
    /// </summary>
    public class ItemState
    {
        private string _entryId = String.Empty;
        private string _stableId = String.Empty;
        private string _subject = String.Empty;
        private string _messageClass = String.Empty;

        public string EntryId
        {
            get { return _entryId; }
            set { _entryId = value; }
        }

        public string StableId
        {
            get { return _stableId; }
            set { _stableId = value; }
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string MessageClass
        {
            get { return _messageClass; }
            set { _messageClass = value; }
        }

        public DateTime SubmitTime { get; set; }

        /// <summary>
        /// The item's fields for an error report.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            var dictionary = new Dictionary<string, string>();
            dictionary.Add("EntryId", EntryId);
            dictionary.Add("StableId", StableId);
            dictionary.Add("Subject", Subject);
            dictionary.Add("MessageClass", MessageClass);
            dictionary.Add("SubmitTime", SubmitTime.ToString("o"));
            return dictionary;
        }
    }
}
