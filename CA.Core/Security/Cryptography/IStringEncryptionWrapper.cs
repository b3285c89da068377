namespace CA.Core.Security.Cryptography
{
    /// <summary>
    /// Encrypts text for the current Windows user (EncryptedString), as a string that can be stored.
    /// </summary>
    public interface IStringEncryptionWrapper
    {
        string Encrypt(string value);

        /// <summary>
        /// False when the text can't be decrypted (another user's, or damaged).
        /// </summary>
        bool TryDecrypt(string encryptedValue, out string value);
    }
}
