namespace CA.Core.Security.Cryptography
{
    public interface IAesEncryptionService
    {
        byte[] Encrypt(byte[] data, int offset, int count, EncryptionKey encryptionKey);

        byte[] Decrypt(byte[] data, EncryptionKey encryptionKey);
    }
}
