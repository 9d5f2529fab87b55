using System;
using IdentityLibrary = Priberex.Merced.Core.Identity;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Search event
    /// </summary>
    public class SearchEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        public object Source { get; set; }

        /// <summary>
        /// Gets or sets the source type.
        /// </summary>
        public EventSourceType SourceType { get; set; }
    }
}
