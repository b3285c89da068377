using System;

namespace CA.Core.WebProxy.TcpConnection
{
    /// <summary>
    /// Which browser connection of which endpoint a relayed connection is.
    /// </summary>
    public sealed class ProxyConnectionId
    {
        public ProxyConnectionId(Guid endpointId, Guid connectionId)
        {
            EndpointId = endpointId;
            ConnectionId = connectionId;
        }

        public Guid EndpointId { get; }

        public Guid ConnectionId { get; }

        public override string ToString() => $"{EndpointId}/{ConnectionId}";
    }
}
