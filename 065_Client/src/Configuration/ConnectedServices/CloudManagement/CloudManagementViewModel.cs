/*
 * View model for the cloud management configuration item, which keeps two child panels in step
 * with whichever server is chosen in the server selector. OnLoaded attaches handlers for selection
 * changes, connection-state changes and internet-availability messages, and OnUnloaded detaches
 * them; these calls must come in pairs. Each trigger leads to UpdateServerInformation. That method
 * passes the connection state to the status panel and, for a connected server, forwards the server
 * id to both panels and starts an internet check. The check runs in the background under one
 * cancellation source, which a lock guards. Its result goes to both panels.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CA.Core.FeatureToggling;
using Client.Common.Telemetering;
using JetBrains.Annotations;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.ConnectedServices.CloudManagement.Private;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.InternetAvailability;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.ConnectedServices.CloudManagement
{
    /// <summary>
    /// Only visible when the base permission check passes and the ACSP development toggle is on; it
    /// is marked as in development.
    /// </summary>
    public class CloudManagementViewModel : ConnectedServicesConfigurationItemBase
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IEventMessenger eventMessenger;
        private readonly IInternetAvailabilityFacade internetAvailabilityFacade;
        /// <summary>
        /// Guards getConnectivityStatusCts, because UpdateInternetAvailability and OnUnloaded both
        /// replace or clear it.
        /// </summary>
        private readonly object cancellationTokenSourceLock = new object();

        /// <summary>
        /// Null before the first internet check and after unload; otherwise it belongs to the most
        /// recent check only.
        /// </summary>
        private CancellationTokenSource getConnectivityStatusCts;

        public CloudManagementViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel, IServerInformationService serverInformationService, IEventMessenger eventMessenger, IInternetAvailabilityFacade internetAvailabilityFacade, Func<CloudInformationControlViewModel> cloudInformationControlViewModelProvider, Func<CloudStatusControlViewModel> cloudStatusControlViewModelProvider, IViewService viewService)
            : base(viewService)
        {
            // The child view models come from factory delegates, so each instance of this item
            // gets its own panels.
            ServerSelectionViewModel = serverSelectionControlViewModel;

            this.serverInformationService = serverInformationService;
            // The selector gets this item's HasAccess as a delegate, so it filters servers by the
            // same rule as the item itself, including the ACSP toggle.
            ServerSelectionViewModel.HasPermission = HasAccess;
            this.eventMessenger = eventMessenger;
            this.internetAvailabilityFacade = internetAvailabilityFacade;

            CloudStatusControlViewModel = cloudStatusControlViewModelProvider();
            CloudInformationControlViewModel = cloudInformationControlViewModelProvider();
        }

        /// <summary>
        /// Refreshed on each UpdateServerInformation call with a non-empty selection. It keeps its
        /// last value while nothing is selected.
        /// </summary>
        public bool IsSelectedServerConnected { get => Get<bool>(); private set => Set(value); }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel { get => Get<IConfigServerSelectionControlViewModel>(); private set => Set(value); }

        public CloudStatusControlViewModel CloudStatusControlViewModel { get => Get<CloudStatusControlViewModel>(); set => Set(value); }

        public CloudInformationControlViewModel CloudInformationControlViewModel { get => Get<CloudInformationControlViewModel>(); set => Set(value); }

        public override string HelpTopic => "manage-connected-services";

        public override string AutomationId => "manage_connected_services";

        public override string TelemetryName => UserInteractionTelemetryResources.ConnectedServiceManagement;

        public override string Title => Resources.Cloud_Management;

        public override string ToolTip => Resources.Configuration_CloudManagement_Tooltip;

        public override ConfigureItemId NavigationId => ConfigureItemId.CloudManagement;

        public override ProductionStatus ProductionStatus => ProductionStatus.InDevelopment;

        /// <summary>
        /// Both conditions must hold. A user with full base permissions still gets false while
        /// DevelopmentFeatures.ACSP is off.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions) => base.HasAccess(permissions) && DevelopmentFeatures.ACSP;

        /// <inheritdoc />
        public override void OnLoaded()
        {
            base.OnLoaded();

            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;
            // The messenger subscription holds a method group. Unsubscribe in OnUnloaded passes
            // the same method so that the registration can be found and removed.
            eventMessenger.Subscribe<InternetAvailabilityUpdatedEventArgs>(OnInternetAvailabilityChanged);

            // Runs one refresh at once, so the panels show the current selection without waiting
            // for the first change event.
            UpdateServerInformation();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;
            eventMessenger.Unsubscribe<InternetAvailabilityUpdatedEventArgs>(OnInternetAvailabilityChanged);

            // Cancels a pending internet check and sets the field to null. A later OnLoaded then
            // starts without a leftover source.
            lock (cancellationTokenSourceLock)
            {
                getConnectivityStatusCts?.Cancel();
                getConnectivityStatusCts?.Dispose();
                getConnectivityStatusCts = null;
            }

            base.OnUnloaded();
        }

        private void OnSelectedServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e) => UpdateServerInformation();

        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e) => UpdateServerInformation();

        /// <summary>
        /// Every selection change or connection change ends here. The status panel always learns
        /// whether the server is connected, but the server id and the internet check are only
        /// passed on for a connected server.
        /// </summary>
        private void UpdateServerInformation()
        {
            var selectedServerId = ServerSelectionViewModel.SelectedServerId;

            // ServerId.Empty means nothing is selected, so the panels keep what they showed
            // before.
            if (selectedServerId == ServerId.Empty)
            {
                return;
            }

            IsSelectedServerConnected = serverInformationService.IsConnected(selectedServerId);

            CloudStatusControlViewModel.UpdateSelectedServerConnected(IsSelectedServerConnected);

            // For a disconnected server the panels are not given the new id. They keep their
            // previous server's data, with the status panel told it is disconnected.
            if (!IsSelectedServerConnected)
            {
                return;
            }

            UpdateSelectedServer(selectedServerId);

            UpdateInternetAvailability(selectedServerId);
        }

        /// <summary>
        /// Handles internet-availability messages from any server. A message is used only when it
        /// names the server that is currently selected.
        /// </summary>
        private void OnInternetAvailabilityChanged([CanBeNull] InternetAvailabilityUpdatedEventArgs eventArgs)
        {
            var selectedServerId = ServerSelectionViewModel.SelectedServerId;

            // Null arguments give a null id, which never equals a selected id, so they are
            // dropped. Example: server A is selected and a message for server B arrives; the
            // method returns.
            if (selectedServerId == ServerId.Empty || (Guid?)eventArgs?.ServerId != selectedServerId)
            {
                return;
            }

            UpdateInternetAvailability(selectedServerId);
        }

        private void UpdateSelectedServer(ServerId selectedServerId)
        {
            Log.Debug($"Selected server changed to server {selectedServerId}");

            CloudStatusControlViewModel.UpdateSelectedServer(selectedServerId);

            CloudInformationControlViewModel.UpdateSelectedServer(selectedServerId);
        }

        /// <summary>
        /// Each call cancels and disposes the previous source before creating a new one. Only the
        /// newest check holds a token that has not been cancelled.
        /// </summary>
        private void UpdateInternetAvailability(ServerId serverId)
        {
            Log.Debug($"Updating internet availability for server {serverId}");

            // We are not using ResetCtsToken as we want to abort configuration items higher up in
            // the hierarchy, so when this configuration item is disposed it can abort mid-work and
            // does not hinder other configuration items (which would include a status refresh) from
            // working. This is also why we are not awaiting the returned task, as it would hinder
            // the work higher up the hierarchy.
            CancellationToken cancellationToken;
            lock (cancellationTokenSourceLock)
            {
                getConnectivityStatusCts?.Cancel();
                getConnectivityStatusCts?.Dispose();
                getConnectivityStatusCts = new CancellationTokenSource();
                cancellationToken = getConnectivityStatusCts.Token;
            }

            // This is fire-and-forget. The panels are updated from a thread-pool thread after the
            // await, not from the caller's thread.
            _ = Task.Run(async () =>
            {
                // The token was taken under the lock, so a later replacement or clearing of the
                // source does not affect which check this task cancels.
                var systemIsOnline = await internetAvailabilityFacade.GetIsConnectedToInternetAsync(serverId, cancellationToken)
                                                                     .ConfigureAwait(false);

                // Both panels get the same online flag. The status panel is updated first.
                CloudStatusControlViewModel.UpdateSystemOnline(systemIsOnline);
                CloudInformationControlViewModel.UpdateSystemOnline(systemIsOnline);
            });
        }
    }
}
