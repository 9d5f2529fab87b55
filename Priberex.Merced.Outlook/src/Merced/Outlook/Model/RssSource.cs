namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Feeds whose item descriptions are HTML fragments, by their RssItem.Source value.
    /// </summary>
    public static class RssSource
    {
        public const int GoogleNewsAtom = RssItem.GOOGLE_NEWS;
        public const int YahooNewsRss = RssItem.SHARE_DOT_PRIBEREX_SEARCH + 1;
    }
}
