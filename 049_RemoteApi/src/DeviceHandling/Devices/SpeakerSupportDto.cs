using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Devices
{
    /// <summary>
    /// How a device's speaker can be used: not known, full duplex audio in and out, or push to talk
    /// (one way or both ways).
    /// </summary>
    [DataContract]
    public enum SpeakerSupportDto
    {
        [EnumMember]
        Unknown,

        [EnumMember]
        AudioInAndOut,

        [EnumMember]
        PushToTalk,

        [EnumMember]
        BidirectionalPushToTalk
    }
}
