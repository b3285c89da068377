using System;
using System.ServiceModel.Discovery;

namespace Telvonex.Net.Discovery.Private.Protocol.WsDiscovery
{
    /// <summary>
    /// One WS-Discovery probe match.
    /// </summary>
    internal class WsDiscoveryDeviceEventArgs : EventArgs
    {
        public WsDiscoveryDeviceEventArgs(EndpointDiscoveryMetadata endpointDiscoveryMetadata)
        {
            EndpointDiscoveryMetadata = endpointDiscoveryMetadata;
        }

        public EndpointDiscoveryMetadata EndpointDiscoveryMetadata { get; }
    }
}
