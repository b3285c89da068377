/*
 * Pairs a media server session ID with its encryption key; ToString prints only the session ID, so
 * the key does not appear in log text.
 */
using CA.Core.Security.Cryptography;
using CA.Core.Text;

namespace Client.Common.MediaStreaming
{
    public class MediaServerSessionEntity
    {
        public MediaServerSessionEntity(string sessionId, EncryptionKey encryptionKey)
        {
            SessionId = sessionId;
            EncryptionKey = encryptionKey;
        }

        public string SessionId { get; set; }

        public EncryptionKey EncryptionKey { get; set; }

        public override string ToString()
        {
            return Txt.I($"SessionID#{SessionId}");
        }
    }
}
