/*
 * Holds the search target, extra header text and time-to-live for search packets, plus the
 * multicast endpoint they are sent to.
 */
namespace Telvonex.Net.Ssdp
{
    using System.Net;
    using Telvonex.Net.Ssdp.Private.Common;
 

    public class SsdpSearchSettings
    {
        public SsdpSearchSettings(string searchTarget, string extraHeader, int searchPacketsTimeToLive, IPEndPoint multicastIPEndpoint)
        {
            SearchTarget = searchTarget;
            ExtraHeader = extraHeader;
            SearchPacketsTimeToLive = searchPacketsTimeToLive;
            // A null endpoint falls back to the SSDP multicast endpoint from SsdpConstants; the
            // endpoint cannot be changed from outside afterwards, while the other values can.
            MulticastIPEndpoint = multicastIPEndpoint ?? SsdpConstants.SsdpMulticastEndpoint();
        }

        public string SearchTarget { get; set; }

        public string ExtraHeader { get; set; }

        public int SearchPacketsTimeToLive { get; set; }

        public IPEndPoint MulticastIPEndpoint { get; private set; }
    }
}
