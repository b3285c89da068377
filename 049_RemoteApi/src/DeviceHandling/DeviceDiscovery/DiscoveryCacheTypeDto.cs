using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// How a discovery result relates to the server's cache of discovered devices.
    /// </summary>
    [DataContract]
    public enum DiscoveryCacheTypeDto
    {
        /// <summary>The device was added to or updated in the cache.</summary>
        [EnumMember]
        CacheAfterAdd,

        /// <summary>The device was removed from the cache.</summary>
        [EnumMember]
        CacheAfterDelete
    }
}
