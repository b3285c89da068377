/*
 * Parses version strings and classifies them: whether one is at least as high as another, and
 * whether a version counts as dev or pro by its major number. Every check returns false when a
 * string does not parse.
 */
using System;
using CA.Core;

namespace Setup.CustomActions.LatestVersion
{
    public static class VersionComparer
    {
        public static bool IsUpdateAvailable(string currentVersion, string latestVersion) {
            var currentSoftwareVersion = new SoftwareVersion(currentVersion);
            var latestSoftwareVersion = new SoftwareVersion(latestVersion);

            if(!currentSoftwareVersion.IsVersionValid || !latestSoftwareVersion.IsVersionValid) {
                return false;
            }

            // Equal versions also count as an available update.
            return latestSoftwareVersion >= currentSoftwareVersion;
        }

        public static bool IsDevVersion(string currentVersion)
        {
            var softwareVersion = new SoftwareVersion(currentVersion);

            if (!softwareVersion.IsVersionValid)
            {
                return false;
            }

            const int DevMajorVersionNumber = 0;
            // Only the major number is checked, so 0.1 and 0.9.3 both count as dev.
            return softwareVersion.Version.Major == DevMajorVersionNumber;
        }

        public static bool IsProVersion(string versionToCheck)
        {
            var softwareVersion = new SoftwareVersion(versionToCheck);

            if (!softwareVersion.IsVersionValid)
            {
                return false;
            }

            const int ProMajorVersionNumber = 5;
            // Major above 5 or dev passes: 6.1 and 0.4 are pro, 5.9 is not.
            return softwareVersion.Version.Major > ProMajorVersionNumber || IsDevVersion(versionToCheck);
        }
    }
}
