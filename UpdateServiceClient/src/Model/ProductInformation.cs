using System;

namespace Priberex.Merced.UpdateService.Client.Model
{
    /// <summary>
    /// A product as the update service knows it: its product line, its update scope and its version.
    /// </summary>
    public class ProductInformation
    {
        public Guid ProductLineId { get; set; }

        public Guid UpdateScopeId { get; set; }

        public Version Version { get; set; }
    }
}
