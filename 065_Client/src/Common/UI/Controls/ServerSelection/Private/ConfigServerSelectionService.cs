/*
 * Keeps a list of ServerViewModel entries in step with the server information service and tracks
 * which entry is selected, plus a separate preferred server id. Start subscribes to the add,
 * remove and connection-state events, and Stop unsubscribes. This class changes the list only from
 * those handlers, so Start must run first, and each Start needs one Stop because repeated
 * subscriptions would run the handlers twice. Adding servers fills or refreshes entries and
 * selects the first entry if none is selected. Removing servers drops their entries and moves the
 * selection to the first remaining entry when the selected one went away.
 */
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

namespace Client.Common.UI.Controls.ServerSelection.Private
{
    [SingleInstance]
    internal class ConfigServerSelectionService : Notifier, IConfigServerSelectionService
    {
        private readonly IServerInformationService serverInformationService;

        public ConfigServerSelectionService(IServerInformationService serverInformationService)
        {
            this.serverInformationService = serverInformationService;
            ServerViewModels = new ConcurrentObservableCollection<ServerViewModel>();
        }

        public IConcurrentObservableCollection<ServerViewModel> ServerViewModels
        {
            get;
        }

        /// <summary>
        /// The server the configuration pages open with; empty until one is chosen.
        /// </summary>
        public ServerId PreferredServerId { get; private set; } = ServerId.Empty;

        /// <summary>
        /// Raised after PreferredServerId has changed, carrying the old and new ids. It is never
        /// raised for an unchanged id.
        /// </summary>
        public event System.EventHandler<SelectedServerChangedEventArgs> PreferredServerChanged;

        /// <summary>
        /// Moving from server A to server B raises the event with (A, B). Calling again with B does
        /// nothing.
        /// </summary>
        public void UpdatePreferredServer(ServerId serverId)
        {
            if (serverId == PreferredServerId)
            {
                return;
            }

            var oldServerId = PreferredServerId;
            PreferredServerId = serverId;
            PreferredServerChanged?.Invoke(this, new SelectedServerChangedEventArgs(oldServerId, serverId));
        }

        public ServerViewModel SelectedServerViewModel
        {
            get
            {
                return Get<ServerViewModel>();
            }
            set
            {
                // Assigning the current entry again returns before Set is reached.
                if (value == SelectedServerViewModel)
                {
                    return;
                }
                Set(value);
            }
        }

        public void Start()
        {
            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerRemoved += OnServerRemoved;
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
        }

        public void Stop()
        {
            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerRemoved -= OnServerRemoved;
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
        }

        /// <summary>
        /// Servers without information are skipped. An id already in the list keeps its entry, so a
        /// repeated add updates that entry instead of adding a duplicate. In both cases the
        /// connection flag and the remote access flag are refreshed from the service.
        /// </summary>
        private void AddServerViewModel(ServerId serverId)
        {
            ServerInformation details = serverInformationService.TryGetServerInformation(serverId);
            if (details == null)
            {
                return;
            }

            ServerViewModel viewModel = ServerViewModels.FirstOrDefault(s => s.ServerId == serverId);
            if (viewModel == null)
            {
                viewModel = new ServerViewModel(serverId, details.Name);
                ServerViewModels.Add(viewModel);
            }

            viewModel.IsConnected = serverInformationService.IsConnected(details.ServerId);
            viewModel.IsRemoteAccessV2Server = details.IsRemoteAccessV2Server;
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // ToList collects the matches before any Remove, so the removals do not alter the
            // sequence being enumerated.
            var serversToBeRemoved = ServerViewModels.Where(s => e.ServerIds.Contains(s.ServerId)).ToList();
            bool needToSwitchServers = false;
            foreach (var server in serversToBeRemoved)
            {
                if (SelectedServerViewModel == server)
                {
                    needToSwitchServers = true;
                }

                ServerViewModels.Remove(server);
            }

            // If the selected entry was removed, the selection moves to the first remaining entry,
            // or to null when the list is now empty.
            if (needToSwitchServers)
            {
                SelectedServerViewModel = ServerViewModels.FirstOrDefault();
            }
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            foreach (ServerId serverId in e.ServerIds)
            {
                AddServerViewModel(serverId);
            }

            // This fills only an empty selection. An existing selection is kept even when new
            // servers arrive.
            if (SelectedServerViewModel == null)
            {
                SelectedServerViewModel = ServerViewModels.FirstOrDefault();
            }
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            var viewModel = ServerViewModels.FirstOrDefault(candidate => candidate.ServerId == e.ServerId);

            if (viewModel != null)
            {
                // Both flags come from the single current state, so at most one of them is true,
                // and any other state clears both. The name is refreshed too, but only for servers
                // already in the list.
                viewModel.IsConnected = e.CurrentState == ServerConnectionState.Connected;
                viewModel.ReconnectionFailed = e.CurrentState == ServerConnectionState.ReconnectionFailed;

                var serverInformation = serverInformationService.TryGetServerInformation(e.ServerId);
                if (serverInformation != null)
                {
                    viewModel.ServerName = serverInformation.Name;
                }
            }
        }
    }
}
