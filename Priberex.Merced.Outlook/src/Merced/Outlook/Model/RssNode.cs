/*
 * Holds one news item read from a feed as an immutable node whose values are all set once by the
 * constructor and read through getters. It reports itself to the node model as a news message, and
 * its identity comes from the item's link. It carries no generic properties, so property queries
 * always come back empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Priberex.Merced.Core;

namespace Priberex.Merced.Outlook.Model
{
    public class RssNode : INode
    {
        #region enum

        /// <summary>
        /// Names for the values passed as the source argument; nothing checks that a given source
        /// is one of them.
        /// </summary>
        public const int GOOGLE_NEWS = 0;
        public const int GOOGLE_BLOG_SEARCH = 1;
        public const int TWITTER_SEARCH = 2;
        public const int DIGG_SEARCH = 3;
        public const int WIKIPEDIA_RELATED = 4;
        public const int SHARE_DOT_PRIBEREX_SEARCH = 5;

        #endregion

        #region fields

        private string _feed_title;
        private string _item_title;
        private string _link;
        private string _description;
        private DateTime _dateTime;
        private int _source;
        private string _feedTitle;

        #endregion 

        #region ctor

        public RssNode(
            string feed_title,
            string item_title,
            string link,
            string description,
            DateTime dateTime,
            int source,
            string feedTitle)
        {
            _feed_title = feed_title;
            _item_title = item_title;
            _link = link;
            _description = description;
            _dateTime = dateTime;
            _source = source;
            _feedTitle = feedTitle;
        }
        #endregion

        #region INode Members

        /// <summary>
        /// The kind is fixed, so every instance reports a news message whatever its source.
        /// </summary>
        public NodeKind Kind
        {
            get
            {
                return NodeKind.NewsMessage;
            }
        }

        /// <summary>
        /// The identity is rebuilt from the link on each read, so two items with the same link
        /// yield identities from the same string.
        /// </summary>
        public Identity Id
        {
            get { return Identity.FromString(this.Link); }
        }

        /// <summary>
        /// Always false, so callers that check Has before Get never read the default value below.
        /// </summary>
        public bool Has<T>() where T : IProperty
        {
            return false;
        }

        /// <summary>
        /// Returns default(T), which is null when T is a reference type.
        /// </summary>
        public T Get<T>() where T : IProperty
        {
            return default(T);
        }

        /// <summary>
        /// Ends at once, giving an empty sequence.
        /// </summary>
        public IEnumerable<T> GetAll<T>() where T : IProperty
        {
            yield break;
        }

        public IEnumerable<IProperty> Properties
        {
            get { yield break; }
        }

        #endregion

        #region public properties

        public string FeedTitle
        {
            get { return _feed_title; }
        }

        public string ItemTitle
        {
            get { return _item_title; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Link
        {
            get { return _link; }
        }

        public DateTime Date
        {
            get { return _dateTime; }
        }

        /// <summary>
        /// Returns the constructor value unchanged, for example 2 for TWITTER_SEARCH.
        /// </summary>
        public int Source
        {
            get { return _source; }
        }
        #endregion
    }
}
