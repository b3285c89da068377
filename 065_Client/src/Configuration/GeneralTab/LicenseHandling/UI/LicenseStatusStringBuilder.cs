namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using System.Globalization;

    /// <summary>
    /// Picks the license status sentence: a needed registration comes first, then full licensing,
    /// otherwise a count of missing licenses.
    /// </summary>
    internal static class LicenseStatusStringBuilder
    {
        public static string LicenseNeedsStatusText(
            bool isFullyLicensed,
            bool isRegistrationNeeded,
            int numberOfCoreNeeded,
            int numberOfUniversalNeeded)
        {
            // Registration is checked first, so it wins even when isFullyLicensed is also true.
            if (isRegistrationNeeded)
            {
                return Properties.Resources.LicenseStatusString_SystemRegistrationNeeded;
            }

            if (isFullyLicensed)
            {
                return Properties.Resources.LicenseStatusString_AllDevicesLicensed;
            }

            var numberOfLicenses = numberOfCoreNeeded + numberOfUniversalNeeded;

            // Example: 2 core plus 1 universal gives 3, so the plural text is used. A sum of 1,
            // and also a sum of 0 or less, uses the singular text.
            var licenseStatusString = numberOfLicenses > 1
                                          ? Properties.Resources.LicenseStatusStringBuilder_LicenseNeedsStatusText_Plural
                                          : Properties.Resources
                                              .LicenseStatusStringBuilder_LicenseNeedsStatusText_Singular;
            return string.Format(CultureInfo.CurrentCulture, licenseStatusString, numberOfLicenses);
        }
    }
}
