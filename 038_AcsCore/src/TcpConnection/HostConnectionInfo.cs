using JetBrains.Annotations;

namespace AcsCore.TcpConnection
{
    /// <summary>
    /// Describes the remote end that an outgoing TcpConnection should open.
    /// </summary>
    [PublicAPI]
    public class HostConnectionInfo
    {
        /// <summary>
        /// Parameterless so the properties can be filled in by an object initializer.
        /// </summary>
        public HostConnectionInfo()
        {
        }

        /// <summary>Address to remote host</summary>
        public string HostName { get; set; }

        /// <summary>Port number on host</summary>
        public int Port { get; set; }

        /// <summary>Indicates https or not</summary>
        public bool IsHttps { get; set; }

        /// <summary>ID to interface used for the request</summary>
        public string InterfaceId { get; set; }
    }
}
