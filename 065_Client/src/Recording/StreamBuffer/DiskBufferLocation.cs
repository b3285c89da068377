/*
 * Resolves the directory where disk buffer files are written: either a default under the system
 * temp folder or a path taken from the user settings. The default path is rebuilt from company and
 * product names plus a cache folder, and it is created on every read. The configured path is used
 * only when the settings flag turns the default off and the path passes a local-existing-path
 * check. Otherwise the settings are switched back to the default.
 */
using System.IO;
using Telvonex.Core.Logging;
using CA.Core.Environments;
using CA.Core.IO;

namespace Client.Recording.StreamBuffer
{
    public static class DiskBufferLocation
    {
        /// <summary>
        /// Each get touches the file system, since it creates the directory when it is absent.
        /// </summary>
        public static string DefaultBaseDirectoryPath
        {
            get
            {
                var baseDirectoryPath = Path.GetTempPath();

                // add suffix to make the path unique
                baseDirectoryPath = Path.Combine(baseDirectoryPath, TelvonexEnvironment.CompanyName);
                baseDirectoryPath = Path.Combine(baseDirectoryPath, TelvonexEnvironment.ProductName);
				baseDirectoryPath = Path.Combine(baseDirectoryPath, "cache");

                // create the directory if it doesn't exist
                PathUtilities.CreateDirectoryIfMissing(new DirectoryInfo(baseDirectoryPath));

                return baseDirectoryPath;
            }
        }


        public static string BaseDirectoryPath
        {
            get
            {
                if (Properties.Settings.Default.IsUsingDefaultDiskSpaceBufferLocation)
                {
                    return DefaultBaseDirectoryPath;
                }

                if (!PathUtilities.IsLocalExistingPath(Properties.Settings.Default.DiskSpaceBufferLocation))
                {
                    Log.Warn("Properties.Settings.Default.DiskSpaceBufferLocation is set to a path {0} that is not allowed, buffer files will be saved in default path {1} instead.",
                        Properties.Settings.Default.DiskSpaceBufferLocation, DefaultBaseDirectoryPath);

                    // Both settings are changed in memory so later reads take the default branch
                    // at once; nothing in this getter saves them.
                    Properties.Settings.Default.DiskSpaceBufferLocation = DefaultBaseDirectoryPath;
                    Properties.Settings.Default.IsUsingDefaultDiskSpaceBufferLocation = true;

                    return DefaultBaseDirectoryPath;
                }

                return Properties.Settings.Default.DiskSpaceBufferLocation;
            }
        }

    }
}
