// Stand-in for the web services the add-in asks and that can't be reached here: the news feeds
// FeedUtilities searches, the extended-information service RdfQueryService asks, and the pictures
// and favicons the sidebar fetches. It answers from a data folder:
//   feeds.xml         the feeds, in the form of FeedUtilities' feed list (<feeds><feed> with
//                     feed_title, search_url whose {0} is the search term, and the element names of
//                     an item), each with its articles: <article title link date>text</article>;
//   descriptions.rdf  RDF/XML: an rdf:Description for each resource it knows.
// A URL that fits a feed's search_url gets an RSS document, in that feed's element names, with the
// feed's articles whose title or text contain the term (its quotes dropped, any case); a URL with an
// id parameter gets rdf:RDF with the description about that id, or 404 if it has none; a picture
// (.png .jpg .jpeg .gif .ico) gets a blank 16x16 PNG; anything else 404. It answers as a server
// (a path in the request line) and as an HTTP proxy (an absolute URL in the request line).
// Start: WebServices.exe <port> <data folder>
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace WebServices
{
    public static class Program
    {
        private static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private static string _dataFolder;

        public static void Main(string[] args)
        {
            _dataFolder = Path.GetFullPath(args[1]);
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Listening on port " + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
                string host = null;
                for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
                {
                    if (header.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                        host = header.Substring(5).Trim();
                }
                if (requestLine.Length < 2)
                    return;
                string url = requestLine[1].StartsWith("/") ? "http://" + host + requestLine[1] : requestLine[1];
                string contentType;
                byte[] body = Answer(url, out contentType);
                Console.WriteLine("{0} {1} {2}", requestLine[0], url, body != null ? 200 : 404);
                string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                    body != null ? "200 OK" : "404 Not Found", contentType, body != null ? body.Length : 0);
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                if (body != null && requestLine[0] != "HEAD")
                    stream.Write(body, 0, body.Length);
            }
        }

        private static byte[] Answer(string url, out string contentType)
        {
            contentType = "text/plain";
            string unescaped = Uri.UnescapeDataString(url);
            foreach (XElement feed in XElement.Load(Path.Combine(_dataFolder, "feeds.xml")).Elements("feed"))
            {
                string[] around = ((string)feed.Element("search_url")).Split(new[] { "{0}" }, StringSplitOptions.None);
                if (unescaped.Length >= around[0].Length + around[1].Length
                    && unescaped.StartsWith(around[0], StringComparison.OrdinalIgnoreCase) && unescaped.EndsWith(around[1], StringComparison.OrdinalIgnoreCase))
                {
                    string term = unescaped.Substring(around[0].Length, unescaped.Length - around[0].Length - around[1].Length).Trim('\'', '"', ' ');
                    contentType = "application/rss+xml";
                    return Encoding.UTF8.GetBytes(Rss(feed, term).ToString());
                }
            }

            string query = new Uri(url).Query.TrimStart('?');
            string id = query.Split('&').Where(p => p.StartsWith("id=")).Select(p => Uri.UnescapeDataString(p.Substring(3))).FirstOrDefault();
            if (id != null)
            {
                XElement description = XElement.Load(Path.Combine(_dataFolder, "descriptions.rdf")).Elements(Rdf + "Description")
                    .FirstOrDefault(d => (string)d.Attribute(Rdf + "about") == id);
                contentType = "application/rdf+xml";
                return description == null ? null : Encoding.UTF8.GetBytes(new XElement(Rdf + "RDF", new XAttribute(XNamespace.Xmlns + "rdf", Rdf), description).ToString());
            }

            if (new[] { ".png", ".jpg", ".jpeg", ".gif", ".ico" }.Contains(Path.GetExtension(new Uri(url).AbsolutePath).ToLowerInvariant()))
            {
                contentType = "image/png";
                using (var blank = new Bitmap(16, 16))
                using (var png = new MemoryStream())
                {
                    blank.Save(png, ImageFormat.Png);
                    return png.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// The feed's articles that hold the term, as RSS in the element names of the feed's settings.
        /// </summary>
        private static XElement Rss(XElement feed, string term)
        {
            Func<string, XName> name = element => XName.Get((string)feed.Element(element + "_element"));
            return new XElement("rss", new XAttribute("version", "2.0"),
                new XElement("channel", new XElement("title", (string)feed.Element("feed_title")),
                    from article in feed.Elements("article")
                    where term.Length > 0 && (((string)article.Attribute("title")).IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0
                                              || article.Value.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                    select new XElement(name("item"),
                        new XElement(name("title"), (string)article.Attribute("title")),
                        new XElement(name("link"), (string)article.Attribute("link")),
                        new XElement(name("description"), article.Value.Trim()),
                        new XElement(name("date"), DateTime.Parse((string)article.Attribute("date")).ToUniversalTime().ToString("r")))));
        }
    }
}
