/*
 * Immutable holder for one remote access server; the constructor sets all five get-only properties
 * once, so id, address, port, name and server id never change.
 */
using Telvonex.Web;

namespace Client.Common.RemoteAccess
{
    public class RemoteAccessServer
    {
        public RemoteAccessServer(string id, string address, int port, string friendlyName, string serverId)
        {
            this.Id = id;
            this.Address = address;
            this.Port = port;
            this.FriendlyName = friendlyName;
            this.ServerId = serverId;
        }

        public string Id { get; }
        public string Address { get; }
        public int Port { get; }
        public string FriendlyName { get; }
        public string ServerId { get; }
    }
}
