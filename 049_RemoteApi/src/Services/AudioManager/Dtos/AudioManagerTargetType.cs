using System.Runtime.Serialization;

namespace WindowsClientApi.Services.AudioManager.Dtos
{
    /// <summary>
    /// What an Audio Manager target is: a device, or a zone or group of targets.
    /// </summary>
    [DataContract]
    public enum AudioManagerTargetType
    {
        [EnumMember] Device,
        [EnumMember] Zone,
        [EnumMember] Group
    }
}
