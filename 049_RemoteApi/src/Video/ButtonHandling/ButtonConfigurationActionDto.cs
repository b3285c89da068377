/*
 * Configuration change kinds, serialized by name: Unknown 0 (default), Removed 1, Added 2, Updated
 * 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling
{
    [DataContract]
    public enum ButtonConfigurationActionDto
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember] Removed,
        [EnumMember] Added,
        [EnumMember] Updated
    }
}
