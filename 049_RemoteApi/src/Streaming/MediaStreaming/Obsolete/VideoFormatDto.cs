/*
 * Video formats, serialized by name, from None (0) through H264 (4); None and Unknown are distinct
 * values.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming.Obsolete
{
    [DataContract]
    public enum VideoFormatDto
    {
        [EnumMember]
        None,
        
        [EnumMember]
        Unknown,

        [EnumMember]
        Mjpeg,

        [EnumMember]
        Mpeg4,

        [EnumMember]
        H264,
    }
}
