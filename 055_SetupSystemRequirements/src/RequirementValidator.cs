/*
 * Checks two install prerequisites and encodes each result as an integer exit code for
 * Program.Main. ValidateFileSystem queries Win32_LogicalDisk for the file system of the drive
 * holding Program Files, and ValidateHasWindowsMediaFormat looks for wmvcore.dll in the system
 * directory.
 */
using System;
using System.Globalization;
using System.IO;
using Telvonex.Core.Logging;
using System.Linq;
using System.Collections.Generic;
using CA.Core.OS;

namespace SetupSystemRequirements
{
	/// <summary>
	/// Class that is responsible for the requirement validation.
	/// </summary>
	static class RequirementValidator
	{
		#region Methods

		internal static int ValidateFileSystem()
		{
			Log.Info("ValidateFileSystem");

			// Turns the Program Files root, for example C:\, into C: so it matches the DeviceID
			// form used in the query mask below.
			var rootDriveLetter = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)).TrimEnd('\\');
			var queryMask = string.Format(CultureInfo.CurrentCulture, "deviceID = '{0}'", rootDriveLetter);

			IList<string> fileSystems = new ManagementObjectQuery<string>("Win32_LogicalDisk", "FileSystem").TryGet(queryMask);

			// An empty result or a null first value returns -2, which keeps "unknown" separate
			// from the FAT case.
			if (fileSystems == null || !fileSystems.Any() || (fileSystems[0] == null))
			{
				Log.Info("ValidateFileSystem - Can't determine, returning -2");
				return -2;
			}
			// This is a substring test, so FAT, FAT32 and exFAT all return -1, while NTFS returns
			// 0.
			if (fileSystems[0].Contains("FAT"))
			{
				Log.Info("ValidateFileSystem - Is FAT, returning -1");
				return -1;
			}

			Log.Info("ValidateFileSystem - Isn't FAT, returning 0");
			return 0;
		}

        internal static int ValidateHasWindowsMediaFormat()
        {
            Log.Info("ValidateWindowsMediaFormat");

            if (!IsWinMediaFormatInstalled())
            {
                // A missing component gives -1 on 64-bit Windows and -2 on 32-bit, so the caller
                // can tell the two apart.
                if(Environment.Is64BitOperatingSystem)
                {
                    Log.Error("ValidateHasWindowsMediaFormat - Is 64 bit without windows media format.");
                    return -1;
                }

                Log.Error("ValidateHasWindowsMediaFormat - Is 32 bit without windows media format.");
                return -2;
                }

            Log.Info("ValidateHasWindowsMediaFormat - have windows media format.");
            return 0;
        }

        private static bool IsWinMediaFormatInstalled()
        {
            return File.Exists(Environment.SystemDirectory + @"\wmvcore.dll");
        }

		#endregion
	}
}
