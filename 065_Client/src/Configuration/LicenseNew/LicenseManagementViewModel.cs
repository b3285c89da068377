/*
 * Configuration page view model that composes four child license panels and keeps them pointed at
 * the server chosen in a server selection control. While loaded it listens for selection changes,
 * connection-state changes and connectivity-status events. Each selection or connection change
 * runs UpdateServerInformation. For a non-empty, connected server, that method starts a background
 * internet check and then passes the server id to every child panel. Connectivity status arrives
 * either from the event or from a refresh-then-get request started per selection, and only
 * statuses for the selected server update IsSystemOnline. One lock guards the cancellation source
 * that each new status request replaces and that unloading cancels.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Common.LicenseHandlingNew;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.LicenseNew.Private;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common;
using WindowsClientApi.Common.InternetAvailability;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Resources = Client.Properties.Resources;

namespace Client.Configuration.LicenseNew
{
    public class LicenseManagementViewModel : LicenseConfigurationItemBase
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IConnectivityStatusService connectivityStatusService;
        private readonly IInternetAvailabilityFacade internetAvailabilityFacade;

        /// <summary>
        /// Guards getConnectivityStatusCts, which is swapped on the UI path and cancelled on unload
        /// through LicenseManagementHelper.
        /// </summary>
        private readonly object cancellationTokenSourceLock = new object();

        /// <summary>
        /// Null before the first status request and again after OnUnloaded; otherwise holds the
        /// source of the most recent request.
        /// </summary>
        private CancellationTokenSource getConnectivityStatusCts;

        public LicenseManagementViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IServerInformationService serverInformationService,
            IConnectivityStatusService connectivityStatusService,
            IInternetAvailabilityFacade internetAvailabilityFacade,
            Func<ForceOfflineControlViewModel> forceOfflineControlViewModelProvider,
            Func<OfflineLicensingControlViewModel> offlineLicensingControlViewModelProvider,
            Func<OnlineLicensingControlViewModel> onlineLicensingControlViewModelProvider,
            Func<LicenseStatusControlViewModel> licenseStatusControlViewModelProvider,
            IViewService viewService) : base(viewService)
        {
            this.connectivityStatusService = connectivityStatusService;
            this.internetAvailabilityFacade = internetAvailabilityFacade;
            ServerSelectionViewModel = serverSelectionControlViewModel;

            this.serverInformationService = serverInformationService;
            // The selection control gets this item's own permission check, so it applies the same
            // rule: base access plus the ACSP feature flag.
            ServerSelectionViewModel.HasPermission = HasAccess;

            // Each child view model is created once per instance through its factory delegate and
            // then only retargeted through UpdateSelectedServer.
            LicenseStatusControlViewModel = licenseStatusControlViewModelProvider();
            ForceOfflineControlViewModel = forceOfflineControlViewModelProvider();
            OfflineLicensingControlViewModel = offlineLicensingControlViewModelProvider();
            OnlineLicensingControlViewModel = onlineLicensingControlViewModelProvider();
        }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        public LicenseStatusControlViewModel LicenseStatusControlViewModel
        {
            get => Get<LicenseStatusControlViewModel>();
            set => Set(value);
        }

        public ForceOfflineControlViewModel ForceOfflineControlViewModel
        {
            get => Get<ForceOfflineControlViewModel>();
            set => Set(value);
        }

        public OfflineLicensingControlViewModel OfflineLicensingControlViewModel
        {
            get => Get<OfflineLicensingControlViewModel>();
            set => Set(value);
        }

        public OnlineLicensingControlViewModel OnlineLicensingControlViewModel
        {
            get => Get<OnlineLicensingControlViewModel>();
            set => Set(value);
        }

        public bool IsSystemOnline
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsSelectedServerConnected
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// With no apply command this reports false; otherwise pending changes are inferred from
        /// whether applying is currently allowed.
        /// </summary>
        public override bool HasUnsavedChanges => ApplyCommand?.CanExecute(null) ?? false;

        public override string HelpTopic => "configure-licenses";

        public override string AutomationId => "new_license_management_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.LicenseManagement;

        public override string Title => Resources.License_Management;

        public override string ToolTip => Resources.Configuration_LicenseStatus_ToolTip;

        public override ConfigureItemId NavigationId => ConfigureItemId.LicenseManagement;

        public override ProductionStatus ProductionStatus => ProductionStatus.OnLine;

        public override bool IsActive
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Activating the page runs a resync on its own only for a system that is
                // registered but not licensed, and only when the status panel allows a resync;
                // setting false just stores the flag.
                if (value && !OnlineLicensingControlViewModel.IsSystemLicensed
                          && OnlineLicensingControlViewModel.IsSystemRegistered
                          && LicenseStatusControlViewModel.CanResync)
                {
                    LicenseStatusControlViewModel.ResyncCommand.Execute(null);
                }
            }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Access needs both the base permission check and the ACSP development feature to be
            // enabled.
            return base.HasAccess(permissions) && DevelopmentFeatures.ACSP;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // These subscriptions are undone one for one in OnUnloaded. UpdateServerInformation
            // runs at once so the page reflects a server that was already selected before loading.
            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;
            connectivityStatusService.ConnectivityStatusChanged += OnConnectivityStatusChanged;
            UpdateServerInformation();
        }

        public override void OnUnloaded()
        {
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;
            connectivityStatusService.ConnectivityStatusChanged -= OnConnectivityStatusChanged;
            // Cancels any connectivity status request still running, so no new work is tied to an
            // unloaded page.
            LicenseManagementHelper.CancelAndDisposeCts(ref getConnectivityStatusCts, cancellationTokenSourceLock);
            base.OnUnloaded();
        }

        private void OnSelectedServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            UpdateServerInformation();
        }

        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            UpdateServerInformation();
        }

        private void UpdateServerInformation()
        {
            // An empty selection returns before IsSelectedServerConnected is touched, so that flag
            // keeps its previous value.
            if (ServerSelectionViewModel.SelectedServerId == ServerId.Empty)
            {
                return;
            }

            IsSelectedServerConnected = serverInformationService.IsConnected(ServerSelectionViewModel.SelectedServerId);
            // A disconnected server sets the flag to false and skips the child updates, so the
            // panels stay on the last connected server.
            if (!IsSelectedServerConnected)
            {
                return;
            }

            CheckInternetConnection(ServerSelectionViewModel.SelectedServerId);
            UpdateSelectedServer();
        }

        private void CheckInternetConnection(ServerId serverId)
        {
            Log.Debug($"Check internet connection for server {serverId}");
            // Runs on the thread pool without being awaited. Non-fatal errors are only logged, and
            // CrashOnFaulted handles anything else. CancellationToken.None means unloading does
            // not stop this check.
            Task.Run(async () =>
            {
                try
                {
                    await internetAvailabilityFacade.CheckInternetConnectionAsync((ServerIdDto)serverId, CancellationToken.None);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Could not check internet connection for server {serverId}: {ex.Message}");
                }
            }).CrashOnFaulted();
        }

        private void OnConnectivityStatusChanged(object sender, EventArgs<ConnectivityStatus> e)
        {
            RefreshConnectivityStatus(e.Data);
        }

        private void RefreshConnectivityStatus(ConnectivityStatus connectivityStatus)
        {
            // Drops statuses for any other server, such as a late reply for a server that was
            // selected earlier.
            if (connectivityStatus?.ServerId != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            IsSystemOnline = connectivityStatus.IsOnline;
        }

        private void UpdateSelectedServer()
        {
            var selectedServerId = ServerSelectionViewModel.SelectedServerId;
            Log.Debug($"Selected server changed to server {selectedServerId}");

            // Started before the children are updated, but it runs in the background, so its
            // result may land after or before they finish.
            UpdateConnectivityStatus(selectedServerId);

            LicenseStatusControlViewModel.UpdateSelectedServer(selectedServerId);
            ForceOfflineControlViewModel.UpdateSelectedServer(selectedServerId);
            OfflineLicensingControlViewModel.UpdateSelectedServer(selectedServerId);
            OnlineLicensingControlViewModel.UpdateSelectedServer(selectedServerId);
        }

        private void UpdateConnectivityStatus(ServerId serverId)
        {
            Log.Debug($"Updating connection status for server {serverId}");

            // Cancels the previous status request before this one starts, so after rapid selection
            // changes only the newest token is still live.
            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref getConnectivityStatusCts, cancellationTokenSourceLock);
            Task.Run(async () =>
            {
                // The refresh is awaited before the status is read, and the result passes the same
                // server filter as event updates.
                await connectivityStatusService.RefreshConnectivityStatusAsync(serverId, cancellationToken);
                var connectivityStatus = await connectivityStatusService.GetConnectivityStatusAsync(serverId, cancellationToken);
                RefreshConnectivityStatus(connectivityStatus);
            });
        }
    }
}
