namespace Telvonex.Net.Ssdp.Private.Server
{
    using System;
    using System.Collections.Generic;
    using System.Net.NetworkInformation;
    using System.Xml.Linq;
    using Telvonex.Net.Ssdp.Private.Common;

    /// <summary>
    /// Builds server settings with fixed product name and version and the standard multicast
    /// endpoint, then hands them to the injected provider.
    /// </summary>
    internal class SsdpServerFactory : ISsdpServerFactory
    {
        private const string SsdpProductName = "Telvonex Communications Server";
        private const string SsdpProductVersion = "1.0";
        private readonly Func<SsdpServerSettings, ISsdpServer> ssdpServerProvider;

        public SsdpServerFactory(Func<SsdpServerSettings, ISsdpServer> ssdpServerProvider)
        {
            this.ssdpServerProvider = ssdpServerProvider;
        }

        /// <summary>
        /// Create a SsdpServer
        /// </summary>
        /// <param name="webServerPort">The port where the webserver should listen, where the device discription is given as well as events</param>
        /// <param name="addresses">Address information for the netwrok interface used by the ssdp server</param>
        /// <param name="searchTarget">Search target might me searched for set to ssdp:all if any device should respond</param>
        /// <param name="serverDescription">An xml document containing the server configuration</param>
        public ISsdpServer CreateServer(int webServerPort, IEnumerable<UnicastIPAddressInformation> addresses, string searchTarget, XDocument serverDescription)
        {
            // External configurations and extra headers start as null. The value 6 is passed as
            // the packet time-to-live.
            var serverSettings = new SsdpServerSettings(
                webServerPort, addresses, null, searchTarget, 6, SsdpConstants.SsdpCacheTime, SsdpProductName, SsdpProductVersion, serverDescription, null, SsdpConstants.SsdpMulticastEndpoint());
            return this.ssdpServerProvider(serverSettings);
        }
    }
}
