// Stand-in for the ACS server's server-information facade: the server's id and name.
using System;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.Remoting;

namespace AcsServerHost
{
    public sealed class ServerInformationFacade : IServerInformationFacade
    {
        private readonly string serverName;

        public ServerInformationFacade(string serverName)
        {
            this.serverName = serverName;
        }

        public Task<ServerInformationDto> GetServerInformationAsync(Uri uri, CancellationToken ct)
        {
            return Task.FromResult(new ServerInformationDto(serverName));
        }
    }
}
