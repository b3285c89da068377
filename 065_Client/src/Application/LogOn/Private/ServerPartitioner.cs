using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.LogOn.Private
{
    internal class ServerPartitioner : IServerPartitioner
    {
        public List<List<ServerConnectData>> GroupServersByUserName(IList<ServerConnectData> servers)
        {
            return servers
                .GroupBy(server => CreateCredentialsGroupingKey(server))
                .Select(serverGroup => serverGroup.ToList())
                .ToList();
        }

        private static object CreateCredentialsGroupingKey(ServerConnectData server)
        {
            // The grouping key must implement both Equal-method and GetHashCode-method of Object class.
            // If not an instance of class string will be interpreted as null and severs with no credentials will not be grouped together.
            return server.Credentials != null
                ? string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", server.Credentials.Domain, server.Credentials.UserName)
                : string.Empty;
        }
    }
}
