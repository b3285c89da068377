/*
 * Encrypts and decrypts byte arrays with AES using a 128-bit key and block and zero padding, and
 * derives that key from a password with PBKDF2 (Rfc2898DeriveBytes). A caller derives the key,
 * generates an IV, encrypts, and must pass the same key and IV to DecryptBytes. Both directions
 * run through PerformCryptography, and DecryptBytes then trims the zero padding.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Client.Management.DeviceConfiguration.Private.FileFormat
{
    public class AesCryptographyService
    {
        /// <summary>
        /// Salt and iteration count are constants, so a given password always derives the same key;
        /// that is what lets a later DecryptBytes call rebuild it.
        /// </summary>
        private const int Iterations = 10000;
        private readonly byte[] salt = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

        public byte[] EncryptBytes(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                // The key passed in must be 16 bytes to match this size, which is what
                // DeriveKeyFromPassword returns.
                aes.KeySize = 128;
                aes.BlockSize = 128;
                aes.Padding = PaddingMode.Zeros;
                aes.Key = key;
                aes.IV = iv;

                using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                {
                    return PerformCryptography(data, encryptor);
                }
            }
        }

        public byte[] DecryptBytes(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.KeySize = 128;
                aes.BlockSize = 128;
                aes.Padding = PaddingMode.Zeros;
                aes.Key = key;
                aes.IV = iv;

                using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                {
                    // Zero padding filled the last block with up to 15 zero bytes; they are dropped
                    // again. Zero bytes the data itself ends with can't be told from them.
                    var decrypted = PerformCryptography(data, decryptor);
                    var length = decrypted.Length;
                    // The loop strips at most BlockSize/8 - 1 = 15 trailing zeros. For example, 20
                    // input bytes encrypt to 32; decryption yields 32 bytes ending in 12 zeros,
                    // and the loop removes those 12 before stopping at the last data byte.
                    while (length > 0 && decrypted.Length - length < aes.BlockSize / 8 - 1 && decrypted[length - 1] == 0)
                    {
                        length--;
                    }

                    Array.Resize(ref decrypted, length);
                    return decrypted;
                }
            }
        }

        public byte[] DeriveKeyFromPassword(string password)
        {
            var pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations);
            return pbkdf2.GetBytes(16);
        }

        public byte[] GenerateInitializationVector()
        {
            // The IV has RijndaelManaged's default block size of 128 bits, so it is 16 bytes and
            // fits the BlockSize set above.
            using (var rijndaelManaged = new RijndaelManaged())
            {
                rijndaelManaged.GenerateIV();
                return rijndaelManaged.IV;
            }
        }

        // Private

        private byte[] PerformCryptography(byte[] data, ICryptoTransform cryptoTransform)
        {
            using (var ms = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(data, 0, data.Length);
                    // Writes the final padded block into the stream before ToArray reads it;
                    // without this call the last block would be missing from the result.
                    cryptoStream.FlushFinalBlock();
                    return ms.ToArray();
                }
            }
        }
    }
}
