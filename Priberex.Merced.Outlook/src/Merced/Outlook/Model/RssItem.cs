/*
 * Wraps one RSS entry as a link item for the Outlook side bar. CreateFromNode is the guarded entry
 * point: it turns an RssNode into an RssItem only when both title and link are present, and
 * returns null otherwise. The item then answers grouping, sorting and display requests for its
 * date and source properties itself and hands every other property to the LinkItem base.
 */
using System;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Model
{
    public class RssItem : LinkItem
    {
        /// <summary>
        /// Values for the source number; this class only stores and returns Source and never
        /// compares it with these.
        /// </summary>
        public const int GOOGLE_NEWS            = 0; 
        public const int GOOGLE_BLOG_SEARCH     = 1;
        public const int TWITTER_SEARCH         = 2;
        public const int DIGG_SEARCH            = 3;
        public const int WIKIPEDIA_RELATED      = 4;
        public const int SHARE_DOT_PRIBEREX_SEARCH  = 5;

        private string _feed_title;
        private string _item_title;
        private string _description;
        private int _source;
        private string _link;
        private string _feedTitle;
        private DateTime _pubDateTime;

        /// <summary>
        /// The link is both passed to the LinkItem base and kept here for the Link property.
        /// </summary>
        public RssItem(INode node, string feed_title, string item_title, string link, string description, int source, string feedTitle, DateTime pubDateTime)
            : base(node, link)
        {
            _feed_title = feed_title;
            _item_title = item_title;
            _description = description;
            _source = source;
            _link = link;
            _pubDateTime = pubDateTime;
            _feedTitle = feedTitle;
        }

        /// <summary>
        /// Returns null for any node that is not an RssNode, or whose title or link is null or
        /// empty, so callers must check the result.
        /// </summary>
        public static RssItem CreateFromNode(INode node)
        {
            RssItem rssItem = null;

            RssNode rssNode = node as RssNode;
            if (rssNode != null)
            {
                string feedTitle = rssNode.FeedTitle;

                string itemTitle = rssNode.ItemTitle;
                string itemUrl = rssNode.Link;

                string itemDescription = rssNode.Description;
                int source = rssNode.Source;

                if ((!string.IsNullOrEmpty(itemTitle)) && (!string.IsNullOrEmpty(itemUrl)))
                {
                    // The node's feed title is passed twice, filling both the feed_title and
                    // feedTitle parameters.
                    rssItem = new RssItem(node, feedTitle, itemTitle, itemUrl, itemDescription, source, rssNode.FeedTitle, rssNode.Date);
                }
            }

            return rssItem;
        }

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

        public int Source
        {
            get { return _source; }
        }

        public string Link
        {
            get { return _link; }
        }

        public override string ToString()
        {
            return this.ItemTitle;
        }

        public DateTime PubDateTime
        {
            get { return _pubDateTime; }
        }

        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {
            controller.ShowLinkPreview(this, arguments);
        }

        /// <summary>
        /// Both arguments are ignored; this calls the parameterless Launch overload.
        /// </summary>
        public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            this.Launch();
        }

        #region IItemKey

        /// <summary>
        /// The key is the item title, so two entries with the same title from different feeds give
        /// the same key.
        /// </summary>
        public override string Key
        {
            get
            {
                return ItemTitle;
            }
        }

        /// <summary>
        /// Date groups use the relative date text, source groups use the feed title, and any other
        /// property is grouped by the base class.
        /// </summary>
        public override string GetGroupName(ItemProperty property)
        {
            string properyValue = string.Empty;

            if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                properyValue = DateUtilities.DateAsRelative(PubDateTime);
            }
            else if (property.Name == ItemPropertyUtilities.RssSourcePropertyName)
            {
                properyValue = FeedTitle;
            }
            else
            {
                properyValue = base.GetGroupName(property);
            }

            return properyValue;
        }

        /// <summary>
        /// For the date property this returns the DateTime itself rather than text, while the
        /// source property yields the feed title.
        /// </summary>
        public override object GetPropertyValue(ItemProperty property)
        {
            object properyValue = string.Empty;

            if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                properyValue = PubDateTime;
            }
            else if (property.Name == ItemPropertyUtilities.RssSourcePropertyName)
            {
                properyValue = FeedTitle;
            }
            else
            {
                properyValue = base.GetPropertyValue(property);
            }


            return properyValue;
        }


        public override string GetPropertyDisplayValue(ItemProperty property)
        {
            string properyValue = string.Empty;

            if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                // A post published today or yesterday at 14:05 shows the relative date, then " at
                // ", then the short time; a post from three days earlier shows only the short
                // date.
                if (DateUtilities.IsToday(PubDateTime) || DateUtilities.IsYesterday(PubDateTime))
                {
                    properyValue = string.Format("{0} at {1}", DateUtilities.DateAsRelative(PubDateTime),
                                                 PubDateTime.ToShortTimeString());
                }
                else
                {
                    properyValue = PubDateTime.ToShortDateString();
                }
            }
            else if (property.Name == ItemPropertyUtilities.RssSourcePropertyName)
            {
                properyValue = FeedTitle;
            }
            else
            {
                properyValue = base.GetPropertyDisplayValue(property);
            }

            
            return properyValue;
        }


        #endregion  
    }
}
