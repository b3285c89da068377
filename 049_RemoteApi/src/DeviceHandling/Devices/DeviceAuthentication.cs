namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How the device's credentials are sent: plain (basic) or digest.
    /// </summary>
    [DataContract]
    public enum DeviceAuthentication
    {
        [EnumMember]
        Plain = 0,

        [EnumMember]
        Digest = 1,
    }
}
