/*
 * Builds SSDP clients. Active clients and server clients are created from sets of listen
 * addresses, and server clients also need a multicast port. TryCreatePassiveClient attempts one
 * passive client for a single address and port.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Common
{
    interface ISsdpClientFactory
    {
        IEnumerable<ISsdpClient> CreateActiveClients(
            IEnumerable<UnicastIPAddressInformation> listenAddresses);

        IEnumerable<ISsdpClient> CreateServerClients(
            IEnumerable<UnicastIPAddressInformation> listenAddresses,
            int multicastPort);

        ISsdpClient TryCreatePassiveClient(
            UnicastIPAddressInformation address,
            int port);
    }
}
