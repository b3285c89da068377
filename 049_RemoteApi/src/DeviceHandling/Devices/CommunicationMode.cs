namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How the server addresses a device: by the IP address it has on the LAN, by a fixed IP address, by host name
    /// or by a custom address (a full URL). The Ip/Via names are those of the older screens.
    /// </summary>
    [DataContract]
    public enum CommunicationMode
    {
        [EnumMember]
        IpLanAddress = 0,

        [EnumMember]
        FixedIp = 1,

        [EnumMember]
        Hostname = 2,

        [EnumMember]
        CustomAddress = 3,

        Ip = IpLanAddress,
        ViaIpAddress = IpLanAddress,
        ViaHostname = Hostname,
        ViaCustomAddress = CustomAddress,
    }
}
