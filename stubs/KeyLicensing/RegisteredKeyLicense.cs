// Stands in for the server's registered licence (not in the tree). It refuses: a licence is activated but never
// valid, and grants nothing.
namespace Server.Video.LicenseHandling.KeyLicensing
{
    using System;
    using Server.Common.TimeHandling;

    public class RegisteredKeyLicense : IRegisteredKeyLicense
    {
        public RegisteredKeyLicense(ParsedLicenseKey parsedLicenseKey, string accessCode, string serverId, DateTime licenseTimestamp, ITimeService timeService)
        {
            LicenseTimestamp = licenseTimestamp;
        }

        public bool IsActivated => true;
        public bool IsValid => false;
        public bool IsBaseLicense => false;
        public bool IsUpgradeLicense => false;
        public bool IsSupportLicense => false;
        public bool IsInGraceMode => false;
        public bool HasGraceExpired => true;
        public DateTime LicenseTimestamp { get; }
    }
}
