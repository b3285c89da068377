using System;
using System.Runtime.Serialization;

using WindowsClientApi.Streaming.MediaStreaming;


namespace WindowsClientApi.Video.VideoAnalytics
{
    /// <summary>
    /// Getter-only properties have no setter, so a DataContractSerializer cannot fill them back in
    /// when reading; they carry values only when this object is written out.
    /// </summary>
    [DataContract]

    public class PreparedVideoAnalyticsStreamDto
    {
        public PreparedVideoAnalyticsStreamDto(Guid connectionId, EncryptionKeyDto encryptionKey)
        {
            ConnectionId = connectionId;
            // Stored as given; null is not rejected.
            EncryptionKey = encryptionKey;
        }

        [DataMember]
        public Guid ConnectionId { get; }

        [DataMember]
        public EncryptionKeyDto EncryptionKey { get; }
    }
}
