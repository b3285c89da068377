using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Telvonex.ClientCommunication.Servers.Private
{
    /// <summary>
    /// The client's view of the servers it is logged on to: the servers announced by the
    /// <see cref="IRemoteServerConnectionService"/> (added until removed), each described from its
    /// current <see cref="IRemoteServerConnection"/>. The connection service's events are passed on
    /// after the known servers have been updated, so a listener already finds an added server here.
    /// </summary>
    [SingleInstance]
    internal class ServerInformationService : IServerInformationService
    {
        /// <summary>
        /// Larger differences between the server's and this computer's UTC clock are reported
        /// (the session logs a warning above the same limit).
        /// </summary>
        private static readonly TimeSpan MaxServerUtcTimeDifference = TimeSpan.FromMinutes(8);

        private readonly IRemoteServerConnectionService remoteServerConnectionService;
        private readonly List<ServerId> serverIds = new List<ServerId>();
        private readonly object syncRoot = new object();

        public ServerInformationService(IRemoteServerConnectionService remoteServerConnectionService)
        {
            this.remoteServerConnectionService = remoteServerConnectionService;
            remoteServerConnectionService.ServerAdded += HandleServerAdded;
            remoteServerConnectionService.ServerRemoving += HandleServerRemoving;
            remoteServerConnectionService.ServerRemoved += HandleServerRemoved;
            remoteServerConnectionService.ServerConnectionStateChanged += HandleServerConnectionStateChanged;
        }

        public event EventHandler<ServersChangedEventArgs> ServerAdded;
        public event EventHandler<ServersChangedEventArgs> ServerRemoving;
        public event EventHandler<ServersChangedEventArgs> ServerRemoved;
        public event EventHandler<ServerConnectionStateChangedEventArgs> ServerConnectionStateChanged;

        public bool HasAnyServer => GetAllServerIds().Any();

        public bool HasAnyRemoteAccessV2Servers => GetAllServerInformation().Any(server => server.IsRemoteAccessV2Server);

        public bool HasMoreThanOneServer => GetAllServerIds().Skip(1).Any();

        public ServerInformation TryGetServerInformation(ServerId serverId)
        {
            var connection = remoteServerConnectionService.TryGetRemoteServerConnection(serverId);
            return connection == null ? null : ToServerInformation(connection);
        }

        public bool Contains(ServerId serverId)
        {
            lock (syncRoot)
            {
                return serverIds.Contains(serverId);
            }
        }

        public bool IsConnected(ServerId serverId)
        {
            return GetConnectionState(serverId) == ServerConnectionState.Connected;
        }

        public bool IsConnected(InventoryId inventoryId)
        {
            return GetAllServerInformation()
                .Any(server => server.InventoryId == inventoryId && IsConnected(server.ServerId));
        }

        public ServerConnectionState GetConnectionState(ServerId serverId)
        {
            return remoteServerConnectionService.TryGetRemoteServerConnection(serverId)?.ConnectionState ?? ServerConnectionState.Undefined;
        }

        public IEnumerable<ServerId> GetAllServerIds()
        {
            lock (syncRoot)
            {
                return serverIds.ToList();
            }
        }

        public IEnumerable<ServerInformation> GetAllServerInformation()
        {
            return GetAllServerIds()
                .Select(TryGetServerInformation)
                .Where(server => server != null)
                .ToList();
        }

        public IDictionary<ServerId, ServerConnectionState> GetAllConnectionStates()
        {
            return GetAllServerIds().ToDictionary(serverId => serverId, GetConnectionState);
        }

        private static ServerInformation ToServerInformation(IRemoteServerConnection connection)
        {
            // A remote access server is reached through the remote access inventory (v2, or the
            // pilot that has an inventory id without being v2).
            var isRemoteAccessServer = connection.IsRemoteAccessV2Server || !connection.InventoryId.IsEmpty;
            return new ServerInformation(
                connection.ServerId,
                connection.ServerName,
                connection.Address,
                connection.IPAddress,
                connection.Port ?? connection.ChosenPort,
                connection.ServerStreamingPort,
                connection.InventoryId,
                isRemoteAccessServer,
                connection.IsRemoteAccessV2Server)
            {
                UserSid = connection.UserSid,
                IsServerUtcTimeMismatch = connection.ServerUtcTimeDifference.Duration() > MaxServerUtcTimeDifference
            };
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            lock (syncRoot)
            {
                serverIds.AddRange(e.ServerIds.Where(serverId => !serverIds.Contains(serverId)));
            }
            Log.Debug("Servers added: {0}", string.Join(", ", e.ServerIds));
            ServerAdded?.Invoke(this, e);
        }

        private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
        {
            ServerRemoving?.Invoke(this, e);
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            lock (syncRoot)
            {
                serverIds.RemoveAll(e.ServerIds.Contains);
            }
            Log.Debug("Servers removed: {0}", string.Join(", ", e.ServerIds));
            ServerRemoved?.Invoke(this, e);
        }

        private void HandleServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            ServerConnectionStateChanged?.Invoke(this, e);
        }
    }
}
