/*
 * Holds a licensed device's license identifiers and whether it is excluded from license counting.
 * That flag stays publicly settable after construction.
 */
using System.Collections.Generic;

namespace Client.Common.LicenseHandling
{
    public class LicenseUnit
    {
        public LicenseUnit(IReadOnlyCollection<string> licenseIds, bool isNonLicensable)
        {
            this.LicenseIds = licenseIds;
            this.IsNonLicensable = isNonLicensable;
        }

        public IReadOnlyCollection<string> LicenseIds { get; private set; }

        public bool IsNonLicensable { get; set; }
    }
}
