/*
 * Drives the servers panel. It loads the node list from the current server into Servers, tracks
 * the selection, and switches between an overview and a manage mode. It also hands out add and
 * remove commands built by injected factories. Loading runs when the control is loaded, and again
 * when the connection reports Disconnected while the control is active. OnUnloaded clears that
 * active flag. The remove command reads SelectedServers through a delegate, so it sees the
 * selection at the moment it runs, not when the command was created.
 */
namespace Client.Configuration.Servers.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI;

    using WindowsClientApi.Common.NodeManagement;
    using WindowsClientApi.Common.NodeManagement.Dtos;
    using Telvonex.ClientCommunication.RemoteAsync;
    using Telvonex.ClientCommunication.Servers;

    public class ServersControlViewModel : ViewModelBase, IServersControlViewModel
    {
        /// <summary>
        /// Called on every read of AddServerCommand, so each read goes through the factory again.
        /// </summary>
        private readonly Func<IServersControlViewModel, IAddServerCommand> addServerCommandProvider;
        private readonly Func<ServerSelectionCommandParameters, IRemoveServerCommand> removeServerCommandProvider;
        private readonly IRemoteCaller<INodeProxyFacade> nodeFacadeCaller;
        private readonly ObservableCollection<ServerViewModel> servers = new ObservableCollection<ServerViewModel>();
        /// <summary>
        /// Holds entries as object. RemoveServerCommand casts each one to ServerViewModel, so any
        /// other type in here makes the cast throw once the selection is enumerated.
        /// </summary>
        private readonly ObservableCollection<object> selectedServers = new ObservableCollection<object>();

        /// <summary>
        /// Set by OnLoadedAsync and cleared by OnUnloaded. It gates the reloads that
        /// connection-state events trigger.
        /// </summary>
        private bool isControlActive;

        public ServersControlViewModel(Func<IServersControlViewModel, IAddServerCommand> addServerCommandProvider, Func<ServerSelectionCommandParameters, IRemoveServerCommand> removeServerCommandProvider, IRemoteCaller<INodeProxyFacade> nodeFacadeCaller, IServerInformationService serverInformationService)
        {
            this.addServerCommandProvider = addServerCommandProvider;
            this.removeServerCommandProvider = removeServerCommandProvider;
            this.nodeFacadeCaller = nodeFacadeCaller;

            ManageServersCommand = new RelayCommand(() => IsManageServersShown = true);
            BackToOverviewCommand = new RelayCommand(() => IsManageServersShown = false);

            serverInformationService.ServerConnectionStateChanged += ServerInformationServiceOnServerConnectionStateChanged;
        }

        public ICommand ManageServersCommand
        {
            get;
            private set;
        }

        public ICommand BackToOverviewCommand
        {
            get;
            private set;
        }

        public ICommand AddServerCommand
        {
            get
            {
                return addServerCommandProvider(this);
            }
        }

        public ICommand RemoveServerCommand
        {
            get
            {
                // The lambda defers reading SelectedServers until the command enumerates it, so
                // the command acts on whatever is selected at that time.
                return removeServerCommandProvider(new ServerSelectionCommandParameters(this, () => SelectedServers.Cast<ServerViewModel>()));
            }
        }

        public bool IsManageServersShown
        {
            get
            {
                return Get<bool>();
            }

            private set
            {
                Set(value);
            }
        }

        public bool IsLoading
        {
            get
            {
                return Get<bool>();
            }

            private set
            {
                Set(value);
            }
        }

        public ObservableCollection<ServerViewModel> Servers
        {
            get
            {
                return servers;
            }
        }

        public ObservableCollection<object> SelectedServers
        {
            get
            {
                return selectedServers;
            }
        }

        /// <summary>
        /// IsLoading stays true for the whole load. LoadServersAsync returns normally on
        /// communication and timeout failures, so those cases also end with IsLoading false.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            isControlActive = true;

            IsLoading = true;
            await LoadServersAsync();
            IsLoading = false;
        }

        public override void OnUnloaded()
        {
            isControlActive = false;
        }

        /// <summary>
        /// Fetches the nodes from the current server and replaces Servers with one ServerViewModel
        /// per node. On a communication or timeout failure it logs a warning and returns early.
        /// </summary>
        private async Task LoadServersAsync()
        {
            IEnumerable<ListNodeDto> nodes;
            try
            {
                nodes = await nodeFacadeCaller.CallAsync(
                    facade => facade.GetNodesAsync()).OnCurrentServer();
            }
            catch (System.ServiceModel.CommunicationException communicationException)
            {
                Log.Warn(communicationException);
                return;
            }
            catch (TimeoutException timeoutException)
            {
                Log.Warn(timeoutException);
                return;
            }

            // The list is cleared only after a successful fetch, so a failed call leaves the
            // previous entries in place.
            Servers.Clear();
            foreach (var server in nodes.Select(node => new ServerViewModel(node)))
            {
                Servers.Add(server);
            }
        }

        private void ServerInformationServiceOnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Reloads only while the control is active and the new state is Disconnected; any
            // other state is ignored. The returned task is passed to FailOnFaulted rather than
            // awaited.
            if (isControlActive && serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Disconnected)
            {
                OnLoadedAsync().FailOnFaulted();
            }
        }
    }
}
