namespace Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery.Client
{
    using System.Collections.Generic;
    using System.Net.Sockets;
    using Telvonex.Core.Logging;
    using Telvonex.Net;

    /// <summary>
    /// One client per IPv4 address of the interface; an address that cannot be bound is skipped.
    /// </summary>
    internal static class WsDiscoveryClientFactory
    {
        public static IEnumerable<WsDiscoveryClient> GetWsDiscoveryClients(NetworkInterfaceWithAddresses networkInterface)
        {
            var clients = new List<WsDiscoveryClient>();
            foreach (var address in networkInterface.Addresses)
            {
                if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                {
                    continue;
                }

                try
                {
                    clients.Add(new WsDiscoveryClient(address.Address));
                }
                catch (SocketException e)
                {
                    Log.Warn($"Cannot bind WS-Discovery client to {address.Address}: {e.Message}");
                }
            }

            return clients;
        }
    }
}
