namespace CA.Core.Security.Cryptography.Private
{
    /// <summary>
    /// EncryptedString's encrypted value as the stored text.
    /// </summary>
    internal class StringEncryptionWrapper : IStringEncryptionWrapper
    {
        public string Encrypt(string value)
        {
            return EncryptedString.Encrypt(value).EncryptedValue;
        }

        public bool TryDecrypt(string encryptedValue, out string value)
        {
            return new EncryptedString { EncryptedValue = encryptedValue }.TryDecrypt(out value);
        }
    }
}
