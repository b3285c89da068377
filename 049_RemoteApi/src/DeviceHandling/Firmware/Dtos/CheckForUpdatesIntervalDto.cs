namespace WindowsClientApi.DeviceHandling.Firmware.Dtos
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The check for updates interval.
    /// </summary>
    [DataContract]
    public enum CheckForUpdatesIntervalDto
    {
        /// <summary>
        /// Do not check for firmware updates.
        /// </summary>
        [EnumMember]
        Never,

        /// <summary>
        /// Check for firmware updates on client program startup.
        /// </summary>
        [EnumMember]
        ClientStartup,
        // The name the firmware settings page gives the same value.
        EveryStartup = ClientStartup,
        EveryStartUp = ClientStartup,
        // The names the client's automatic firmware check gives the one automatic interval this contract knows.
        Automatic = ClientStartup,
        Daily = ClientStartup
    }
}
