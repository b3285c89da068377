using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

using Telvonex.Core.Logging;

using CA.Core.OS;

namespace AcmSetupSystemRequirements
{
    /// <summary>
    /// Checks for ACM requirement and returned error code specific
    /// to the missing requirement.
    /// </summary>
    internal static class RequirementValidator
    {
        /// <summary>
        /// Checks if the system drive is FAT, windows prevents installation
        /// to drives that's formatted with FAT.
        /// </summary>
        /// <returns>-1 if is FAT, 0 if not, -2 if it can't be determined.</returns>
        internal static int ValidateFileSystem()
        {
            Log.Info("ValidateFileSystem");

            // The drive is taken from Program Files, not the Windows folder; for example
            // "C:\Program Files" gives "C:\", trimmed to "C:" to match the DeviceID format of
            // Win32_LogicalDisk.
            var systemDrive = Path.GetPathRoot(
                Environment
                    .GetFolderPath(Environment.SpecialFolder.ProgramFiles))
                .TrimEnd(new char[] {'\\'});

            var whereClause = string.Format(
                CultureInfo.CurrentCulture,
                "deviceID = '{0}'",
                systemDrive);

            IList<string> fileSystemTypes = null;
            try
            {
                // WMI failures surface as ManagementException or COMException; both map to -2 so
                // the installer sees "undetermined" rather than a crash.
                fileSystemTypes = new ManagementObjectQuery<string>(
                        "Win32_LogicalDisk",
                        "FileSystem")
                    .TryGet(whereClause);
            }
            catch (ManagementException e)
            {
                Log.Error("ValidateFileSystem - Returning -2. {0}", e);
                return -2;
            }
            catch (COMException e)
            {
                Log.Error("ValidateFileSystem - Returning -2. {0}", e);
                return -2;
            }

            // No matching disk, or a disk with no reported file system, is treated as undetermined
            // rather than as passing.
            if (fileSystemTypes == null ||
                !fileSystemTypes.Any() ||
                fileSystemTypes[0] == null)
            {
                Log.Info("ValidateFileSystem - Can't determine, returning -2");
                return -2;
            }

            // Contains matches both "FAT" and "FAT32"; only the first result is checked.
            if (fileSystemTypes[0].Contains("FAT"))
            {
                Log.Info("ValidateFileSystem - Is FAT, returning -1");
                return -1;
            }

            Log.Info("ValidateFileSystem - Isn't FAT, returning 0");
            return 0;
        }
    }
}
