/*
 * Immutable pair of ports returned by ConnectAsync: one for API traffic, one for media.
 */
using Telvonex.Core;
using Telvonex.Core.Text;

namespace Telvonex.ClientCommunication.Connection
{
    public class RemoteAccessPorts
    {
        public RemoteAccessPorts(int apiPort, int mediaPort)
        {
            ApiPort = apiPort;
            MediaPort = mediaPort;
        }
        public int ApiPort { get; }
        public int MediaPort { get; }
        /// <summary>
        /// For example, ports 8080 and 9000 give "(8080,9000)".
        /// </summary>
        public override string ToString() => Txt.I($"({ApiPort},{MediaPort})");
    }
}
