namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How the server talks HTTP(S) to a device. Stored in the user settings as its number.
    /// </summary>
    [DataContract]
    public enum HttpsOptions
    {
        /// <summary>Plain HTTP.</summary>
        [EnumMember]
        Insecure = 0,

        /// <summary>HTTPS where the device offers it, else HTTP.</summary>
        [EnumMember]
        Preferred = 1,

        /// <summary>HTTPS with a certificate the server trusts.</summary>
        [EnumMember]
        HttpsOnly = 2,

        /// <summary>HTTPS, the device's own certificate added to the server's trusted list.</summary>
        [EnumMember]
        Whitelisted = 3,
    }
}
