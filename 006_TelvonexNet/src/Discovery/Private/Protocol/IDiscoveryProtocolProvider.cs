/*
 * Builds the list of discovery protocols for given network interfaces and addresses.
 */
using System.Collections.Generic;

namespace Telvonex.Net.Discovery.Private.Protocol
{
    interface IDiscoveryProtocolProvider
    {
        IList<IDiscoveryProtocol> Provide(IEnumerable<NetworkInterfaceWithAddresses> networkInterfaces);
    }
}
