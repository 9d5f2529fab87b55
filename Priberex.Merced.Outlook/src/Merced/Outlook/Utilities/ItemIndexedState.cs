/*
 * Holds an item's entry id, subject and indexing start and finish times, and reports how long
 * indexing took.
 */
using System;

namespace Priberex.Merced.Outlook.Utilities
{
    public class ItemIndexedState
    {

        #region Fields

        /// <summary>
        /// The strings start empty rather than null.
        /// </summary>
        private string _entryId = String.Empty;
        private string _subject = String.Empty;
        /// <summary>
        /// DateTime.MinValue means the time has not been set; GetDuration checks for it.
        /// </summary>
        private DateTime _indexingStartedTime = DateTime.MinValue;
        private DateTime _indexingFinishedTime = DateTime.MinValue;

        #endregion


        #region Properties

        /// <summary>Gets or sets the Outlook entry ID of the item</summary>
        public string EntryId
        {
            get
            {
                return _entryId;
            }

            set
            {
                _entryId = value;
            }
        }

        /// <summary>Gets or sets the item's subject line</summary>
        public string Subject
        {
            get
            {
                return _subject;
            }

            set
            {
                _subject = value;
            }
        }

        /// <summary>Gets or sets the time when indexing started</summary>
        public DateTime IndexingStartedTime
        {
            get
            {
                return _indexingStartedTime;
            }

            set
            {
                _indexingStartedTime = value;
            }
        }

        /// <summary>Gets or sets the time when indexing finished</summary>
        public DateTime IndexingFinishedTime
        {
            get
            {
                return _indexingFinishedTime;
            }

            set
            {
                _indexingFinishedTime = value;
            }
        }
        #endregion
        /// <summary>
        /// Returns zero unless both times are set; otherwise it returns finish minus start. For
        /// example, a start at 10:00:00 and a finish at 10:00:05 give five seconds, and a finish
        /// before the start gives a negative span.
        /// </summary>
        public TimeSpan GetDuration()
        {
            if (IndexingStartedTime != DateTime.MinValue && IndexingFinishedTime != DateTime.MinValue)
            {
                return IndexingFinishedTime.Subtract(IndexingStartedTime);
            }
            else
            {
                return TimeSpan.Zero;
            }
        }
    }
}
