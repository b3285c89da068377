/*
 * Holds the cloud status shown for one selected server: registration status, organization name,
 * online and service-running flags, and a syncing spinner. Selecting a server starts a background
 * fetch of site registration information, and a version counter lets only the latest fetch apply
 * its result and clear the spinner. Registration change events for the selected server and web
 * page cache flushes also refresh the state; they are subscribed in OnLoaded and unsubscribed in
 * OnUnloaded. The two commands open the registration or disconnect web page in a component dialog
 * when the cache holds it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.SiteRegistration;
using WindowsClientApi.Common.SiteRegistration.Dtos;
using Client.ComponentDialog;
using RegistrationStatusDto = WindowsClientApi.Common.SiteRegistration.Dtos.RegistrationStatusDto;

namespace Client.Configuration.ConnectedServices.CloudManagement.Private
{
    /// <summary>
    ///     View model for <see cref="CloudStatusControl" />.
    /// </summary>
    public class CloudStatusControlViewModel : ViewModelBase
    {
        private readonly IComponentDialogService componentDialogService;
        private readonly ISiteRegistrationService siteRegistrationService;
        private readonly IWebPageCacheService webPageCacheService;
        /// <summary>
        /// ServerId.Empty means no server is selected and no fetch is started.
        /// </summary>
        private ServerId selectedServerId;
        /// <summary>
        /// Last applied registration information; null until a fetch or event supplies one, and
        /// read by both commands and the service-running check.
        /// </summary>
        private SiteRegistrationInformationDto siteRegistrationInformation;
        private bool syncing;
        private bool selectedServerConnected;
        /// <summary>
        /// Incremented for each started fetch; a fetch acts only while its captured number is still
        /// the current one.
        /// </summary>
        private int fetchVersion;

        public CloudStatusControlViewModel(IComponentDialogService componentDialogService, ISiteRegistrationService siteRegistrationService, IWebPageCacheService webPageCacheService)
        {
            OpenSiteRegistrationCommand = new RelayCommand(OpenSiteRegistration);
            OpenDisconnectCommand = new RelayCommand(OpenDisconnect);
            this.componentDialogService = componentDialogService;
            this.siteRegistrationService = siteRegistrationService;
            this.webPageCacheService = webPageCacheService;
            // Both flags start true before any update arrives.
            IsSystemOnline = true; // Default
            IsCloudServiceRunning = true; // Default
        }

        public ICommand OpenSiteRegistrationCommand { get; }

        public ICommand OpenDisconnectCommand { get; }

        public RegistrationStatus? RegistrationStatus
        {
            get => Get<RegistrationStatus?>();
            set => Set(value);
        }

        public string OrganizationName
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsSystemOnline
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsCloudServiceRunning
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowSyncingSpinner
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribing before the first fetch means a registration change raised while that
            // fetch runs is still handled.
            siteRegistrationService.SiteRegistrationChanged += OnSiteRegistrationChanged;
            webPageCacheService.FlushPerformed += OnWebPageCacheFlushPerformed;

            UpdateSiteRegistrationInformation();
        }

        public override void OnUnloaded()
        {
            webPageCacheService.FlushPerformed -= OnWebPageCacheFlushPerformed;
            siteRegistrationService.SiteRegistrationChanged -= OnSiteRegistrationChanged;

            base.OnUnloaded();
        }

        /// <summary>
        /// Passing ServerId.Empty stores it but starts no fetch, leaving the previous information
        /// and status in place.
        /// </summary>
        public void UpdateSelectedServer(ServerId newServerId)
        {
            Log.Debug($"Selected server changed to server {newServerId}");
            selectedServerId = newServerId;
            UpdateSiteRegistrationInformation();
        }

        public void UpdateSelectedServerConnected(bool serverConnected)
        {
            selectedServerConnected = serverConnected;
            UpdateSyncingSpinner();
        }

        public void UpdateSystemOnline(bool isOnline)
        {
            Log.Debug($"Server internet availability changed to {isOnline}");
            IsSystemOnline = isOnline;
        }

        private void OnWebPageCacheFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            UpdateIsCloudServiceRunning();
        }

        private void OnSiteRegistrationChanged(object sender, EventArgs<SiteRegistrationInformationDto> e)
        {
            // Changes for servers other than the selected one are ignored.
            if (e.Data.ServerId != selectedServerId)
            {
                return;
            }

            UpdateSiteRegistrationInformation(e.Data);
        }

        private void UpdateSiteRegistrationInformation(SiteRegistrationInformationDto siteRegistrationInformationDto)
        {
            siteRegistrationInformation = siteRegistrationInformationDto;
            // ToRegistrationStatus throws for an unknown status; inside a fetch that exception is
            // caught and logged, from an event it propagates to the code raising the event.
            RegistrationStatus = Convert.ToRegistrationStatus(siteRegistrationInformation.RegistrationStatus);
            OrganizationName = siteRegistrationInformation.OrganizationName;
            UpdateIsCloudServiceRunning();
        }

        private void UpdateIsCloudServiceRunning()
        {
            // Without information or a registration page key, the service counts as not running.
            if (siteRegistrationInformation?.SiteRegistrationWebPageKey == null)
            {
                IsCloudServiceRunning = false;
                return;
            }

            // Running means the registration web page is present in the cache for the selected
            // server.
            IsCloudServiceRunning = webPageCacheService.TryFindWebPage(siteRegistrationInformation.SiteRegistrationWebPageKey, selectedServerId, out _);
        }

        private void UpdateSiteRegistrationInformation()
        {
            if (selectedServerId == ServerId.Empty)
            {
                return;
            }

            // The spinner state is set before the fetch starts; the spinner appears only if the
            // server is also connected.
            syncing = true;
            UpdateSyncingSpinner();

            // Example: fetch 1 starts for server A, then fetch 2 for server B; when fetch 1
            // completes the counter is 2, so its result is dropped and the spinner is left for
            // fetch 2 to clear.
            var fetch = Interlocked.Increment(ref fetchVersion);
            // Captures the id so a later selection change cannot alter which server this fetch
            // queries.
            var serverId = selectedServerId;
            Task.Run(async () =>
            {
                try
                {
                    var siteRegistrationInformationDto = await siteRegistrationService.GetSiteRegistrationInformationAsync(serverId, CancellationToken.None);
                    if (fetch != Volatile.Read(ref fetchVersion))
                    {
                        return;
                    }

                    UpdateSiteRegistrationInformation(siteRegistrationInformationDto);
                }
                catch (Exception ex)
                {
                    // A failed fetch leaves the displayed state unchanged.
                    Log.Warn($"Could not fetch site registration information for server {serverId}: {ex}");
                }
                finally
                {
                    // The spinner is cleared once the latest fetch has finished.
                    if (fetch == Volatile.Read(ref fetchVersion))
                    {
                        syncing = false;
                        UpdateSyncingSpinner();
                    }
                }
            });
        }

        private void OpenSiteRegistration()
        {
            Log.Info(nameof(OpenSiteRegistration) + " clicked");

            // Opens the dialog only when a key exists and the cache holds the page; otherwise only
            // a warning is logged.
            if (siteRegistrationInformation?.SiteRegistrationWebPageKey != null && webPageCacheService.TryFindWebPage(siteRegistrationInformation.SiteRegistrationWebPageKey, selectedServerId, out ComponentWebPageModel webPage))
            {
                componentDialogService.OpenComponentDialog(webPage);
            }
            else
            {
                Log.Warn("Could not open site registration web page, since it does not exist.");
            }
        }

        private void OpenDisconnect()
        {
            Log.Info(nameof(OpenDisconnect) + " clicked");

            if (siteRegistrationInformation?.DisconnectWebPageKey != null && webPageCacheService.TryFindWebPage(siteRegistrationInformation.DisconnectWebPageKey, selectedServerId, out ComponentWebPageModel webPage))
            {
                componentDialogService.OpenComponentDialog(webPage);
            }
            else
            {
                Log.Warn("Could not open disconnect web page, since it does not exist.");
            }
        }

        private void UpdateSyncingSpinner()
        {
            // Example: syncing while the server is disconnected keeps the spinner hidden; a later
            // UpdateSelectedServerConnected(true) shows it if the fetch is still running.
            ShowSyncingSpinner = syncing && selectedServerConnected;
        }
    }
}
