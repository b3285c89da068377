using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;

namespace Telvonex.ClientCommunication.Servers.Private
{
    /// <summary>
    /// Turns what the user entered into the data a connection is made with: the server's address resolved to an
    /// IP address (an IPv4 one when there is one). A remote access v2 server is reached through the local proxy
    /// whose ports the log-on has put into the connect data, so its IP address is this computer's.
    /// An address that can't be resolved gives <see cref="EndpointNotFoundException"/>.
    /// </summary>
    internal class ServerContactDataFactory : IServerContactDataFactory
    {
        public async Task<ServerContactData> GetServerContactDataAsync(ServerConnectData serverConnectData, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var ipAddress = serverConnectData.IsRemoteAccessV2Server
                ? IPAddress.Loopback
                : await ResolveAsync(serverConnectData.Address).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();

            return new ServerContactData(
                ipAddress,
                serverConnectData.Address,
                serverConnectData.Port,
                serverConnectData.Credentials,
                serverConnectData.IsRemoteAccessV2Server,
                serverConnectData.InventoryId);
        }

        private static async Task<IPAddress> ResolveAsync(string address)
        {
            if (IPAddress.TryParse(address, out var ipAddress))
            {
                return ipAddress;
            }

            try
            {
                var addresses = await Dns.GetHostAddressesAsync(address).ConfigureAwait(false);
                var resolved = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
                if (resolved == null)
                {
                    throw new EndpointNotFoundException("No address found for server " + address);
                }

                return resolved;
            }
            catch (Exception e) when (e is SocketException || e is ArgumentException)
            {
                Log.Warn("Failed to resolve server address {0}: {1}", address, e.Message);
                throw new EndpointNotFoundException("Failed to resolve server address " + address, e);
            }
        }
    }
}
