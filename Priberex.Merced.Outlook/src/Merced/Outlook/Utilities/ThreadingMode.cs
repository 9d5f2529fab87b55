namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// The thread a UI responsiveness test crawl runs on.
    /// </summary>
    public enum ThreadingMode
    {
        UiThread,
        ThreadPool,
        NewThread
    }
}
