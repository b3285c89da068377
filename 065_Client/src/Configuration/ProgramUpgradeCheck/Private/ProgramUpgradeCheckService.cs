/*
 * Checks a remote version feed for a newer program release and reports it as a notification
 * message. When the selected server changes to a non-empty one, the service first checks that the
 * cached permissions for that server allow managing the system and that the server's upgrade
 * interval is not Never, then runs CheckForUpdatesAsync, which the settings page can also call
 * directly. That method downloads XML, takes the last listed version for one product, raises
 * MessageAdded with a command that opens the installer address, stores the check time on the
 * server and then raises UpgradeCheckPerformed. HTTP, XML and server communication failures are
 * logged and end the check with a false result.
 */
using Telvonex.ClientCommunication.Servers;
using CA.Core.Properties;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using Client.Common;
using Client.Common.Cache;
using Client.Common.NotificationArea;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Services.ProgramUpgradeCheck;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

namespace Client.Configuration.ProgramUpgradeCheck.Private
{
    [AcsOnly]
    [SingleInstance]
    public class ProgramUpgradeCheckService : INotificationMessageService, IProgramUpgradeCheckService
    {
        /// <summary>
        /// Has a single placeholder used for both query values, so CheckForUpdatesAsync fills each
        /// of them with the running file version.
        /// </summary>
        private readonly string updateCheckUriFormat = "https://versions.example/version/quick_version.php?v=1&methodname=prodversion&product=acs&current={0}&installed={0}";
        private readonly IProductInformation productInformation;
        private readonly IProgramUpgradeCheckSettingsFacade programUpgradeCheckSettingsFacade;
        private readonly IProductNames productNames;
        private readonly ICacheService cacheService;

        /// <summary>
        /// The server selection subscription stays for the service's lifetime, so every switch to a
        /// non-empty server can start an automatic check.
        /// </summary>
        public ProgramUpgradeCheckService(
            IProductInformation productInformation,
            IServerSelectionService serverSelectionService,
            IProgramUpgradeCheckSettingsFacade programUpgradeCheckSettingsFacade,
            IProductNames productNames,
            ICacheService cacheService)
        {
            this.productInformation = productInformation;
            this.programUpgradeCheckSettingsFacade = programUpgradeCheckSettingsFacade;
            this.productNames = productNames;
            this.cacheService = cacheService;

            serverSelectionService.SelectedServerChanged += HandleSelectedServerChanged;
        }

        /// <summary>
        /// Raised with the upgrade text, the NewSoftwareVersionAvailable type and a command that
        /// opens the installer address.
        /// </summary>
        public event EventHandler<MessageAddedEventArgs> MessageAdded;

        public event EventHandler<MessageRemovedEventArgs> MessageRemoved;

        /// <summary>
        /// Raised only after the check time has been stored on the server; the arguments carry the
        /// UTC time of that moment.
        /// </summary>
        public event EventHandler<UpgradeCheckPerformedEventArgs> UpgradeCheckPerformed;

        public void Initialize(IViewModelBase o)
        {
        }

        /// <summary>
        /// Returns false on an HttpRequestException, on XML the parser marks as Error, or when
        /// storing the check time fails, and true once the time is stored and the event raised. The
        /// body is read and parsed only for a success status code.
        /// </summary>
        public async Task<bool> CheckForUpdatesAsync(ServerId serverId, CancellationToken ct)
        {
            // A new HttpClient is created per call and disposed when the check ends, on every
            // return path.
            using (var httpClient = new HttpClient())
            {
                try
                {
                    // Invariant culture keeps the version text in the query independent of the
                    // user's regional settings.
                    var uri = string.Format(CultureInfo.InvariantCulture, updateCheckUriFormat, productInformation.FileVersion);
                    var result = await httpClient.GetAsync(uri, ct);
                    if (result.IsSuccessStatusCode)
                    {
                        var rawXml = await result.Content.ReadAsStringAsync();
                        var parseResult = TryParseLatestVersion(rawXml, out var programVersionUpgrade);
                        switch (parseResult)
                        {
                            case ProgramUpgradeCheckResult.NoNewVersionAvaible:
                                break;

                            case ProgramUpgradeCheckResult.NewVersionAvailable:
                                RaiseNewVersionAvailableEvent(programVersionUpgrade);
                                break;

                            // Unusable XML stops the check here, so the check time is not stored
                            // and UpgradeCheckPerformed is not raised.
                            case ProgramUpgradeCheckResult.Error:
                                return false;

                            default:
                                // Only reached if TryParseLatestVersion returns a value other than
                                // its three results.
                                throw Asserter.FailException("Unknown result: {0}", parseResult);
                        }
                    }
                }
                catch (HttpRequestException exception)
                {
                    Log.Warn("Failed to check for update: {0}", exception.Message);
                    return false;
                }

                try
                {
                    // CancellationToken.None means that once the feed has been handled, the check
                    // time is recorded even if ct was cancelled meanwhile.
                    await programUpgradeCheckSettingsFacade.VersionCheckPerformedAsync(serverId, CancellationToken.None);
                }
                catch (CommunicationException exception)
                {
                    Log.Warn("Failed to save program version check time: {0}", exception);
                    return false;
                }

                UpgradeCheckPerformed?.Invoke(this, new UpgradeCheckPerformedEventArgs(DateTime.UtcNow));

                return true;
            }
        }

        /// <summary>
        /// The command captures this upgrade, so invoking it later opens this version's installer
        /// address, not the address of any later check.
        /// </summary>
        private void RaiseNewVersionAvailableEvent(ProgramVersionUpgrade programVersionUpgrade)
        {
            ICommand actionCommand = new RelayCommand(() => OpenDownloadUri(programVersionUpgrade.InstallerDownloadUri));
            var message = Resources.NewProgramVersionAvailable.FormatUI(
                productInformation.ProductName,
                programVersionUpgrade.Version,
                productNames.ServerProductName);
            MessageAdded?.Invoke(this, new MessageAddedEventArgs(message, MessageTypeAndPriority.NewSoftwareVersionAvailable, actionCommand));
        }

        private void HandleSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // An empty id means no server is selected, so there is nothing to check against.
            if (e.NewServerId != ServerId.Empty)
            {
                // An event handler cannot await, so the check runs on its own, without
                // cancellation.
                CheckForUpdatesIfNeededAsync(e.NewServerId, CancellationToken.None).FailOnFaulted();
            }
        }

        private async Task CheckForUpdatesIfNeededAsync(ServerId serverId, CancellationToken ct)
        {
            // A missing permission cache for the server is handled like missing permission.
            var cache = cacheService.TryGetCache<IUserPermissionCache>(serverId);

            if (cache == null || !cache.Permissions.CanManageSystem)
            {
                Log.Debug("Not enough permission to check for new program versions.");
                return;
            }

            try
            {
                var upgradeSettings = await programUpgradeCheckSettingsFacade.GetProgramUpgradeSettingsAsync(serverId, ct);
                // Only Never turns the automatic check off; any other interval, EveryStartup
                // included, leads to a check on every switch to this server.
                if (upgradeSettings.CheckForUpgradeInterval == CheckForUpgradeIntervalDto.Never)
                {
                    Log.Debug("Program version update check is disabled");
                    return;
                }
            }
            catch (CommunicationException exception)
            {
                Log.Warn("Failed to get program version update check settings: {0}", exception);
                return;
            }

            await CheckForUpdatesAsync(serverId, ct);
        }

        /// <summary>
        /// Returns Error for XML that does not parse, or when the chosen Version lacks Number or
        /// Installer, or its Installer is not an absolute URI; NoNewVersionAvaible when no matching
        /// Version exists; otherwise NewVersionAvailable. The out value is null for every result
        /// except NewVersionAvailable.
        /// </summary>
        private static ProgramUpgradeCheckResult TryParseLatestVersion(string rawXml, out ProgramVersionUpgrade programVersionUpgrade)
        {
            XElement latestQuickVersion;
            try
            {
                latestQuickVersion = XElement.Parse(rawXml);
            }
            catch (XmlException exception)
            {
                Log.Warn("Failed to parse latest version from XML: {0}", exception.Message);
                programVersionUpgrade = null;
                return ProgramUpgradeCheckResult.Error;
            }

            // Takes the last Version under the Product element named PribeVo. Any listed
            // version counts as new; it is not compared with the running version.
            var productElement = latestQuickVersion.Elements("Product")
                .Where(e => e.Attributes("Name").Any(a => a.Value == "PribeVo"))
                .Elements("Versions")
                .Elements("Version")
                .LastOrDefault();

            if (productElement == null)
            {
                Log.Info("No new program version avaiable");
                programVersionUpgrade = null;
                return ProgramUpgradeCheckResult.NoNewVersionAvaible;
            }

            // An absent attribute gives an empty sequence, so FirstOrDefault yields null and the
            // Error branch below is taken.
            var versionNumber = productElement.Attributes("Number").FirstOrDefault()?.Value;
            if (versionNumber == null)
            {
                Log.Warn("Failed to parse latest version from XML: {0}", latestQuickVersion.ToString());
                programVersionUpgrade = null;
                return ProgramUpgradeCheckResult.Error;
            }

            var installerUriText = productElement.Attributes("Installer").FirstOrDefault()?.Value;
            if (installerUriText == null)
            {
                Log.Warn("Failed to parse latest version from XML: {0}", latestQuickVersion.ToString());
                programVersionUpgrade = null;
                return ProgramUpgradeCheckResult.Error;
            }

            // Only absoluteness is checked here; the scheme is checked when the download address
            // is opened.
            if (!Uri.TryCreate(installerUriText, UriKind.Absolute, out var installerUri))
            {
                Log.Warn("Failed to parse latest version from XML: {0}", latestQuickVersion.ToString());
                programVersionUpgrade = null;
                return ProgramUpgradeCheckResult.Error;
            }

            Log.Info("Successfully parsed latest program version to {0}, downloadable from {1}", versionNumber, installerUri);
            programVersionUpgrade = new ProgramVersionUpgrade(versionNumber, installerUri);
            return ProgramUpgradeCheckResult.NewVersionAvailable;
        }

        /// <summary>
        /// Runs when the user invokes the command attached to the notification message.
        /// </summary>
        private static void OpenDownloadUri(Uri downloadUri)
        {
            // For example, a file or ftp address from the feed is logged and not opened; only http
            // and https reach Process.Start.
            if (downloadUri.Scheme != Uri.UriSchemeHttp && downloadUri.Scheme != Uri.UriSchemeHttps)
            {
                Log.Warn("Refused to open download address with scheme {0}", downloadUri.Scheme);
                return;
            }

            Process.Start(downloadUri.ToString());
        }
    }
}
