/*
 * Registers or unregisters an executable to start at sign-in by writing or deleting a value under
 * the Windows Run key, for the current user or the whole machine. The public methods map a scope
 * string to a key and return a process return code as an int. The value name is the file's version
 * description, so Remove finds an entry only if that file's description still matches.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Globalization;
using Telvonex.Core.Logging;
using Microsoft.Win32;

namespace SetupActions
{
    internal static class AutoStart
    {
        internal static int Add(string filePath, string scope)
        {
            // The comparison is ordinal and case-sensitive, so "user" goes to the failure path,
            // and a null scope throws.
            if (scope.Equals(UserScope))
            {
                return Add(filePath, true);
            }
            if (scope.Equals(MachineScope))
            {
                return Add(filePath, false);
            }

            Log.Error("Add - Invalid scope: {0}", scope);
            return (int)ProcessReturnCode.Failure;
        }

        internal static int Remove(string filePath, string scope)
        {
            if (scope.Equals(UserScope))
            {
                return Remove(filePath, true);
            }
            if (scope.Equals(MachineScope))
            {
                return Remove(filePath, false);
            }

            Log.Error("Remove - Invalid scope: {0}", scope);
            return (int)ProcessReturnCode.Failure;
        }

        private static int Add(string filePath, bool userScope)
        {
            // Each property access opens the path with CreateSubKey, creating any missing keys,
            // and returns a new key that this block disposes.
            using (RegistryKey runKey = (userScope ? UserAutoRunKey : MachineAutoRunKey))
            {
                FileVersionInfo infoReader = FileVersionInfo.GetVersionInfo(filePath);
                // The path is wrapped in double quotes, so a path containing spaces stays one
                // command.
                runKey.SetValue(infoReader.FileDescription, string.Format(CultureInfo.CurrentCulture, @"""{0}""", filePath));
            }
            return (int)ProcessReturnCode.Success;
        }

        private static int Remove(string filePath, bool userScope)
        {
            using (RegistryKey runKey = userScope ? UserAutoRunKey : MachineAutoRunKey)
            {
                FileVersionInfo infoReader = FileVersionInfo.GetVersionInfo(filePath);
                // A missing value is ignored, so removing twice still returns Success.
                runKey.DeleteValue(infoReader.FileDescription, throwOnMissingValue: false);
            }

            return (int)ProcessReturnCode.Success;
        }


        static RegistryKey UserAutoRunKey =>
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE").CreateSubKey(@"Microsoft").CreateSubKey(@"Windows").CreateSubKey(@"CurrentVersion").CreateSubKey(@"Run");

        static RegistryKey MachineAutoRunKey =>
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE").CreateSubKey(@"Microsoft").CreateSubKey(@"Windows").CreateSubKey(@"CurrentVersion").CreateSubKey(@"Run");

        private static readonly String UserScope = "USER";
        private static readonly String MachineScope = "MACHINE";
    }
}
