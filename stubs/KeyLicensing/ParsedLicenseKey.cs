// Stands in for the server's licence-key parser (not in the tree). It refuses: no key format is known, so no key
// parses.
namespace Server.Video.LicenseHandling.KeyLicensing
{
    using System.Security.Cryptography;

    public class ParsedLicenseKey
    {
        public ParsedLicenseKey(string licenseKey)
        {
            throw new CryptographicException("The licence key format is not available; no licence key parses.");
        }
    }
}
