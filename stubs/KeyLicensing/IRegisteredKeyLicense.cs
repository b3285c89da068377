// Stands in for the server's registered-licence contract (not in the tree): the members the upgrade check reads.
namespace Server.Video.LicenseHandling.KeyLicensing
{
    using System;

    public interface IRegisteredKeyLicense
    {
        bool IsActivated { get; }
        bool IsValid { get; }
        bool IsBaseLicense { get; }
        bool IsUpgradeLicense { get; }
        bool IsSupportLicense { get; }
        bool IsInGraceMode { get; }
        bool HasGraceExpired { get; }
        DateTime LicenseTimestamp { get; }
    }
}
