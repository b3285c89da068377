/*
 * Bundles the unicast addresses of the local network interfaces with the search settings into one
 * object, whose values no shown code changes after construction.
 */
namespace Telvonex.Net.Ssdp
{
    using System.Collections.Generic;
    using System.Net.NetworkInformation;

    public class SsdpParameters
    {
        public SsdpParameters(IEnumerable<UnicastIPAddressInformation> networkInterfaces, SsdpSearchSettings settings)
        {
            NetworkInterfaces = networkInterfaces;
            Settings = settings;
        }

        public IEnumerable<UnicastIPAddressInformation> NetworkInterfaces { get; private set; }

        public SsdpSearchSettings Settings { get; private set; }
    }
}
