// Stands in for CA.Core.Security.Cryptography.StringEncryption, the product's settings-value cipher, whose key is not
// in the tree. Deterministic AES with this stand-in's own key: it round-trips its own values and matches none of the
// product's.
namespace CA.Core.Security.Cryptography
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public static class StringEncryption
    {
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("KeyLicensing stand-in"));

        public static string Encrypt(string plainText)
        {
            using (var aes = CreateAes())
            using (var encryptor = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (var aes = CreateAes())
            using (var decryptor = aes.CreateDecryptor())
            {
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Key = Key;
            aes.IV = new byte[16];
            return aes;
        }
    }
}
