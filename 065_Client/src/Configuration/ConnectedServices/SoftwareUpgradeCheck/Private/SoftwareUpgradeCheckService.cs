/*
 * Checks a web service for a newer program version whenever a non-empty server is selected, and
 * reports it through the notification area. A server selection starts
 * CheckForUpdatesIfNeededAsync, which needs manage-system permission from that server's permission
 * cache and an enabled check interval before it calls CheckForUpdatesAsync. That method downloads
 * XML, TryParseLatestVersion picks the last listed version, and a found version raises
 * MessageAdded with a command that opens the installer link. After the download the check time is
 * saved on the server, and then UpgradeCheckPerformed is raised.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using Client.Common;
using Client.Common.Cache;
using Client.Common.NotificationArea;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.SoftwareUpgradeCheck;

namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck.Private
{
    /// <summary>
    /// Implementation of <see  cref="ISoftwareUpgradeCheckService"/>.
    /// </summary>
    [SingleInstance]
    [AcsOnly]
    public class SoftwareUpgradeCheckService : INotificationMessageService, ISoftwareUpgradeCheckService
    {
        /// <summary>
        /// Supplies the file version sent in the request and the product name used in the
        /// notification text.
        /// </summary>
        private readonly IProductInformation productInformation;
        private readonly ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade;
        private readonly IProductNames productNames;
        private readonly ICacheService cacheService;

        /// <summary>
        /// Composite format whose {0} placeholder appears twice; both places receive the file
        /// version when a check runs.
        /// </summary>
        private readonly string updateCheckUriFormat = "https://updates.example/core/ci/sa/version/quick_version.php?v=1&methodname=prodversion&product=acs&current={0}&installed={0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareUpgradeCheckService"/> class.
        /// </summary>
        /// <param name="productInformation"> The <see cref="IProductInformation"/>. </param>
        /// <param name="serverSelectionService"> The <see cref="IServerSelectionService"/>. </param>
        /// <param name="softwareUpgradeCheckSettingsFacade"> The <see cref="ISoftwareUpgradeCheckSettingsFacade"/>. </param>
        /// <param name="productNames"> The <see cref="IProductNames"/>. </param>
        /// <param name="cacheService"> The <see cref="ICacheService"/>. </param>
        public SoftwareUpgradeCheckService(IProductInformation productInformation, IServerSelectionService serverSelectionService, ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade, IProductNames productNames, ICacheService cacheService)
        {
            this.productInformation = productInformation;
            this.softwareUpgradeCheckSettingsFacade = softwareUpgradeCheckSettingsFacade;
            this.productNames = productNames;
            this.cacheService = cacheService;

            // Subscribing here lets every later server selection start a check with no other call.
            serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
        }

        /// <inheritdoc />
        public event EventHandler<MessageAddedEventArgs> MessageAdded;

        /// <inheritdoc />
        public event EventHandler<MessageRemovedEventArgs> MessageRemoved;

        /// <inheritdoc />
        public event EventHandler<UpgradeCheckPerformedEventArgs> UpgradeCheckPerformed;

        /// <inheritdoc />
        public void Initialize(IViewModelBase o)
        {
        }

        /// <inheritdoc />
        public async Task<bool> CheckForUpdatesAsync(ServerId serverId, System.Threading.CancellationToken ct)
        {
            // A new HttpClient is created for each check and disposed when the method ends.
            using (var httpClient = new HttpClient())
            {
                try
                {
                    // InvariantCulture keeps the version text from depending on the user's locale.
                    var updateCheckUri = string.Format(System.Globalization.CultureInfo.InvariantCulture, this.updateCheckUriFormat, this.productInformation.FileVersion);
                    // Only HttpRequestException is caught below, so a cancellation through ct
                    // leaves this method as an exception from GetAsync.
                    var response = await httpClient.GetAsync(updateCheckUri, ct);

                    // A non-success status skips parsing, and control falls through to recording
                    // the check time.
                    if (response.IsSuccessStatusCode)
                    {
                        var rawXml = await response.Content.ReadAsStringAsync();

                        var result = TryParseLatestVersion(rawXml, out SoftwareVersionUpgrade softwareVersionUpgrade);
                        // NoNewVersionAvaible also falls through to recording the check; only
                        // Error returns false before anything is saved.
                        switch (result)
                        {
                            case SoftwareUpgradeCheckResult.NoNewVersionAvaible: break;
                            case SoftwareUpgradeCheckResult.NewVersionAvailable:
                                RaiseNewVersionAvailableEvent(softwareVersionUpgrade);
                                break;
                            case SoftwareUpgradeCheckResult.Error: return false;
                            // Any enum value not listed above throws.
                            default: throw Telvonex.Core.Contracts.Asserter.FailException("Unknown result: {0}", result);
                        }
                    }
                }
                catch (HttpRequestException ex)
                {
                    Log.Warn("Failed to check for update: {0}", ex.Message);
                    return false;
                }

                try
                {
                    // The save uses CancellationToken.None, so once the download is done a
                    // cancelled ct no longer stops the check time from being stored.
                    await this.softwareUpgradeCheckSettingsFacade.VersionCheckPerformedAsync(serverId, System.Threading.CancellationToken.None);
                }
                catch (CommunicationException ex)
                {
                    Log.Warn("Failed to save program version check time: {0}", ex);
                    return false;
                }

                // Raised only after the save succeeded, carrying the current UTC time.
                UpgradeCheckPerformed?.Invoke(this, new UpgradeCheckPerformedEventArgs(DateTime.UtcNow));

                return true;
            }
        }

        private void RaiseNewVersionAvailableEvent(SoftwareVersionUpgrade softwareVersionUpgrade)
        {
            // The command captures this upgrade, so a click on the notification button opens its
            // installer link.
            var onCustomButtonClick = new RelayCommand(() => OpenDownloadUri(softwareVersionUpgrade.InstallerDownloadUri));

            // The resource format receives the client product name, the new version string and the
            // server product name, in that order.
            var notificationText = Properties.Resources.NewSoftwareVersionAvailable.FormatUI(this.productInformation.ProductName, softwareVersionUpgrade.Version, this.productNames.ServerProductName);
            MessageAdded?.Invoke(this, new MessageAddedEventArgs(notificationText, MessageTypeAndPriority.NewSoftwareVersionAvailable, onCustomButtonClick));
        }

        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // A selection that changes to ServerId.Empty starts no check.
            if (e.NewServerId != ServerId.Empty)
            {
                // The task is not awaited; it goes to FailOnFaulted, and no token can cancel it.
                this.CheckForUpdatesIfNeededAsync(e.NewServerId, System.Threading.CancellationToken.None)
                    .FailOnFaulted();
            }
        }

        private async Task CheckForUpdatesIfNeededAsync(ServerId serverId, System.Threading.CancellationToken ct)
        {
            // A missing permission cache counts the same as lacking CanManageSystem.
            var userPermissionCache = cacheService.TryGetCache<IUserPermissionCache>(serverId);
            if (userPermissionCache == null || !userPermissionCache.Permissions.CanManageSystem)
            {
                Log.Debug("Not enough permission to check for new program versions.");
                return;
            }

            try
            {
                var settings = await this.softwareUpgradeCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(serverId, ct);
                // Only None turns checking off; any other interval value goes straight on to
                // CheckForUpdatesAsync.
                if (settings.CheckForUpgradeInterval == CheckForUpgradeIntervalDto.None)
                {
                    Log.Debug("Program version update check is disabled");
                    return;
                }
            }
            catch (CommunicationException ex)
            {
                Log.Warn("Failed to get program version update check settings: {0}", ex);
                return;
            }

            // The same token is passed on, so ct also governs the download.
            await this.CheckForUpdatesAsync(serverId, ct);
        }

        private static SoftwareUpgradeCheckResult TryParseLatestVersion(string rawXml, out SoftwareVersionUpgrade softwareVersionUpgrade)
        {
            XElement doc;

            try
            {
                // Parse returns the root element, so Product elements must be its direct children;
                // malformed XML becomes Error instead of an exception.
                doc = XElement.Parse(rawXml);
            }
            catch (XmlException)
            {
                softwareVersionUpgrade = null;
                return SoftwareUpgradeCheckResult.Error;
            }

            // Only Product elements whose Name is PribeVo count; the last Version in
            // document order is taken as the newest. An empty or absent list means no upgrade, not
            // an error.
            var latest = doc.Elements("Product")
                .Where(e => (e.Attributes("Name").Any(a => a.Value == "PribeVo")))
                .Elements("Versions")
                .Elements("Version")
                .LastOrDefault();

            // Reached when no matching Product exists or it has no Version, for example when its
            // Versions element is empty.
            if (latest == null)
            {
                Log.Info("No new program version avaiable");
                softwareVersionUpgrade = null;
                return SoftwareUpgradeCheckResult.NoNewVersionAvaible;
            }

            // A Version without a Number attribute yields Error, even when Installer is present.
            var versionString = latest.Attributes("Number").FirstOrDefault()?.Value;
            if (versionString == null)
            {
                Log.Warn("Failed to parse latest version from XML: {0}", doc.ToString());
                softwareVersionUpgrade = null;
                return SoftwareUpgradeCheckResult.Error;
            }

            var installerLink = latest.Attributes("Installer").FirstOrDefault()?.Value;
            if (installerLink == null)
            {
                Log.Warn("Failed to parse latest version from XML: {0}", doc.ToString());
                softwareVersionUpgrade = null;
                return SoftwareUpgradeCheckResult.Error;
            }

            // Installer must be an absolute URI; a relative value such as setup.exe fails here and
            // yields Error.
            if (!Uri.TryCreate(installerLink, UriKind.Absolute, out var downloadUri))
            {
                Log.Warn("Failed to parse latest version from XML: {0}", doc.ToString());
                softwareVersionUpgrade = null;
                return SoftwareUpgradeCheckResult.Error;
            }

            Log.Info("Successfully parsed latest program version to {0}, downloadable from {1}", versionString, downloadUri);
            // Any Version entry whose Number and absolute Installer are both present is returned
            // as NewVersionAvailable.
            softwareVersionUpgrade = new SoftwareVersionUpgrade(versionString, downloadUri);
            return SoftwareUpgradeCheckResult.NewVersionAvailable;
        }

        private static void OpenDownloadUri(Uri downloadUri)
        {
            // Only http and https links reach Process.Start; any other scheme is logged and
            // ignored.
            if (downloadUri.Scheme != Uri.UriSchemeHttp && downloadUri.Scheme != Uri.UriSchemeHttps)
            {
                Log.Warn("Refusing to open download link with unsupported scheme: {0}", downloadUri);
                return;
            }

            Process.Start(downloadUri.ToString());
        }
    }
}
