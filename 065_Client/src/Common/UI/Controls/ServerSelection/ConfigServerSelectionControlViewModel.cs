/*
 * Keeps a server picker in step with a stored preferred server. At construction, the initial
 * selection falls back to the preferred server, then to the general selection service. While
 * loaded, a user pick is written back as preferred, and a change of the preferred server moves the
 * pick. Connection-state changes are forwarded only for the selected server. Handlers are attached
 * in OnLoaded and detached in OnUnloaded, so the two must be called in pairs.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Workspace;
using Client.Common.Cache;
using Client.Common.UI.Controls.ServerSelection.Private;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Common.UI.Controls.ServerSelection
{
    public class ConfigServerSelectionControlViewModel : ServerSelectionControlViewModel, IConfigServerSelectionControlViewModel
    {
        private readonly IConfigServerSelectionService configServerSelectionService;
        private readonly IServerInformationService serverInformationService;
        private readonly ServerSelectionControlParameters parameters;

        public ConfigServerSelectionControlViewModel(IServerInformationService serverInformationService,
                                                    IServerSelectionService serverSelectionService,
                                                    IConfigServerSelectionService configServerSelectionService,
                                                    ICacheService cacheService,
                                                    IDevelopmentFeatures developmentFeatures,
                                                    ServerSelectionControlParameters parameters,
                                                    ISelectedWorkspaceService selectedWorkspaceService)
            : base(serverInformationService,
                   cacheService,
                   GetParameters(parameters, serverSelectionService, configServerSelectionService))
        {
            this.configServerSelectionService = configServerSelectionService;
            this.serverInformationService = serverInformationService;
            this.parameters = parameters;
        }

        public event EventHandler<ServerConnectionStateChangedEventArgs> SelectedServerConnectionStateChanged;

        /// <summary>
        /// Which servers the user may pick (read when the list is built).
        /// </summary>
        public Func<TotalUserPermissionsDto, bool> HasPermission
        {
            get => parameters.HasPermission;
            set => parameters.HasPermission = value;
        }

        /// <summary>
        /// False when the server is not in the list; the selection then stays as it is.
        /// </summary>
        public bool TrySetSelectedServer(ServerId serverId)
        {
            var serverViewModel = ServerViewModels.FirstOrDefault(viewModel => viewModel.ServerId == serverId);
            if (serverViewModel is null) return false;

            SelectedServerViewModel = serverViewModel;
            return true;
        }

        public override void OnLoaded()
        {
            configServerSelectionService.PreferredServerChanged += OnPreferredServerChanged;
            ServerSelectionChanged += HandleViewModelServerSelectionChanged;
            serverInformationService.ServerConnectionStateChanged += HandleServerConnectionStateChanged;
            // Runs the preferred-server handler once, with the current selection as the old id and
            // the stored preferred id as the new one, so a newly loaded control moves to the
            // preferred server. If nothing is preferred but a server is selected, the handler
            // stores that selection as preferred.
            OnPreferredServerChanged(this, new SelectedServerChangedEventArgs(SelectedServerViewModel?.ServerId ?? ServerId.Empty, configServerSelectionService.PreferredServerId));
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            configServerSelectionService.PreferredServerChanged -= OnPreferredServerChanged;
            // Detaching all three handlers keeps repeated load and unload cycles from stacking
            // duplicate subscriptions.
            ServerSelectionChanged -= HandleViewModelServerSelectionChanged;
            serverInformationService.ServerConnectionStateChanged -= HandleServerConnectionStateChanged;
            base.OnUnloaded();
        }

        /// <summary>
        /// Only the selected server's events pass on; a state change for any other listed server is
        /// dropped.
        /// </summary>
        private void HandleServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.ServerId == SelectedServerId) SelectedServerConnectionStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Static because it runs inside the base constructor call, before any instance field is
        /// set.
        /// </summary>
        private static ServerSelectionControlParameters GetParameters(ServerSelectionControlParameters parameters, IServerSelectionService selectionService,
                                                                    IConfigServerSelectionService configSelectionService)
        {
            // An explicitly requested server wins. Otherwise the preferred id is used when set,
            // else the general selection service's id, which may itself be Empty.
            if (parameters.SelectedServerId != ServerId.Empty) return parameters;

            parameters.SelectedServerId = configSelectionService.PreferredServerId != ServerId.Empty
                                              ? configSelectionService.PreferredServerId
                                              : selectionService.SelectedServerId;
            return parameters;
        }

        private void OnPreferredServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            // An event that clears the preference (new id Empty, old id set) stores the old id
            // again. For example, old 5 and new Empty calls UpdatePreferredServer(5), then
            // continues with the lookup below.
            if (e.NewServerId == ServerId.Empty && e.OldServerId != ServerId.Empty) configServerSelectionService.UpdatePreferredServer(e.OldServerId);

            // Skips the lookup when the control already shows the new preferred server.
            if (e.NewServerId == SelectedServerViewModel?.ServerId) return;

            var serverViewModel = ServerViewModels.FirstOrDefault(viewModel => viewModel.ServerId == e.NewServerId);
            // A preferred server that is not in the list leaves the selection unchanged; one
            // example is a server the permission check left out.
            if (serverViewModel is null) return;

            SelectedServerViewModel = serverViewModel;
        }

        private void HandleViewModelServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Stores each selection reported by the base as the preferred server, so the next
            // construction starts from it via GetParameters.
            configServerSelectionService.UpdatePreferredServer(e.SelectedServerId);
        }
    }
}
