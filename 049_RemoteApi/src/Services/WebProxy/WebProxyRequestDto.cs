namespace WindowsClientApi.Services.WebProxy
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Request bytes a browser sent on a relayed connection, and what the connection goes to: a device (by id, or by
    /// discovery id before it is added) or a component, at the given address.
    /// </summary>
    [DataContract]
    public class WebProxyRequestDto
    {
        public WebProxyRequestDto(ServerIdDto serverId, Guid endpointId, Guid connectionId, int? deviceId, string discoveryId, Uri uri, string componentId)
            : this(serverId, endpointId, connectionId, deviceId, discoveryId, uri, componentId, Array.Empty<byte>())
        {
        }

        private WebProxyRequestDto(ServerIdDto serverId, Guid endpointId, Guid connectionId, int? deviceId, string discoveryId, Uri uri, string componentId, byte[] requestBytes)
        {
            ServerId = serverId;
            EndpointId = endpointId;
            ConnectionId = connectionId;
            DeviceId = deviceId;
            DiscoveryId = discoveryId;
            Uri = uri;
            ComponentId = componentId;
            RequestBytes = requestBytes;
        }

        [DataMember]
        public ServerIdDto ServerId { get; private set; }

        [DataMember]
        public Guid EndpointId { get; private set; }

        [DataMember]
        public Guid ConnectionId { get; private set; }

        [DataMember]
        public int? DeviceId { get; private set; }

        [DataMember]
        public string DiscoveryId { get; private set; }

        [DataMember]
        public Uri Uri { get; private set; }

        [DataMember]
        public string ComponentId { get; private set; }

        [DataMember]
        public byte[] RequestBytes { get; private set; }

        /// <summary>
        /// The same request with other bytes.
        /// </summary>
        public WebProxyRequestDto With(byte[] requestBytes)
        {
            return new WebProxyRequestDto(ServerId, EndpointId, ConnectionId, DeviceId, DiscoveryId, Uri, ComponentId, requestBytes);
        }
    }
}
