// Stands in for the server's support-expiry rule (not in the tree). It refuses: no support time can be confirmed,
// so support counts as expired.
namespace Server.Video.LicenseHandling.KeyLicensing
{
    using System;
    using System.Collections.Generic;

    public static class KeyLicenseExpiry
    {
        public static DateTime CalculateSupportExpiryDate(IEnumerable<IRegisteredKeyLicense> supportLicenses, DateTime baseSupportExpiryDate)
        {
            return DateTime.MinValue;
        }
    }
}
