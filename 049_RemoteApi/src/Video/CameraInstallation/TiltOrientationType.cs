/*
 * Camera mounting orientations, serialized by name: NotApplicable 0 (default), Ceiling 1, Desk 2,
 * Wall 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.CameraInstallation
{
    [DataContract]
    public enum TiltOrientationType
    {
        [EnumMember]
        NotApplicable,

        [EnumMember]
        Ceiling,

        [EnumMember]
        Desk,

        [EnumMember]
        Wall,
    }
}
