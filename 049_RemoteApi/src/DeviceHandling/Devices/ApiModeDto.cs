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
        DeviceApi = Vapix,
        [EnumMember] VisionCamera = 2,
        [EnumMember] Unknown = -1,
        [EnumMember] Demo = 10,
        [EnumMember] Mixed,
        [EnumMember] Shelter,
        [EnumMember] Uninitialized,
        [EnumMember] Edge,
        [EnumMember] Laser,
        [EnumMember] Vlpr,
        [EnumMember] Unsupported,
        [EnumMember] MultiSensor,
        [EnumMember] Radar,
        [EnumMember] ACAP_4 = 20,
        [EnumMember] ApiModeNoHttpGwServer = 21,
        [EnumMember] ApiModeNone = 22,
        [EnumMember] BASIC_ONVIF = 23,
        [EnumMember] BASIC_VAPIX = 24,
        [EnumMember] Custom = 25,
        [EnumMember] EXTENDED_ONVIF = 26,
        [EnumMember] Full = 27,
        [EnumMember] Local = 28,
        [EnumMember] Minimal = 29,
        [EnumMember] NotApplicable = 30,
        [EnumMember] ONLY_ONVIF = 31,
        [EnumMember] ONVIF = 32,
        [EnumMember] RootSdCard = 33,
        [EnumMember] Streaming = 34,
        [EnumMember] UnManaged = 35,
        [EnumMember] VAPIX = 36,
        [EnumMember] VAPIX_WOP = 37,
        [EnumMember] VapixWop = 38,
        [EnumMember] Web = 39,
    }
}
