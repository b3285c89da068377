/*
 * Button states, serialized by name: Unknown 0 (default), Toggled 1, Untoggled 2, Disabled 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.ButtonHandling
{
    [DataContract]
    public enum ButtonStateDto
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember] Toggled,
        [EnumMember] Untoggled,
        [EnumMember] Disabled
    }
}
