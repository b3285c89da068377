/*
 * Result kinds of a motion detection configuration call; Unknown is 0, the default, so an unset
 * value reads as Unknown.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection
{
    [DataContract]
    public enum VmdConfigurationResultType
    {
        [EnumMember]
        Unknown = 0,

        [EnumMember]
        BadRequest = 1,

        [EnumMember]
        NoSuchApplication = 2,

        [EnumMember]
        Internal = 3,

        [EnumMember]
        NoContact = 4,

        [EnumMember]
        InvalidCredential = 5,

        [EnumMember]
        VapixProtocolException = 6,

        [EnumMember]
        NoCamera = 7
    }
}
