using System;

namespace Priberex.Merced.UpdateService.Client.Model
{
    /// <summary>
    /// The update service's answer: the latest product, the package Update installs, and the setup
    /// file offered when the update needs a manual installation.
    /// </summary>
    public interface IUpdateInformation
    {
        ProductInformation LatestProduct { get; }

        Uri Url { get; }

        Uri SetupFileUrl { get; }
    }
}
