using System.Runtime.Serialization;

namespace WindowsClientApi.Services.SoftwareUpgradeCheck
{
    /// <summary>
    /// How often the client checks for a newer PribeVo version (the update check screens of the newer generation).
    /// </summary>
    [DataContract]
    public enum CheckForPribeVoUpdateIntervalDto
    {
        [EnumMember]
        Never = 0,

        [EnumMember]
        EveryStartup = 1,

        [EnumMember]
        Disabled = 2,
    }
}
