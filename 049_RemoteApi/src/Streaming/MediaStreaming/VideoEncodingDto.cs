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
        H264
    }
}
