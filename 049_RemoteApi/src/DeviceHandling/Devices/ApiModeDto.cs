namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The API mode that the device is in.
    /// </summary>
    [DataContract]
    public enum ApiModeDto
    {
        /// <summary>
        /// The device is operating in VAPIX mode.
        /// </summary>
        [EnumMember]
        Vapix = 0,

        /// <summary>
        /// The device is operating in Onvif mode.
        /// </summary>
        [EnumMember]
        Onvif = 1,

        // Values the newer client pages use.
        Telvonex = Vapix,
        [EnumMember] VisionCamera
    }
}
