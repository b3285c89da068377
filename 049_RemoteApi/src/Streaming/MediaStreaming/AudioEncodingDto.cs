/*
 * Audio encodings: Undefined (0) as the default, then G711, G726 and Aac as 1 to 3.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public enum AudioEncodingDto
    {
        [EnumMember]
        Undefined = 0,

        [EnumMember]
        G711 = 1,

        [EnumMember]
        G726 = 2,

        [EnumMember]
        Aac = 3
    }
}
