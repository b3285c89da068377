/*
 * Holds what discovery learned about one device, namely its identity, address, ports, descriptive
 * strings and priority, and wraps it in event arguments so discovery services can raise it. The
 * discovery id, IP address and ports are fixed at construction, while the descriptive properties
 * stay settable.
 */
namespace Telvonex.DeviceDiscovery
{
    using System;
    using System.Net;
    using Telvonex.Core.Contracts;
    using Telvonex.Net;

    public sealed class DiscoveredDevice
    {
        public DiscoveredDevice(    ApiMode             apiMode, 
                                    DiscoveryId         discoveryId, 
                                    string              macAddress, 
                                    IPAddress           ipAddress, 
                                    int                 httpPort, 
                                    int                 httpsPort, 
                                    string              interfaceId, 
                                    string              modelName, 
                                    string              productType,
                                    string              manufacturer, 
                                    DiscoveredDevicePriority priority)
        {
            // Only the discovery id and IP address are checked. The MAC, interface, model, product
            // type and manufacturer may be null, and the WS-Discovery parser passes null for the
            // MAC.
            Parameter.RequiresNotNull(discoveryId);
            Parameter.RequiresNotNull(ipAddress);

            ApiMode      = apiMode;
            DiscoveryId  = discoveryId;
            MacAddress   = macAddress;
            IPAddress    = ipAddress;
            HttpPort     = httpPort;
            HttpsPort    = httpsPort;
            InterfaceId  = interfaceId;
            ModelName    = modelName;
            Manufacturer = manufacturer;
            Priority     = priority;
            ProductType  = productType;
        }

        public ApiMode    ApiMode          { get; set; }
        public DiscoveryId      DiscoveryId      { get; }
        public string           MacAddress       { get; set; }
        public IPAddress        IPAddress        { get; }
        /// <summary>
        /// A value of -1 marks a port that was not reported, so HTTPS wins when present: HttpPort
        /// 80 with HttpsPort -1 gives 80, and HttpPort -1 with HttpsPort 443 gives 443. If both are
        /// -1 the result is -1.
        /// </summary>
        public int              MainPort         { get { return (this.HttpsPort == -1) ? this.HttpPort : this.HttpsPort; } }
        public int              HttpPort         { get; }
        public int              HttpsPort        { get; }
        public string           InterfaceId      { get; set; }
        public string           ModelName        { get; set; }
        public string           ProductType      { get; set; }
        public string           Manufacturer     { get; set; }
        public DiscoveredDevicePriority Priority { get; set; }
    }

    public sealed class DiscoveredDeviceEventArgs : EventArgs
    {
        public DiscoveredDeviceEventArgs(DiscoveredDevice device)
        {
            this.Device = device;
        }

        /// <summary>
        /// The device is stored as given, without a null check.
        /// </summary>
        public DiscoveredDevice Device { get; private set; }
    }
}
