/*
 * Checks for a newer program version and records each completed check on a server. A check fetches
 * the update feed for the installed file version, deserializes it and has the validation service
 * classify it. It then sets UpdateAvailable, raising SystemUpdateAvailable for a new version,
 * stores the check time on the given server and raises UpgradeCheckPerformed.
 * CheckForUpdatesIfNeededAsync puts permission and settings gates in front of this, and adding the
 * first server starts that gated check on its own.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.SoftwareUpgradeCheck;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    [SingleInstance]
    public class SystemUpdateCheckService : ISystemUpdateCheckService
    {
        private readonly IProductInformation productInformation;
        private readonly IServerInformationService serverInformationService;
        private readonly IPribeVoUpdateCheckSettingsFacade pribeVoUpdateCheckSettingsFacade;
        private readonly ICacheService cacheService;
        private readonly ISystemUpdateWebClient systemUpdateWebClient;
        private readonly IUpdateResponseValidationService updateResponseValidationService;
        public event EventHandler<NewPribeVoVersionEventArgs> SystemUpdateAvailable;
        /// <summary>
        /// Raised only after the check time has been stored on the server; a failed store
        /// suppresses it.
        /// </summary>
        public event EventHandler<SystemUpdateCheckPerformedEventArgs> UpgradeCheckPerformed;

        /// <summary>
        /// Holds the last definite answer: it starts false, and an Error result leaves it
        /// unchanged, so it keeps the previous check's value after a failed one.
        /// </summary>
        public bool UpdateAvailable { get; private set; }

        public SystemUpdateCheckService(
            IProductInformation productInformation,
            IServerInformationService serverInformationService,
            IPribeVoUpdateCheckSettingsFacade pribeVoUpdateCheckSettingsFacade,
            ICacheService cacheService,
            ISystemUpdateWebClient systemUpdateWebClient,
            IUpdateResponseValidationService updateResponseValidationService)
        {
            this.productInformation = productInformation;
            this.serverInformationService = serverInformationService;
            this.pribeVoUpdateCheckSettingsFacade = pribeVoUpdateCheckSettingsFacade;
            this.cacheService = cacheService;
            this.systemUpdateWebClient = systemUpdateWebClient;
            this.updateResponseValidationService = updateResponseValidationService;

            serverInformationService.ServerAdded += OnServerAdded;
        }

        /// <summary>
        /// Returns true only when the response was classified and the check time was saved;
        /// serverId is used only to save that time, and the version lookup itself does not depend
        /// on it.
        /// </summary>
        public async Task<bool> CheckForUpdatesAsync(ServerId serverId, CancellationToken ct)
        {
            var responseXml = await systemUpdateWebClient.GetNewProductVersionXmlStringAsync(productInformation.FileVersion, ct);
            // An empty or malformed response arrives here as null rather than as an exception,
            // because the wrapper catches deserialization errors.
            var productsDto = XmlSerializerWrapper.Deserialize<Dtos.ProductsDto>(responseXml);

            if (productsDto == null)
            {
                Log.Warn("Failed to deserialize the response.");
                return false;
            }

            var systemUpdateCheckResult = updateResponseValidationService.ValidateAndConvertToSystemUpdateCheckResult(productsDto, productInformation.FileVersion);

            switch (systemUpdateCheckResult.AvailableUpdateCheckResponse)
            {
                case SystemUpdateCheckResponse.NewVersionAvailable:
                    UpdateAvailable = true;
                    RaiseSystemUpdateAvailableEvent(systemUpdateCheckResult.PribeVosUpdateDetails);
                    break;
                case SystemUpdateCheckResponse.NoNewVersionAvailable:
                    UpdateAvailable = false;
                    break;
                // Returns before the time is recorded, so a failed lookup does not count as a
                // performed check.
                case SystemUpdateCheckResponse.Error:
                    return false;
                default:
                    throw Asserter.FailException("Unknown result: {0}", systemUpdateCheckResult);
            }

            try
            {
                // Uses CancellationToken.None, so once a result has been applied, cancelling ct no
                // longer stops the check time from being stored.
                await pribeVoUpdateCheckSettingsFacade.VersionCheckPerformedAsync((ServerIdDto)serverId, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Failed to save program version check time: {0}", e);
                // UpdateAvailable and SystemUpdateAvailable have already been updated by this
                // point, so false here only means the time was not saved.
                return false;
            }

            UpgradeCheckPerformed?.Invoke(this, new SystemUpdateCheckPerformedEventArgs(DateTime.UtcNow));
            return true;
        }

        /// <summary>
        /// Returns after only logging when the server's permission cache is missing or denies
        /// system management, when its interval setting is Never, or when reading that setting
        /// throws CommunicationException; the check's bool result is discarded.
        /// </summary>
        public async Task CheckForUpdatesIfNeededAsync(ServerId serverId, CancellationToken ct)
        {
            var userPermissionCache = cacheService.TryGetCache<IUserPermissionCache>(serverId);
            if (userPermissionCache == null || userPermissionCache.Permissions.CanManageSystem == false)
            {
                Log.Debug("Not enough permission to check for new program versions.");
                return;
            }

            try
            {
                var updateSettings = await pribeVoUpdateCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync((ServerIdDto)serverId, ct);
                if (updateSettings.CheckForPribeVoUpdateInterval == CheckForPribeVoUpdateIntervalDto.Never)
                {
                    Log.Debug("Program version update check is disabled");
                    return;
                }
            }
            catch (CommunicationException e)
            {
                Log.Warn("Failed to get program version update check settings: {0}", e);
                return;
            }

            await CheckForUpdatesAsync(serverId, ct);
        }

        private void RaiseSystemUpdateAvailableEvent(Private.PribeVoUpdate softwareVersionUpgrade)
        {
            OnSystemUpdateAvailable(new NewPribeVoVersionEventArgs(softwareVersionUpgrade.InstallerDownloadUri, softwareVersionUpgrade.Version, softwareVersionUpgrade.ReleaseNotesUri));
        }

        private void OnSystemUpdateAvailable(NewPribeVoVersionEventArgs e)
        {
            SystemUpdateAvailable?.Invoke(this, e);
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            if (!serverInformationService.HasMoreThanOneServer)
            {
                // Runs only while the service reports no more than one server, using the first id
                // in the event; the task is not awaited but is passed to FailOnFaulted.
                CheckForUpdatesIfNeededAsync(e.ServerIds.First(), CancellationToken.None).FailOnFaulted();
            }
        }
    }
}
