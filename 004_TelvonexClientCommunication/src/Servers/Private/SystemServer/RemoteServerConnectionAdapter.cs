using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers.SystemServer;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace Telvonex.ClientCommunication.Servers.Private.SystemServer
{
    /// <summary>
    /// A device server of the system, reached through the communication server's connection: it
    /// has its own id, name and status (from the server cache) but no connection of its own.
    /// </summary>
    internal class RemoteServerConnectionAdapter : IRemoteServerConnection
    {
        private readonly ICachedServer server;
        private readonly IRemoteServerConnection communicationServer;

        public RemoteServerConnectionAdapter(ICachedServer server, IRemoteServerConnection communicationServer)
        {
            this.server = server;
            this.communicationServer = communicationServer;
            ConnectionState = ToConnectionState(server.ServerStatusDto);
            server.ServerStatusChanged += HandleServerStatusChanged;
        }

        public event EventHandler<ServerConnectionStateChangedEventArgs> StateChanged;

        public ServerId ServerId => server.ServerId;

        public RemoteUri RemoteUri => communicationServer.RemoteUri;

        public IPAddress IPAddress => communicationServer.IPAddress;

        public int? Port => communicationServer.Port;

        public int ServerStreamingPort => communicationServer.ServerStreamingPort;

        public string ServerName => server.Name;

        public TimeSpan ServerUtcTimeDifference => communicationServer.ServerUtcTimeDifference;

        public string UserSid => communicationServer.UserSid;

        public ServerConnectionState ConnectionState { get; private set; }

        public string Address => server.Uri?.Host ?? communicationServer.Address;

        public CommunicationType CommunicationType => communicationServer.CommunicationType;

        public int ChosenPort => communicationServer.ChosenPort;

        public IReadOnlyList<(CommunicationType, int)> FailedConnectionAttempts => communicationServer.FailedConnectionAttempts;

        public InventoryId InventoryId => communicationServer.InventoryId;

        public bool IsRemoteAccessV2Server => communicationServer.IsRemoteAccessV2Server;

        /// <summary>
        /// The connection is the communication server's; there is nothing of its own to open.
        /// </summary>
        public Task ConnectAsync(CancellationToken ct) => Task.CompletedTask;

        public Task DisconnectAsync()
        {
            server.ServerStatusChanged -= HandleServerStatusChanged;
            return Task.CompletedTask;
        }

        public void UpdateCredentials(ServerConnectData newServerConnectData) => communicationServer.UpdateCredentials(newServerConnectData);

        private void HandleServerStatusChanged(object sender, ServerStatusChangedEventArgs e)
        {
            var previous = ConnectionState;
            ConnectionState = ToConnectionState(e.NewStatus);
            if (previous != ConnectionState)
            {
                StateChanged?.Invoke(this, new ServerConnectionStateChangedEventArgs(ServerId, previous, ConnectionState, CommunicationType, null, null));
            }
        }

        private static ServerConnectionState ToConnectionState(ServerStatusDto status) =>
            status == ServerStatusDto.Connected || status == ServerStatusDto.Started || status == ServerStatusDto.Ok
                ? ServerConnectionState.Connected
                : ServerConnectionState.Faulted;
    }
}
