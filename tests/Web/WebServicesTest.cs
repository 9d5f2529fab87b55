using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Tests.Views;
using Xunit;

namespace Priberex.Tests.Web
{
    /// <summary>
    /// The add-in in the Outlook stand-in on the sample mailbox, with `http_proxy` pointing at the
    /// web-services stand-in (WebServices.exe on its sample data): an organisation's and a person's
    /// views show the feed articles naming them ("On the Web"), organisations' and a topic's extended
    /// information, and a name no article holds gets no results.
    /// </summary>
    public class WebServicesTest
    {
        private static readonly string BinPath = Path.GetDirectoryName(typeof(WebServicesTest).Assembly.Location);

        [Fact]
        public void TheViewsShowTheFeedArticlesNamingTheirEntityAndTheOrganizationsExtendedInformation()
        {
            int port = LoopbackPort.Free();
            var server = Process.Start(new ProcessStartInfo("mono", Path.Combine(BinPath, "WebServices.exe") + " " + port + " " + Path.Combine(BinPath, "WebServicesData"))
                { UseShellExecute = false, RedirectStandardOutput = true });
            var domain = AppDomain.CreateDomain("web", null, new AppDomainSetup { ApplicationBase = BinPath });
            var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
            try
            {
                Assert.StartsWith("Listening", server.StandardOutput.ReadLine());
                probe.Start(Path.Combine(BinPath, "SampleMailbox", "mailbox.xml"), "http://localhost:" + port + "/");
                // A page that is no picture gives none, a secure link's favicon is on its host, and a
                // feed link's first parameter can be the article's url.
                Image picture;
                Assert.False(WebUtilities.TryGetImageFromUrl("http://localhost:" + port + "/?id=http://dbpedia.org/resource/IBM", out picture));
                Assert.Equal("https://news.example/favicon.ico", WebUtilities.GetFaviconUrl("https://news.example/2026/11/cloud-region"));
                Assert.Equal("http://news.example/a", WebUtilities.GetUrlFromUrlParam("http://news.google.example/news/url?url=http%3A%2F%2Fnews.example%2Fa&sa=t"));
                Assert.True(probe.ShowMail("Projects", "Budget review 2024"));

                Assert.True(probe.Search("Microsoft", "Microsoft"));
                Assert.True(probe.Open("Microsoft", "OrganizationViewPanel", new string[0], "Microsoft",
                    "Microsoft is a software company that makes operating systems, office programs and cloud services.", "http://www.microsoft.example/"));
                Assert.Equal(new[] { "City bridge data now open", "Microsoft opens a cloud region for city services", "Microsoft reports a strong quarter",
                    "Notes from a developer conference", "The quiet rise of bridge monitoring" }, probe.WebResults());
                // Each look-up closes its response: the third one is answered as the first two were.
                Assert.True(probe.Search("IBM", "IBM"));
                Assert.True(probe.Open("IBM", "OrganizationViewPanel", new string[0], "IBM",
                    "IBM is a computer and services company, maker of mainframes and of sensors for buildings and bridges."));
                Assert.True(probe.Dashboard("climate change"));
                Assert.True(probe.Open("climate change", "TopicViewPanel", new string[0], "climate change",
                    "Climate change is the long-term shift of the Earth's temperatures and weather patterns."));

                // The favicons of those results and the feeds asked for the people leave no request waiting.
                Assert.True(probe.Search("Carla", "Carla Diaz"));
                Assert.True(probe.Open("Carla Diaz", "PersonViewPanel", new string[0], "Carla Diaz"));
                Assert.Equal(new[] { "City bridge data now open", "Harbourton roads department wins safety award" }, probe.WebResults());
                Assert.True(probe.Search("Bob", "Bob Stone"));
                Assert.True(probe.Open("Bob Stone", "PersonViewPanel", new string[0], "Bob Stone"));
                Assert.Empty(probe.WebResults());
            }
            finally
            {
                probe.Stop();
                AppDomain.Unload(domain);
                server.Kill();
            }
        }

        /// <summary>
        /// ViewsTest's probe with a fresh index and Mono's web proxy (read from `http_proxy` in the
        /// add-in's AppDomain at its first request) pointing at the stand-in.
        /// </summary>
        public class Probe : ViewsTest.ViewsProbe
        {
            public void Start(string mailboxPath, string proxy)
            {
                Environment.SetEnvironmentVariable("http_proxy", proxy);
                Start(mailboxPath);
            }

            /// <summary>
            /// The titles of the active view's "On the Web" results once loaded (within 15 s, less
            /// than a request's 10 s time-out twice), in order.
            /// </summary>
            public string[] WebResults()
            {
                RssResultsPanel panel = null;
                if (!WaitFor(() => OnUi(() => (panel = Controller.ActiveView.Panels.OfType<RssResultsPanel>().FirstOrDefault()) != null
                    && panel.LoadingState == DataPanel.PanelLoadingState.Loaded), 15000))
                    return null;
                return OnUi(() => ListItems(panel).Select(item => item.ToString()).OrderBy(title => title, StringComparer.Ordinal).ToArray());
            }
        }
    }
}
