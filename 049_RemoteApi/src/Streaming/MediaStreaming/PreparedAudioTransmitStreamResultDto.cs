/*
 * Result of preparing an audio transmit stream: the Guid of the connection and the encryption key
 * for it, both set by the constructor and read-only to callers through private setters.
 */
namespace WindowsClientApi.Streaming.MediaStreaming
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class PreparedAudioTransmitStreamResultDto : Dto
    {
        public PreparedAudioTransmitStreamResultDto(Guid connectionId, EncryptionKeyDto encryptionKey)
        {
            this.ConnectionId = connectionId;
            this.EncryptionKey = encryptionKey;
        }

        [DataMember]
        public Guid ConnectionId { get; private set; }

        [DataMember]
        public EncryptionKeyDto EncryptionKey { get; private set; }
    }
}
