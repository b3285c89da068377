/*
 * Reports whether an EncryptedString is absent or carries the literal "[NULL]" marker in place of
 * a value.
 */
using CA.Core.Security.Cryptography;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    public static class EncryptedStringHelper
    {
        public static bool HoldsNull(EncryptedString encryptedString)
        {
            return encryptedString == null || encryptedString.EncryptedValue == "[NULL]";
        }
    }
}
