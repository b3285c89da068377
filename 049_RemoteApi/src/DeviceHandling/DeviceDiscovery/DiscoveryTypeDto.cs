namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Discovery type
    /// </summary>
    [DataContract]
    public enum DiscoveryTypeDto
    {
        /// <summary>
        /// Devices are discovered on network.
        /// </summary>
        [EnumMember]
        Discovery,

        /// <summary>
        /// Devices are manually added.
        /// </summary>
        [EnumMember]
        AddManually,

        /// <summary>
        /// Credentials are verified for single discovered device.
        /// </summary>
        [EnumMember]
        VerifyCredential,

        /// <summary>
        /// Set tilt orientation for discovered device.
        /// </summary>
        [EnumMember]
        SetTiltOrientation,

        /// <summary>
        /// Credentials are verified for multiple discovered devices.
        /// </summary>
        [EnumMember]
        MultiVerifyCredential,

        // Values the newer client pages use.
        [EnumMember] AutoDiscovery,
        [EnumMember] DemoCamera,
        [EnumMember] DiscoveryWorker,
        [EnumMember] FreshDevice,
        [EnumMember] AddDevice,
        [EnumMember] AddDeviceByClick,
        [EnumMember] AddSpeakerByClick,
        [EnumMember] SetCredential,

        // The names the newer client pages give the same types.
        DiscoverNetworkCameras = Discovery,
        AddDeviceManually = AddManually,
        VerifyCredentials = VerifyCredential,
        SetCredentials = SetCredential
    }
}
