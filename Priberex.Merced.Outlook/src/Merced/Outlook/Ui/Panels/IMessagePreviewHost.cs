namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Classes implementing this interface must provide a method
    /// which will enable the message preview to communicate an
    /// intent to expand or collapse. Without the host this 
    /// is not supported.
    /// </summary>
    public interface IMessagePreviewHost
    {
        /// <summary>
        /// Requests the host to expand or collapse the preview.
        /// </summary>
        void ExpandPreview();

        void CollapsePreview();
    }
}
