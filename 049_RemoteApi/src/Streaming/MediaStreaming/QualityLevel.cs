using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Stream quality level; Undefined is the default.
    /// </summary>
    [DataContract]
    public enum QualityLevel
    {
        [EnumMember]
        Undefined,

        [EnumMember]
        High,

        [EnumMember]
        Medium,

        [EnumMember]
        Low
    }
}
