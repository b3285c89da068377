using System.Security.Cryptography;

namespace CA.Core.Security.Cryptography
{
    /// <summary>
    /// A string protected with the current Windows user's data protection key, as base64 text to store
    /// in settings (the text form of <see cref="EncryptedString"/>).
    /// </summary>
    public static class ProtectString
    {
        public static string Encrypt(string value)
        {
            return EncryptedString.Encrypt(value).EncryptedValue;
        }

        /// <summary>
        /// Throws CryptographicException when the text cannot be unprotected (another user, another
        /// machine, damaged).
        /// </summary>
        public static string Decrypt(string encryptedValue)
        {
            if (new EncryptedString { EncryptedValue = encryptedValue }.TryDecrypt(out var value))
            {
                return value;
            }

            throw new CryptographicException("The protected string cannot be decrypted.");
        }
    }
}
