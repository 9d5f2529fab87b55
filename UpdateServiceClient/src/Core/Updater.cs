using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Xml.Linq;
using Priberex.Merced.CommonShell;
using Priberex.Merced.UpdateService.Client.Model;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.UpdateService.Client.Core
{
    /// <summary>
    /// Asks the update service for the latest product of the installed product line and update
    /// scope, and installs it: the package is unpacked into its own version folder under
    /// VersionLocator's update root, which then becomes the current version (the one before it
    /// stays as the previous version VersionLocator falls back to).
    /// </summary>
    public class Updater
    {
        /// <summary>Setting that holds the update service's address.</summary>
        public const string ServiceUrlKey = "Updates.ServiceUrl";
        private const string DefaultServiceUrl = "http://localhost:8777/";

        public delegate void UpdateCompletedHandler(IUpdateInformation updateInfo);

        public event UpdateCompletedHandler UpdateCompleted;

        private readonly ProductInformation _installed;
        private readonly StateManager _stateManager;
        private IUpdateInformation _available;

        public Updater(ProductInformation installed, StateManager stateManager)
        {
            _installed = installed;
            _stateManager = stateManager;
        }

        /// <summary>
        /// True when the service knows a later version of the installed product line and scope.
        /// </summary>
        public bool IsUpdateAvailable(out IUpdateInformation updateInfo)
        {
            updateInfo = null;
            string requestUrl = String.Format("{0}?productLineId={1:N}&updateScopeId={2:N}",
                                              _stateManager.GetPropertyValueAsString(ServiceUrlKey, DefaultServiceUrl),
                                              _installed.ProductLineId, _installed.UpdateScopeId);
            XElement answer;
            using (var client = new WebClient())
            {
                answer = XElement.Parse(client.DownloadString(requestUrl));
            }

            // An answer without a product means the service has nothing for this product.
            if (answer.Attribute("Version") == null)
            {
                return false;
            }

            var latest = new ProductInformation
            {
                ProductLineId = new Guid((string)answer.Attribute("ProductLineId")),
                UpdateScopeId = new Guid((string)answer.Attribute("UpdateScopeId")),
                Version = new Version((string)answer.Attribute("Version"))
            };
            if (latest.Version <= _installed.Version)
            {
                return false;
            }

            var url = new Uri((string)answer.Attribute("Url"));
            updateInfo = _available = new UpdateInformation { LatestProduct = latest, Url = url, SetupFileUrl = url };
            return true;
        }

        /// <summary>
        /// Installs the update the last check found (checking first when there was none).
        /// </summary>
        public void Update()
        {
            IUpdateInformation updateInfo = _available;
            if (updateInfo == null && !IsUpdateAvailable(out updateInfo))
            {
                return;
            }

            string versionPath = Path.Combine(VersionLocator.GetApplicationVersionRootPath(), updateInfo.LatestProduct.Version.ToString());
            string packagePath = Path.GetTempFileName();
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile(updateInfo.Url, packagePath);
                }

                if (Directory.Exists(versionPath))
                {
                    Directory.Delete(versionPath, true);
                }
                ZipFile.ExtractToDirectory(packagePath, versionPath);
            }
            finally
            {
                File.Delete(packagePath);
            }

            _stateManager.SetPropertyValue(VersionLocator.PreviousVersionKeyName, VersionLocator.GetCurrentVersionPath());
            _stateManager.SetPropertyValue(VersionLocator.CurrentVersionKeyName, versionPath);
            _available = null;

            if (UpdateCompleted != null)
            {
                UpdateCompleted(updateInfo);
            }
        }

        private class UpdateInformation : IUpdateInformation
        {
            public ProductInformation LatestProduct { get; set; }

            public Uri Url { get; set; }

            public Uri SetupFileUrl { get; set; }
        }
    }
}
