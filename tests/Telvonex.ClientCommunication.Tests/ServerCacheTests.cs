using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Moq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Servers.Private.SystemServer;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerManagement.Dtos;
using Xunit;

namespace Telvonex.ClientCommunication.Tests
{
    /// <summary>
    /// The system server's cache of device servers (ServerCache), rebuilt from the communication server's list.
    /// </summary>
    public class ServerCacheTests
    {
        [Fact]
        public async Task ServerFoundConnectedByARebuildIsAnnounced()
        {
            var id = Guid.NewGuid();
            var status = ServerStatusDto.NoContact;
            var management = new Mock<IServerManagementFacade>();
            management.Setup(m => m.GetServersAsync(It.IsAny<CancellationToken>())).ReturnsAsync(() => new[]
            {
                new ListServerDto(new ServerIdDto(id), new HashSet<ServerRoleDto> { ServerRoleDto.DeviceServer }, status, new Uri("net.tcp://device.example:55756/"), "Device server"),
            });
            var cache = new ServerCache(management.Object, Mock.Of<IServerNotificationsFacade>());
            var added = new List<ServerId>();
            cache.ServersAdded += (s, e) => added.AddRange(e.ServerIds);

            await cache.RebuildCacheAsync();
            Assert.Empty(added);

            status = ServerStatusDto.Connected;
            await cache.RebuildCacheAsync();
            Assert.Equal(new[] { new ServerId(id) }, added);
        }

        [Fact]
        public async Task ServerFoundConnectedByARebuildIsConnectedWhenAnnounced()
        {
            var id = Guid.NewGuid();
            var status = ServerStatusDto.NoContact;
            var management = new Mock<IServerManagementFacade>();
            management.Setup(m => m.GetServersAsync(It.IsAny<CancellationToken>())).ReturnsAsync(() => new[]
            {
                new ListServerDto(new ServerIdDto(id), new HashSet<ServerRoleDto> { ServerRoleDto.DeviceServer }, status, new Uri("net.tcp://device.example:55756/"), "Device server"),
            });
            var cache = new ServerCache(management.Object, Mock.Of<IServerNotificationsFacade>());
            var seen = new List<ServerStatusDto>();
            cache.ServersAdding += (s, e) => seen.AddRange(e.ServerIds.Select(server => cache.TryGetServer(server).ServerStatusDto));
            cache.ServersAdded += (s, e) => seen.AddRange(e.ServerIds.Select(server => cache.TryGetServer(server).ServerStatusDto));

            await cache.RebuildCacheAsync();
            status = ServerStatusDto.Connected;
            await cache.RebuildCacheAsync();

            Assert.Equal(new[] { ServerStatusDto.Connected, ServerStatusDto.Connected }, seen.ToArray());
        }

        [Fact]
        public async Task ServerReportedConnectedIsConnectedWhenAnnounced()
        {
            var id = Guid.NewGuid();
            var management = new Mock<IServerManagementFacade>();
            management.Setup(m => m.GetServersAsync(It.IsAny<CancellationToken>())).ReturnsAsync(new[]
            {
                new ListServerDto(new ServerIdDto(id), new HashSet<ServerRoleDto> { ServerRoleDto.DeviceServer }, ServerStatusDto.NoContact, new Uri("net.tcp://device.example:55756/"), "Device server"),
            });
            IRemoteResults<ServerStatusChangedEventArgsDto> statusChanged = null;
            var notifications = new Mock<IServerNotificationsFacade>();
            notifications.Setup(n => n.StartReceivingEventsAsync(It.IsAny<IRemoteResults<ServerAddedEventArgsDto>>(), It.IsAny<IRemoteResults<ServerRemovedEventArgsDto>>(),
                    It.IsAny<IRemoteResults<ServerStatusChangedEventArgsDto>>(), It.IsAny<IRemoteResults<ServerAddressChangedEventArgsDto>>()))
                .Callback<IRemoteResults<ServerAddedEventArgsDto>, IRemoteResults<ServerRemovedEventArgsDto>, IRemoteResults<ServerStatusChangedEventArgsDto>, IRemoteResults<ServerAddressChangedEventArgsDto>>(
                    (added, removed, changed, moved) => statusChanged = changed)
                .Returns(Task.CompletedTask);
            var cache = new ServerCache(management.Object, notifications.Object);
            var seen = new List<ServerStatusDto>();
            cache.ServersAdding += (s, e) => seen.AddRange(e.ServerIds.Select(server => cache.TryGetServer(server).ServerStatusDto));
            cache.ServersAdded += (s, e) => seen.AddRange(e.ServerIds.Select(server => cache.TryGetServer(server).ServerStatusDto));
            await cache.RebuildCacheAsync();

            statusChanged.Post(new ServerStatusChangedEventArgsDto(new ServerIdDto(id), ServerStatusDto.Connected, ServerStatusDto.NoContact));

            Assert.Equal(new[] { ServerStatusDto.Connected, ServerStatusDto.Connected }, seen.ToArray());
        }
    }
}
