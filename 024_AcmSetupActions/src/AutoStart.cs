/*
 * Adds a program to, or removes it from, the Windows Run registry key for the current user or for
 * the whole machine, so that it starts at logon. The public methods map a scope string to a
 * boolean and return 1 for an unknown scope. The private overloads open the chosen key and use the
 * executable's file description as the value name, so Add and Remove for the same file touch the
 * same value.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;

namespace AcmSetupActions
{
    static class AutoStart
    {
        internal static int Add(string filePath, string scope)
        {
            // Scope matching is ordinal and case-sensitive, so only exactly 'USER' or 'MACHINE' is
            // accepted.
            if (scope.Equals(UserScope, StringComparison.Ordinal))
            {
                return Add(filePath, true);
            }
            if (scope.Equals(MachineScope, StringComparison.Ordinal))
            {
                return Add(filePath, false);
            }
            Telvonex.Core.Logging.Log.Error("Add - Invalid scope: {0}", scope);
            return 1;
        }

        internal static int Remove(string filePath, string scope)
        {
            if (scope.Equals(UserScope, StringComparison.Ordinal))
            {
                return Remove(filePath, true);
            }
            if (scope.Equals(MachineScope, StringComparison.Ordinal))
            {
                return Remove(filePath, false);
            }
            Telvonex.Core.Logging.Log.Error("Remove - Invalid scope: {0}", scope);
            return 1;
        }

        private static int Add(string filePath, bool userScope)
        {
            using (RegistryKey runKey = userScope ? UserAutoRunKey : MachineAutoRunKey)
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(filePath);
                // The value data is the path wrapped in double quotes, so a path containing spaces
                // runs as one command.
                runKey.SetValue(fvi.FileDescription, string.Format(CultureInfo.CurrentCulture, "\"{0}\"", filePath));
            }
            return 0;
        }
        
        private static int Remove(string filePath, bool userScope)
        {
            using (RegistryKey runKey = userScope ? UserAutoRunKey : MachineAutoRunKey)
            {
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(filePath);
                // Passing false means a missing value is not treated as an error.
                runKey.DeleteValue(fvi.FileDescription, false);
            }
            return 0;
        }

        private static RegistryKey UserAutoRunKey => Registry.CurrentUser.CreateSubKey("SOFTWARE").CreateSubKey("Microsoft").CreateSubKey("Windows").CreateSubKey("CurrentVersion").CreateSubKey("Run");

        /// <summary>
        /// CreateSubKey opens each level for writing and creates it if absent; writing under the
        /// machine key needs administrative rights.
        /// </summary>
        private static RegistryKey MachineAutoRunKey => Registry.LocalMachine.CreateSubKey("SOFTWARE").CreateSubKey("Microsoft").CreateSubKey("Windows").CreateSubKey("CurrentVersion").CreateSubKey("Run");

        private static readonly string UserScope = "USER";
        private static readonly string MachineScope = "MACHINE";
    }
}
