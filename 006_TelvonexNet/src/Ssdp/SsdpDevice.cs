namespace Telvonex.Net.Ssdp
{
    using System;

    /// <summary>
    /// Represents an SSDP device
    /// </summary>
    public class SsdpDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SsdpDevice" /> class.
        /// </summary>
        /// <param name="cacheMaxAge">how long the device is ok before needs republishing.</param>
        /// <param name="server">The server type and version running on the device (i.e. Microsoft Windows 2000/5.0, UPnP/1.1 MS-UPnP-IGD/1.0).</param>
        /// <param name="searchTarget">The type of device returned.</param>
        /// <param name="uniqueServiceName">service unique name.</param>
        /// <param name="sourceDateTime">Date and time the packet was sent from the device.</param>
        /// <param name="receiveDateTime">Date and time the packet was received.</param>
        /// <param name="connectionHandler">connection information.</param>
        /// <param name="notificationType">type of notification.</param>
        public SsdpDevice(TimeSpan cacheMaxAge, string server, string searchTarget, string uniqueServiceName, DateTime? sourceDateTime, DateTime receiveDateTime, SsdpConnectionDataHandler connectionHandler, NotificationType notificationType)
        {
            CacheMaxAge = cacheMaxAge;
            Server = server;
            SearchTarget = searchTarget;
            UniqueServiceName = uniqueServiceName;
            SourceDateTime = sourceDateTime;
            ReceiveDateTime = receiveDateTime;
            ConnectionHandler = connectionHandler;
            NotificationType = notificationType;
        }

        public TimeSpan CacheMaxAge { get; set; }
        public string Server { get; set; }
        public string SearchTarget { get; set; }
        public string UniqueServiceName { get; set; }
        public DateTime? SourceDateTime { get; set; }
        public DateTime ReceiveDateTime { get; set; }
        public SsdpConnectionDataHandler ConnectionHandler { get; set; }
        public NotificationType NotificationType { get; set; }
    }
}
