using CA.Core.Security.Cryptography;

namespace Client.Common.MediaStreaming
{
    /// <summary>
    /// The media session the client holds with a server: its id and the key the server's media is encrypted with.
    /// </summary>
    public class MediaServerSessionRecord
    {
        public MediaServerSessionRecord(string sessionId, EncryptionKey encryptionKey)
        {
            SessionId = sessionId;
            EncryptionKey = encryptionKey;
        }

        public string SessionId { get; }

        public EncryptionKey EncryptionKey { get; }
    }
}
