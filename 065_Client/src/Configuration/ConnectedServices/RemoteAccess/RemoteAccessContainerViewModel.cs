using System;
using System.Windows;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.ConnectedServices.RemoteAccess
{
    /// <summary>
    /// View model hosting the remote access management view
    /// </summary>
    internal class RemoteAccessContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Gets a value indicating whether the server is enabled in client
        /// </summary>
        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the help topic key for the item.
        /// </summary>
        public override string HelpTopic => "telvonex-secure-remote-access-v2";

        /// <summary>
        /// Gets the AutomationId for the configuration item
        /// </summary>
        public override string AutomationId => "remote_access_config_item";

        /// <summary>
        /// Gets the name for telemetry registration for this configuration item.
        /// </summary>
        public override string TelemetryName => UserInteractionTelemetryResources.RemoteAccess;

        /// <summary>
        /// Gets the title of the configuration item
        /// </summary>
        public override string Title => Properties.Resources.SecureRemoteAccess;

        /// <summary>
        /// Gets the tooltip for the configuration item
        /// </summary>
        public override string ToolTip => Properties.Resources.SecureRemoteAccess_ToolTip_Pro;

        /// <summary>
        /// Gets the configuration item id.
        /// </summary>
        public override ConfigureItemId NavigationId => ConfigureItemId.SecureRemoteAccess;

        /// <summary>
        /// Gets the remote access v2 view model
        /// </summary>
        public RemoteAccessV2ViewModel RemoteAccessV2ViewModel { get; }

        /// <summary>
        /// Gets the server selection view model
        /// </summary>
        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAccessContainerViewModel"/> class.
        /// </summary>
        /// <param name="serverSelectionControlViewModel">server selection view model</param>
        /// <param name="remoteAccessV2Provider">Used to produce a RemoteAccessV2ViewModel</param>
        public RemoteAccessContainerViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
                                          Func<RemoteAccessV2ViewModel> remoteAccessV2Provider,
                                          IDispatcherService dispatcherService,
                                          IServerInformationService serverInformationService,
                                          IViewService viewService) : base(viewService)
        {
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
            this.serverInformationService = serverInformationService;

            // One V2 view model is created per container and reused across servers through
            // ChangeServer.
            RemoteAccessV2ViewModel = remoteAccessV2Provider();

            ServerSelectionViewModel = serverSelectionControlViewModel;
            // The selection control uses this item's HasAccess check to decide which servers the
            // user may pick.
            ServerSelectionViewModel.HasPermission = HasAccess;
            IsEnabled = true;
        }

        /// <inheritdoc/>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // Subscribed on load and removed on unload, so a hidden page ignores selection
            // changes. Keep these pairs matched, or repeated loads add duplicate handlers.
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStatusChanged;

            // Deferred to ContextIdle priority so it runs after pending UI work. An empty
            // selection triggers no update.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                var id = ServerSelectionViewModel.SelectedServerId;
                if (id != ServerId.Empty)
                    Update(id);
            }, DispatcherPriority.ContextIdle);
        }

        /// <inheritdoc/>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStatusChanged;
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            Update(e.SelectedServerId);
        }

        private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Any state other than Connected disables the page without a message. A later
            // reconnect reloads it.
            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                Update(ServerSelectionViewModel.SelectedServerId);
            }
            else
            {
                IsEnabled = false;
            }
        }

        private void Update(ServerId id)
        {
            // A server that is not connected disables the page and shows a warning each time it is
            // selected. Only connected servers reach the V2 view model.
            var serverIsActive = serverInformationService.IsConnected(id);

            if (!serverIsActive)
            {
                IsEnabled = false;
                dispatcherService.DispatchOnUIThread(() =>
                    viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.FailedToRetrieveConfigurations, Title,
                        MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveConfiguration));
                return;
            }

            // Re-enabled before the V2 view model is pointed at the server.
            IsEnabled = true;
            RemoteAccessV2ViewModel.ChangeServer(id);
        }
    }
}
