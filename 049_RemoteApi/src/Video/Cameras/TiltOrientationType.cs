/*
 * Holds the same names and values as CameraInstallation.TiltOrientationType but is a separate
 * type, so passing one as the other needs a conversion.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Cameras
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
