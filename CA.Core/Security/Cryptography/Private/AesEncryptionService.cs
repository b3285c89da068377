using System;
using System.Security.Cryptography;

namespace CA.Core.Security.Cryptography.Private
{
    /// <summary>
    /// AES in counter mode: the nonce (up to 16 bytes, zero padded) is the first counter block, which
    /// is incremented (big endian) per 16-byte block. Encryption and decryption are the same operation,
    /// and the output has the length of the input.
    /// </summary>
    internal class AesEncryptionService : IAesEncryptionService
    {
        private const int BlockSize = 16;

        public byte[] Encrypt(byte[] data, int offset, int count, EncryptionKey encryptionKey)
        {
            return Transform(data, offset, count, encryptionKey);
        }

        public byte[] Decrypt(byte[] data, EncryptionKey encryptionKey)
        {
            return Transform(data, 0, data.Length, encryptionKey);
        }

        private static byte[] Transform(byte[] data, int offset, int count, EncryptionKey encryptionKey)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (encryptionKey?.Key == null || encryptionKey.Nonce == null)
            {
                throw new ArgumentException("An encryption key with key and nonce is required.", nameof(encryptionKey));
            }

            var counter = new byte[BlockSize];
            Array.Copy(encryptionKey.Nonce, counter, Math.Min(BlockSize, encryptionKey.Nonce.Length));
            var result = new byte[count];
            var keyStream = new byte[BlockSize];
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = encryptionKey.Key;
                using (var encryptor = aes.CreateEncryptor())
                {
                    for (var position = 0; position < count; position += BlockSize)
                    {
                        encryptor.TransformBlock(counter, 0, BlockSize, keyStream, 0);
                        var blockLength = Math.Min(BlockSize, count - position);
                        for (var i = 0; i < blockLength; i++)
                        {
                            result[position + i] = (byte)(data[offset + position + i] ^ keyStream[i]);
                        }

                        Increment(counter);
                    }
                }
            }

            return result;
        }

        private static void Increment(byte[] counter)
        {
            for (var i = counter.Length - 1; i >= 0; i--)
            {
                if (++counter[i] != 0)
                {
                    return;
                }
            }
        }
    }
}
