/*
 * Builds the list of discovery protocols for the given network interfaces and their addresses.
 */
using System.Collections.Generic;
using Telvonex.Net;

namespace Telvonex.DeviceDiscovery.Private.Protocol
{
    internal interface IDiscoveryProtocolProvider
    {
        IList<IDiscoveryProtocol> Provide(IEnumerable<NetworkInterfaceWithAddresses> networkInterfaces);
    }
}
