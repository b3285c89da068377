using System.Net;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// What the user entered to connect to a server: its address, port (null for the default
    /// ports), credentials and the server id it is expected to have (Empty when not known yet).
    /// </summary>
    public class ServerConnectData
    {
        public ServerConnectData(
            string address,
            int? port,
            NetworkCredential credentials,
            ServerId expectedServerId,
            InventoryId inventoryId,
            bool isRemoteAccessV2Server,
            ServerAuthenticationMode authenticationMode,
            bool isUsingCurrentUser,
            int? mediaPort = null)
        {
            Address = address;
            Port = port;
            Credentials = credentials;
            ExpectedServerId = expectedServerId;
            InventoryId = inventoryId;
            IsRemoteAccessV2Server = isRemoteAccessV2Server;
            AuthenticationMode = authenticationMode;
            IsUsingCurrentUser = isUsingCurrentUser;
            MediaPort = mediaPort;
        }

        public string Address { get; }

        public int? Port { get; }

        public NetworkCredential Credentials { get; }

        public ServerId ExpectedServerId { get; }

        public InventoryId InventoryId { get; }

        public bool IsRemoteAccessV2Server { get; }

        public ServerAuthenticationMode AuthenticationMode { get; }

        public bool IsUsingCurrentUser { get; }

        /// <summary>
        /// The server's media (streaming) port when it differs from the one derived from the chosen port.
        /// </summary>
        public int? MediaPort { get; }

        public ServerConnectData WithCredentials(NetworkCredential credentials) =>
            new ServerConnectData(Address, Port, credentials, ExpectedServerId, InventoryId, IsRemoteAccessV2Server, AuthenticationMode, IsUsingCurrentUser, MediaPort);

        /// <summary>
        /// The same server reached on other ports (e.g. the local ends of a remote access proxy).
        /// </summary>
        public ServerConnectData WithPorts(int port, int mediaPort) =>
            new ServerConnectData(Address, port, Credentials, ExpectedServerId, InventoryId, IsRemoteAccessV2Server, AuthenticationMode, IsUsingCurrentUser, mediaPort);
    }
}
