using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Moq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Servers.Private.SystemServer;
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
    }
}
