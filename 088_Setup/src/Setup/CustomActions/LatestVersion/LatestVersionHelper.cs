/*
 * Finds the highest version among a root folder's prefixed subfolders and the version about to be
 * installed, returning null only when the root folder is missing.
 */
using System;
using System.IO;
using System.Linq;
using CA.Core;

namespace Setup.CustomActions.LatestVersion
{
    public static class LatestVersionHelper
    {
        public static string GetLatestVersion(string rootFolderPath, string folderNamePart, string toBeInstalledVersionText)
        {
            DirectoryInfo rootDirectory = new DirectoryInfo(rootFolderPath);
            if (!rootDirectory.Exists)
            {
                return null;
            }

            var versionFolders = rootDirectory.GetDirectories()
                .Where(subDirectoryInfo => subDirectoryInfo.Name.StartsWith(folderNamePart, StringComparison.InvariantCulture))
                .Select(subDirectoryInfo => subDirectoryInfo.Name.Replace(folderNamePart, string.Empty))
                .Select(versionNumberText => versionNumberText.Trim())
                .Select((versionNumberText) => new SoftwareVersion(versionNumberText))
                .Where((softwareVersion) => softwareVersion.IsVersionValid)
                .ToList();

            // Added unchecked, so the list is never empty: folders "App 1.2" and "App 2.0" with
            // prefix "App" plus 1.5 to install give 2.0.
            versionFolders.Add(new SoftwareVersion(toBeInstalledVersionText));
            var latestVersion = versionFolders.OrderByDescending((version) => version).FirstOrDefault();

            return latestVersion?.ToString();
        }
    }
}
