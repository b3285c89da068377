namespace WindowsClientApi.Services.WebProxy
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// A relayed connection of a browser endpoint (an empty connection id: all of the endpoint's connections).
    /// </summary>
    [DataContract]
    public class WebProxyConnectionDto
    {
        public WebProxyConnectionDto(ServerIdDto serverId, Guid endpointId, Guid connectionId)
        {
            ServerId = serverId;
            EndpointId = endpointId;
            ConnectionId = connectionId;
        }

        [DataMember]
        public ServerIdDto ServerId { get; private set; }

        [DataMember]
        public Guid EndpointId { get; private set; }

        [DataMember]
        public Guid ConnectionId { get; private set; }
    }
}
