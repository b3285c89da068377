using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Video codec of a stream; Mjpeg is the default value zero.
    /// </summary>
    [DataContract]
    public enum VideoEncodingDto
    {
        [EnumMember]
        Mjpeg,

        [EnumMember]
        Mpeg4,

        [EnumMember]
        H264,

        // The names the client code also gives these values (not in the contract: a value is sent under the name above).
        MotionJpeg = Mjpeg,
        jpeg = Mjpeg,

        // Values the newer client pages use.
        [EnumMember] AV1 = 3,
        Av1 = AV1,
        Codec_H264 = H264,
        [EnumMember] H265 = 4,
        MJPEG = Mjpeg,
        MJPG = Mjpeg,
        [EnumMember] H264Event = 5,
        [EnumMember] MJPG_Event = 6
    }
}
