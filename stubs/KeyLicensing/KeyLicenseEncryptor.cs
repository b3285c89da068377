// Stands in for the server's licence-record cipher (not in the tree). It refuses: no stored licence can be
// decrypted, so every licence row counts as unreadable.
namespace Server.Video.LicenseHandling.KeyLicensing
{
    using System;
    using System.Security.Cryptography;

    public class KeyLicenseEncryptor
    {
        public string DecryptLicenseKey(string licenseKeyEncrypted) => throw Refused();

        public string DecryptAccessCode(string accessCodeEncrypted) => throw Refused();

        public string DecryptServerId(string serverIdEncrypted) => throw Refused();

        public DateTime DecryptLicenseTimestamp(string licenseTimestampEncrypted) => throw Refused();

        private static CryptographicException Refused()
        {
            return new CryptographicException("The licence cipher is not available; no licence can be read.");
        }
    }
}
