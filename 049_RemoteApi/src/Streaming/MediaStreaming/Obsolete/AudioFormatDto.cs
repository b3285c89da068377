/*
 * Audio formats, serialized by name, from None (0) through Aac (4); None and Unknown are distinct
 * values.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming.Obsolete
{
    [DataContract]
    public enum AudioFormatDto
    {
        [EnumMember]
        None,
        
        [EnumMember]
        Unknown,
        
        [EnumMember]
        G711,
        
        [EnumMember]
        G726,
        
        [EnumMember]
        Aac,
    }
}
