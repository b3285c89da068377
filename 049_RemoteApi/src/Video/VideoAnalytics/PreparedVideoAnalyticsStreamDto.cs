using System;
using System.Runtime.Serialization;

using WindowsClientApi.Streaming.MediaStreaming;


namespace WindowsClientApi.Video.VideoAnalytics
{
    /// <summary>
    /// Properties have private setters, so a DataContractSerializer can fill them back in
    /// when reading as well as write them out.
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
        public Guid ConnectionId { get; private set; }

        [DataMember]
        public EncryptionKeyDto EncryptionKey { get; private set; }
    }
}
