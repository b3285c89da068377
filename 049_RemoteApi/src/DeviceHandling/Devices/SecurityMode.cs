namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How the server talks to a device: unencrypted (HTTP), encrypted (HTTPS), or encrypted with the device's
    /// certificate checked.
    /// </summary>
    [DataContract]
    public enum SecurityMode
    {
        [EnumMember]
        Unencrypted = 0,

        [EnumMember]
        Encrypted = 1,

        [EnumMember]
        EncryptedAndAuthenticated = 2,
    }
}
