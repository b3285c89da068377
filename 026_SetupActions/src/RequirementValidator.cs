/*
 * Checks for the Windows Media Format runtime by looking for wmvcore.dll in the system directory
 * and returns an exit code. The result is 0 when the file is present, otherwise -1 on a 64-bit
 * operating system and -2 on a 32-bit one.
 */
using System;
using System.IO;
using Telvonex.Core.Logging;

namespace SetupActions
{
    static class RequirementValidator
    {
        internal static int ValidateHasWindowsMediaFormat()
        {
            Log.Info("ValidateWindowsMediaFormat");
            if (!IsWinMediaFormatInstalled())
            {
                // The bitness tested here is that of the operating system, not of the process.
                if (Environment.Is64BitOperatingSystem)
                {
                    Log.Error("ValidateHasWindowsMediaFormat - Is 64 bit without windows media format.");
                    return -1;
                }
                else
                {
                    Log.Error("ValidateHasWindowsMediaFormat - Is 32 bit without windows media format.");
                    return -2;
                }
            }
            else
            {
                Log.Info("ValidateHasWindowsMediaFormat - have windows media format.");
                return 0;
            }
        }

        private static bool IsWinMediaFormatInstalled()
        {
            return File.Exists(Environment.SystemDirectory + "\\wmvcore.dll");
        }
    }
}
