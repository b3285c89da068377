/*
 * Turns four LicenseTypeDto values into their display text.
 */
using System;

namespace WindowsClientApi.Video.Licensing
{
    public static class LicenseExtensionMethod
    {
        public static string GetLicenseType (this LicenseTypeDto licenseTypeDto)
        {
            switch (licenseTypeDto)
            {
                case LicenseTypeDto.Base:
                    return "Base";
                case LicenseTypeDto.Upgrade:
                    return "Upgrade";
                case LicenseTypeDto.Support:
                    return "Support";
                case LicenseTypeDto.Unknown:
                    return "Unknown";
                // Implicit, Key, Site and NVR, and any integer cast outside the enum, land here
                // and throw an ArgumentException naming licenseTypeDto.
                default:
                    throw new ArgumentException("Unknown LicenseTypeDto", "licenseTypeDto");
            }
        }
    }
}
