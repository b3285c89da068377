namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The Device discovery result type.
    /// </summary>
    [DataContract]
    public enum DiscoveryResultTypeDto
    {
        /// <summary>
        /// The device has been added.
        /// </summary>
        [EnumMember]
        Added,

        /// <summary>
        /// The device could no longer be found on the network.
        /// </summary>
        [EnumMember]
        Removed,

        /// <summary>
        /// An already discovered device is still being discovered.
        /// </summary>
        [EnumMember]
        Cached,

        /// <summary>
        /// A device has been removed from the discovery list and added again.
        /// </summary>
        [EnumMember]
        Updated,

        /// <summary>
        /// A temporary result is delivered of a step in a pipeline.
        /// </summary>
        [EnumMember]
        Information,

        // Values the newer client pages use.
        [EnumMember] AlreadyAdded,
        [EnumMember] AuthenticationRequired,
        [EnumMember] CachedDevicesFound,
        [EnumMember] CredentialsVerified,
    }
}
