/*
 * Keeps a list of I/O ports from all known servers up to date and lets the user toggle output
 * ports between Active and Inactive. OnLoaded subscribes to server added, removed and
 * connection-state events and to port flush and state-change messages, then loads ports for every
 * server. OnUnloaded removes those subscriptions and clears the list. Each handler moves its work
 * onto the UI thread before it touches Ports. A refresh replaces all of one server's ports, while
 * a state-change message patches a single port, guarded by a revision check.
 */
using Client.Configuration.Devices.IO;
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.Core.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Common;
using Client.Configuration.IO.Data;

namespace Client.Configuration.IO.UI
{
    public class IOMonitoringDialogViewModel : WindowViewModelBase
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IIOPorts portManager;
        private readonly IServerInformationService serverInformationService;
        private readonly IDispatcherService dispatcherService;

        public IOMonitoringDialogViewModel(IEventMessenger eventMessenger, IIOPorts portManager, IServerInformationService serverInformationService, IDispatcherService dispatcherService)
        {
            this.eventMessenger = eventMessenger;
            this.portManager = portManager;
            this.serverInformationService = serverInformationService;
            this.dispatcherService = dispatcherService;

            Ports = new ConcurrentObservableCollection<PortViewModel>();

            // CanExecute checks the current SelectedPort, and Execute passes that same port to
            // ChangePortState, which checks it again.
            ChangeStateCommand = new RelayCommand(() => ChangePortState(SelectedPort), () => IsPortChangeable(SelectedPort));
            CloseCommand = new RelayCommand(CloseDialog);
        }

        public ConcurrentObservableCollection<PortViewModel> Ports { get; }

        public ICommand ChangeStateCommand { get; }

        public PortViewModel? SelectedPort
        {
            get => Get<PortViewModel>();
            set => Set(value);
        }

        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void ChangePortState(PortViewModel port)
        {
            // Checked again because this public method can be called with any port, and the port's
            // state may have changed since CanExecute ran.
            if (IsPortChangeable(port))
            {
                // The task is not awaited. Its faults are handed to CrashOnFaulted.
                ChangePortStateAsync(port).CrashOnFaulted();
            }
        }

        public override void OnLoaded()
        {
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
            serverInformationService.ServerAdded += OnServerAdded;
            serverInformationService.ServerRemoved += OnServerRemoved;

            eventMessenger.Subscribe<IOPortFlushRequiredEventArgs>(HandleFlushRequired);
            eventMessenger.Subscribe<IOPortStateChangedEventArgs>(HandlePortChanged);

            // Runs after all subscriptions are in place, so a server added or reconnected during
            // this first load still starts its own refresh.
            RefreshPortsFromServersWithProgressAsync(serverInformationService.GetAllServerIds()).CrashOnFaulted();
        }

        public override void OnUnloaded()
        {
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
            serverInformationService.ServerAdded -= OnServerAdded;
            serverInformationService.ServerRemoved -= OnServerRemoved;

            eventMessenger.Unsubscribe<IOPortFlushRequiredEventArgs>(HandleFlushRequired);
            eventMessenger.Unsubscribe<IOPortStateChangedEventArgs>(HandlePortChanged);

            // Leaves the list empty while unloaded. The next OnLoaded rebuilds it from all
            // servers.
            Ports.Clear();
        }

        private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // A newly connected server gets only its own ports reloaded. Any other connection
                // state keeps that server's ports listed but marks them Offline, which makes
                // IsPortChangeable refuse them.
                if (e.NewConnectionState == ServerConnectionState.Connected)
                {
                    RefreshPortsFromServersWithProgressAsync(new[] { e.ServerId }).CrashOnFaulted();
                }
                else
                {
                    foreach (var port in Ports)
                    {
                        if (port.ServerId == e.ServerId)
                        {
                            port.State = IOState.Offline;
                        }
                    }
                }
            });
        }

        private void OnServerRemoved(object? sender, ServersChangedEventArgs e)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                foreach (ServerId serverId in e.ServerIds)
                {
                    RemoveAllPortsForServer(serverId);
                }
            });
        }

        private void OnServerAdded(object? sender, ServersChangedEventArgs e)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                RefreshPortsFromServersWithProgressAsync(e.ServerIds).CrashOnFaulted();
            });
        }

        private void HandleFlushRequired(IOPortFlushRequiredEventArgs obj)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // The message's ServerId is cast to ServerId, and only that server's ports are
                // reloaded.
                RefreshPortsFromServersWithProgressAsync(new[] { (ServerId)obj.ServerId }).CrashOnFaulted();
            });
        }

        private void HandlePortChanged(IOPortStateChangedEventArgs e)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // Ports are matched on PortDo.Id. A message for a port that is not in the list is
                // dropped.
                var port = Ports.FirstOrDefault(p => p.PortDo.Id == e.ChangedObjectsId);
                // The revision arrives as text and is parsed with the invariant culture, so
                // non-numeric text throws here.
                var eventRevision = long.Parse(e.Revision, CultureInfo.InvariantCulture);

                // Applies an event only if the port's stored revision is not newer than the
                // event's. For example, a port refreshed at revision 7 ignores a late event with
                // revision 5. An applied event's revision is kept, so an older one arriving later
                // is ignored too.
                if (port is not null && port.PortDo.Revision <= eventRevision)
                {
                    port.PortDo.Revision = eventRevision;
                    if (port.State != (IOState)e.State)
                    {
                        port.State = (IOState)e.State;
                    }
                }
            });
        }

        private async Task RefreshPortsFromServersWithProgressAsync(IEnumerable<ServerId> serverIds)
        {
            // Stays true across the whole loop, because servers are fetched one after another,
            // each awaited before the next.
            IsLoading = true;

            foreach (var serverId in serverIds)
            {
                var portsForServer = await portManager.GetIOPortsNoProgressAsync(serverId);
                // A null result means the fetch failed. That server's current ports are left as
                // they were, and the loop moves on to the next server.
                if (portsForServer is null)
                {
                    Log.Warn("IO port refresh failed on {0}", serverId);
                    continue;
                }

                // Old ports are removed before the name lookup, so a server that vanishes during
                // the fetch ends up with no ports listed.
                RemoveAllPortsForServer(serverId);

                var serverInformation = serverInformationService.TryGetServerInformation(serverId);
                if (serverInformation is null)
                {
                    Log.Warn("Server removed during I/O port refresh");
                    continue;
                }

                // Each new port view model gets the server's display name.
                var portViewModels = portsForServer.Select(a => new PortViewModel(a, serverInformation.Name)).ToList();
                Ports.AddRange(portViewModels);
            }

            IsLoading = false;
        }

        private void RemoveAllPortsForServer(ServerId serverId)
        {
            foreach (var port in Ports)
            {
                if (port.ServerId == serverId)
                {
                    Ports.Remove(port);
                }
            }
        }

        private async Task ChangePortStateAsync(PortViewModel port)
        {
            IOState newState;
            // Only Inactive and Active are toggled. Pending, Offline and any other state return
            // with nothing changed, so clicking again while a request is Pending does nothing.
            switch (port.State)
            {
                case IOState.Inactive:
                    newState = IOState.Active;
                    break;
                case IOState.Active:
                    newState = IOState.Inactive;
                    break;
                default:
                    return;
            }

            // Pending is shown while the request runs. A successful request leaves Pending in
            // place, because this method never writes newState to the port.
            port.State = IOState.Pending;

            if (!await portManager.SetStateAsync(this, port.PortDo.ServerId, port.Id, newState))
            {
                // A failed request marks the port Offline, which blocks further changes until a
                // refresh or state message replaces that state.
                port.State = IOState.Offline;
            }
        }

        private static bool IsPortChangeable(PortViewModel? port)
        {
            // All four conditions must hold. For example, an Active output port the user can only
            // read is refused, and so is an input port with write access.
            return port is not null && port.IsOutput && port.State is not IOState.Offline && port.UserPrivileges.HasWriteAccess;
        }

        private void CloseDialog()
        {
            Log.Info("ControlEvent - Close window pressed");
            // If no owner window is found, a warning is logged and the dialog stays open.
            var window = View.FindOwner();
            if (window == null)
            {
                Log.Warn("Failed to close dialog. Owner couldn't be found");
                return;
            }

            window.Close();
        }
    }
}
