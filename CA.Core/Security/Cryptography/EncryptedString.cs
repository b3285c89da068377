using System;
using System.Security.Cryptography;
using System.Text;

namespace CA.Core.Security.Cryptography
{
    /// <summary>
    /// A string kept only protected with the current Windows user's data protection key (base64 in
    /// EncryptedValue), so it can be stored or serialized as is. A null string is kept as the
    /// "[NULL]" marker.
    /// </summary>
    public class EncryptedString
    {
        private const string NullMarker = "[NULL]";

        public static EncryptedString Empty => Encrypt(string.Empty);

        public string EncryptedValue { get; set; }

        public static EncryptedString Encrypt(string value)
        {
            if (value == null)
            {
                return new EncryptedString { EncryptedValue = NullMarker };
            }

            var protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
            return new EncryptedString { EncryptedValue = Convert.ToBase64String(protectedBytes) };
        }

        /// <summary>
        /// False when the value cannot be unprotected (another user, another machine, damaged).
        /// </summary>
        public bool TryDecrypt(out string value)
        {
            value = null;
            if (EncryptedValue == null || EncryptedValue == NullMarker)
            {
                return EncryptedValue == NullMarker;
            }

            try
            {
                value = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(EncryptedValue), null, DataProtectionScope.CurrentUser));
                return true;
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException || e is PlatformNotSupportedException)
            {
                return false;
            }
        }
    }
}
