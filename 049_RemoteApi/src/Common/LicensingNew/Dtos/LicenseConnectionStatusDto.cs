namespace WindowsClientApi.Common.LicensingNew.Dtos
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Whether the server reaches the licence service, or was set to offline (manual) licensing.
    /// </summary>
    [DataContract]
    public enum LicenseConnectionStatusDto
    {
        [EnumMember]
        Online,
        [EnumMember]
        Offline,
        [EnumMember]
        ForcedOffline
    }
}
