namespace CA.Core.ApplicationSettings
{
    /// <summary>
    /// The property keys of the TXT record a server announces over mDNS (DNS-SD), read by the client's server
    /// discovery.
    /// </summary>
    public static class ServerDiscoveryKeys
    {
        public const string MdnsPropertyKeyServerId = "serverid";

        public const string MdnsPropertyKeyServerName = "servername";

        public const string MdnsPropertyKeyInventoryId = "inventoryid";

        public const string MdnsPropertyKeyProductVersion = "productversion";

        public const string MdnsPropertyKeyProtocolVersion = "protocolversion";
    }
}
