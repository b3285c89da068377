/*
 * Stream modes, serialized by name; an unset ModeDto reads as LiveView (0), while NotSet is 2.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public enum ModeDto
    {
        [EnumMember]
        LiveView,
        
        [EnumMember]
        Playback,

        [EnumMember]
        NotSet
    }
}
