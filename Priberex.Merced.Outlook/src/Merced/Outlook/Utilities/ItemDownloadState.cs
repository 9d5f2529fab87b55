/*
 * Pairs a URL with a node identifier; both start empty, not null.
 */
namespace Priberex.Merced.Outlook.Utilities
{
    public class ItemDownloadState
    {
        public string Url = string.Empty;
        public string NodeId = string.Empty;
    }
}
