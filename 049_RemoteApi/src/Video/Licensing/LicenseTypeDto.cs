using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    /// <summary>
    /// Adding a member here also needs a case in GetLicenseType, or it will throw.
    /// </summary>
    [DataContract]
    public enum LicenseTypeDto
    {
        [EnumMember]
        Base = 0,

        [EnumMember]
        Upgrade,

        [EnumMember]
        Support,

        [EnumMember]
        Unknown,

        // The licence kinds of the older licence list windows (implicit, key, site and NVR licences).
        [EnumMember]
        Implicit,

        [EnumMember]
        Key,

        [EnumMember]
        Site,

        [EnumMember]
        NVR
    }
}
