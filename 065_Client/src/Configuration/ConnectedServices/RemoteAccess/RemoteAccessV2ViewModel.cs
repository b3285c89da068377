using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.RemoteAccessV2;
using Client.Common.SiteRegistration;
using Client.Configuration.Tab;
using CA.Core.Processes;

namespace Client.Configuration.ConnectedServices.RemoteAccess
{
    /// <summary>
    /// View model for remote access V2 configuration
    /// </summary>
    internal class RemoteAccessV2ViewModel : ViewModelBase
    {
        private readonly ISiteRegistrationService siteRegistrationService;
        private readonly IConfigurationPageService configurationPageService;
        private readonly IProcessService processService;

        /// <summary>
        /// Each Update cancels the previous fetch's token before starting a new fetch.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// Null until a registration fetch succeeds. It is used to build the My Systems users link.
        /// </summary>
        private string organizationId;
        private ServerId serverId = ServerId.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAccessV2ViewModel"/> class.
        /// </summary>
        /// <param name="siteRegistrationService">Site registration service</param>
        /// <param name="configurationPageService">Configuration page service</param>
        /// <param name="processService">Process service</param>
        public RemoteAccessV2ViewModel(ISiteRegistrationService siteRegistrationService,
                                       IConfigurationPageService configurationPageService,
                                       IProcessService processService)
        {
            this.siteRegistrationService = siteRegistrationService;
            this.configurationPageService = configurationPageService;
            this.processService = processService;

            NavigateToRegistrationCommand = new RelayCommand(NavigateToRegistration);
            NavigateToMySystemsUsersCommand = new RelayCommand(NavigateToMySystemsUsers);

            ServerFullyRegistered = false;
            ServerOrganization = string.Empty;

            // The line break is passed in as the format argument. Invariant culture is enough
            // because a newline is the only argument.
            MobileAppDownloadText = string.Format(CultureInfo.InvariantCulture, Properties.Resources.RemoteAccessV2_ConfigHint_MobileApps, "\n");
        }

        /// <summary>
        /// Flag determining if the server has completed registration as of now.
        /// </summary>
        public bool ServerFullyRegistered
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The organization that this connection is registered to.
        /// </summary>
        public string ServerOrganization
        {
            get => Get<string>();
            set => Set(value);
        }

        public string MobileAppDownloadText
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Command to navigate to the registration page
        /// </summary>
        public ICommand NavigateToRegistrationCommand { get; }

        /// <summary>
        /// Command to navigate to the "My Systems" Users page
        /// </summary>
        public ICommand NavigateToMySystemsUsersCommand { get; }

        /// <inheritdoc/>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // Registration events are handled only while the view is loaded.
            siteRegistrationService.SiteRegistrationChanged += OnSiteRegistrationChanged;
        }

        /// <inheritdoc/>
        public override void OnUnloaded()
        {
            siteRegistrationService.SiteRegistrationChanged -= OnSiteRegistrationChanged;
            base.OnUnloaded();
        }

        /// <summary>
        /// Change the server that this view model should monitor
        /// and update the view for.
        /// </summary>
        /// <param name="newServerId">The new server to focus this view model on</param>
        public void ChangeServer(ServerId newServerId)
        {
            // No equality check, so passing the current server fetches its registration again.
            serverId = newServerId;
            Update();
        }

        private void OnSiteRegistrationChanged(object sender, EventArgs<WindowsClientApi.Common.SiteRegistration.Dtos.SiteRegistrationInformationDto> e)
        {
            // Site registration is per server, so filter should be matching with the selected one
            if (e.Data.ServerId != serverId)
            {
                return;
            }

            Update();
        }

        private void Update()
        {
            updateCts?.Cancel();
            updateCts = new CancellationTokenSource();
            var ct = updateCts.Token;
            Task.Run(async () =>
            {
                try
                {
                    await UpdateAsync(ct);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is only logged at debug level and is never shown to the user.
                    Log.Debug($"Update canceled (for server {serverId})");
                }
            }).CrashOnFaulted();
        }

        private async Task UpdateAsync(CancellationToken ct)
        {
            // With no server selected, or the fetch already cancelled, the shown values stay as
            // they are.
            if (serverId == ServerId.Empty || ct.IsCancellationRequested)
            {
                return;
            }

            try
            {
                var info = await siteRegistrationService.GetSiteRegistrationInformationAsync(serverId, ct);
                // A null result counts as not registered, with an empty organization name and a
                // null organization id.
                ServerFullyRegistered = info?.RegistrationStatus == WindowsClientApi.Common.SiteRegistration.Dtos.RegistrationStatusDto.FullyRegistered;
                ServerOrganization = info?.OrganizationName ?? string.Empty;
                organizationId = info?.OrganizationId;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // On failure the previously shown values are kept.
                Log.Warn($"Failed to update site registration status, some information might be outdated!\n{ex}");
            }
        }

        private void NavigateToRegistration()
        {
            // Registration is done on the cloud management configuration page.
            configurationPageService.GoToConfigurationPage(ConfigureItemId.CloudManagement);
        }

        private void NavigateToMySystemsUsers()
        {
            try
            {
                // If the address cannot be parsed, a warning is logged and nothing opens. Only
                // UriFormatException is caught here.
                var mySystems = new Uri(RemoteAccessV2Urls.ManageMyTelvonexUsersAddress(organizationId));
                processService.TryOpen(mySystems);
            }
            catch(UriFormatException)
            {
                Log.Warn("Failed to create MySystems Users URI, navigation not possible");
            }
        }
    }
}
