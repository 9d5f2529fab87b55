/*
 * Turns names and links into browser launches, downloads pages and images, and keeps process-wide
 * caches of fetched images, favicons and feed settings. The search launchers escape the term, pick
 * a url template by search type and pass the result to LaunchUrl, which opens it through the
 * shell. Favicon fetching runs in three stages: BeginGetFaviconForUrl queues a request on a
 * low-priority pool thread, that thread starts an asynchronous web request carrying an IconState,
 * and the completion callback scales the icon, caches it and then calls the caller's callback. The
 * Skype check and the feed settings are loaded on first use and kept in static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Utilities;
using Priberex.Threading;
using Affirma.ThreeSharp;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;
namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Static helpers for launching searches, fetching web content and caching images; the caches
    /// are process-wide Hashtables, and writes to the image caches are made under their lock.
    /// </summary>
    public static class WebUtilities 
    {
        /// <summary>
        /// Images from GetImageFromUrl, keyed by the exact url string passed in; nothing in this
        /// class removes entries, so an image stays cached for the life of the process.
        /// </summary>
        static Hashtable __urlImages = new Hashtable();
        /// <summary>
        /// 16 by 16 favicons keyed by the url GetFaviconUrl builds, so every page of one host
        /// shares an entry; the completion callback stores the default link icon when a fetch
        /// yields nothing.
        /// </summary>
        static Hashtable __faviconImages = new Hashtable();
        /// <summary>
        /// With the flag below, a one-time cache of the registry lookup in IsSkypeInstalled; this
        /// value means something only once that flag is true.
        /// </summary>
        static bool _isSkypeInstalled = false;
        static bool _haveCheckedRegistryForSkype = false;
        /// <summary>
        /// Feed settings keyed by feed_title, filled by AllFeedSettings on the first access that
        /// finds it empty.
        /// </summary>
        static Hashtable _allFeedSettings = new Hashtable();
        const string GOOGLE_SEARCH_TEMPLATE = "http://www.google.com/search?q={0}";
        const string LINKEDIN_ORG_SEARCH_TEMPLATE = "http://www.linkedin.com/search?pplSearchOrigin=GLHD&keywords={0}&search=";
        const string LINKEDIN_PERSON_SEARCH_TEMPLATE = "http://www.linkedin.com/commonSearch?search=Search&pageKey=full_profile&type=people&keywords={0}";
        const string FACEBOOK_SEARCH_TEMPLATE = "http://www.facebook.com/srch.php?nm={0}";
        const string TWITTER_NAME_SEARCH_TEMPLATE = "http://twitter.com/search/users?q={0}&category=people&source=users";
        const string TWITTER_PROFILE_TEMPLATE = "http://twitter.com/{0}";
        const string IGNORABLE_LINK_PREFIX = "http://";
        const string IGNORABLE_LINK_SUFFIX0 = "/>";
        const string IGNORABLE_LINK_SUFFIX1 = "/";
        const string IGNORABLE_LINK_SUFFIX2 = ">";
        /// <summary>
        /// Lazy match from '&lt;' to the nearest '&gt;', so "a&lt;b&gt;c&lt;d&gt;" loses only its
        /// two tags and gives "ac"; '.' does not match a newline, so a tag that spans lines is left
        /// in place.
        /// </summary>
        const string HTML_TAG_PATTERN = @"\<.*?\>";


        
        const float MAXIMUM_HEIGHT_WIDTH_RATIO = 1.0f;
        const int HTTP_REQUEST_TIMEOUT = 10000;

        public static string NormalizeLink(string link)
        {
            if (link.StartsWith(IGNORABLE_LINK_PREFIX))
            {
                link = link.Substring(IGNORABLE_LINK_PREFIX.Length);
            }

            if( link.EndsWith(IGNORABLE_LINK_SUFFIX0))
            {
                link = link.Substring(0, link.Length - IGNORABLE_LINK_SUFFIX0.Length);
            }

            if( link.EndsWith(IGNORABLE_LINK_SUFFIX1))
            {
                link = link.Substring(0, link.Length - IGNORABLE_LINK_SUFFIX1.Length);
            }

            if( link.EndsWith(IGNORABLE_LINK_SUFFIX2))
            {
                link = link.Substring(0, link.Length - IGNORABLE_LINK_SUFFIX2.Length);
            }

            return link;
        }

        /// <summary>
        /// A null or empty id opens nothing. EscapeUriString escapes characters such as spaces but
        /// keeps reserved ones like '/' and '?', unlike the EscapeDataString used by the searches.
        /// </summary>
        public static void LaunchTwitterProfile(string twitterId)
        {
            if (string.IsNullOrEmpty(twitterId))
            {
                return;
            }
            else
            {
                string url = Uri.EscapeUriString(string.Format(CultureInfo.InvariantCulture, TWITTER_PROFILE_TEMPLATE, twitterId));
                LaunchUrl(url);
            }
        }

        /// <summary>
        /// Backs the four public search launchers. An empty term opens nothing; a search type with
        /// no case in the switch leaves the template empty, and the check after the switch then
        /// skips the launch.
        /// </summary>
        private static void LaunchSearch(string searchTerm, SearchType searchType)
        {
            if (string.IsNullOrEmpty(searchTerm))
            {
                return;
            }
            else
            {
                // The term is escaped and its spaces become '+', so "Jane Doe" is sent as "Jane+Doe"
                // rather than "Jane%20Doe".
                searchTerm = Uri.EscapeDataString(searchTerm).Replace("%20", "+");

                string template = string.Empty;
                switch (searchType)
                {
                    case SearchType.GOOGLE:
                        template = GOOGLE_SEARCH_TEMPLATE;
                        break;
                    case SearchType.LINKEDIN:
                        template = LINKEDIN_ORG_SEARCH_TEMPLATE;
                        break;
                    case SearchType.FACEBOOK:
                        template = FACEBOOK_SEARCH_TEMPLATE;
                        break;
                    case SearchType.TWITTER:
                        template = TWITTER_NAME_SEARCH_TEMPLATE;
                        break;
                }

                if (!string.IsNullOrEmpty(template))
                {
                    string url = string.Format(CultureInfo.InvariantCulture, template, searchTerm);
                    LaunchUrl(url);
                }
            }
        }

        public static void LaunchTwitterNameSearch(string name)
        {
            LaunchSearch(name, SearchType.TWITTER);
        }

        public static void LaunchGoogleSearch(string topic)
        {
            LaunchSearch(topic, SearchType.GOOGLE);
        }

        public static void LaunchLinkedInOrgSearch(string displayName)
        {
            LaunchSearch(displayName, SearchType.LINKEDIN);
        }

        public static void LaunchFacebookSearch(string displayName)
        {
            LaunchSearch(displayName, SearchType.FACEBOOK);
        }

        private enum SearchType
        {
            GOOGLE,
            LINKEDIN,
            FACEBOOK,
            TWITTER
        }

        /// <summary>
        /// True only for a non-empty name containing at least one ordinary space: "Jane Doe"
        /// qualifies, while "Jane", or a name split only by a tab, does not.
        /// </summary>
        public static bool IsPersonSearchableInLinkedIn(string displayName)
        {
            bool personSearchable = false;

            if (!string.IsNullOrEmpty(displayName) && displayName.IndexOf(" ") >= 0)
            {
                personSearchable = true;
            }

            return personSearchable;
        }

        public static void LaunchLinkedInPersonSearch(string displayName)
        {
            if (IsPersonSearchableInLinkedIn(displayName))
            {
                // Unlike LaunchSearch, spaces are left for EscapeDataString to turn into %20.
                string url = string.Format(CultureInfo.InvariantCulture,LINKEDIN_PERSON_SEARCH_TEMPLATE, Uri.EscapeDataString(displayName));
                LaunchUrl(url);
            }
        }

        /// <summary>
        /// Uses the profile url the Facebook manager reports for the person, and falls back to a
        /// name search, which opens nothing for an empty display name. This needs the add-in
        /// context: while MercedAddIn.sGlobal is null, Context is null and this line throws.
        /// </summary>
        public static void LaunchFacebookPage(PersonItem personItem)
        {
            string profileUrl = string.Empty;
            if (Context.FacebookManager.TryGetProfileUrl(personItem, out profileUrl))
            {
                WebUtilities.LaunchUrl(profileUrl);
            }
            else
            {
                WebUtilities.LaunchFacebookSearch(personItem.DisplayName);
            }
        }

        /// <summary>
        /// Checks once per process for the Skype class key under HKEY_LOCAL_MACHINE and keeps the
        /// answer, so an install or removal made later is not seen until the process restarts.
        /// </summary>
        public static bool IsSkypeInstalled() 
        {
            if (!_haveCheckedRegistryForSkype)
            {
                RegistryKey skypeKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\Skype");
                if( skypeKey == null )
                {
                    _isSkypeInstalled = false;
                }
                else
                {
                    _isSkypeInstalled = true;
                }

                _haveCheckedRegistryForSkype = true;
            }

            return _isSkypeInstalled;
        }

        /// <summary>
        /// Does nothing unless the registry check finds Skype and a number is given. Brackets,
        /// dashes and spaces are stripped and "+1" is put in front, so "(555) 123-4567" is dialled
        /// as "skype:+15551234567".
        /// </summary>
        public static void LaunchSkype(string phoneNumber) {
            if (IsSkypeInstalled() && !string.IsNullOrEmpty(phoneNumber)) {
                // remove any formatting for US
                phoneNumber = phoneNumber.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
                // dial via Skype
                string skypeUrl = "skype:+1" + phoneNumber;
                // Only a Win32Exception from starting the url is caught and reported; any other
                // exception reaches the caller.
                try {
                    System.Diagnostics.Process.Start(skypeUrl);
                }
                catch (Win32Exception win32e) {
                    ExceptionHandler.HandleAndReport(win32e);
                }
            }
        }

        /// <summary>
        /// Launches a url in a browser
        /// </summary>
        public static void LaunchUrl(string url)
        {
            // A null or empty url does nothing. Process.Start hands the url to the shell, which
            // opens it with the handler registered for its scheme. Neither catch rethrows, so a
            // failure here never reaches the caller.
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch (Win32Exception e)
                {
                    // A shell failure is shown to the user in a modal box titled with the
                    // application name, which blocks the calling thread until it is closed.
                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Cannot navigate to {0}.\r\n{1}", url, e.Message), Priberex.Merced.Outlook.Properties.Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch( Exception e)
                {
                    ExceptionHandler.HandleAndReport(e);
                }
            }
        }

        /// <summary>
        /// Only urls containing "File:" are rewritten. The text after the first "File:" is taken as
        /// the file name and its Commons page is fetched. The url becomes the href text after the
        /// full-image marker, cut just after the file name, so ".../File:Flag.svg" becomes that
        /// href, ending in "Flag.svg". Any other url comes back unchanged.
        /// </summary>
        private static string CleanSvgUrl(string svgUrl)
        {
            if (svgUrl.IndexOf("File:") >= 0)
            {
                //Get the html of page and extract the url.
                //Wikipedia exposes only a thunmnail url for SVG's.Full url will be returned only for "open in new tab"

                string _tempUrl = svgUrl.Substring(svgUrl.IndexOf("File:") + "File:".Length);
                string url = string.Format("http://commons.wikimedia.org/wiki/File:{0}", _tempUrl);
                string _htmlStr = WebUtilities.GetWebPageAsString(url);
                string _searchString = "<div class=\"fullImageLink\" id=\"file\"><a href=\"";
                // A page that did not load, or holds no marker or file name after it, leaves the url
                // as it was.
                int markerIndex = _htmlStr.IndexOf(_searchString);
                if (markerIndex >= 0)
                {
                    _htmlStr = _htmlStr.Substring(markerIndex + _searchString.Length);
                    int nameIndex = _htmlStr.IndexOf(_tempUrl);
                    if (nameIndex >= 0)
                        svgUrl =  _htmlStr.Substring(0, nameIndex + _tempUrl.Length);
                }
            }
            return svgUrl;
        }

        /// <summary>
        /// Resolves the url, downloads it to a new temp file and renders it 200 pixels wide with
        /// the Svg library. It returns null when the download or the render fails. The temp file is
        /// deleted after the attempt, whether or not an image was made.
        /// </summary>
        public static Image GetSvgImage(string svgUrl)
        {
            svgUrl = WebUtilities.CleanSvgUrl(svgUrl);
            string tmpfname = Path.GetTempFileName();
            Image image = null;
            if( WebUtilities.TrySaveUrlToFile(svgUrl, tmpfname))
            {
                try
                {
                    Svg.SvgDocument svgDoc = new Svg.SvgDocument();
                    svgDoc = Svg.SvgDocument.Open(tmpfname);
                    if (svgDoc != null)
                    {
                        // Float scale that maps the document's width to 200 pixels: a 50-wide
                        // drawing gives 4.0, so both sides are multiplied by 4 and rounded up to
                        // whole pixels.
                        float fAspectRatio = (200 / svgDoc.GetDimensions().Width);
                        image = new Bitmap((int)Math.Ceiling((svgDoc.Width * fAspectRatio)), (int)Math.Ceiling((svgDoc.Height * fAspectRatio)));
                        using (Svg.ISvgRenderer rend = Svg.SvgRenderer.FromImage(image))
                        {
                            rend.ScaleTransform(fAspectRatio, fAspectRatio);
                            svgDoc.Draw(rend);
                        }
                    }
                }
                catch (Exception)
                {
                    // A failure while parsing or drawing throws away any partly drawn bitmap, so
                    // the caller gets null rather than a half-finished image.
                    if( image != null )
                    {
                        image.Dispose();
                        image = null;
                    }
                }
            }
            File.Delete(tmpfname);
            LogUtilities.LogMethodInfo(string.Format("Deleted {0}", tmpfname));
            return image;
        }

        /// <summary>
        /// Urls ending in ".svg" (case-sensitive) go to GetSvgImage; anything else is downloaded
        /// whole and decoded. The decoded image is copied into a new Bitmap before its stream is
        /// disposed, because a GDI+ image read from a stream needs that stream to stay open. A
        /// failure is written to the trace and gives null. A null url throws before the try.
        /// </summary>
        public static Image DownloadImageFromUrl(string url)
        {
            Image image = null;
            if(url.EndsWith(".svg"))
            {
                image = GetSvgImage(url);
            }
            else
            {
                try
                {
                    WebClient webClient = new WebClient();
                    byte[] data = webClient.DownloadData(url);
                    using (MemoryStream mem = new MemoryStream(data))
                    using (Image img = Image.FromStream(mem))
                    {
                        image = new Bitmap(img);
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.StackTrace);
                }
            }
            return image;
        }

        public static Bitmap GenerateScreenshot(string url)
        {
            return GenerateScreenshot(url, -1, -1);

        }

        /// <summary>
        /// Loads the page in an off-screen WebBrowser, waits until it reports Complete, then draws
        /// the control into a bitmap. The WebBrowser control needs a single-threaded apartment
        /// thread. A failure is traced and gives null.
        /// </summary>
        public static Bitmap GenerateScreenshot(string url, int width, int height)
        {
            using (LogMethodInfoScope scope = LogMethodInfoScope.Create())
            {
                Bitmap bitmap = null;

                try
                {

                    LogUtilities.LogFormattedMethodInfo("Extracting image from url=[{0}]", url);

                    using (var browser = new WebBrowser())
                    {
                        browser.ScrollBarsEnabled = false;
                        browser.ScriptErrorsSuppressed = true;
                        browser.Navigate(url);

                        // Pumping messages lets the control load and raise its events on this
                        // thread; any other queued UI messages are handled here too.
                        while (browser.ReadyState != WebBrowserReadyState.Complete)
                        {
                            Application.DoEvents();
                        }

                        if( width == -1 )
                            width = browser.Document.Body.ScrollRectangle.Width;

                        if (height == -1)
                            height = browser.Document.Body.ScrollRectangle.Height;


                        // A width or height of -1 was taken from the page body's scroll size
                        // above. The height is then capped at width times the ratio, so a 1024 by
                        // 5000 page gives a 1024 by 1024 image.
                        height = Math.Min(height, (int)(width * MAXIMUM_HEIGHT_WIDTH_RATIO));
                        browser.Width = width;
                        browser.Height = height;

                        bitmap = new Bitmap(browser.Width, browser.Height);
                        browser.DrawToBitmap(bitmap, new Rectangle(0, 0, browser.Width, browser.Height));
                        browser.Dispose();
                        return bitmap;
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.StackTrace);
                }

                return bitmap;

            }
        }

        /// <summary>
        /// Titles come out in the Hashtable's unordered key order. The first call triggers the lazy
        /// load in AllFeedSettings.
        /// </summary>
        public static string[] GetFeedTitles()
        {
            string[] feedTitles = new string[AllFeedSettings.Keys.Count];
            int feedTitlesIndex = 0;
            foreach (object key in AllFeedSettings.Keys)
            {
                Hashtable feedSettings = AllFeedSettings[key] as Hashtable;
                feedTitles[feedTitlesIndex++] = feedSettings["feed_title"] as string;
            }
            return feedTitles;
        }

        /// <summary>
        /// Loads every feed's settings and indexes them by feed_title. The load runs again on any
        /// access that finds the table empty, so a fetch that returns no feeds is repeated each
        /// time. Add throws on a duplicate or null title.
        /// </summary>
        public static Hashtable AllFeedSettings
        {
            get
            {
                if (_allFeedSettings.Count == 0)
                {
                    foreach (Hashtable feedSettings in FeedUtilities.FetchFeedSettings())
                    {
                        _allFeedSettings.Add(feedSettings["feed_title"] as string, feedSettings);
                    }
                }
                return _allFeedSettings;
            }
        }

        /// <summary>
        /// Gives null for an unknown title: the Hashtable returns null for a missing key, and the
        /// as cast passes it through.
        /// </summary>
        private static Hashtable GetFeedSettings(string feedTitle)
        {
            return AllFeedSettings[feedTitle] as Hashtable;
        }

        /// <summary>
        /// Iterator that yields at most 20 RssNode entries for a keyword from the org.wikipedia
        /// Service proxy. Spaces become underscores, the service picks its top candidate id, and
        /// that id's thesaurus dataset is read as XML. No service call is made until the result is
        /// first enumerated, so errors also surface only then. Each title is HTML-decoded, has
        /// underscores turned back into spaces and tags stripped, and the link is rebuilt from it.
        /// </summary>
        public static IEnumerable<INode> FetchWikipedia(string name) 
        {
            
            name = name.Replace(" ", "_");
            Priberex.Merced.Outlook.org.wikipedia.Service service = new Priberex.Merced.Outlook.org.wikipedia.Service();
            uint iID = service.GetTopCandidateIDFromKeyword(name, "English");
            System.Data.DataSet ds = service.GetThesaurusDS(0, iID, 0, "English");

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ds.GetXml());
            IEnumerable<XElement> items;
            using (XmlNodeReader nodeReader = new XmlNodeReader(doc))
            {
                nodeReader.MoveToContent();
                XElement xml = XElement.Load(nodeReader);
                items = xml.Elements();
            }
            // The counter is raised before the check, so the 21st item stops the loop and only the
            // first 20 are yielded.
            int maxItems = 20;
            int i = 0;
            foreach (XElement item in items)
            {
                 string item_title = StripHTML(HttpUtility.HtmlDecode(item.Element("name").Value).Replace("_", " "));
                 string link = string.Format("http://en.wikipedia.org/wiki/{0}", item_title.Replace(" ", "_"));
                 string description = "";

                 i++;
                 if (i > maxItems)
                     break;
                 yield return new RssNode("Wikipedia", item_title, link, description, default(DateTime), 4, "Wikipedia");
            }
        }


        /// <summary>
        /// Writes an absolute url's body to filepath and returns true once the write completes. The
        /// body is decoded as ASCII, so bytes above 127 become '?', and is written through
        /// StreamWriter's default UTF-8. A relative or malformed url returns false without a
        /// request. HTTP, web and I/O failures also return false; any other exception reaches the
        /// caller.
        /// </summary>
        public static bool TrySaveUrlToFile( string url, string filepath)
        {
            bool success = false;

            if ( Uri.IsWellFormedUriString(url, UriKind.Absolute)) 
            {
                try
                {
                    // http data get
                     HttpWebRequest hwrqGetHTML = (HttpWebRequest)WebRequest.Create(url);
                     // The response and the file are closed on every path, also when a read or
                     // write fails.
                     using (HttpWebResponse hwr= (HttpWebResponse)hwrqGetHTML.GetResponse())
                     {
                         Stream strReceive = hwr.GetResponseStream(); 
                         StreamReader srStream = new StreamReader(strReceive, Encoding.ASCII);

                         // file writing 
                         using (StreamWriter sw = new StreamWriter(filepath, false ))
                         {
                             string strBuffer = srStream.ReadToEnd();
                             sw.Write(strBuffer);
                         }
                     }

                     success = true;
                }
                catch (HttpException)
                {
                }
                catch (WebException)
                {
                }
                catch (IOException)
                {
                }
            }

            return success;
        }

        public static string GetWebPageAsString(string url)
        {
            string userAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; )";
            return GetWebPageAsString(url, userAgent);
        }

        /// <summary>
        /// Fetches a page as ASCII text, with a 10-second timeout (HTTP_REQUEST_TIMEOUT is in
        /// milliseconds) and the given user agent. Web, HTTP and I/O failures give an empty string,
        /// and the response is closed in finally. Other exceptions, such as one from a malformed
        /// url in WebRequest.Create, reach the caller.
        /// </summary>
        public static string GetWebPageAsString(string url, string userAgent)
        {
            string html = string.Empty;
            HttpWebResponse response = null;
            try
            {
                HttpWebRequest hwrqGetHTML = (HttpWebRequest)WebRequest.Create(url);
                hwrqGetHTML.Timeout = HTTP_REQUEST_TIMEOUT;
                hwrqGetHTML.UserAgent = userAgent;
                response = (HttpWebResponse)hwrqGetHTML.GetResponse();
                Stream strReceive = response.GetResponseStream();
                StreamReader srStream = new StreamReader(strReceive, Encoding.ASCII);
                html = srStream.ReadToEnd();
            }
            catch (WebException e)
            {
                if (e.Response != null && e.Response.Headers != null)
                {
                    // A WebException that carries a response returns that response's
                    // WWW-Authenticate header instead of a page, so a 401 gives its challenge
                    // text. For an error whose response has no such header, the result is empty.
                    html = e.Response.Headers.Get("WWW-Authenticate");
                    if (html == null)
                    {
                        html = string.Empty;
                    }
                }
            }
            catch (HttpException)
            {
            }
            catch (IOException)
            {
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            return html;
        }
 
        /// <summary>
        /// Converts a url to an image
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool TryGetImageFromUrl(string url, out Image image)
        {
            // Returns true only when the url yields an image with a non-zero size. The decoded
            // image is copied into a new Bitmap so it stays valid after the response stream
            // closes. Web, url-format and argument failures return false. Unlike GetImageFromUrl,
            // nothing is cached.
            image = null;
            bool success = false;

            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    WebRequest request = WebRequest.Create(url);
                    using (WebResponse wresponse = request.GetResponse())
                    using (Image img = Image.FromStream(wresponse.GetResponseStream()))
                    {
                        image = new Bitmap(img);
                    }
                    if (image != null)
                    {
                        if (!image.Size.IsEmpty)
                        {
                            success = true;
                        }
                    }
                }
                catch (WebException)
                {                    
                }
                catch(UriFormatException)
                {                        
                }                
                catch (ArgumentException)
                {
                    // The data is not an image, such as an HTML error page.
                }
            }

            return success;
        }

        /// <summary>
        /// Converts a url to an image
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Image GetImageFromUrl(string url)
        {
            // Returns the cached image for the url when there is one. Otherwise it downloads and
            // decodes the image, copies it into a new Bitmap and caches it under the url. Failed
            // downloads return null and are not cached, so the next call tries again. The returned
            // image is the shared cached instance, so callers must not dispose it.
            Image image = null;
            if (__urlImages.ContainsKey(url))
            {
                image = __urlImages[url] as Image;
            }
            else
            {
                if (!string.IsNullOrEmpty(url))
                {
                    try
                    {
                        WebRequest request = WebRequest.Create(url);
                        using (WebResponse wresponse = request.GetResponse())
                        using (Image img = Image.FromStream(wresponse.GetResponseStream()))
                        {
                            image = new Bitmap(img);
                        }
                        if (image.Size.IsEmpty)
                        {
                            image = null;
                        }
                        else
                        {
                            lock (__urlImages) __urlImages[url] = image;
                        }
                    }
                    catch (WebException) { }
                    catch(UriFormatException) 
                    { 
                    }
                    catch (ArgumentException) { }
                }
            }
            return image;
        }

         /// <summary>
         /// Removes every &lt;...&gt; match of HTML_TAG_PATTERN and keeps the text between them.
         /// Entities are left as they are, so callers decode first, as FetchWikipedia does.
         /// </summary>
         public static string StripHTML(string inputString)
         {
             return Regex.Replace
               (inputString, HTML_TAG_PATTERN, string.Empty);
         }

        /// <summary>
        /// Given a string, concatenates it with an http prefix
        /// </summary>
        /// <param name="url">ie www.google.com/</param>
        /// <returns>ie http://www.google.com/</returns>
        public static string CleanUrl(string url)
        {
            if (!url.StartsWith(IGNORABLE_LINK_PREFIX) && !url.StartsWith("https://"))
            {
                url = IGNORABLE_LINK_PREFIX + url;
            }
            return url;
        }

        /// <summary>
        /// Returns a hardcoded favicon string
        /// </summary>
        /// <param name="url">ie http://www.google.com or http://www.google.com/</param>
        /// <returns>ie http://www.google.com/favicon.ico</returns>
        public static string GetFaviconUrl(string url)
        {
            url = CleanUrl(url);
            int endIndex = url.Length;
            // The host starts after the scheme's "://", whether it is http or https.
            int hostIndex = url.IndexOf("://") + 3;
            if (url.IndexOf("/", hostIndex) > 0 && url.LastIndexOf("/", hostIndex) > 0)
            {
                endIndex = url.IndexOf("/", hostIndex);
            }

            return url.Substring(0, endIndex) + "/favicon.ico";
        }

        /// <summary>
        /// Given an url with the format http://www.domain.com?url=http://someotherlink.com, returns the someotherlink.com
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetUrlFromUrlParam(string url)
        {
            Uri uri = new Uri(url);
            if (uri.Query.Contains("url="))
            {
                // The query's leading '?' is dropped, so a first parameter matches as the others do.
                string qs = uri.Query.TrimStart('?');
                string[] items = qs.Split('&');
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i].StartsWith("url"))
                    {
                        string[] vals = items[i].Split('=');
                        if (vals.Length == 2)
                        {
                            url = HttpUtility.UrlDecode(vals[1]);
                            break;
                        }
                    }
                }
            }

            if (url.Contains("/*"))
            {
                string decodedUrl = url.Substring(url.IndexOf("/*") + 2);
                if (decodedUrl.StartsWith("http"))
                {
                    url = HttpUtility.UrlDecode(decodedUrl);
                }
            }

            return url;
        }

        public static Image GetDefaultUrlIcon()
        {
            return Ui.Assets.Assets.ListItemLink;
        }

        /// <summary>
        /// The url is first reduced to its host's favicon url. The result is true only once a fetch
        /// for that url has completed and been cached; until then favicon stays null. A null cache
        /// entry is reported as the default icon.
        /// </summary>
        public static bool TryGetCachedFaviconFromUrl(string url, out Image favicon)
        {
            bool success = false;
            favicon = null;
            url = WebUtilities.GetFaviconUrl(url);

            //See if we've previously cached the favicon
            if (__faviconImages.ContainsKey(url))
            {
                if (__faviconImages[url] == null)
                {
                    favicon = GetDefaultUrlIcon();
                }
                else
                {
                    favicon = __faviconImages[url] as Image;
                }
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Given a larger Url, extract its root and attempt to get it's favicon.ico
        /// ie http://www.google.com/someimage.gif yields http://www.google.com/favicon.ico
        /// </summary>
        /// <param name="linkItem"></param>
        /// <param name="callback"></param>
        public static void BeginGetFaviconForUrl(LinkItem linkItem, AsyncCallback callback, object asyncState)
        {
            // Builds the favicon url, packs it with the callback, state and link into a
            // FaviconRequest, and queues the work at low priority, so the call returns at once.
            // This method does not look at the favicon cache, so each call issues a new request.
            // The callback receives the web request's IAsyncResult; the Get...FromAsyncResult
            // helpers read the url, item and state back from it.
            string url = WebUtilities.GetFaviconUrl(linkItem.GetLink());
            FaviconRequest request = new FaviconRequest();
            request.Url = url;
            request.Callback = callback;
            request.AsyncState = asyncState;
            request.LinkItem = linkItem;
            
            Priberex.Threading.ThreadPoolEx.QueueLowPriorityItem<FaviconRequest>(new Action<FaviconRequest>(BeginGetFaviconForUrlInternal), request);
        }

        private class FaviconRequest
        {
            public string Url;
            public AsyncCallback Callback;
            public object AsyncState;
            public LinkItem LinkItem;
        }

        /// <summary>
        /// Runs on the pool thread. The IconState keeps the WebRequest, because EndGetResponse must
        /// be called on the same request that started the call.
        /// </summary>
        private static void BeginGetFaviconForUrlInternal(Object parameters)
        {
            FaviconRequest request = parameters as FaviconRequest;
            WebRequest webRequest = WebRequest.Create(request.Url);
            IconState iconState = new IconState(request.Url, request.LinkItem, request.Callback, webRequest, request.AsyncState);
            webRequest.BeginGetResponse(new AsyncCallback(IconHttpRequestCallback), iconState);
        }

        /// <summary>
        /// Async state for one favicon request: the favicon url, the link item, the caller's
        /// callback and state, and the WebRequest. All of them are set in the constructor and only
        /// read afterwards.
        /// </summary>
        private class IconState
        {
            string _url;
            AsyncCallback _callback;
            Item          _item;
            WebRequest    _request;
            object        _asyncState;
            public IconState(string url, Item item, AsyncCallback callback, WebRequest request, object asyncState)
            {
                _url = url;
                _item = item;
                _callback = callback;
                _request = request;
                _asyncState = asyncState;
            }

            public string Url
            {
                get
                {
                    return _url;
                }
            }

            public Item Item
            {
                get
                {
                    return _item;
                }
            }

            public AsyncCallback Callback
            {
                get
                {
                    return _callback;
                }
            }

            public WebRequest Request
            {
                get
                {
                    return _request;
                }
            }

            public object AsyncState
            {
                get
                {
                    return _asyncState;
                }
            }
        }

        /// <summary>
        /// Completion callback. It ends the request, puts in the default icon when none was made
        /// and caches the result, and only then calls the caller's callback, so a cache lookup made
        /// from that callback already finds the icon. The request has been ended here, so the
        /// caller's callback must not call EndGetFaviconForUrl again.
        /// </summary>
        private static void IconHttpRequestCallback(IAsyncResult ar)
        {
            Image icon = EndGetFaviconForUrl(ar);
            if (icon == null)
            {
                icon = WebUtilities.GetDefaultUrlIcon();
            }

            IconState iconState = ar.AsyncState as IconState;
            string url = iconState.Url;
            lock (__faviconImages) __faviconImages[url] = icon;
            iconState.Callback.Invoke(ar);
        }

        /// <summary>
        /// When the response declares a positive length, its image is redrawn into a new 16 by 16
        /// bitmap with bicubic interpolation, so a 32 by 32 icon is halved and a non-square image
        /// is stretched. A missing length (-1) or zero gives null, which the callback replaces with
        /// the default icon. Web, argument and I/O failures give the default icon directly. The
        /// response, once obtained, is closed in finally.
        /// </summary>
        public static Image EndGetFaviconForUrl(IAsyncResult ar)
        {
            IconState iconState = ar.AsyncState as IconState;
            WebRequest request = iconState.Request;
            WebResponse wresponse = null;

            Image image = null;
            try
            {
                wresponse = request.EndGetResponse(ar);
                
                // if the favicon exists, attempt to create
                if ((wresponse != null) && (wresponse.ContentLength > 0))
                {
                    // If the image is too small, GDI+ can thrown a 
                    // Generic GDI+ error.  Catch this and set an image
                    // to null.

                    using (Image fullImage = Image.FromStream(wresponse.GetResponseStream()))
                    {
                        // Use a high quality down scaling algorith to 
                        // make the favicon as clean looking as possible
                        // scale the image down to small, clean icon
                        Bitmap bmpDownscaled = new Bitmap(16, 16);
                        using (Graphics gfxDownscale = Graphics.FromImage(bmpDownscaled))
                        {
                            gfxDownscale.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            gfxDownscale.DrawImage(fullImage, new Rectangle(0, 0, 16, 16));
                        }
                        image = bmpDownscaled;
                    }
                }
            }
            catch (WebException)
            {
                image = WebUtilities.GetDefaultUrlIcon();
            }
            catch (ArgumentException)
            {
                image = WebUtilities.GetDefaultUrlIcon();
            }
            catch (IOException)
            {
                image = WebUtilities.GetDefaultUrlIcon();
            }
            finally
            {
                if (wresponse != null)
                {
                    wresponse.Close();
                }
            }

            return image;
        }

        /// <summary>
        /// These helpers accept only results produced by the favicon requests: with any other state
        /// the as cast yields null and the property read throws.
        /// </summary>
        public static string GetUrlFromAsyncResult(IAsyncResult ar)
        {
            IconState iconState = ar.AsyncState as IconState;
            return iconState.Url;
        }

        /// <summary>
        /// The item is the LinkItem that was passed to BeginGetFaviconForUrl, returned here under
        /// the Item type.
        /// </summary>
        public static Model.Item GetItemFromAsyncResult(IAsyncResult ar)
        {
            IconState iconState = ar.AsyncState as IconState;
            return iconState.Item;
        }

        public static object GetStateFromAsyncResult(IAsyncResult ar)
        {
            IconState iconState = ar.AsyncState as IconState;
            return iconState.AsyncState;
        }

        /// <summary>
        /// Counts the user as online when one download from the search site succeeds. Any exception
        /// gives false, and the call blocks until the download finishes or fails.
        /// </summary>
        public static bool IsUserOnline()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadString("http://www.google.com");
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The add-in's application context, or null while MercedAddIn.sGlobal is unset; in this
        /// class only LaunchFacebookPage reads it.
        /// </summary>
        private static ApplicationContext Context
        {
            get
            {
                var context = MercedAddIn.sGlobal == null ? null :
                    MercedAddIn.Context;
                return context;
            }
        }

    }
}
