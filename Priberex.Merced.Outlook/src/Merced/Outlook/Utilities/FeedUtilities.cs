/*
 * Searches a fixed set of RSS feeds for a term and turns the matching items into RssNode results.
 * Feed settings come from the embedded XML, which is parsed into one Hashtable per feed and cached
 * once in allFeedSettings. FetchRss looks up one feed's settings by title, builds its search URL,
 * downloads and parses the XML, and yields one node for each item that has every required element
 * and a parsable date. FetchAllFeeds runs FetchRss over every title, and the Begin/End pair runs
 * FetchAllFeeds asynchronously. A separate name-to-ID table is read from twitterids.txt and
 * reloaded when that file changes; the "Twitter Status" feed uses it to turn a name into an ID.
 */
using System;
using System.Collections;
using System.Globalization;
using Priberex.Merced.Utilities;
using System.Collections.Generic;
using Priberex.Merced.Core;
using System.Xml.Linq;
using System.Web;
using System.IO;
using System.Xml;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class FeedUtilities
    {
        /// <summary>
        /// This cache holds one Hashtable per feed, in the order the feeds appear in the XML, and
        /// is filled on first use.
        /// </summary>
        private static ArrayList allFeedSettings = new ArrayList();
        private static object _feedFileLock = new object();
        private static Hashtable _twitterIds = null;

        /// <summary>
        /// This holds the write time of twitterids.txt at its last load, and GetTwitterIdTable
        /// compares against it to decide whether to reload.
        /// </summary>
        private static DateTime idFileLastWriteTime;
        #region Async Search RSS
        
        public delegate IEnumerable<INode> AsyncFetchAllFeeds(string searchExpression);

        public static IAsyncResult BeginSearchRssFeeds(string searchExpression, AsyncCallback callback, Object asyncState)
        {
            // The delegate's BeginInvoke runs FetchAllFeeds on a thread-pool thread and calls back
            // when it finishes.
            var fetch = new AsyncFetchAllFeeds(FetchAllFeeds);
            IAsyncResult ar = fetch.BeginInvoke(searchExpression, callback, asyncState);
            return ar;
        }

        public static IEnumerable<INode> EndSearchRss(IAsyncResult ar)
        {
            // The IAsyncResult from a delegate BeginInvoke is a remoting AsyncResult, which is how
            // the original delegate is recovered. EndInvoke returns the node list, or rethrows any
            // exception that FetchAllFeeds raised.
            var RssResult = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
            var del = RssResult.AsyncDelegate as AsyncFetchAllFeeds;
            var results = del.EndInvoke(ar);
            return results;
        }
        #endregion

        /// <summary>
        /// Returns the titles of all configured feeds
        /// </summary>
        public static ArrayList GetFeedTitles()
        {
            // An empty cache triggers loading, so the settings XML is parsed only on the first
            // call.
            if (allFeedSettings.Count == 0)
            {
                GetAllFeedSettings();
            }
            ArrayList titles = new ArrayList();
            for (int i = 0; i < allFeedSettings.Count; i++)
            {
                var feedHash = allFeedSettings[i] as Hashtable;
                titles.Add(feedHash["feed_title"] as string);
            }
            return titles;
        }

        private static void GetAllFeedSettings()
        {
            foreach (var feedSetting in FetchFeedSettings())
            {
                allFeedSettings.Add(feedSetting);
            }
        }

        private static Hashtable GetFeedSettings(string feedTitle)
        {
            if (allFeedSettings.Count == 0)
            {
                GetAllFeedSettings();
            }
            for (int i = 0; i < allFeedSettings.Count; i++)
            {
                var feedHash = allFeedSettings[i] as Hashtable;
                // Titles are matched exactly, so an unknown title returns null.
                if (feedHash["feed_title"] as string == feedTitle)
                {
                    return feedHash;
                }
            }
            return null;
        }

        public static void SaveTwitterId(string name, string twitterId)
        {
			string fileName = "twitterids.txt";

            bool append = true;
            // The file name has no directory, so it resolves against the process's current
            // directory, and each call appends one "name=id" line.
            var sr = new StreamWriter(fileName, append);
            sr.WriteLine(string.Format("{0}={1}", name, twitterId));
            sr.Close();

			// This refreshes the cached table so a following lookup sees the new ID.
			GetTwitterIdTable();
        }

        private static Hashtable GetTwitterIdTable()
        {
            var feedFile = new FileInfo("twitterids.txt");

            // The table is rebuilt when nothing is cached yet or when the file was written after
            // the last load. A missing file leaves an empty table.
            if (_twitterIds == null || feedFile.LastWriteTime > idFileLastWriteTime)
            {
                _twitterIds = new Hashtable();
                string fileName = "twitterids.txt";
                if (File.Exists(fileName))
                {
                    string s;
                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(fileName);
                        while ((s = sr.ReadLine()) != null)
                        {
                            // Only lines with exactly one '=' are kept: "acme=123" maps acme to
                            // 123, while "a=b=c" is skipped. A later line for the same name
                            // replaces an earlier one.
                            string[] ids = s.Split('=');
                            if (ids.Length == 2)
                            {
                                _twitterIds[ids[0]] = ids[1];
                            }
                        }
                    }
                    finally
                    {
                        if(sr != null) sr.Close();
                    }
                    // The write time is recorded only after a successful read, so the next call
                    // reloads only if the file changes again.
                    idFileLastWriteTime = feedFile.LastWriteTime;
                }
            }

            return _twitterIds;

        }

        public static string GetPersonSearchTerm(PersonItem currentPerson)
        {
            string name = currentPerson.Name;
            // The name is wrapped in double quotes, so Acme Corp becomes "Acme Corp" for an
            // exact-phrase search.
            name = String.Format("\"{0}\"", currentPerson.Name);
            return name;
        }

        public static string TwitterIdLookup(string name)
        {
            string id = string.Empty;
            // A name without an entry yields string.Empty, which makes FetchRss stop without
            // producing results.
            if(GetTwitterIdTable().ContainsKey(name))
            {
                id = GetTwitterIdTable()[name] as string;
            }
            return id;
        }

		/// <summary>
		/// Search all rss feeds for news
		/// </summary>
		/// <param name="searchExpression"></param>
		/// <returns></returns>
		public static IEnumerable<INode> FetchAllFeeds(string searchExpression)
		{
			var result = GetFeedTitles();
			var nodeList = new List<INode>();
			for (int i = 0; i < result.Count; i++)
			{
				// Each feed's iterator is drained here, so this method does all the web requests
				// before it returns the list.
				foreach (var news in FetchRss(result[i] as string, searchExpression))
				{
					nodeList.Add(news);
				}
			}
			return nodeList;
		}

		/// <summary>
		/// Search a specific rss feed for news
		/// </summary>
		public static IEnumerable<INode> FetchRss(string feedTitle, string searchTerm)
		{
			// As an iterator, this body runs only when the caller enumerates the result, and the
			// web request happens then.
			using(LogMethodInfoScope.Create("FeedUtilities.FetchRssFetchRssFetchRss"))
			{
				if (feedTitle.Equals("Twitter Status"))
				{
					searchTerm = TwitterIdLookup(searchTerm);
				}

				// Terms with a space are wrapped in single quotes before the " (company)" suffix
				// is removed. For example, Acme (company) becomes 'Acme (company)' and then
				// 'Acme'.
				if (searchTerm.IndexOf(" ") >= 0)
				{
					searchTerm = "'" + searchTerm + "'";
				}
				if (searchTerm.IndexOf(" (company)") >= 0)
				{
					searchTerm = searchTerm.Replace(" (company)", "");
				}

				// An empty term, such as an unmatched Twitter name, ends the sequence with no
				// request.
				if(string.IsNullOrEmpty(searchTerm)) yield break;

				var feedSetting = GetFeedSettings(feedTitle);

				// The term is escaped and placed into the feed's URL template; an
				// unknown feed title would leave the settings null here.
				var searchUrl = string.Format(CultureInfo.InvariantCulture, feedSetting["search_url"] as string, Uri.EscapeDataString(searchTerm));
				var itemElement = feedSetting["item_element"] as string;
				var titleElement = feedSetting["title_element"] as string;
				var descriptionElement = feedSetting["description_element"] as string;
				var dateElement = feedSetting["date_element"] as string;
				var linkElement = feedSetting["link_element"] as string;

				var foundMatches = false;
				IEnumerable<XElement> query = null;
				// Only XML parse errors and ArgumentNullException are logged and swallowed,
				// leaving foundMatches false; other exceptions reach whoever enumerates.
				try
				{
					var result = WebUtilities.GetWebPageAsString(searchUrl);
					if (!String.IsNullOrEmpty(result))
					{
						var reader = XmlReader.Create(new StringReader(result));
						var xmlResult = XElement.Load(reader);
						query = xmlResult.Descendants(itemElement);
						foundMatches = true;
					}
				}
				catch (System.Xml.XmlException e)
				{
					LogUtilities.LogMethodInfo("WebUtilities::FetchRss:Exception: " + e.Message + "\r\n" + e.StackTrace);
				}
				catch (System.ArgumentNullException e)
				{
					LogUtilities.LogMethodInfo("WebUtilities::FetchRss:Exception: " + e.Message + "\r\n" + e.StackTrace);
				}

				if (foundMatches)
				{
					foreach (var entry in query)
					{
						// Items missing any of the four configured child elements are logged and
						// skipped, not yielded.
						if (entry.Element(titleElement) != null &&
						entry.Element(linkElement) != null &&
						entry.Element(dateElement) != null &&
						entry.Element(descriptionElement) != null)
						{
							// The title is HTML-decoded, underscores become spaces, and tags are
							// stripped.
							var title = WebUtilities.StripHTML(HttpUtility.HtmlDecode(entry.Element(titleElement).Value).Replace("_", " "));
							string link = string.Empty;
							// If the link element has attributes, the URL is read from its href
							// attribute; otherwise it is the element's text.
							if (entry.Element(linkElement).HasAttributes)
							{
								link = entry.Element(linkElement).Attribute("href").Value;
							}
							else
							{
								link = entry.Element(linkElement).Value;
							}

							link = WebUtilities.GetUrlFromUrlParam(link);
							//test for invalid dates; twitter can return a date that is not in rfc822 format; we'll test for that assuming any twitter feed without a valid date is an invalid one
							var description = entry.Element(descriptionElement).Value;
							DateTime dateTime;
							// An item is yielded only if its date parses; otherwise the item is
							// logged and dropped.
							if (FeedUtilities.TryGetDateTimeFromString(entry.Element(dateElement).Value, out dateTime))
							{
								var node = new RssNode(feedTitle, title, link, description, dateTime, 0, feedTitle);
								yield return node;
							}
							else
							{
								LogUtilities.LogMethodInfo(String.Format("invalid value in dateTime element in feed {0} search term {1}", feedTitle, searchTerm));
							}
						}
						else
						{
							LogUtilities.LogMethodInfo(String.Format("null elements in feed {0} search term {1}", feedTitle, searchTerm));
						}
					}//foreach
				}
			}
		}

        /// <summary>
        /// This will supposedly convert a timestamp in RSS format to a .Net DateTime object
        /// Trying to create a universal conversion for all feeds proved to be a bit hard because they are all different.
        /// </summary>
        /// <param name="dateTimeString"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static bool TryGetDateTimeFromString(string dateTimeString, out DateTime dateTime)
        {
			// A null or empty string returns false and leaves dateTime at its default.
			var returnValue = false;
			dateTime = new DateTime();
			using(LogMethodInfoScope.Create("FeedUtilities.TryGetDateTimeFromString"))
			{
				if (!string.IsNullOrEmpty(dateTimeString))
				{
					// General DateTime parsing is tried first, and RssDateTime is used only when
					// it fails.
					returnValue = DateTime.TryParse(dateTimeString, out dateTime);
					if(!returnValue)
					{
						returnValue = RssDateTime.TryParse(dateTimeString, out dateTime);
					}
				}
			}
            return returnValue;
        }

		/// <summary>
		/// Each feed has a title, a search URL template with {0} for the escaped term, and the
		/// element names used to read items. A date element written as {namespace}local is read by
		/// LINQ to XML as a namespace-qualified name.
		/// </summary>
		static string _feedsXml = @"<?xml version='1.0'?>
<feeds>
<feed>
  <feed_title>Twitter Status</feed_title>
  <search_url>http://twitter.com/statuses/user_timeline/{0}.rss</search_url>
  <item_element>item</item_element>
  <title_element>title</title_element>
  <description_element>description</description_element>
  <link_element>link</link_element>
  <date_element>pubDate</date_element>
  <preview_type>description</preview_type>
</feed>
<feed>
  <feed_title>Google News</feed_title>
  <search_url><![CDATA[http://www.google.com/news?pz=1&ned=us&hl=en&q={0}&output=rss]]></search_url>
  <item_element>item</item_element>
  <title_element>title</title_element>
  <description_element>description</description_element>
  <link_element>link</link_element>
  <date_element>pubDate</date_element>
  <preview_type>description</preview_type>
</feed>
<feed>
  <feed_title>Blog Search</feed_title>
  <search_url><![CDATA[http://blogsearch.google.com/blogsearch_feeds?hl=en&q={0}&ie=utf-8&num=10&output=rss]]></search_url>
  <item_element>item</item_element>
  <title_element>title</title_element>
  <description_element>description</description_element>
  <link_element>link</link_element>
  <date_element>{http://purl.org/dc/elements/1.1/}date</date_element>
  <preview_type>link</preview_type>
</feed>
<feed>
  <feed_title>Twitter Search</feed_title>
  <search_url><![CDATA[http://search.twitter.com/search.rss?rpp=10&lang=en&q=+filter:links+{0}]]></search_url>
  <item_element>item</item_element>
  <title_element>title</title_element>
  <description_element>description</description_element>
  <link_element>link</link_element>
  <date_element>pubDate</date_element>
  <preview_type>link</preview_type>
</feed>
<feed>
  <feed_title>Digg</feed_title>
  <search_url><![CDATA[http://digg.com/rss_search?s={0}]]></search_url>
  <item_element>item</item_element>
  <title_element>title</title_element>
  <description_element>description</description_element>
  <link_element>link</link_element>
  <date_element>pubDate</date_element>
  <preview_type>link</preview_type>
</feed>
<feed>
  <feed_title>Yahoo News</feed_title>
  <search_url><![CDATA[http://news.search.yahoo.com/news/rss?ei=UTF-8&c=&p={0}&eo=UTF-8]]></search_url>
  <item_element>item</item_element>
  <title_element>title</title_element>
  <description_element>description</description_element>
  <link_element>link</link_element>
  <date_element>pubDate</date_element>
  <preview_type>link</preview_type>
</feed>
</feeds>
";

        public static IEnumerable<Hashtable> FetchFeedSettings()
        {
            // The embedded XML is parsed again on every call; GetFeedTitles and GetFeedSettings
            // avoid repeat parsing through the allFeedSettings cache.
            var feedXml = XElement.Load(new StringReader(_feedsXml));
            var feedstxt = feedXml.Descendants("feed");
			
			if(feedstxt != null)
			{
				foreach (var feedtxt in feedstxt)
				{
					Hashtable holder = new Hashtable();
					// All eight child elements are read with Element(...).Value, so a feed missing
					// any of them throws NullReferenceException while enumerating.
					holder.Add("feed_title", feedtxt.Element("feed_title").Value);
					holder.Add("search_url", feedtxt.Element("search_url").Value);
					holder.Add("item_element", feedtxt.Element("item_element").Value);
					holder.Add("title_element", feedtxt.Element("title_element").Value);
					holder.Add("description_element", feedtxt.Element("description_element").Value);
					holder.Add("link_element", feedtxt.Element("link_element").Value);
					holder.Add("date_element", feedtxt.Element("date_element").Value);
					holder.Add("preview_type", feedtxt.Element("preview_type").Value);
					yield return holder;
				}
			}
		}
    }

}
