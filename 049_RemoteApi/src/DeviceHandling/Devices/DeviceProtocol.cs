namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The protocol the server uses to reach a device.
    /// </summary>
    [DataContract]
    public enum DeviceProtocol
    {
        /// <summary>Plain HTTP.</summary>
        [EnumMember]
        Http = 0,

        /// <summary>HTTPS.</summary>
        [EnumMember]
        Https = 1,

        /// <summary>A device found through UPnP, streamed without the vendor API.</summary>
        [EnumMember]
        Upnp = 2,
    }
}
