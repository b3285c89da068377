/*
 * Pairs a key with a nonce as byte arrays; the constructor keeps the caller's array references, so
 * changing those arrays later changes what this object holds.
 */
namespace WindowsClientApi.Streaming.MediaStreaming
{
    using System.Runtime.Serialization;

    [DataContract]
    public class EncryptionKeyDto : Common.Dto
    {
        public EncryptionKeyDto(byte[] key, byte[] nonce)
        {
            this.Key = key;
            this.Nonce = nonce;
        }

        [DataMember]
        public byte[] Key { get; private set; }

        [DataMember]
        public byte[] Nonce { get; private set; }
    }
}
