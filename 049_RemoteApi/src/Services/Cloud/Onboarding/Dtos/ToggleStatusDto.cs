using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Cloud.Onboarding.Dtos
{
    /// <summary>
    /// State of a cloud connection switch (secure remote access, uplink) on a server.
    /// </summary>
    [DataContract]
    public enum ToggleStatusDto
    {
        [EnumMember]
        Disabled = 0,

        [EnumMember]
        Enabled = 1,

        [EnumMember]
        InProgress = 2,

        [EnumMember]
        EnableFailed = 3,

        [EnumMember]
        DisableFailed = 4,
    }
}
