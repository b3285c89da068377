/*
 * Ties a media server session id to its encryption key; both properties are get-only, so the
 * constructor is the only place they are set.
 */
namespace WindowsClientApi.Streaming.MediaStreaming
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MediaServerSessionEntityDto : Common.Dto
    {
        public MediaServerSessionEntityDto(string sessionId, EncryptionKeyDto encryptionKey)
        {
            this.SessionId = sessionId;
            this.EncryptionKey = encryptionKey;
        }
        
        [DataMember]
        public string SessionId { get; }

        [DataMember]
        public EncryptionKeyDto EncryptionKey { get; }
    }
}
