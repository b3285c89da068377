namespace WindowsClientApi.Common.LicensingNew.Dtos
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The licence state of a server (subscription licensing).
    /// </summary>
    [DataContract]
    public enum LicenseStatusDto
    {
        [EnumMember]
        Unlicensed,
        [EnumMember]
        Trial,
        [EnumMember]
        ResyncGrace,
        [EnumMember]
        LicenseGrace,
        [EnumMember]
        Licensed,
        [EnumMember]
        SoftUnlicensed
    }
}
