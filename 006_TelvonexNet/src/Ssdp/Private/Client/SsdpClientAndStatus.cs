/*
 * Holds one passive client together with the local address it listens on and that address's last
 * seen operational status, which starts as Up and which NetworkChanged updates and acts on.
 */
using System.Net.NetworkInformation;
using Telvonex.Net.Ssdp.Private.Common;

namespace Telvonex.Net.Ssdp.Private.Client
{
    internal class SsdpClientAndStatus
    {
        public SsdpClientAndStatus(ISsdpClient ssdpClient, UnicastIPAddressInformation localEndpoint)
        {
            SsdpClient = ssdpClient;
            LocalEndpoint = localEndpoint;
            LastKnownOperationalStatus = OperationalStatus.Up;
        }

        public ISsdpClient SsdpClient { get; set; }

        public UnicastIPAddressInformation LocalEndpoint { get; set; }

        public OperationalStatus LastKnownOperationalStatus { get; set; }
    }
}
