using System.Net;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// What the client knows about one connected server (see <see cref="IServerInformationService"/>).
    /// </summary>
    public class ServerInformation
    {
        public ServerInformation(
            ServerId serverId,
            string name,
            string address,
            IPAddress ipAddress,
            int port,
            int serverStreamingPort,
            InventoryId inventoryId,
            bool isRemoteAccessServer,
            bool isRemoteAccessV2Server)
        {
            ServerId = serverId;
            Name = name;
            Address = address;
            IPAddress = ipAddress;
            Port = port;
            ServerStreamingPort = serverStreamingPort;
            InventoryId = inventoryId;
            IsRemoteAccessServer = isRemoteAccessServer;
            IsRemoteAccessV2Server = isRemoteAccessV2Server;
        }

        public ServerId ServerId { get; }

        public string Name { get; }

        public string Address { get; }

        public IPAddress IPAddress { get; }

        public int Port { get; }

        public int ServerStreamingPort { get; }

        public InventoryId InventoryId { get; }

        public bool IsRemoteAccessServer { get; }

        public bool IsRemoteAccessV2Server { get; }

        /// <summary>
        /// The account the client is logged on with at this server (its Windows SID), set by the connection.
        /// </summary>
        public string UserSid { get; set; }

        /// <summary>
        /// The server's UTC clock differs too much from this computer's, set by the connection.
        /// </summary>
        public bool IsServerUtcTimeMismatch { get; set; }
    }
}
