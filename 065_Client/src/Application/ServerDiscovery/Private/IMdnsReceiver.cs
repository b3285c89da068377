using System.Collections.Generic;

namespace Client.Application.ServerDiscovery.Private
{
    /// <summary>
    /// Receives mDNS responses and turns them into discovered servers.
    /// </summary>
    internal interface IMdnsReceiver
    {
        event System.EventHandler<DiscoveredServerEventArgs> ServerDiscovered;

        void Start();
        void Stop();
        /// <summary>
        /// Returns false when the records do not describe a server, and the out value must then be
        /// ignored.
        /// </summary>
        bool TryConvertResourceRecordsDataToDiscoveredServer(IReadOnlyList<Makaretu.Dns.ResourceRecord> resourceRecords, out DiscoveredServer discoveredServer);
    }
}
