using System.Net;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// Lookup the server name for a given end point
    /// </summary>
    public interface IServerNameLookupService
    {
        /// <summary>
        /// Lookup a unique server name
        /// </summary>
        /// <param name="dnsEndPoint">The DNS endpoint we are looking the server name from</param>
        /// <param name="serverName">The found server name if found, else null</param>
        /// <returns>True if succesful, false if we found any name conflicts or no name at all</returns>
        bool TryGetDistinctServerName(DnsEndPoint dnsEndPoint, out string serverName);
    }
}
