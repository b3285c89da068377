using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Moq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Servers.Private;
using Xunit;

namespace Telvonex.ClientCommunication.Tests
{
    /// <summary>
    /// The client's list of logged-on servers (ServerInformationService) and the contact data a log-on connects with
    /// (ServerContactDataFactory).
    /// </summary>
    public class ServerInformationAndContactDataTests
    {
        [Fact]
        public void AnnouncedServersAreListedUntilRemovedAndEventsPassedOn()
        {
            var connections = new Mock<IRemoteServerConnectionService>();
            var serverId = new ServerId(Guid.NewGuid());
            connections.Setup(c => c.TryGetRemoteServerConnection(serverId)).Returns(Connection(serverId, TimeSpan.Zero).Object);
            var service = new ServerInformationService(connections.Object);
            var seen = new List<string>();
            service.ServerAdded += (s, e) => seen.Add("added:" + service.Contains(serverId));
            service.ServerRemoving += (s, e) => seen.Add("removing:" + service.Contains(serverId));
            service.ServerRemoved += (s, e) => seen.Add("removed:" + service.Contains(serverId));
            service.ServerConnectionStateChanged += (s, e) => seen.Add("state:" + e.NewConnectionState);

            connections.Raise(c => c.ServerAdded += null, new ServersChangedEventArgs(new[] { serverId }));
            Assert.True(service.IsConnected(serverId));
            var server = Assert.Single(service.GetAllServerInformation());
            Assert.Equal("ACS server", server.Name);
            Assert.Equal("acs.example", server.Address);
            Assert.Equal(IPAddress.Loopback, server.IPAddress);
            Assert.Equal(55756, server.Port);
            Assert.Equal("S-1-5-21-1", server.UserSid);

            connections.Raise(c => c.ServerConnectionStateChanged += null, new ServerConnectionStateChangedEventArgs(
                serverId, ServerConnectionState.Connected, ServerConnectionState.Disconnected, default, null, null));
            connections.Raise(c => c.ServerRemoving += null, new ServersChangedEventArgs(new[] { serverId }));
            connections.Raise(c => c.ServerRemoved += null, new ServersChangedEventArgs(new[] { serverId }));

            Assert.Equal(new[] { "added:True", "state:Disconnected", "removing:True", "removed:False" }, seen);
            Assert.False(service.HasAnyServer);
        }

        [Fact]
        public void ServerClockMoreThanEightMinutesOffIsAMismatch()
        {
            var connections = new Mock<IRemoteServerConnectionService>();
            var service = new ServerInformationService(connections.Object);
            var offsets = new[] { TimeSpan.FromMinutes(7), TimeSpan.FromMinutes(8), TimeSpan.FromMinutes(9), TimeSpan.FromMinutes(-9) };
            var ids = offsets.Select(offset =>
            {
                var id = new ServerId(Guid.NewGuid());
                connections.Setup(c => c.TryGetRemoteServerConnection(id)).Returns(Connection(id, offset).Object);
                return id;
            }).ToList();

            connections.Raise(c => c.ServerAdded += null, new ServersChangedEventArgs(ids));

            Assert.Equal(new[] { false, false, true, true },
                ids.Select(id => service.TryGetServerInformation(id).IsServerUtcTimeMismatch));
        }

        [Fact]
        public async Task HostNameIsResolvedRemoteAccessV2GoesThroughLocalProxyUnknownNameIsNotFound()
        {
            var factory = new ServerContactDataFactory();

            var local = await factory.GetServerContactDataAsync(ConnectData("localhost", false), CancellationToken.None);
            Assert.Equal(IPAddress.Loopback, local.IPAddress);
            Assert.Equal("localhost", local.Address);
            Assert.Equal(55756, local.Port);

            // the proxy's address, without asking DNS for the (here unresolvable) remote access name
            var remote = await factory.GetServerContactDataAsync(ConnectData("site.invalid", true), CancellationToken.None);
            Assert.Equal(IPAddress.Loopback, remote.IPAddress);
            Assert.True(remote.IsRemoteAccessV2Server);

            // the error the log-on catches
            await Assert.ThrowsAsync<EndpointNotFoundException>(() =>
                factory.GetServerContactDataAsync(ConnectData("no-such-server.invalid", false), CancellationToken.None));
        }

        private static Mock<IRemoteServerConnection> Connection(ServerId serverId, TimeSpan utcTimeDifference)
        {
            var connection = new Mock<IRemoteServerConnection>();
            connection.SetupGet(c => c.ServerId).Returns(serverId);
            connection.SetupGet(c => c.ServerName).Returns("ACS server");
            connection.SetupGet(c => c.Address).Returns("acs.example");
            connection.SetupGet(c => c.IPAddress).Returns(IPAddress.Loopback);
            connection.SetupGet(c => c.Port).Returns((int?)null);
            connection.SetupGet(c => c.ChosenPort).Returns(55756);
            connection.SetupGet(c => c.UserSid).Returns("S-1-5-21-1");
            connection.SetupGet(c => c.ConnectionState).Returns(ServerConnectionState.Connected);
            connection.SetupGet(c => c.ServerUtcTimeDifference).Returns(utcTimeDifference);
            return connection;
        }

        private static ServerConnectData ConnectData(string address, bool isRemoteAccessV2Server) =>
            new ServerConnectData(address, 55756, new NetworkCredential("operator", "secret"), ServerId.Empty,
                isRemoteAccessV2Server ? new InventoryId(Guid.NewGuid()) : InventoryId.Empty, isRemoteAccessV2Server,
                ServerAuthenticationMode.Default, false);
    }
}
