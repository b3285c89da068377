/*
 * Finds the file system of the drive that holds Program Files by asking WMI's Win32_LogicalDisk
 * for that drive's FileSystem property. Returns 0 for a non-FAT file system, -1 when the name
 * contains "FAT", and -2 when the query throws or yields no usable value.
 */
using Telvonex.Core.Logging;
using CA.Core.OS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;

namespace AcmSetupSystemRequirements
{
    static class RequirementValidator
    {
        internal static int ValidateFileSystem()
        {
            Log.Info("ValidateFileSystem");

            // The trailing backslash is trimmed to match the DeviceID form, e.g. "C:\Program
            // Files" gives root "C:\" and then "C:".
            string driveRoot = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)).TrimEnd('\\');
            string whereClauseComponent = string.Format(CultureInfo.CurrentCulture, "deviceID = '{0}'", driveRoot);

            IList<string> values = null;

            try
            {
                values = new ManagementObjectQuery<string>("Win32_LogicalDisk", "FileSystem")
                    .TryGet(whereClauseComponent);
            }
            catch (ManagementException ex)
            {
                Log.Error("ValidateFileSystem - Returning -2. {0}", ex);
                return -2;
            }
            catch (COMException ex)
            {
                Log.Error("ValidateFileSystem - Returning -2. {0}", ex);
                return -2;
            }

            // Only the first returned value is used.
            if (values == null || !values.Any() || values[0] == null)
            {
                Log.Info("ValidateFileSystem - Can't determine, returning -2");
                return -2;
            }

            // The match is ordinal and case-sensitive, so "FAT", "FAT32" and "exFAT" all return
            // -1.
            if (values[0].Contains("FAT"))
            {
                Log.Info("ValidateFileSystem - Is FAT, returning -1");
                return -1;
            }

            Log.Info("ValidateFileSystem - Isn't FAT, returning 0");
            return 0;
        }
    }
}
