/*
 * Holds the configuration shared by the SSDP server parts. SsdpServer reads WebServerPort,
 * IPAddresses and the multicast port to build its clients and web server, and the search responder
 * reads SearchTarget, the multicast address and WebServerPort. SsdpServer later overwrites
 * DeviceDescription and ExternalConfigurations on this same instance, so every holder of the
 * reference sees the new values.
 */
namespace  Telvonex.Net.Ssdp.Private.Server
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;
    using Telvonex.Net.Ssdp.Private.Common;

    internal class SsdpServerSettings
    {
        public SsdpServerSettings(int webServerPort, IEnumerable<UnicastIPAddressInformation> ipAddresses, IDictionary<IPAddress, IPEndPoint> externalConfigurations, 
            string searchTarget, int packetTimeToLive, TimeSpan cacheTime, string productName, string productVersion, XDocument deviceDescription, IDictionary<string, string> extraHeaders, 
            IPEndPoint multicastEndpoint)
        {
            this.WebServerPort = webServerPort;
            this.IPAddresses = ipAddresses;
            this.ExternalConfigurations = externalConfigurations;
            this.SearchTarget = searchTarget;
            this.PacketTimeToLive = packetTimeToLive;
            this.CacheTime = cacheTime;
            this.ProductName = productName;
            this.ProductVersion = productVersion;
            this.DeviceDescription = deviceDescription;
            this.ExtraHeaders = extraHeaders;
            // A null endpoint falls back to SsdpConstants.SsdpMulticastEndpoint(); SsdpServer and
            // the search responder read MulticastEndpoint.Address and .Port with no null check of
            // their own.
            this.MulticastEndpoint = multicastEndpoint ?? SsdpConstants.SsdpMulticastEndpoint();
        }

        /// <summary>
        /// With the other constructor PagePreprocessor stays null, since only this overload assigns
        /// it.
        /// </summary>
        public SsdpServerSettings(int webServerPort, IEnumerable<UnicastIPAddressInformation> ipAddresses, IDictionary<IPAddress, IPEndPoint> externalConfigurations,
            string searchTarget, int packetTimeToLive, TimeSpan cacheTime, string productName, string productVersion, XDocument deviceDescription, IDictionary<string, string> extraHeaders,
            IPEndPoint multicastEndpoint, Func<HttpListenerRequest, string, string> preprocessPage)
            : this(webServerPort, ipAddresses, externalConfigurations, searchTarget, packetTimeToLive, cacheTime, productName, productVersion, deviceDescription, extraHeaders, multicastEndpoint)
        {
            this.PagePreprocessor = preprocessPage;
        }

        public int WebServerPort { get; set; }

        /// <summary>
        /// Gets or sets the IPAddresses used by the server. This is could be network interfaces and ip4&6 addresses informations.
        /// </summary>
        public IEnumerable<UnicastIPAddressInformation> IPAddresses { get; set; }

        /// <summary>
        /// SsdpServerFactory passes null here, so the value can be null until
        /// UpdateExternalConfiguration replaces it.
        /// </summary>
        public IDictionary<IPAddress, IPEndPoint> ExternalConfigurations { get; set; }
        public string SearchTarget { get; set; }
        public int PacketTimeToLive { get; set; }
        public TimeSpan CacheTime { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public XDocument DeviceDescription { get; set; }
        public IDictionary<string, string> ExtraHeaders { get; set; }
        /// <summary>
        /// Has a private setter, so unlike the other values it is fixed once the constructor has
        /// run.
        /// </summary>
        public IPEndPoint MulticastEndpoint { get; private set; }
        public Func<HttpListenerRequest, string, string> PagePreprocessor { get; private set; }
    }
}
