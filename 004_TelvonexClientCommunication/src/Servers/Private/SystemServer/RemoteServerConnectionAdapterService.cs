/*
 * Keeps a registry of remote server connections for system-server mode: one communication server,
 * registered by Add, plus device servers that the server cache reports and that are wrapped around
 * that communication server. The expected order is Add, then NotifyServerAddedAsync for the same
 * id. Teardown is NotifyServersRemoving, then Remove, then NotifyServerRemoved. Cache events add
 * or drop device servers in between. Every state change of a tracked connection is forwarded as
 * ServerConnectionStateChanged. For the communication server it also drives the cache: a rebuild
 * when connected, a failure notice otherwise. All public events are handed to the UI dispatcher
 * rather than invoked on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers.SystemServer;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using CA.Core.Text;

namespace Telvonex.ClientCommunication.Servers.Private.SystemServer
{
    [SingleInstance]
    [OnlySystemServerMode]
    internal class RemoteServerConnectionAdapterService : IRemoteServerConnectionService
    {
        private readonly IServerChangeObserver serverChangeObserver;
        private readonly IDispatcherService dispatcherService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IServerCache serverCache;

        /// <summary>
        /// Holds the communication server and every device server under their own ids; guarded by
        /// syncRoot together with communicationServerId.
        /// </summary>
        private readonly Dictionary<ServerId, IRemoteServerConnection> remoteServers =
            new Dictionary<ServerId, IRemoteServerConnection>();

        private readonly object syncRoot = new object();
        /// <summary>
        /// ServerId.Empty means no communication server is registered; Add requires this value, and
        /// Remove restores it.
        /// </summary>
        private ServerId communicationServerId = ServerId.Empty;

        public RemoteServerConnectionAdapterService(
            IServerChangeObserver serverChangeObserver,
            IDispatcherService dispatcherService,
            IServerSelectionService serverSelectionService,
            IServerCache serverCache)
        {
            this.serverChangeObserver = serverChangeObserver;
            this.dispatcherService = dispatcherService;
            this.serverSelectionService = serverSelectionService;
            this.serverCache = serverCache;
            // Subscribed once for the lifetime of the single instance; device servers enter and
            // leave remoteServers only through these two handlers.
            serverCache.ServersAdded += HandleDeviceServersAdded;
            serverCache.ServersRemoving += HandleDeviceServersRemoving;
        }

        public event EventHandler<ServersChangedEventArgs> ServerAdded;
        public event EventHandler<ServersChangedEventArgs> ServerRemoving;
        public event EventHandler<ServersChangedEventArgs> ServerRemoved;
        public event EventHandler<ServerConnectionStateChangedEventArgs> ServerConnectionStateChanged;

        /// <summary>
        /// Only one communication server may exist at a time: a second Add without an intervening
        /// Remove trips the assertion, and a duplicate id makes Dictionary.Add throw.
        /// </summary>
        public void Add(IRemoteServerConnection remoteServerConnection)
        {
            Log.Info("Adding communication server {0}", remoteServerConnection.ServerId);
            lock (syncRoot)
            {
                Asserter.Requires(communicationServerId == ServerId.Empty);
                communicationServerId = remoteServerConnection.ServerId;
                remoteServers.Add(remoteServerConnection.ServerId, remoteServerConnection);
            }
        }

        /// <summary>
        /// Ignores serverId and clears every entry, device servers included, since they cannot work
        /// without the communication server they wrap.
        /// </summary>
        public void Remove(ServerId serverId)
        {
            Log.Info("Removing communication server {0}", serverId);
            lock (syncRoot)
            {
                communicationServerId = ServerId.Empty;
                remoteServers.Clear();
            }
        }

        public IRemoteServerConnection TryGetRemoteServerConnection(ServerId serverId)
        {
            // The broadcast id is resolved to whatever server is currently selected before the
            // lookup, so callers may pass either form.
            if (ServerId.CurrentOrBroadcast == serverId)
            {
                serverId = serverSelectionService.SelectedServerId;
            }
            IRemoteServerConnection communicationServer;
            lock (syncRoot)
            {
                if (!remoteServers.TryGetValue(serverId, out communicationServer))
                {
                    return null;
                }
            }
            return communicationServer;
        }

        /// <summary>
        /// Returns at most the communication server; device servers are deliberately absent here
        /// even though they live in the same dictionary.
        /// </summary>
        public IEnumerable<IRemoteServerConnection> GetAllRemoteServerConnections()
        {
            lock (syncRoot)
            {
                if (communicationServerId == ServerId.Empty)
                {
                    return Enumerable.Empty<IRemoteServerConnection>();
                }
                return new[] {remoteServers[communicationServerId]};
            }
        }

        public IEnumerable<ServerId> GetActiveServers()
        {
            lock (syncRoot)
            {
                if (communicationServerId == ServerId.Empty)
                {
                    return Enumerable.Empty<ServerId>();
                }
                // Unlike GetAllRemoteServerConnections, this includes connected device servers.
                // ToList materialises the result inside the lock, so callers never enumerate the
                // dictionary unguarded.
                return remoteServers.Values
                    .Where(s => s.ConnectionState == ServerConnectionState.Connected)
                    .Select(s => s.ServerId)
                    .ToList();
            }
        }

        /// <summary>
        /// Must follow Add for the same id; any other id fails the Parameter check, and an id not
        /// yet added throws InvalidOperationException.
        /// </summary>
        public async Task NotifyServerAddedAsync(ServerId serverId)
        {
            Log.Debug("Notifying add of {0}", serverId);

            lock (syncRoot)
            {
                Parameter.Requires(serverId == communicationServerId,
                    "Only allowed to notify the communication server.");
            }

            IRemoteServerConnection remoteServerConnection;
            lock (syncRoot)
            {
                if (!remoteServers.TryGetValue(serverId, out remoteServerConnection))
                {
                    throw new InvalidOperationException(
                        "Not allowed to notify a system server as ready before it has been added.");
                }
            }
            // Subscribing before raising ServerAdded and rebuilding the cache means a state change
            // during the rebuild is already forwarded.
            remoteServerConnection.StateChanged += HandleStateChanged;

            OnServerAdded(new ServersChangedEventArgs(new[] {remoteServerConnection.ServerId}));
            // The observer is told only after the cache rebuild completes, so it sees a cache that
            // reflects the new communication server.
            await serverCache.RebuildCacheAsync();
            serverChangeObserver.NotifyServerAdded(remoteServerConnection.ServerId);
        }

        /// <summary>
        /// Accepts exactly one id, and it must be the communication server; device servers are
        /// removed through the cache's ServersRemoving event instead.
        /// </summary>
        public void NotifyServersRemoving(IList<ServerId> serverIds)
        {
            Parameter.RequiresNotNull(serverIds);
            Parameter.Requires(serverIds.Count == 1, "Should only log out from one server");

            var id = serverIds.Single();

            lock (syncRoot)
            {
                Parameter.Requires(id == communicationServerId, "Has to be the communication server");
            }

            Log.Info("Notifying removing system server. Id: {0}", id);

            IRemoteServerConnection remoteServerConnection;
            IList<ServerId> currentServers;
            lock (syncRoot)
            {
                // Snapshot of every tracked id, device servers included, taken before anything is
                // detached; the observer is told all of them go and none remain.
                currentServers = remoteServers.Keys.ToList();
                if (!remoteServers.TryGetValue(id, out remoteServerConnection))
                {
                    throw new InvalidOperationException(
                        "Not allowed to notify a system server as removing after it has been removed.");
                }
            }
            remoteServerConnection.StateChanged -= HandleStateChanged;
            OnServersRemoving(new ServersChangedEventArgs(serverIds.ToList()));
            serverChangeObserver.NotifyServersRemoving(currentServers, Enumerable.Empty<ServerId>());
            // Entries stay in remoteServers until Remove is called; only the cache is emptied
            // here.
            serverCache.Clear();
        }

        public void NotifyServerRemoved(ServerId serverId)
        {
            // Checks that Remove already ran, so this is the last step of teardown and only raises
            // ServerRemoved.
            Asserter.Requires(!remoteServers.ContainsKey(serverId), "Call remove() first");
            OnServersRemoved(new ServersChangedEventArgs(new[] {serverId}));
        }

        protected virtual void OnServerAdded(ServersChangedEventArgs e)
        {
            this.RaiseEvent(ServerAdded, e);
        }

        protected virtual void OnServersRemoving(ServersChangedEventArgs e)
        {
            this.RaiseEvent(ServerRemoving, e);
        }

        protected virtual void OnServersRemoved(ServersChangedEventArgs e)
        {
            this.RaiseEvent(ServerRemoved, e);
        }

        protected virtual void OnServerConnectionStateChanged(ServerConnectionStateChangedEventArgs e)
        {
            this.RaiseEvent(ServerConnectionStateChanged, e);

            // The event above fires for every tracked server, but only the communication server's
            // state affects the cache.
            lock (syncRoot)
            {
                if (e.ServerId != communicationServerId)
                {
                    return;
                }
            }

            if (e.CurrentState == ServerConnectionState.Connected)
            {
                // The rebuild is started without awaiting, because this runs inside an event
                // handler.
                serverCache.RebuildCacheAsync().FailOnFaulted();
            }
            else
            {
                serverCache.CommunicationServerHasFailed();
            }
        }

        private void HandleDeviceServersAdded(object sender, ServersChangedEventArgs e)
        {
            // The cache may report the communication server among device servers; it is filtered
            // out so it is never wrapped as a device server.
            var serverIds = e.ServerIds.ToList();

            IRemoteServerConnection communicationServer;
            lock (syncRoot)
            {
                if (serverIds.Contains(communicationServerId))
                {
                    Log.Debug("Filtered out communication server {0}", communicationServerId);
                    serverIds.Remove(communicationServerId);
                }
            }

            if (!serverIds.Any())
            {
                Log.Debug("This event only contained the communication server.");
                return;
            }

            lock (syncRoot)
            {
                // Device servers are wrapped around the communication server, so it must already
                // be registered through Add.
                if (!remoteServers.TryGetValue(communicationServerId, out communicationServer))
                {
                    Asserter.Fail("The communication server should be added before any device server gets added");
                }
            }

            foreach (var id in serverIds)
            {
                Log.Info("Adding device server {0}", id);
                var server = serverCache.TryGetServer(id);
                // A server gone from the cache ends the whole loop, so ids after it in the list
                // are not processed.
                if (server == null)
                {
                    Log.Warn("Server was removed before we could retrieve it.");
                    return;
                }
                // Subscribed before being stored, so each wrapped device server forwards its state
                // changes like the communication server does.
                var remoteServer = new RemoteServerConnectionAdapter(server, communicationServer);
                remoteServer.StateChanged += HandleStateChanged;
                lock (syncRoot)
                {
                    if (remoteServers.ContainsKey(id))
                    {
                        Asserter.Fail("Same device server added twice {0}", id);
                    }
                    remoteServers.Add(id, remoteServer);
                }
            }

            OnServerAdded(new ServersChangedEventArgs(serverIds));
            Log.Info("Added device servers {0}", Format.List(serverIds));
        }

        private void HandleDeviceServersRemoving(object sender, ServersChangedEventArgs e)
        {
            var serverIds = e.ServerIds.ToList();

            // Example: with keys {C, D1, D2} and an event {C, D1, D3}, this gives {C, D2}. C is
            // filtered out below, D3 is dropped as unknown, and only D1 is unsubscribed,
            // announced, reported to the observer with remaining {C, D2}, and removed.
            var currentServers = remoteServers.Keys.ToList().Except(serverIds).ToList();

            lock (syncRoot)
            {
                if (serverIds.Contains(communicationServerId))
                {
                    Log.Debug("Filtered out communication server {0}", communicationServerId);
                    serverIds.Remove(communicationServerId);
                }
            }

            // Iterates a copy of serverIds, because serverIds is changed inside the loop; the
            // communication server was filtered out above and stays subscribed.
            foreach (var id in serverIds.ToList())
            {
                Log.Info("Removing device server {0}", id);
                IRemoteServerConnection remoteServerConnection;
                lock (syncRoot)
                {
                    if (!remoteServers.TryGetValue(id, out remoteServerConnection))
                    {
                        Log.Warn("Tried to remove device server that wasn't added {0}", id);
                        // Unknown ids are taken out of serverIds so that neither the events nor
                        // the observer mention servers that were never added.
                        serverIds.Remove(id);
                        continue;
                    }
                }
                remoteServerConnection.StateChanged -= HandleStateChanged;
            }

            if (!serverIds.Any())
            {
                Log.Debug("No servers to actually remove");
                return;
            }

            OnServersRemoving(new ServersChangedEventArgs(serverIds));
            // Entries are still in the dictionary while ServerRemoving and the observer run, so
            // lookups by id succeed during those notifications.
            serverChangeObserver.NotifyServersRemoving(serverIds, currentServers);

            lock (syncRoot)
            {
                foreach (var serverId in serverIds)
                {
                    remoteServers.Remove(serverId);
                }
            }

            // Raised only after the entries are gone, matching the removing-then-removed order
            // used for the communication server.
            OnServersRemoved(new ServersChangedEventArgs(serverIds));

            Log.Info("Removed device servers {0}", Format.List(serverIds));
        }

        private void HandleStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            Log.Info("Connection state changed {0}=>{1}, ServerId={2}.", 
                e.PreviousState, e.CurrentState, e.ServerId);
            OnServerConnectionStateChanged(e);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            if (eventHandler != null)
            {
                // The handler list is captured as a parameter, so the null check and the later
                // call use the same delegates. It runs through the dispatcher at Background
                // priority, not on the thread that raised the change.
                dispatcherService.DispatchOnUIThread(() => eventHandler(this, eventArgs), DispatcherPriority.Background);
            }
        }
    }
}
