namespace CA.Core.Security.Cryptography
{
    /// <summary>
    /// An AES key and the nonce that starts its counter.
    /// </summary>
    public class EncryptionKey
    {
        public EncryptionKey(byte[] key, byte[] nonce)
        {
            Key = key;
            Nonce = nonce;
        }

        public byte[] Key { get; }

        public byte[] Nonce { get; }
    }
}
