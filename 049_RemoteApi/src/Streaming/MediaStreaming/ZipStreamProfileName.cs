using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// The Zipstream profile of a stream: fast access or efficient storage (storage optimization);
    /// NotApplicable for a stream without Zipstream.
    /// </summary>
    [DataContract]
    public enum ZipStreamProfileName
    {
        [EnumMember] Unknown,
        [EnumMember] NotApplicable,
        [EnumMember] FastAccessZip,
        [EnumMember] EfficientStorageZip,
        [EnumMember] StorageOptimization,
        // The Site Designer project's Zipstream profile names.
        [EnumMember] Classic,
        [EnumMember] Storage,
        [EnumMember] Forensic
    }
}
