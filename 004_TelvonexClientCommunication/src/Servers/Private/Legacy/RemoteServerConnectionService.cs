using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Connection.Exceptions;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;

namespace Telvonex.ClientCommunication.Servers.Private.Legacy
{
    /// <summary>
    /// The legacy mode's registry: every server logged on to has a connection of its own, keyed by
    /// server id; add, remove and state events are re-raised on the UI thread.
    /// </summary>
    [SingleInstance]
    [OnlyLegacyMode]
    internal class RemoteServerConnectionService : IRemoteServerConnectionService
    {
        private readonly IServerChangeObserver serverChangeObserver;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerSelectionService serverSelectionService;

        private readonly Dictionary<ServerId, IRemoteServerConnection> remoteServers =
            new Dictionary<ServerId, IRemoteServerConnection>();

        private readonly object syncRoot = new object();

        public RemoteServerConnectionService(
            IServerChangeObserver serverChangeObserver,
            IDispatcherService dispatcherService,
            IServerSelectionService serverSelectionService)
        {
            this.serverChangeObserver = serverChangeObserver;
            this.dispatcherService = dispatcherService;
            this.serverSelectionService = serverSelectionService;
        }

        public event EventHandler<ServersChangedEventArgs> ServerAdded;
        public event EventHandler<ServersChangedEventArgs> ServerRemoving;
        public event EventHandler<ServersChangedEventArgs> ServerRemoved;
        public event EventHandler<ServerConnectionStateChangedEventArgs> ServerConnectionStateChanged;

        public void Add(IRemoteServerConnection remoteServerConnection)
        {
            Log.Info("Adding server {0}", remoteServerConnection.ServerId);
            lock (syncRoot)
            {
                // A parallel log-on may have registered the same server first (LogOnService
                // disconnects this connection and reports AlreadyConnected).
                if (remoteServers.ContainsKey(remoteServerConnection.ServerId))
                {
                    throw new AlreadyConnectedException($"Already connected to server {remoteServerConnection.ServerId}");
                }
                remoteServers.Add(remoteServerConnection.ServerId, remoteServerConnection);
            }
        }

        public void Remove(ServerId serverId)
        {
            Log.Info("Removing server {0}", serverId);
            lock (syncRoot)
            {
                remoteServers.Remove(serverId);
            }
        }

        public IRemoteServerConnection TryGetRemoteServerConnection(ServerId serverId)
        {
            if (ServerId.CurrentOrBroadcast == serverId)
            {
                serverId = serverSelectionService.SelectedServerId;
            }
            lock (syncRoot)
            {
                return remoteServers.TryGetValue(serverId, out var remoteServerConnection) ? remoteServerConnection : null;
            }
        }

        public IEnumerable<IRemoteServerConnection> GetAllRemoteServerConnections()
        {
            lock (syncRoot)
            {
                return remoteServers.Values.ToList();
            }
        }

        public IEnumerable<ServerId> GetActiveServers()
        {
            lock (syncRoot)
            {
                return remoteServers.Values
                    .Where(s => s.ConnectionState == ServerConnectionState.Connected)
                    .Select(s => s.ServerId)
                    .ToList();
            }
        }

        public Task NotifyServerAddedAsync(ServerId serverId)
        {
            Log.Debug("Notifying add of {0}", serverId);
            var remoteServerConnection = TryGetRemoteServerConnection(serverId);
            if (remoteServerConnection == null)
            {
                throw new InvalidOperationException("Not allowed to notify a server as ready before it has been added.");
            }
            remoteServerConnection.StateChanged += HandleStateChanged;

            RaiseEvent(ServerAdded, new ServersChangedEventArgs(new[] {serverId}));
            serverChangeObserver.NotifyServerAdded(serverId);
            return Task.CompletedTask;
        }

        public void NotifyServersRemoving(IList<ServerId> serverIds)
        {
            Parameter.RequiresNotNull(serverIds);
            Log.Info("Notifying removing servers {0}", string.Join(", ", serverIds));

            List<IRemoteServerConnection> removing;
            List<ServerId> remainingServers;
            lock (syncRoot)
            {
                removing = remoteServers.Values.Where(s => serverIds.Contains(s.ServerId)).ToList();
                remainingServers = remoteServers.Keys.Except(serverIds).ToList();
            }
            foreach (var remoteServerConnection in removing)
            {
                remoteServerConnection.StateChanged -= HandleStateChanged;
            }
            RaiseEvent(ServerRemoving, new ServersChangedEventArgs(serverIds.ToList()));
            serverChangeObserver.NotifyServersRemoving(serverIds, remainingServers);
        }

        public void NotifyServerRemoved(ServerId serverId)
        {
            lock (syncRoot)
            {
                Asserter.Requires(!remoteServers.ContainsKey(serverId), "Call remove() first");
            }
            RaiseEvent(ServerRemoved, new ServersChangedEventArgs(new[] {serverId}));
        }

        private void HandleStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            Log.Info("Connection state changed {0}=>{1}, ServerId={2}.",
                e.PreviousState, e.CurrentState, e.ServerId);
            RaiseEvent(ServerConnectionStateChanged, e);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            if (eventHandler != null)
            {
                dispatcherService.DispatchOnUIThread(() => eventHandler(this, eventArgs), DispatcherPriority.Background);
            }
        }
    }
}
